/*
 * Builds one material from the "DefaultMat" resource with the given texture and assigns it to each
 * direct child's MeshRenderer.
 */
using UnityEngine;

public class ApplyTexturesToFakeCube : MonoBehaviour
{
    public void ApplyTexture(Texture theTexture)
    {
        Material newMat = new Material(Resources.Load("DefaultMat") as Material);
        newMat.mainTexture = theTexture;

        foreach (Transform thing in transform)
        {
            thing.gameObject.GetComponent<MeshRenderer>().material = newMat;
        }
    }
}
