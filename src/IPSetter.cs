/*
 * Shows GlobalFunctions.ServerIP in this object's input field; SetIP stores a new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class IPSetter : MonoBehaviour
{
    void Awake()
    {
        gameObject.GetComponent<InputField>().text = GlobalFunctions.ServerIP();
    }

    public void SetIP(Text text)
    {
        GlobalFunctions.SetServerIP(text.text);
    }
}
