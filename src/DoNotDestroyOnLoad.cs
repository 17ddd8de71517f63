/*
 * Keeps this game object alive across later scene loads, starting from Start.
 */
using UnityEngine;

public class DoNotDestroyOnLoad : MonoBehaviour
{
    void Start()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
    }
}
