// The engine's part: builds the three scenes from the real classes of src/, wired as the editor would.
using cytaFen.Misc.QR;
using Ixvonex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vuforia;

public static class Scenes
{
    /// <summary>
    /// The order sets build indices: StartScene is 0, QRTest 1, RecoScene 2, so LoadSceneAsync(0)
    /// anywhere returns to the start scene.
    /// </summary>
    public static void Register() => Engine.SetScenes(("StartScene", StartScene), ("QRTest", QRTest), ("RecoScene", RecoScene));

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent);
        return g;
    }

    /// <summary>
    /// Tagged "Canvas" so Player's screen command can find it; its size is read from Screen once,
    /// here.
    /// </summary>
    static RectTransform Canvas()
    {
        RectTransform canvas = (RectTransform)Make("Canvas", null, "Canvas").transform;
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    /// <summary>
    /// The button's sounds hang on EventUpDown's down and up events, while the Button's onClick
    /// carries its action.
    /// </summary>
    static void MakeButton(string name, Transform parent, UnityAction onClick)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<AudioSource>();
        AudioHandler sounds = button.AddComponent<AudioHandler>();
        EventUpDown upDown = button.AddComponent<EventUpDown>();
        upDown.onDown.AddListener(sounds.ClickDown);
        upDown.onUp.AddListener(sounds.ClickUp);
        button.AddComponent<Button>().onClick.AddListener(onClick);
    }

    /// <summary>
    /// Unlike MakeButton this adds no Button, so its actions come only through EventUpDown's
    /// events.
    /// </summary>
    static void MakeBackButton(Transform parent, GameObject loadingPanel)
    {
        GameObject button = Make("Back", parent);
        button.AddComponent<AudioSource>();
        BackToMainMenu back = button.AddComponent<BackToMainMenu>();
        back.loadingPanel = loadingPanel;
        EventUpDown upDown = button.AddComponent<EventUpDown>();
        upDown.onDown.AddListener(back.BackButtonPressedDown);
        upDown.onUp.AddListener(back.BackButtonOnUp);
    }

    /// <summary>
    /// camDisplay may be null and layouts empty: QRTest passes no layouts, StartScene no camera
    /// view.
    /// </summary>
    static void Orientation(RectTransform canvas, RectTransform camDisplay, params OrientationPositionChange.OrientationAlterationInstance[] layouts)
    {
        OrientationPositionChange orientation = canvas.gameObject.AddComponent<OrientationPositionChange>();
        orientation.canvas = canvas;
        orientation.camDisplay = camDisplay;
        orientation.objInstances = layouts;
    }

    static void StartScene()
    {
        RectTransform canvas = Canvas();
        GameObject startPanel = Make("StartPanel", canvas);
        Make("InputField", startPanel.transform).AddComponent<InputField>();
        GameObject loadingPanel = Make("LoadingPanel", canvas);
        Text error = Make("Error", canvas).AddComponent<Text>();

        GameObject server = Make("ServerField", canvas);
        Text serverText = Make("Text", server.transform).AddComponent<Text>();
        InputField serverField = server.AddComponent<InputField>();
        serverField.textComponent = serverText;
        IPSetter setter = server.AddComponent<IPSetter>();
        // The listener ignores the edited string and hands SetIP the Text component set as this
        // field's textComponent.
        serverField.onEndEdit.AddListener(text => setter.SetIP(serverText));

        GameObject recentPanel = Make("RecentPanel", canvas);
        // Starts hidden; Player.Find skips inactive objects, so nothing in it can be clicked until
        // FlipActive shows it.
        recentPanel.SetActive(false);
        PopulateCodeList codeList = Make("Content", Make("Viewport", recentPanel.transform).transform).AddComponent<PopulateCodeList>();

        GameObject manager = Make("StartManager");
        manager.AddComponent<AudioSource>();
        EnterCode enterCode = manager.AddComponent<EnterCode>();
        enterCode.startPanel = startPanel;
        enterCode.loadingPanel = loadingPanel;
        enterCode.errorDisplay = error;
        // The code list gets the manager object, not the EnterCode component on it.
        codeList.startManager = manager;

        MakeButton("Send", startPanel.transform, enterCode.SendTheCode);
        MakeButton("QR", startPanel.transform, enterCode.ActivateQRReader);
        MakeButton("Recent", startPanel.transform, codeList.FlipActive);
        // QuitApp sits on the start panel itself, not on the Quit button.
        MakeButton("Quit", startPanel.transform, startPanel.AddComponent<QuitApp>().Quit);

        // Only the start panel moves with orientation, to the position and size given for portrait
        // or landscape.
        Orientation(canvas, null, new OrientationPositionChange.OrientationAlterationInstance
        {
            obj = startPanel,
            portraitPos = new Vector2(0, 200),
            portraitSize = new Vector2(900, 1200),
            landscapePos = new Vector2(-400, 0),
            landscapeSize = new Vector2(1000, 800),
        });
    }

    static void QRTest()
    {
        RectTransform canvas = Canvas();
        GameObject cameraImage = Make("CameraImage", canvas);
        RawImage rawImage = cameraImage.AddComponent<RawImage>();
        cameraImage.AddComponent<FlipRawImageIf_iOS>();
        Text result = Make("Result", canvas).AddComponent<Text>();
        GameObject loadingPanel = Make("LoadingPanel", canvas);
        // Hidden here from the start, unlike the start scene's and RecoScene's loading panels,
        // which begin active.
        loadingPanel.SetActive(false);
        MakeBackButton(canvas, loadingPanel);
        Orientation(canvas, cameraImage.GetComponent<RectTransform>());

        GameObject readerObject = Make("QRReader");
        QRReader reader = readerObject.AddComponent<QRReader>();
        reader.cameraImage = rawImage;
        reader.resultText = result;
        QRChangeSceneBackup backup = readerObject.AddComponent<QRChangeSceneBackup>();
        backup.reader = reader;
        backup.text = result;
    }

    static void RecoScene()
    {
        // Tagged MainCamera so Camera.main finds it.
        GameObject arCamera = Make("ARCamera", null, "MainCamera");
        arCamera.AddComponent<Camera>();
        arCamera.AddComponent<VuforiaBehaviour>();
        arCamera.AddComponent<VuforiaOnOff>().On = true;
        // A child of the camera, so the scan line moves in the camera's local space.
        GameObject scan = Make("ScanLine", arCamera.transform);
        scan.AddComponent<MeshRenderer>();
        ScanLine scanLine = scan.AddComponent<ScanLine>();

        GameObject target = Make("ImageTarget");
        // The scene's only TrackableBehaviour, which Player's marker and lost commands drive.
        target.AddComponent<TrackableBehaviour>();
        GameObject content = Make("Content", target.transform);
        // Starts inactive, so created items under it get no Start or Update until it is shown.
        content.SetActive(false);
        CustomCloudRecoTrackableEventHandler handler = target.AddComponent<CustomCloudRecoTrackableEventHandler>();
        handler.manager = content;
        handler.scanLine = scanLine;

        RectTransform canvas = Canvas();
        Make("RawImage", canvas).AddComponent<RawImage>().enabled = false;
        GameObject loadingPanel = Make("LoadingPanel", canvas);
        Text percentage = Make("Percentage", loadingPanel.transform).AddComponent<Text>();
        MakeBackButton(canvas, loadingPanel);

        // CreateThing and ParseThings must share this object: CreateThing reaches ParseThings
        // through GetComponent, which would give null elsewhere.
        GameObject loader = Make("Loader");
        loader.AddComponent<CreateThing>().manager = content;
        ParseThings parser = loader.AddComponent<ParseThings>();
        parser.LoadingPanel = loadingPanel;
        parser.loadingDisplay = percentage;
    }
}
