// DESIGN.md's jobs 13 to 17: components that a scene places, driven through their public calls.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Vuforia;
using Xunit;

public class ComponentJobTests : Harness
{
    /// <summary>
    /// Activate is private and called nowhere here, so each activation counts a by-name call from
    /// the touch component.
    /// </summary>
    class Target : MonoBehaviour
    {
        public int activations;

        void Activate() => activations++;
    }

    /// <summary>
    /// With no parent, SetParent takes the new object out of Engine.roots and adds it back, so it
    /// stays a root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        return g;
    }

    [Fact]
    public void ProjectListMakesAButtonAProjectAndATapShowsItsDetails()
    {
        GameObject prefab = Make("ProjectButton");
        prefab.AddComponent<Button>();
        Make("Text", prefab.transform).AddComponent<Text>();
        GameObject content = Make("Content");
        // Starts the content at 300 by 125; with two projects the test expects 300 by 250, with
        // the width unchanged and the height doubled.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 125);
        PopulateProjectButtons list = Make("List").AddComponent<PopulateProjectButtons>();
        list.buttonPrefab = prefab;
        list.scrollViewContent = content;
        list.descriptionTitle = Make("Title").AddComponent<Text>();
        list.descriptionText = Make("Description").AddComponent<Text>();
        list.projects = new[] { new ProjectObject("p1", "First", "One", "ann", "", "", new string[0]), new ProjectObject("p2", "Second", "Two", "bob", "", "", new string[0]) };

        list.PopulateScrollview();
        Assert.Equal(new Vector2(300, 250), content.GetComponent<RectTransform>().sizeDelta);
        Transform second = content.transform.Find("1");
        Assert.Equal("Second", second.Find("Text").GetComponent<Text>().text);
        // The expected y of -62.5 is minus half of 125, the starting content height.
        Assert.Equal(new Vector3(0, -62.5f, 0), second.GetComponent<RectTransform>().anchoredPosition3D);

        second.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Second", list.descriptionTitle.text);
        // The description joins the tapped project's fourth argument, bob, and its third, Two.
        Assert.Equal("Created By: bob\n\nTwo", list.descriptionText.text);
        Assert.Same(list.projects[1], GlobalFunctions.currentProject);
        Assert.Equal("First", content.transform.Find("0").Find("Text").GetComponent<Text>().text);
    }

    [Fact]
    public void TouchesActivateTaggedObjectsWithinReachAndOpenTappedLinks()
    {
        Make("Camera").AddComponent<Camera>().tag = "MainCamera";
        Find("Camera").transform.localPosition = new Vector3(0, 0, -10);
        Make("Touch").AddComponent<BasicTouch>();
        GameObject near = Make("Near");
        near.tag = "BasicTouch";
        near.AddComponent<BoxCollider>();
        Target nearTarget = near.AddComponent<Target>();
        GameObject far = Make("Far");
        far.tag = "BasicTouch";
        far.AddComponent<BoxCollider>();
        far.transform.localPosition = new Vector3(50, 0, 100);
        Target farTarget = far.AddComponent<Target>();

        // (540, 960) is the centre of the stub's 1080 by 1920 screen; one activation in all is
        // expected, so this Stationary frame must not count.
        Input.touches = new[] { new Touch { position = new Vector2(540, 960), phase = TouchPhase.Stationary } };
        Frames(1);
        Input.touches = new[] { new Touch { position = new Vector2(590, 960), phase = TouchPhase.Began } };
        Frames(1);
        // Near sits at the origin and Far at (50, 0, 100); a tap 50 pixels right of centre is
        // expected to reach Near only.
        Assert.Equal((1, 0), (nearTarget.activations, farTarget.activations));

        Make("Clicks").AddComponent<ClickHandler>();
        GameObject link = Make("Link");
        link.transform.localPosition = new Vector3(0, 100, 0);
        link.AddComponent<TextMesh>().text = "https://example.org/about";
        link.AddComponent<ClickableLink>();
        // Link sits 100 above the origin and the touch is 100 pixels above centre; a Moved touch
        // there must not open the link.
        Input.touches = new[] { new Touch { position = new Vector2(540, 1060), phase = TouchPhase.Moved } };
        Frames(1);
        Assert.DoesNotContain("Open URL", output.ToString());
        Input.touches = new[] { new Touch { position = new Vector2(540, 1060), phase = TouchPhase.Began } };
        Frames(1);
        Assert.Contains("Open URL: https://example.org/about", output.ToString());
        Assert.Equal("Clickable", link.tag);
    }

    [Fact]
    public void LoadSceneOpensAPanelOrAnotherSceneBehindTheLoadingPanel()
    {
        Open("StartScene");
        LoadScene loader = Find("StartManager").AddComponent<LoadScene>();
        loader.Load("RecentPanel");
        Assert.True(Find("RecentPanel").activeSelf);

        loader.LoadSceneOld("QRTest");
        Assert.True(Find("LoadingPanel").activeSelf);
        // The loading panel shows at once, but the scene switch shows only after a frame ends.
        Frames(1);
        Assert.Equal("QRTest", SceneName);
    }

    [Fact]
    public void SceneHelpersDoWhatTheirScenesNeed()
    {
        GameObject parent = Make("Parent");
        GameObject child = Make("Child", parent.transform);
        Make("Grandchild", child.transform).SetActive(false);
        // SetChildStates(false) turns Child off; turning it back on leaves Grandchild off, so only
        // direct children are set.
        parent.AddComponent<TurnOffChildren>().SetChildStates(false);
        Assert.False(child.activeSelf);
        parent.GetComponent<TurnOffChildren>().SetChildStates(true);
        Assert.True(child.activeSelf);
        Assert.False(child.transform.Find("Grandchild").gameObject.activeSelf);

        LoadCorrectObjects objects = parent.AddComponent<LoadCorrectObjects>();
        objects.ToggleOnOffObjects(false);
        objects.SpawnCorrectObject("");
        Assert.True(child.activeSelf);
        objects.SpawnCorrectObject("CodeListItemPrefab");
        Frames(1);
        // Single() needs exactly one child of Parent after the frame: Child gone and the spawned
        // copy, holding a Code child, left; Destroy only queues into Engine.doomed.
        Assert.NotNull(parent.transform.Cast<Transform>().Single().Find("Code"));

        GameObject cube = Make("Cube");
        Make("Face", cube.transform).AddComponent<MeshRenderer>();
        Make("Face", cube.transform).AddComponent<MeshRenderer>();
        Texture2D texture = new Texture2D(2, 2);
        cube.AddComponent<ApplyTexturesToFakeCube>().ApplyTexture(texture);
        // Both faces should get the same texture, on a material named DefaultMat.
        Assert.All(cube.transform.Cast<Transform>(), f => Assert.Same(texture, f.GetComponent<MeshRenderer>().material.mainTexture));
        Assert.Equal("DefaultMat", cube.transform.Find("Face").GetComponent<MeshRenderer>().material.name);

        GameObject plain = Make("Plain");
        plain.AddComponent<FlipRawImageIf_iOS>();
        // The platform is IPhonePlayer only while Flipped's component is added, so the flip must
        // happen as AddComponent wakes it; restoring it keeps the static value out of other tests.
        Application.platform = RuntimePlatform.IPhonePlayer;
        GameObject flipped = Make("Flipped");
        flipped.AddComponent<FlipRawImageIf_iOS>();
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal((Vector3.one, new Vector3(1, -1, 1)), (plain.transform.localScale, flipped.transform.localScale));

        XRSettings.enabled = true;
        Make("XR").AddComponent<SetVuforia>();
        Assert.False(XRSettings.enabled);

        GameObject arCamera = Make("ARCamera");
        arCamera.AddComponent<VuforiaBehaviour>();
        arCamera.AddComponent<VuforiaOnOff>();
        Assert.True(VuforiaBehaviour.Instance.enabled);
        // VuforiaBehaviour.Awake sets Instance, which starts enabled; one frame later VuforiaOnOff
        // is expected to have disabled it.
        Frames(1);
        Assert.False(VuforiaBehaviour.Instance.enabled);

        GameObject kept = Make("Kept");
        kept.tag = "Respawn";
        kept.AddComponent<DoNotDestroyOnLoad>();
        Frames(1);
        // Object.DontDestroyOnLoad moves an object out of Engine.roots into Engine.kept; the test
        // expects the loaded scene to have no roots while the Respawn tag still finds Kept.
        SceneManager.LoadSceneAsync(0);
        Frames(1);
        Assert.Empty(SceneManager.GetActiveScene().GetRootGameObjects());
        Assert.Same(kept, GameObject.FindGameObjectWithTag("Respawn"));
        UnityEngine.Object.Destroy(kept);
        Frames(1);
    }

    [Fact]
    public void NumberKeysTurnTheUVsOfOneFace()
    {
        GameObject cube = Make("Cube");
        // Each of the 24 uvs has x equal to its index, so the asserts show where each value moved.
        cube.AddComponent<MeshFilter>().mesh = new Mesh { uv = Enumerable.Range(0, 24).Select(i => new Vector2(i, 0)).ToArray() };
        cube.AddComponent<Test>();
        Frames(1);

        Input.keysDown.Add(KeyCode.Alpha0);
        Frames(1);
        Vector2[] uvs = cube.GetComponent<MeshFilter>().mesh.uv;
        // Alpha0 turns uvs 20 to 23 one place on, so 20,21,22,23 becomes 23,20,21,22, while the
        // first four stay put.
        Assert.Equal(new float[] { 23, 20, 21, 22 }, uvs.Skip(20).Select(uv => uv.x));
        Assert.Equal(new float[] { 0, 1, 2, 3 }, uvs.Take(4).Select(uv => uv.x));

        Input.keysDown.Add(KeyCode.Alpha5);
        Frames(1);
        // Alpha5 turns uvs 0 to 3 the same way, giving 3,0,1,2.
        Assert.Equal(new float[] { 3, 0, 1, 2 }, cube.GetComponent<MeshFilter>().mesh.uv.Take(4).Select(uv => uv.x));
    }
}
