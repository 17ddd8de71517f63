// Stand-in for the Vuforia AR SDK: the host sets which marker the camera sees (SetStatus) and reads the finder's state.
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            UNKNOWN,
            NO_POSE,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED,
        }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public string TrackableName;
        public Status CurrentStatus { get; private set; } = Status.NO_POSE;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        public void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            CurrentStatus = status;
            handlers.ForEach(h => h.OnTrackableStateChanged(previous, status));
        }
    }

    public class TargetFinder
    {
        public bool recognising = true;
        public void Stop() => recognising = false;
        public void StartRecognition() => recognising = true;

        /// <summary>
        /// Nothing is cleared and destroyGameObjects is ignored here; Vuforia removes the targets
        /// found so far and, if asked, destroys their game objects.
        /// </summary>
        public void ClearTrackables(bool destroyGameObjects)
        {
        }
    }

    public class ObjectTracker
    {
        public TargetFinder TargetFinder { get; } = new TargetFinder();
    }

    public class TrackerManager
    {
        readonly ObjectTracker tracker = new ObjectTracker();
        public static TrackerManager Instance { get; } = new TrackerManager();
        public T GetTracker<T>() where T : class => tracker as T;
    }

    public class VuforiaBehaviour : Behaviour
    {
        public static VuforiaBehaviour Instance { get; private set; }

        void Awake() => Instance = this;
    }
}
