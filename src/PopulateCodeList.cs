/*
 * Builds one button per code saved in PlayerPrefs under "CodeList" when enabled and destroys them
 * when disabled. Tapping a button copies its code into the EnterCode component on startManager and
 * its input field, calls SendTheCode, then toggles the panel two levels up.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopulateCodeList : MonoBehaviour
{
    public GameObject startManager;

    private void OnEnable()
    {
        RefreshList();
    }

    private void OnDisable()
    {
        ClearList();
    }

    public void FlipActive()
    {
        // Hiding the grandparent deactivates this object too, which runs OnDisable and clears the
        // list.
        transform.parent.parent.gameObject.SetActive(!transform.parent.parent.gameObject.activeSelf);
    }

    public void RefreshList()
    {
        Debug.Log("RefreshTheList!!!!:" + PlayerPrefs.GetString("CodeList"));
        if (PlayerPrefs.HasKey("CodeList"))
        { 
            // The stored format is "code/name" pairs separated by commas; an entry without a "/"
            // gets an empty name.
            string[] codeList = PlayerPrefs.GetString("CodeList").Split(',');

            // An empty stored string splits into one empty entry, which this skips; an empty entry
            // elsewhere, as in "a,,b", still makes a blank item.
            if (codeList[0] != string.Empty)
            { 

                for (int i = 0; i < codeList.Length; i++)
                {
                    string[] pair = codeList[i].Split('/');

                    GameObject codeListItem = Instantiate(Resources.Load("CodeListItemPrefab") as GameObject);
                    codeListItem.transform.Find("Code").gameObject.GetComponent<Text>().text = pair[0];
                    codeListItem.transform.Find("Name").gameObject.GetComponent<Text>().text = pair.Length > 1 ? pair[1] : string.Empty;
                    codeListItem.transform.SetParent(this.transform);
                    // Items stack 100 units apart starting 60 below the anchor: item 0 at -60,
                    // item 2 at -260.
                    codeListItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -60 + (-100 * i));
                    // SetParent keeps world scale by default, so local scale is reset to avoid
                    // items scaled by the canvas.
                    codeListItem.GetComponent<RectTransform>().localScale = Vector3.one;
                    // The listener reads the Code label at click time instead of capturing
                    // pair[0].
                    codeListItem.GetComponent<Button>().onClick.AddListener(() => CodeSelected(codeListItem.transform.Find("Code").GetComponent<Text>().text));
                }
            }
        }
    }

    void CodeSelected(string codeString)
    {
        startManager.GetComponent<EnterCode>().code = codeString;
        startManager.GetComponent<EnterCode>().startPanel.transform.Find("InputField").gameObject.GetComponent<InputField>().text = codeString;
        startManager.GetComponent<EnterCode>().SendTheCode();

        FlipActive();
    }

    void ClearList()
    {
        // Destroy takes effect at the end of the frame, so the children still exist if RefreshList
        // runs again in the same frame.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
