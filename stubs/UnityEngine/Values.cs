// Stand-in for the Unity engine: vectors, colours, rays, touches and the engine's enums.
using System.Globalization;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x}, {y})";
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 down => new Vector3(0, -1, 0);
        /// <summary>
        /// Any index other than 0 or 1 gives z here; Unity throws for indexes beyond 2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public record struct Color(float r, float g, float b, float a = 1);

    public record struct Color32(byte r, byte g, byte b, byte a);

    public static class ColorUtility
    {
        /// <summary>
        /// Only six or eight hex digits parse, and the '#' is optional; Unity also takes three and
        /// four digit forms and colour names.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            string hex = htmlString?.TrimStart('#') ?? "";
            if (hex.Length == 6)
                hex += "FF";
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, null, out uint v))
                return false;
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public record struct Ray(Vector3 origin, Vector3 direction);

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
    }

    public enum KeyCode
    {
        Alpha0 = 48,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation,
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
    }

    public enum AudioType
    {
        WAV,
    }
}
