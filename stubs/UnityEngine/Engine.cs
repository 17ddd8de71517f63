// Stand-in for the Unity engine: the frame loop, coroutines and scenes that the host (Player) drives.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>(), kept = new List<GameObject>(), doomed = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static (string name, Action build)[] scenes = new (string, Action)[0];
        static int pending = -1;
        static TaskCompletionSource loading;
        internal static bool building;
        internal static string sceneName = "";

        public static void SetScenes(params (string name, Action build)[] list) => scenes = list;

        internal static AsyncOperation Load(int index)
        {
            // Only the last index asked for before the frame's end is built, at that end, and
            // every operation handed out meanwhile completes with it; Unity loads each requested
            // scene.
            pending = index;
            loading ??= new TaskCompletionSource();
            return new AsyncOperation { task = loading.Task };
        }

        internal static int Index(string name) => Array.FindIndex(scenes, s => s.name == name);

        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;
            List<Behaviour> live = All().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.isActiveAndEnabled).ToList();
            foreach (Behaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (Behaviour b in live.Where(b => b.isActiveAndEnabled))
                Call(b, "Update");
            Resume(false);
            Resume(true);
            foreach (GameObject g in doomed.ToList())
                DestroyNow(g);
            doomed.Clear();
            if (pending >= 0)
                LoadNow();
            Input.touches = new Touch[0];
            Input.keysDown.Clear();
        }

        static void LoadNow()
        {
            (string name, Action build) scene = scenes[pending];
            pending = -1;
            foreach (GameObject g in roots.ToList())
                DestroyNow(g);
            Time.timeSinceLevelLoad = 0;
            sceneName = scene.name;
            Build(scene.build);
            TaskCompletionSource done = loading;
            loading = null;
            done.SetResult();
        }

        // Builds objects as a scene load or Instantiate does: every field is set before Awake and OnEnable run.
        internal static void Build(Action build)
        {
            bool was = building;
            building = true;
            List<GameObject> before = roots.ToList();
            build();
            building = was;
            if (!was)
                foreach (GameObject g in roots.Except(before).ToList())
                    Each(g, Wake);
        }

        internal static IEnumerable<GameObject> All() => roots.Concat(kept).ToList().SelectMany(Tree);

        internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Each(GameObject g, Action<Component> act)
        {
            foreach (GameObject o in Tree(g).ToList())
                foreach (Component c in o.components.ToList())
                    act(c);
        }

        internal static void Wake(Component c)
        {
            if (building || c is not Behaviour b || !b.gameObject.activeInHierarchy)
                return;
            if (!b.awake)
            {
                b.awake = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.isActiveAndEnabled)
            {
                b.isActiveAndEnabled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            if (c is Behaviour b && b.isActiveAndEnabled)
            {
                b.isActiveAndEnabled = false;
                Call(b, "OnDisable");
            }
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed)
                return;
            Each(g, Sleep);
            Each(g, c =>
            {
                if (c is Behaviour b && b.awake)
                    Call(b, "OnDestroy");
            });
            foreach (GameObject o in Tree(g))
                o.destroyed = true;
            g.transform.Detach();
        }

        internal static bool Call(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m == null)
                return false;
            try
            {
                // A Start that returns IEnumerator is called but its iterator is dropped, so
                // unlike Unity it never runs as a coroutine.
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static Coroutine Run(Coroutine c)
        {
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            c.frame = Time.frameCount;
            c.wait = more ? c.routine.Current : null;
            if (c.wait is WaitForSeconds w)
                c.until = Time.time + w.seconds;
            if (!more)
                coroutines.Remove(c);
        }

        static void Resume(bool endOfFrame)
        {
            // A routine that yields a Coroutine, an IEnumerator or any value not matched below is
            // never resumed, where Unity resumes it when that wait ends.
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if (endOfFrame ? c.wait is WaitForEndOfFrame : c.wait switch
                {
                    null => c.frame < Time.frameCount,
                    AsyncOperation op => op.isDone,
                    WaitForSeconds => Time.time >= c.until,
                    _ => false,
                })
                    Step(c);
            }
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal float until;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Task task;
        public bool isDone => task.IsCompleted;
    }
}
