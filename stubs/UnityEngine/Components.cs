// Stand-in for the Unity engine: camera, physics, rendering, sound and textures. Devices print what a
// person would see or hear.
using StbImageSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // Orthographic: one world unit a screen pixel, the screen's centre on the camera's position.
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.worldPosition + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0), Vector3.forward);
    }

    public static class Physics
    {
        // Tests the ray against the axis-aligned box (position, scale) of each active collider; nearest hit wins.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            foreach (GameObject g in Engine.All().Where(g => g.activeInHierarchy && g.GetComponent<Collider>() is Collider c && c.enabled))
            {
                // Uses world position with local scale and ignores rotation, unlike Unity, which
                // tests the collider's own rotated shape.
                Vector3 centre = g.transform.worldPosition, half = g.transform.localScale * 0.5f;
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    float a = (centre[i] - half[i] - ray.origin[i]) / ray.direction[i], b = (centre[i] + half[i] - ray.origin[i]) / ray.direction[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near <= far)
                {
                    hitInfo = new RaycastHit { transform = g.transform, distance = near };
                    maxDistance = near;
                }
            }
            return hitInfo.transform != null;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Renderer : Behaviour
    {
        /// <summary>
        /// A plain field that returns the shared material, unlike Unity, whose renderer.material
        /// gives a per-renderer copy.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        Vector2[] uvs = new Vector2[0];
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
    }

    public class Material : Object
    {
        public Texture mainTexture;

        internal Material()
        {
        }

        /// <summary>
        /// Copies only the name and main texture; Unity copies the shader and every property.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color;
        public float characterSize = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake = true;

        void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        public void Play()
        {
            if (clip != null)
                Console.WriteLine("Sound playing: " + clip.name);
        }

        public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound: " + clip?.name);
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal static Texture2D Decode(byte[] data, string name)
        {
            ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            // Keeps only the size and drops the pixels, unlike Unity, where a loaded texture holds
            // its image.
            return new Texture2D(image.Width, image.Height) { name = name };
        }
    }

    // The camera's frames come from the image file that the host names.
    public class WebCamTexture : Texture
    {
        public static string imageFile;
        string frameFile;
        ImageResult frame;
        public bool isPlaying { get; private set; }
        public override int width => Frame()?.Width ?? 16;
        public override int height => Frame()?.Height ?? 16;

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        ImageResult Frame()
        {
            if (frameFile != imageFile)
            {
                frameFile = imageFile;
                frame = imageFile == null ? null : ImageResult.FromMemory(File.ReadAllBytes(imageFile), ColorComponents.RedGreenBlueAlpha);
            }
            return frame;
        }

        public Color32[] GetPixels32()
        {
            byte[] d = Frame()?.Data ?? new byte[16 * 16 * 4];
            Color32[] pixels = new Color32[d.Length / 4];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color32(d[4 * i], d[4 * i + 1], d[4 * i + 2], d[4 * i + 3]);
            return pixels;
        }
    }
}
