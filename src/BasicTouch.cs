using UnityEngine;

/// <summary>
/// Requirements:  This script will need to be attached to an empty gameobject 
///                
///                The object detecting the interaction needs to be Renderable with a collider and tagged with 'BasicTouch'
/// 
///                The object needs a function call - Activate - to be added and call whatever functions you desire
/// 
/// 
/// Use:           When the raycast detects an object tagged with 'BasicTouch'
///                it triggers that object's Activate function to be triggered.
/// </summary>
public class BasicTouch : MonoBehaviour
{
    /// <summary>
    /// Taps objects tagged 'BasicTouch' and calls their Activate method.
    /// </summary>
    Touch touch;

    void Update()
    {

        // Only the first touch is checked, and in every phase, so holding a finger down calls
        // Activate once per frame.
        if (Input.touchCount > 0)
        {

            touch = Input.GetTouch(0);

            //Take the position of the touch on the screen and raycast into the scene to see if hit an object tagged as 'BasicTouch".
            Ray touchRay = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit touchHit;

            // The ray only reaches 100 units, so objects farther than that cannot be hit.
            if (Physics.Raycast(touchRay, out touchHit, 100))
            {
                if (touchHit.transform.tag == "BasicTouch")
                    touchHit.transform.gameObject.SendMessage("Activate");
            }

        }
    }
}
