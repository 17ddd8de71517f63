// Stand-in for the Unity engine: objects, components, transforms and Instantiate.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only a null reference tests false here; Unity also gives false for an object that has
        /// been destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = null;
            Engine.Build(() => copy = Copy(original, null));
            return copy;
        }

        /// <summary>
        /// A component fails this cast here, whereas Unity's Destroy removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        /// <summary>
        /// Any object is unparented and kept here; Unity keeps only root objects and also accepts a
        /// component.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = (GameObject)target;
            g.transform.Detach();
            Engine.kept.Add(g);
        }

        static GameObject Copy(GameObject from, Transform parent)
        {
            GameObject g = new GameObject(from.name) { tag = from.tag };
            g.activeSelf = from.activeSelf;
            if (parent != null)
                g.transform.SetParent(parent);
            foreach (Component c in from.components)
                CopyFields(c, c is Transform ? g.transform : g.AddComponent(c.GetType()));
            foreach (Transform child in from.transform)
                Copy(child.gameObject, g.transform);
            return g;
        }

        // Copies what the engine serialises: public and [SerializeField] fields; events are made new.
        static void CopyFields(object from, object to)
        {
            // Field values are shared, not copied, so a reference to an object inside the original
            // still points there; Unity points such references at the copies.
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) ? Activator.CreateInstance(f.FieldType) : f.GetValue(from));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool on = true;
        internal bool awake, started;
        public bool isActiveAndEnabled { get; internal set; }

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                if (value)
                    Engine.Wake(this);
                else
                    Engine.Sleep(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(new Coroutine { routine = routine, owner = this });
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, destroyed;
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.All().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject g = new GameObject(type.ToString());
            g.AddComponent<MeshFilter>().mesh = new Mesh();
            g.AddComponent<MeshRenderer>();
            return g;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Wake(c);
            return c;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Engine.Each(this, value ? Engine.Wake : Engine.Sleep);
        }

        public void SendMessage(string methodName)
        {
            bool found = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                found |= Engine.Call(b, methodName);
            if (!found)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum PrimitiveType
    {
        Quad,
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
        public Transform parent { get; private set; }
        /// <summary>
        /// World angles equal the local ones here with no parent rotation added, unlike Unity.
        /// </summary>
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        internal Vector3 worldPosition => parent == null ? localPosition : parent.worldPosition + localPosition;

        /// <summary>
        /// This stub matches a direct child's name only; Unity's Find also follows paths such as
        /// a/b.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p)
        {
            bool was = gameObject.activeInHierarchy;
            Detach();
            parent = p;
            if (p == null)
                Engine.roots.Add(gameObject);
            else
                p.children.Add(this);
            if (was != gameObject.activeInHierarchy)
                Engine.Each(gameObject, was ? Engine.Sleep : Engine.Wake);
        }

        internal void Detach()
        {
            if (parent == null)
                Engine.roots.Remove(gameObject);
            else
                parent.children.Remove(this);
            Engine.kept.Remove(gameObject);
            parent = null;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField]
        Vector2 size;
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }

        public Vector2 sizeDelta
        {
            get => size;
            set
            {
                bool changed = size != value;
                size = value;
                if (changed)
                    foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList())
                        Engine.Call(b, "OnRectTransformDimensionsChange");
            }
        }
    }
}
