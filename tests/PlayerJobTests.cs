// DESIGN.md's jobs 1 to 12, run through Player's scenes and commands.
using cytaFen.Misc.QR;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>
/// Each test starts from Harness' fresh state, drives the app through Player.Run commands (type,
/// click, camera, marker, lost, screen), and checks UI objects, GlobalFunctions, PlayerPrefs and
/// the captured console output.
/// </summary>
public class PlayerJobTests : Harness
{
    [Fact]
    public void EnteredCodeLoadsProjectFallingBackToHttpAndKeepsFiveRecentCodes()
    {
        // Five saved codes: loading sample01 puts it first and drops the oldest, aaaaaaa5, so five
        // remain.
        PlayerPrefs.SetString("CodeList", "aaaaaaa1/A,aaaaaaa2/B,aaaaaaa3/C,aaaaaaa4/D,aaaaaaa5/E");
        LoadSample();

        // Harness starts with https while the server only speaks http, so the first request fails
        // and the prefix switches to http.
        Assert.Contains("Network Error", output.ToString());
        Assert.Equal("http://", GlobalFunctions.protocolPrefix);
        Assert.Equal("Sample Project", GlobalFunctions.currentProject._name);
        Assert.Equal("demo", GlobalFunctions.currentProject._username);
        Assert.Equal("marker01", GlobalFunctions.targetNum);
        Assert.Equal("sample01", PlayerPrefs.GetString("SavedCode"));
        Assert.Equal("sample01/Sample Project,aaaaaaa1/A,aaaaaaa2/B,aaaaaaa3/C,aaaaaaa4/D", PlayerPrefs.GetString("CodeList"));
    }

    [Fact]
    public void BadCodesAndUnreachableServerShowTheirErrors()
    {
        // The entry name holds a comma; after nothere1 fails, its entry is removed and the other
        // is kept whole.
        PlayerPrefs.SetString("CodeList", "nothere1/Gone,sample01/Sample, Project");
        Open("StartScene");
        string ErrorFor(string code)
        {
            // Cleared so Until waits for a new message rather than the last one.
            Find("Error").GetComponent<Text>().text = "";
            Send(code);
            Until(() => TextOf("Error") != "");
            Assert.True(Find("StartPanel").activeSelf);
            Assert.False(Find("LoadingPanel").activeSelf);
            return TextOf("Error");
        }

        // Seven and nine characters are rejected before any request; codes must be eight long.
        Assert.Equal("Code is too Short", ErrorFor("sample0"));
        Assert.Equal("Code is too Long", ErrorFor("sample012"));
        Assert.Equal("Empty Project", ErrorFor("nothere1"));
        Assert.Equal("sample01/Sample, Project", PlayerPrefs.GetString("CodeList"));
        // A path added to the host sends the project request to another server path; each kind of
        // reply gives its own message.
        GlobalFunctions.SetServerIP(Host + "/none");
        Assert.Equal("Broken File", ErrorFor("sample01"));
        GlobalFunctions.SetServerIP(Host + "/media/image.png?");
        Assert.Equal("Empty Project", ErrorFor("sample01"));
        // An unanswered ping is reported before any project request.
        GlobalFunctions.SetServerPingIP("no-answer");
        Assert.Equal("Can't Connect to Server", ErrorFor("sample01"));
        GlobalFunctions.SetServerPingIP("127.0.0.1");
        // Ping succeeds but nothing listens on port 1, so the request fails as Broken File.
        GlobalFunctions.SetServerIP("127.0.0.1:1");
        Assert.Equal("Broken File", ErrorFor("sample01"));
    }

    [Fact]
    public void StartFillsInSavedCodeAndSendsInstantCode()
    {
        // A saved code only fills in the field; no loading starts.
        PlayerPrefs.SetString("SavedCode", "sample01");
        Open("StartScene");
        Frames(2);
        Assert.Equal("sample01", Find("InputField").GetComponent<InputField>().text);
        Assert.False(Find("LoadingPanel").activeSelf);

        // A set instantCode makes StartScene send it on opening.
        GlobalFunctions.instantCode = "sample01";
        Open("StartScene");
        Until(() => SceneName == "RecoScene");
    }

    [Fact]
    public void TappedRecentCodeIsTheOneSent()
    {
        // Entries split at every comma: "nothere1/Newer, Older" yields rows nothere1 and " Older",
        // the second having no slash and shown whole.
        PlayerPrefs.SetString("CodeList", "nothere1/Newer, Older,sample01/Sample Project");
        PlayerPrefs.SetString("SavedCode", "nothere1");
        Open("StartScene");
        Player.Run("click Recent");
        Frames(1);
        Transform rows = Find("Content").transform;
        Assert.Equal(new[] { "nothere1", " Older", "sample01" }, rows.Cast<Transform>().Select(r => r.Find("Code").GetComponent<Text>().text));
        // The third row sits 260 units down.
        Assert.Equal(new Vector2(0, -260), rows.Cast<Transform>().Last().GetComponent<RectTransform>().anchoredPosition);

        // The panel closes at once and that row's code is sent.
        Player.Run("click sample01");
        Assert.False(Find("Canvas").transform.Find("RecentPanel").gameObject.activeSelf);
        Until(() => SceneName == "RecoScene");
        Assert.Equal("sample01", GlobalFunctions.currentProject._id);
    }

    [Fact]
    public void ScannedQRCodeIsSentFromTheStartScene()
    {
        Open("QRTest");
        Text result = Find("Result").GetComponent<Text>();
        // The camera command makes the PNG the webcam image; one frame decodes it to sample01,
        // which is then sent.
        Player.Run("camera " + QRImage);
        Frames(1);
        Assert.Equal("sample01", result.text);
        Until(() => SceneName == "RecoScene");
        Assert.Equal("sample01", GlobalFunctions.currentProject._id);
    }

    [Fact]
    public void ProjectMarkerShowsContentAndLosingItRestartsTheScan()
    {
        LoadSample();
        TargetFinder finder = TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder;
        finder.StartRecognition();
        GameObject content = Find("ImageTarget").transform.Find("Content").gameObject;
        Renderer scanLine = Find("ScanLine").GetComponent<Renderer>();

        // Any marker other than targetNum (marker01) leaves content hidden and recognition
        // running.
        Player.Run("marker other001");
        Assert.False(content.activeSelf);
        Assert.True(finder.recognising);

        // The project's marker shows content, stops recognition and hides the scan line.
        Player.Run("marker marker01");
        Assert.True(content.activeSelf);
        Assert.False(finder.recognising);
        Assert.False(scanLine.enabled);

        Frames(5);
        // Losing the marker undoes all three and moves the scan line back to y 1.
        Player.Run("lost");
        Assert.False(content.activeSelf);
        Assert.True(finder.recognising);
        Assert.True(scanLine.enabled);
        Assert.Equal(1f, scanLine.transform.localPosition.y);
    }

    [Fact]
    public void ItemsAreCreatedByTypeAtTheirTransformsAndTheVideoPlays()
    {
        LoadSample();
        GameObject loading = Find("LoadingPanel");
        HashSet<string> shown = new HashSet<string>();
        // Records every percentage text shown while the panel is up, so passing through 50% can be
        // checked.
        Until(() => !loading.activeSelf, () => shown.Add(loading.transform.Find("Percentage").GetComponent<Text>().text));
        Transform content = Find("ImageTarget").transform.Find("Content");
        Until(() => content.Find("Album") != null);

        Assert.Contains("50%", shown);
        // Children appear in item order, one per type.
        Assert.Equal(new[] { "Image", "Text", "Audio", "Box", "Video", "Album" }, content.Cast<Transform>().Select(t => t.gameObject.name));
        Assert.Equal(new Vector3(0.1f, 0, -0.1f), content.Find("Image").localPosition);
        Assert.Equal(new Vector3(0, 30, 0), content.Find("Text").localEulerAngles);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), content.Find("Text").localScale);
        Assert.Equal("image.png", content.Find("Image").GetComponent<MeshRenderer>().material.mainTexture.name);
        TextMesh text = content.Find("Text").GetComponent<TextMesh>();
        Assert.Equal(("Hello AR", new Color(1, 0, 0, 1), 0.1f), (text.text, text.color, text.characterSize));
        Assert.Equal("sound", content.Find("Audio").GetComponent<AudioSource>().clip.name);
        // The box's six child faces each carry box.png.
        Assert.Equal(6, content.Find("Box").Cast<Transform>().Count(q => q.GetComponent<MeshRenderer>().material.mainTexture.name == "box.png"));

        Player.Run("marker marker01");
        Frames(3);
        RawImage screen = Find("RawImage").GetComponent<RawImage>();
        Assert.True(screen.enabled);
        // The video's texture is shown on the screen RawImage.
        Assert.Same(content.Find("Video").GetComponent<UnityEngine.Video.VideoPlayer>().texture, screen.texture);
        Assert.Contains("Video playing: http://" + Host + "/media/video.mp4", output.ToString());
        Assert.Contains("Sound playing: sound", output.ToString());
        Player.Run("lost");
        // Split into three pieces means the message appeared twice, once for each time the marker
        // was found.
        Player.Run("marker marker01");
        Frames(3);
        Assert.Equal(3, output.ToString().Split("Done Preparing Video").Length);

        // Swapping the first item id for a missing one and toggling Loader off and on reruns
        // loading; three pieces means item0006 was requested again.
        GlobalFunctions.currentProject._things[0] = "\"missing1\"";
        loading.SetActive(true);
        Find("Loader").SetActive(false);
        Find("Loader").SetActive(true);
        Until(() => !loading.activeSelf);
        Assert.Equal(3, output.ToString().Split("Loading New: http://" + Host + "/v1/mthing?thingid=item0006").Length);
    }

    [Fact]
    public void BackButtonFreesOrientationClearsInstantCodeAndOpensTheMenu()
    {
        GlobalFunctions.instantCode = "sample01";
        Open("RecoScene");
        // Back must set orientation back to AutoRotation from whatever the scene left.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Player.Run("click Back");
        Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
        Assert.Equal(string.Empty, GlobalFunctions.instantCode);
        Frames(3);
        Assert.Equal("StartScene", SceneName);
        Assert.True(Find("StartPanel").activeSelf);
        Assert.False(Find("LoadingPanel").activeSelf);
    }

    [Fact]
    public void ServerFieldShowsTheHostAndSetsTheNextRequests()
    {
        Open("StartScene");
        // The field shows the current host, and typing sets ServerIP at once; the next request
        // goes to the new address.
        Assert.Equal(Host, Find("ServerField").GetComponent<InputField>().text);
        Player.Run("type ServerField 127.0.0.1:1");
        Assert.Equal("127.0.0.1:1", GlobalFunctions.ServerIP());
        Send("sample01");
        Until(() => TextOf("Error") == "Broken File");
        Assert.Contains("Now Send: http://127.0.0.1:1/v1/mproject?projectid=sample01", output.ToString());
    }

    [Fact]
    public void ButtonsPlayClickSoundsAndQuitEndsTheApp()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Open("StartScene");
        Player.Run("click Recent");
        // One click prints ClickDown then ClickUp, in that order.
        Assert.Contains("Sound: ClickDown" + Environment.NewLine + "Sound: ClickUp", output.ToString());
        Player.Run("click Quit");
        Assert.True(quit);
        Assert.Contains("Application quit", output.ToString());
    }

    [Fact]
    public void LayoutsAndCameraDisplayFollowTheScreen()
    {
        Open("StartScene");
        RectTransform panel = Find("StartPanel").GetComponent<RectTransform>();
        Assert.Equal((new Vector2(0, 200), new Vector2(900, 1200)), (panel.anchoredPosition, panel.sizeDelta));
        // Landscape moves and resizes the panel; going back to portrait restores its position.
        Player.Run("screen 1920 1080");
        Assert.Equal((new Vector2(-400, 0), new Vector2(1000, 800)), (panel.anchoredPosition, panel.sizeDelta));
        Player.Run("screen 1080 1920");
        Assert.Equal(new Vector2(0, 200), panel.anchoredPosition);

        Open("QRTest");
        RectTransform camera = Find("CameraImage").GetComponent<RectTransform>();
        Player.Run("screen 1920 1080");
        Assert.Equal((new Vector2(1920, 1080), 0f), (camera.sizeDelta, camera.localEulerAngles.z));
        Screen.orientation = ScreenOrientation.LandscapeRight;
        // A canvas wider than tall with LandscapeRight turns the camera image 180 degrees, with no
        // frame run.
        Find("Canvas").GetComponent<RectTransform>().sizeDelta = new Vector2(1921, 1080);
        Assert.Equal(180f, camera.localEulerAngles.z);
        Player.Run("screen 1080 1920");
        // Portrait sizes it to the screen and turns it -90 degrees.
        Assert.Equal((new Vector2(1080, 1920), -90f), (camera.sizeDelta, camera.localEulerAngles.z));
    }

    [Fact]
    public void QRSendDataSendsOnlyEightCharacterResults()
    {
        Open("StartScene");
        // The field holds nothere1, so a loaded sample01 must come from the QR result.
        Player.Run("type InputField nothere1");
        QRSendData sender = Find("StartManager").AddComponent<QRSendData>();
        sender.enterCodeObject = Find("StartManager").GetComponent<EnterCode>();
        QRReader reader = Find("StartManager").AddComponent<QRReader>();
        // Kept disabled; the values below are assigned to LastResult directly.
        reader.enabled = false;

        // Seven characters are ignored: loading never starts.
        reader.LastResult = "sample1";
        sender.SendQRCode();
        Assert.False(Find("LoadingPanel").activeSelf);

        reader.LastResult = "sample01";
        sender.SendQRCode();
        Until(() => SceneName == "RecoScene");
        Assert.Equal("sample01", GlobalFunctions.currentProject._id);
    }
}
