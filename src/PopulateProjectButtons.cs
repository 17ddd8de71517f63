using UnityEngine;
using LitJson;
using UnityEngine.UI;
public class PopulateProjectButtons : MonoBehaviour
{
    public GameObject buttonPrefab;
    public GameObject scrollViewContent;

    public ProjectObject[] projects;

    public Text descriptionTitle;
    public Text descriptionText;

    /// <summary>
    /// The content's starting height is taken as one button's height, and the content is grown to
    /// fit every button.
    /// </summary>
    public void PopulateScrollview()
    {
        //Set height of the button for easier manipulation
        float buttonHeight = scrollViewContent.GetComponent<RectTransform>().sizeDelta.y;

        //Get the total height of the scroll panel and set the new height of the parent to create a scroll
        float totalYSpace = scrollViewContent.GetComponent<RectTransform>().sizeDelta.y * projects.Length;

        //Set the size for the new scroll window
        scrollViewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollViewContent.GetComponent<RectTransform>().sizeDelta.x, totalYSpace);

        //start loop
        for (int i = 0; i < projects.Length; i++)
        {
            //make button
            GameObject button = Instantiate(buttonPrefab);

            //name button
            button.name = i.ToString();

            //set button text
            button.transform.Find("Text").GetComponent<Text>().text = projects[i]._name;

            //set parent
            button.transform.SetParent(scrollViewContent.transform);

            //Set scale
            button.transform.localScale = new Vector3(1, 1, 1);

            //correction for scalability
            float correctionValue = totalYSpace / 2 - 62.5f - 125 * i;

            //move into place
            button.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0 , correctionValue, 0);

            // A width of 0 makes the button exactly as wide as its anchors span.
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(0, buttonHeight);

            //if tapped
            button.GetComponent<Button>().onClick.AddListener(() => ButtonTapped(button.name));
        }
    }

    public void ButtonTapped(string buttonName)
    {
        Debug.Log("Button Tapped: " + buttonName);

        DisplayInformation(int.Parse(buttonName));
    }

    void DisplayInformation(int i)
    {
        string infoCompilation = string.Empty;

        infoCompilation += "Created By: " + projects[i]._username;
        infoCompilation += "\n";
        infoCompilation += "\n";
        infoCompilation += projects[i]._description;

        descriptionTitle.text = projects[i]._name;
        descriptionText.text = infoCompilation;

        // This project becomes the one whose items ParseThings loads next.
        GlobalFunctions.currentProject = projects[i];
    }
}
