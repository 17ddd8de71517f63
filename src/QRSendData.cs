/*
 * Passes the QRReader's LastResult to EnterCode when its raw length equals codeLength; it fills
 * the input field and submits, and other lengths are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using cytaFen.Misc.QR;


public class QRSendData : MonoBehaviour
{

    public EnterCode enterCodeObject;

    public void SendQRCode()
    {
        string theString = gameObject.GetComponent<QRReader>().LastResult;
        if(theString.Length == GlobalFunctions.codeLength)
        {
            enterCodeObject.code = theString;
            enterCodeObject.startPanel.transform.Find("InputField").gameObject.GetComponent<InputField>().text = theString;
            enterCodeObject.SendTheCode();
        }
    }

   
}
