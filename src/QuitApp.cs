/*
 * Exposes Application.Quit as a public method for UI events; the call does nothing in the editor.
 */
using UnityEngine;

public class QuitApp : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
