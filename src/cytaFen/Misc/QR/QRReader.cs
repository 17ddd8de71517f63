/*
 * Shows the device camera on a RawImage and tries to decode a code from every playing frame with
 * ZXing. On Finish it stops the camera, puts the last decoded text in GlobalFunctions.instantCode
 * and loads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZXing;

namespace cytaFen.Misc.QR
{
    /// <summary>
    /// Shows the camera on a RawImage, reads a QR code from each frame and hands the last read to the
    /// start scene.
    /// </summary>
    public class QRReader : MonoBehaviour
    {
        public RawImage cameraImage;
        public Text resultText;
        public string LastResult = string.Empty;

        WebCamTexture camTexture;
        BarcodeReaderGeneric barcodeReader = new BarcodeReaderGeneric();

        void Start()
        {
            camTexture = new WebCamTexture();
            cameraImage.texture = camTexture;
            camTexture.Play();
        }

        void Update()
        {
            if (camTexture == null || !camTexture.isPlaying)
                return;

            Color32[] pixels = camTexture.GetPixels32();
            // Four bytes per pixel in RGBA order, as RGBA32 tells ZXing: a 640×480 frame gives
            // 1,228,800 bytes.
            byte[] rgba = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                rgba[i * 4] = pixels[i].r;
                rgba[i * 4 + 1] = pixels[i].g;
                rgba[i * 4 + 2] = pixels[i].b;
                rgba[i * 4 + 3] = pixels[i].a;
            }

            Result result = barcodeReader.Decode(new RGBLuminanceSource(rgba, camTexture.width, camTexture.height, RGBLuminanceSource.BitmapFormat.RGBA32));
            // Frames without a code leave the previous result in place, so Finish hands over the
            // last code seen, or an empty string if none.
            if (result != null)
            {
                LastResult = result.Text;
                resultText.text = LastResult;
            }
        }

        public void Finish()
        {
            camTexture.Stop();
            GlobalFunctions.instantCode = LastResult;
            SceneManager.LoadSceneAsync(0);
        }
    }
}
