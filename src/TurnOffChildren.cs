/*
 * Sets every direct child, but not deeper descendants, to the given active state.
 */
using UnityEngine;

public class TurnOffChildren : MonoBehaviour
{
    public void SetChildStates(bool state)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(state);
        }
    }
}
