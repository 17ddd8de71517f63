/*
 * Keeps the Resources prefab named after the target as a child. Repeating the previous name
 * reactivates the existing children; a new name destroys them and instantiates the named prefab at
 * local origin with unit scale.
 */
using UnityEngine;

public class LoadCorrectObjects : MonoBehaviour
{
    string previousTarget = string.Empty;

    public void SpawnCorrectObject(string targetName)
    {
        if(targetName == previousTarget)
        {
            ToggleOnOffObjects(true);
        }
        else
        {
            DestroyObjects();
            CreateObject(targetName);
        }
        previousTarget = targetName;
    }

    public void ToggleOnOffObjects(bool state)
    {
        foreach(Transform child in transform)
        {
            child.gameObject.SetActive(state);
        }
    }

    void DestroyObjects()
    {
        foreach(Transform child in transform)
        {
            // Destroy happens at the end of the frame, so the old children still exist while the
            // new one is created.
            Destroy(child.gameObject);
        }
    }

    void CreateObject(string name)
    {
        GameObject newObject = Instantiate(Resources.Load<GameObject>(name));
        newObject.transform.SetParent(transform);
        newObject.transform.localScale = Vector3.one;
        newObject.transform.localPosition = Vector3.zero;
    }
}
