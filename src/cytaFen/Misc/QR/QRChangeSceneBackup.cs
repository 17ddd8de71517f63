using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace cytaFen.Misc.QR
{
    /// <summary>
    /// Calls reader.Finish whenever the watched text changes, which counts as a successful read.
    /// </summary>
    public class QRChangeSceneBackup : MonoBehaviour
    {
        public QRReader reader;
        public Text text;
        string oldText;

        // Start is called before the first frame update
        void Start()
        {
            // Records the starting text so that only a later change triggers Finish.
            oldText = text.text;
        }

        // Update is called once per frame
        void Update()
        {
            if (oldText != text.text)
            {
                oldText = text.text;
                reader.Finish();
            }
        }
    }
}
