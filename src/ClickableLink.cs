using UnityEngine;

/// <summary> ---- MAKE SURE THAT WHEN ADDING 'ClickableLink' to a gameobject that you also add the: --- "Click Handler script" (Assets/~Ixvonex/Scripts/ClickHandler) to an empty gameobject in the scene***
/// ClickableLink
/// Makes an object with a text mesh tappable; when clicked, its text is opened as a URL.
/// </summary>
public class ClickableLink : MonoBehaviour
{
    /// <summary>
    /// The link field is not used; the URL opened comes from the TextMesh text.
    /// </summary>
    public string link;


    void Awake()
    {

        // Sets the tag itself, so the tag "Clickable" must exist in the project's tag list.
        gameObject.tag = "Clickable";

        // Raycasts need a collider; it is made a trigger so it does not push against other bodies.
        if (gameObject.GetComponent<BoxCollider>() == null)
        {

            gameObject.AddComponent<BoxCollider>();
            gameObject.GetComponent<BoxCollider>().isTrigger = true;
        }



        // A kinematic Rigidbody is added so the object is not moved by physics.
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            gameObject.AddComponent<Rigidbody>();
            gameObject.GetComponent<Rigidbody>().isKinematic = true;
        }
    }


    public void Clicked()
    {
        Application.OpenURL(gameObject.GetComponent<TextMesh>().text);
    }
}
