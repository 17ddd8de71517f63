/*
 * On iPhone players only, mirrors this RectTransform vertically by setting y scale to -1.
 */
using UnityEngine;

public class FlipRawImageIf_iOS : MonoBehaviour
{
    private void Awake()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, -1, 1);
        }
    }
}
