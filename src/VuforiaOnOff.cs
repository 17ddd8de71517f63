/*
 * On each enable, waits until the end of the frame, then sets VuforiaBehaviour.Instance.enabled to
 * On.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class VuforiaOnOff : MonoBehaviour
{
    public bool On;

    private void OnEnable()
    {
        StartCoroutine(TurnOnOff());
    }

    IEnumerator TurnOnOff()
    {
        yield return new WaitForEndOfFrame();
        VuforiaBehaviour.Instance.enabled = On;
    }
}
