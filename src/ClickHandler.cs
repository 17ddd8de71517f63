using UnityEngine;

/// <summary>
/// ClickHandler raycasts every new touch into the scene and sends Clicked
/// to objects tagged 'Clickable'.
/// </summary>
public class ClickHandler : MonoBehaviour
{

    void Update()
    {
        TapSelect();
    }

    void TapSelect()
    {
        foreach (Touch touch in Input.touches)
        {
            // Only touches that have just begun count, so a tap fires once, and every finger is
            // checked.
            if (touch.phase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "Clickable")
                    {

                        hit.transform.SendMessage("Clicked");

                    }
                }
            }
        }

    }
}
