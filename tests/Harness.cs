// Shared set-up: the content server replacement on a free loopback port, a fresh PlayerPrefs file, the
// start state, captured standard output, and frames run as Player runs them.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base class for the xunit tests that drive the app's scenes. The static fields find the
/// repository root and start the content server once for the whole run, and every test reuses that
/// address. Each test's constructor resets the global state, sends console output to a buffer,
/// loads an empty scene and runs one frame; Dispose undoes the console change and deletes the prefs
/// file. Tests then move time forward only through Frames or Until. The assembly attribute turns
/// off parallel runs, because this state is process-wide.
/// </summary>
public abstract class Harness : IDisposable
{
    /// <summary>
    /// Static initializers run in textual order, so Root is set before StartServer and QRImage read
    /// it.
    /// </summary>
    static readonly string Root = FindRoot();
    protected static readonly string Host = StartServer();
    protected static readonly string QRImage = Path.Combine(Root, "stubs/ContentServer/data/qr-sample01.png");
    /// <summary>
    /// Collects everything the app prints, for assertions and timeout messages.
    /// </summary>
    protected readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Captured before the constructor redirects Console, so Dispose can put it back.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected Harness()
    {
        // GetTempFileName creates a file with a unique name; deleting it straight away leaves each
        // test a prefs path with no file behind it.
        PlayerPrefs.file = Path.GetTempFileName();
        File.Delete(PlayerPrefs.file);
        GlobalFunctions.SetServerIP(Host);
        GlobalFunctions.SetServerPingIP("127.0.0.1");
        GlobalFunctions.protocolPrefix = "https://";
        GlobalFunctions.instantCode = string.Empty;
        GlobalFunctions.targetNum = string.Empty;
        Screen.width = 1080;
        Screen.height = 1920;
        Screen.orientation = ScreenOrientation.Portrait;
        WebCamTexture.imageFile = null;
        Console.SetOut(output);
        // Registers a single scene at index 0 with nothing in it, so each test starts from a blank
        // active scene.
        Engine.SetScenes(("Empty", () => { }));
        SceneManager.LoadSceneAsync(0);
        Frames(1);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.file);
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        // Climbs from the build output directory through its parents until one of them holds a
        // stubs folder.
        while (!Directory.Exists(Path.Combine(dir, "stubs")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    static string StartServer()
    {
        // Port 0 makes the OS pick a free port; the listener is stopped so the server can bind
        // that port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The test's output path relative to the tests folder is reused under the ContentServer
        // project, so both builds match.
        string build = Path.GetRelativePath(Path.Combine(Root, "tests"), AppContext.BaseDirectory);
        string dll = Path.Combine(Root, "stubs/ContentServer", build, "ContentServer.dll");
        Process server = Process.Start("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}");
        // Stops the server when the test process exits.
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Kill();
        using HttpClient client = new HttpClient();
        // Polls up to 151 times, 200 ms apart, about 30 s in all; at try 150 the filter fails and
        // the error propagates.
        for (int tries = 0; ; tries++)
        {
            try
            {
                // Wait wraps any failure in AggregateException, and GetStringAsync fails on a
                // non-success status as well as on a refused connection.
                client.GetStringAsync($"http://127.0.0.1:{port}/v1/mproject?projectid=none").Wait();
                return "127.0.0.1:" + port;
            }
            catch (AggregateException) when (tries < 150)
            {
                Thread.Sleep(200);
            }
        }
    }

    /// <summary>
    /// Each frame advances 1/30 s of game time, and the 15 ms sleep lets background requests make
    /// progress.
    /// </summary>
    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(1f / 30);
            Thread.Sleep(15);
        }
    }

    /// <summary>
    /// Checks done before each frame, runs eachFrame after it, and fails after 1500 frames with the
    /// captured output.
    /// </summary>
    protected void Until(Func<bool> done, Action eachFrame = null)
    {
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < 1500, "timed out; the app printed:\n" + output);
            Frames(1);
            eachFrame?.Invoke();
        }
    }

    /// <summary>
    /// Scenes are registered before loading by name, and two frames let the load and the scene's
    /// start-up run.
    /// </summary>
    protected static void Open(string scene)
    {
        Scenes.Register();
        SceneManager.LoadSceneAsync(scene);
        Frames(2);
    }

    protected static string SceneName => SceneManager.GetActiveScene().name;

    /// <summary>
    /// First throws if no object has that name.
    /// </summary>
    protected static GameObject Find(string name) => Player.Objects().First(g => g.name == name);

    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;

    protected static void Send(string code)
    {
        Player.Run("type InputField " + code);
        Player.Run("click Send");
    }

    /// <summary>
    /// One more frame after RecoScene becomes active lets its start-up run.
    /// </summary>
    protected void LoadSample()
    {
        Open("StartScene");
        Send("sample01");
        Until(() => SceneName == "RecoScene");
        Frames(1);
    }
}
