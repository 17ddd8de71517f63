// Stand-in for the Unity engine's modules: UnityEngine.UI, .Events, .EventSystems, .Serialization,
// .SceneManagement, .Video and .XR.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(c => c());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => calls.ToList().ForEach(c => c(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is dropped in this stub; Unity's attribute keeps it in its oldName
        /// property.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class InputField : Behaviour
    {
        [SerializeField]
        string value = "";
        public Text textComponent;
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get => value;
            set
            {
                this.value = value;
                if (textComponent != null)
                    textComponent.text = value;
            }
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        public string name => Engine.sceneName;
        public GameObject[] GetRootGameObjects() => Engine.roots.ToArray();
    }

    // Scenes are built by the host's builders (Engine.SetScenes) at the end of the frame.
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Load(Engine.Index(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene();
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url,
    }

    public enum VideoAudioOutputMode
    {
        None,
        AudioSource,
    }

    // Prepare raises prepareCompleted on the next update once a url is set; Play plays until Stop.
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public bool playOnAwake = true;
        public VideoAudioOutputMode audioOutputMode;
        public VideoSource source;
        public string url;
        bool preparing;
        float start;
        public event EventHandler prepareCompleted;
        /// <summary>
        /// This stub gives a fixed 16 by 16 texture that never changes, whereas Unity's player
        /// writes the video's frames into its texture.
        /// </summary>
        public Texture texture { get; } = new Texture2D(16, 16) { name = "VideoTexture" };
        public bool isPlaying { get; private set; }
        public double time => isPlaying ? Time.time - start : 0;

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        /// <summary>
        /// This stub has an empty body, so no audio is routed; Unity sends the given track to that
        /// AudioSource.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        /// <summary>
        /// Only a non-empty url prepares here; Unity also prepares a VideoClip source.
        /// </summary>
        public void Prepare() => preparing = !string.IsNullOrEmpty(url);

        void Update()
        {
            if (preparing)
            {
                preparing = false;
                prepareCompleted?.Invoke(this);
            }
        }

        public void Play()
        {
            if (!isPlaying)
                Console.WriteLine("Video playing: " + url);
            isPlaying = true;
            start = Time.time;
        }

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled;
    }
}
