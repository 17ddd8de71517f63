// The start: does the engine's part. Builds the scenes, runs the frames and turns typed lines into input.
// Usage: Player SERVER_HOST[:PORT] PING_IP, then lines on standard input (see README.md).
using System.Collections.Concurrent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Player
{
    /// <summary>
    /// Engine time advances exactly this much per frame, whatever real time passes; the sleep in
    /// Frame is (int)33.33 = 33 ms.
    /// </summary>
    const float FrameTime = 1f / 30;

    static void Main(string[] args)
    {
        GlobalFunctions.SetServerIP(args[0]);
        GlobalFunctions.SetServerPingIP(args[1]);
        bool quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register();
        SceneManager.LoadSceneAsync(0);

        BlockingCollection<string> lines = new BlockingCollection<string>();
        // ReadLine blocks, so another thread queues lines while frames keep running;
        // CompleteAdding at end of input lets IsCompleted turn true once the queue drains, ending
        // the loop.
        Task.Run(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
                lines.Add(line);
            lines.CompleteAdding();
        });
        while (!quit && !lines.IsCompleted)
        {
            Frame();
            // TryTake does not wait: at most one command runs per frame.
            if (lines.TryTake(out string line))
                Run(line);
        }
    }

    static void Frame()
    {
        Engine.Frame(FrameTime);
        Thread.Sleep((int)(FrameTime * 1000));
    }

    public static void Run(string line)
    {
        // At most three parts keeps spaces in typed text: "type Name hello there" gives "type",
        // "Name", "hello there". An empty line yields one empty word and the help text.
        string[] words = line.Trim().Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "type":
                    InputField field = Find(words[1]).GetComponent<InputField>();
                    field.text = words.Length > 2 ? words[2] : "";
                    // onEndEdit is raised by hand, as when a person finishes editing, so its
                    // listeners run now.
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "click":
                    Click(Find(words[1]));
                    break;
                case "screen":
                    Screen.width = int.Parse(words[1]);
                    Screen.height = int.Parse(words[2]);
                    // "screen 1920 1080" gives LandscapeLeft; a square or taller screen gives
                    // Portrait.
                    Screen.orientation = Screen.width > Screen.height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
                    // The canvas takes Screen's size only when built, so a resize must be pushed
                    // to it here.
                    GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
                    break;
                case "marker":
                    // The first TrackableBehaviour in the scene is used; with none, First throws
                    // and Run reports it.
                    TrackableBehaviour trackable = Trackable();
                    trackable.TrackableName = words[1];
                    trackable.SetStatus(TrackableBehaviour.Status.TRACKED);
                    break;
                case "lost":
                    Trackable().SetStatus(TrackableBehaviour.Status.NO_POSE);
                    break;
                case "camera":
                    WebCamTexture.imageFile = words[1];
                    break;
                case "wait":
                    // The limit is reparsed each pass and frames run until their summed time
                    // reaches it, so "wait 1" runs about 30 frames; typed lines queue meanwhile.
                    for (float waited = 0; waited < float.Parse(words[1]); waited += FrameTime)
                        Frame();
                    break;
                case "show":
                    Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
                    foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                        Show(root, "  ");
                    break;
                default:
                    Console.WriteLine("Commands: type FIELD TEXT, click BUTTON, screen W H, marker NAME, lost, camera FILE, wait SECONDS, show");
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Cannot " + line + ": " + e.Message);
        }
    }

    // Like the event system, a click on a label goes to the nearest object above it that handles it.
    public static void Click(GameObject button)
    {
        // Climbs from a label to the first ancestor with an event handler or Button; if none
        // exists, parent becomes null and the exception is reported by Run.
        while (button.GetComponent<IEventSystemHandler>() == null && button.GetComponent<Button>() == null)
            button = button.transform.parent.gameObject;
        PointerEventData pointer = new PointerEventData();
        foreach (IPointerDownHandler handler in button.GetComponents<IPointerDownHandler>())
            handler.OnPointerDown(pointer);
        foreach (IPointerUpHandler handler in button.GetComponents<IPointerUpHandler>())
            handler.OnPointerUp(pointer);
        button.GetComponent<Button>()?.onClick.Invoke();
    }

    static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));

    // Every object of the loaded scene, parents before their children.
    public static IEnumerable<GameObject> Objects() => SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(Tree);

    /// <summary>
    /// Matches the object's name or its Text's content, skipping inactive objects; the first match
    /// in parent-before-child order wins, and no match makes First throw.
    /// </summary>
    public static GameObject Find(string name) => Objects().First(g => (g.name == name || g.GetComponent<Text>()?.text == name) && g.activeInHierarchy);

    static TrackableBehaviour Trackable() => Objects().Select(g => g.GetComponent<TrackableBehaviour>()).First(t => t != null);

    static void Show(GameObject g, string indent)
    {
        // "(off)" marks only objects switched off themselves; children of an off parent print
        // unmarked.
        string line = indent + g.name + (g.activeSelf ? "" : " (off)") + " at " + g.transform.localPosition;
        foreach (Component c in g.GetComponents<Component>())
            line += c switch
            {
                Text text => " text \"" + text.text + "\"",
                InputField field => " field \"" + field.text + "\"",
                TextMesh mesh => " 3D text \"" + mesh.text + "\"",
                RawImage image => image.enabled ? " image " + image.texture?.name : " image off",
                Renderer renderer => renderer.enabled ? " shown " + renderer.material?.mainTexture?.name : " hidden",
                _ => "",
            };
        Console.WriteLine(line);
        foreach (Transform child in g.transform)
            Show(child.gameObject, indent + "  ");
    }
}
