/*
 * Back-button handlers: press plays a click-down sound; release restores auto-rotation, clears
 * GlobalFunctions.instantCode, plays click-up, shows the loading panel and asynchronously loads
 * build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class BackToMainMenu : MonoBehaviour 
{
    public GameObject loadingPanel;

    public void BackButtonPressedDown()
    {
        this.gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load("ClickDown") as AudioClip);
    }

    public void BackButtonOnUp()
    {
		Screen.orientation = ScreenOrientation.AutoRotation;
		GlobalFunctions.instantCode = string.Empty;
        this.gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load("ClickUp") as AudioClip);
        loadingPanel.SetActive(true);
        SceneManager.LoadSceneAsync(0);
    }
}
