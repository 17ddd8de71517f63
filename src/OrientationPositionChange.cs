/*
 * Switches UI layout between portrait and landscape based on the canvas shape: a wider-than-tall
 * canvas counts as landscape. On enable it records the canvas size with the long side first, then
 * applies the layout; Unity repeats the layout when this RectTransform's dimensions change. Each
 * listed object gets its own stored position, size and rotation, and the optional camDisplay is
 * resized from the recorded size and rotated to match Screen.orientation.
 */
using UnityEngine;

public class OrientationPositionChange : MonoBehaviour
{
    [System.Serializable]
    public class OrientationAlterationInstance
    {
        public GameObject obj;
        public Vector2 portraitPos;
        public Vector2 portraitSize;
        public Vector3 portraitRotation;
        public Vector2 landscapePos;
        public Vector2 landscapeSize;
        public Vector3 landscapeRotation;

        public void SetToLandscape()
        {
            obj.GetComponent<RectTransform>().anchoredPosition = landscapePos;
            obj.GetComponent<RectTransform>().sizeDelta = landscapeSize;
            obj.GetComponent<RectTransform>().eulerAngles = landscapeRotation;
        }

        public void SetToPortrait()
        {
            obj.GetComponent<RectTransform>().anchoredPosition = portraitPos;
            obj.GetComponent<RectTransform>().sizeDelta= portraitSize;
            obj.GetComponent<RectTransform>().eulerAngles = portraitRotation;
        }

    }

    public bool freezeRotation;

    public RectTransform canvas;

    public OrientationAlterationInstance[] objInstances;

    public RectTransform camDisplay;
    /// <summary>
    /// Canvas size with the longer side in x, e.g. a 1080x1920 canvas gives (1920, 1080); set only
    /// in OnEnable.
    /// </summary>
    Vector2 camDisplayInfo;

    private void OnEnable()
    {

        if (camDisplay != null)
        {
            // Initial size only; HandleOrientationChange overwrites it from camDisplayInfo right
            // after.
            camDisplay.sizeDelta = canvas.sizeDelta;
            camDisplay.localScale = Vector3.one;
        }

        // Must run first, because HandleOrientationChange reads camDisplayInfo and would otherwise
        // size camDisplay to zero.
        GetDefaultLandscapeValues();
        HandleOrientationChange();
    }

    /// <summary>
    /// Called by Unity when this RectTransform's size changes; the layout is recomputed from the
    /// canvas but camDisplayInfo is not remeasured.
    /// </summary>
    void OnRectTransformDimensionsChange()
    {
        HandleOrientationChange();
    }

    private void OnDestroy()
    {
        // Returns the screen to automatic rotation once this component is destroyed.
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    void HandleOrientationChange()
    {
        // A square canvas falls through to the portrait branch.
        if (canvas.sizeDelta.x > canvas.sizeDelta.y)
        {
            //Landscape Mode
            foreach (OrientationAlterationInstance instance in objInstances)
            {
                instance.SetToLandscape();
            }

            if (camDisplay != null)
            {
                // Landscape uses the recorded size as is; portrait swaps it, e.g. (1920, 1080)
                // becomes 1080 wide and 1920 tall.
                camDisplay.sizeDelta = new Vector2(camDisplayInfo.x, camDisplayInfo.y);
                camDisplay.localScale = Vector3.one;

                // Any orientation other than LandscapeLeft, including AutoRotation, gets the 180
                // degree turn.
                if (Screen.orientation == ScreenOrientation.LandscapeLeft)
                {
                    camDisplay.localEulerAngles = Vector3.forward * 0;
                    Debug.Log("Orientation: LandscapeLeft");
                }
                else
                {
                    camDisplay.localEulerAngles = Vector3.forward * 180;
                    Debug.Log("Orientation: LandscapeRight");
                }
            }
        }
        else
        {
            //Portrait Mode
            foreach (OrientationAlterationInstance instance in objInstances)
            {
                instance.SetToPortrait();
            }

            if (camDisplay != null)
            {
                camDisplay.sizeDelta = new Vector2(camDisplayInfo.y, camDisplayInfo.x);
                camDisplay.localScale = Vector3.one;

                // If Screen.orientation is neither portrait value, the previous rotation is left
                // unchanged.
                if (Screen.orientation == ScreenOrientation.Portrait)
                {
                    camDisplay.localEulerAngles = Vector3.forward * -90;
                    Debug.Log("Orientation: Portrait");
                }
                else if (Screen.orientation == ScreenOrientation.PortraitUpsideDown)
                {
                    camDisplay.localEulerAngles = Vector3.forward * 90;
                    Debug.Log("Orientation: Portrait UpsideDown");
                }
            }
        }
    }

    void GetDefaultLandscapeValues()
    {
        if (canvas.sizeDelta.x > canvas.sizeDelta.y)
        {
            camDisplayInfo = new Vector2(canvas.sizeDelta.x, canvas.sizeDelta.y);
        }
        else
        {
            camDisplayInfo = new Vector2(canvas.sizeDelta.y, canvas.sizeDelta.x);
        }
    }
}
