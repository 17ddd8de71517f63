/*
 * Load activates the Canvas-tagged object's child named after the scene rather than loading a
 * scene; LoadSceneOld shows that canvas's LoadingPanel and loads the scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LoadScene : MonoBehaviour
{
    public void Load(string sceneName)
    {
        GameObject.FindGameObjectWithTag("Canvas").transform.Find(sceneName).gameObject.SetActive(true);
    }

    public void LoadSceneOld(string sceneName)
    {
        GameObject.FindGameObjectWithTag("Canvas").transform.Find("LoadingPanel").gameObject.SetActive(true);
        SceneManager.LoadSceneAsync(sceneName);
    }
}
