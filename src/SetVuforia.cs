/*
 * Sets XRSettings.enabled from state on Awake; it is off by default.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.XR;

public class SetVuforia : MonoBehaviour
{
    public bool state = false;

    void Awake()
    {
        XRSettings.enabled = state;
    }
}
