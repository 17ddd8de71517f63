using UnityEngine;

/// <summary>
/// Sweeps the scan line down across the camera view, starting over at the far edge.
/// </summary>
public class ScanLine : MonoBehaviour
{
    public float top = 1f;
    public float bottom = -1f;
    public float speed = 1f;

    void Update()
    {
        transform.localPosition = transform.localPosition + Vector3.down * speed * Time.deltaTime;

        if (transform.localPosition.y < bottom)
        {
            ResetAnimation();
        }
    }

    public void ResetAnimation()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, top, transform.localPosition.z);
    }
}
