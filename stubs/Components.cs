// Stands in for the Unity components and assets the scripts touch: rendering, textures, audio,
// animation, particles, cameras, physics bodies and messages, the immediate GUI and the Android bridge.
// They are plain and hold what is set on them; no rendering, sound or physics engine runs here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }

        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

        public Color GetPixel(int x, int y)
        {
            // Coordinates are always clamped to the edge, so (-3, 0) reads pixel (0, 0); Unity
            // clamps or repeats them by the texture's wrap mode.
            x = Math.Max(0, Math.Min(width - 1, x));
            y = Math.Max(0, Math.Min(height - 1, y));
            return _pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color) { _pixels[y * width + x] = color; }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            // Pixels come only from a Texture2D that Graphics.Blit put on the active
            // RenderTexture; with none, nothing is read, while Unity reads the screen.
            if (rt?.source == null) return;
            for (int y = 0; y < Math.Min(height, (int)source.height); y++)
                for (int x = 0; x < Math.Min(width, (int)source.width); x++)
                    _pixels[(y + destY) * width + x + destX] = rt.source.GetPixel(x + (int)source.x, y + (int)source.y);
        }

        public void Apply() { }
    }

    public enum RenderTextureFormat { Default = 7 }
    public enum RenderTextureReadWrite { Linear = 1 }

    public class RenderTexture : Texture
    {
        internal Texture2D source;
        public static RenderTexture active;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            // Depth, format and read-write mode are ignored and each call makes a new texture,
            // whereas Unity pools temporary textures; ReleaseTemporary does nothing.
            return new RenderTexture { width = width, height = height };
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Blit records the source instead of copying and scaling pixels, and a source that is not
        /// a Texture2D leaves nothing to read.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { dest.source = source as Texture2D; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored.
            return new Sprite { texture = texture, name = texture == null ? "" : texture.name };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset;
        /// <summary>The material whose properties were copied last.</summary>
        public Material copiedFrom;

        public Material() { }

        public void CopyPropertiesFromMaterial(Material source)
        {
            copiedFrom = source;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material { name = "Skybox" };
    }

    public static class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // No projection: the screen point becomes an offset from -0.5 to 0.5 of the screen,
            // passed through the camera's transform with z kept, so the screen centre maps to
            // TransformPoint((0, 0, z)); Unity projects through the camera's frustum.
            return transform.TransformPoint(new Vector3(p.x / Screen.width - 0.5f, p.y / Screen.height - 0.5f, p.z));
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out bool v) && v; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// A played animation stays playing until Stop, unlike Unity, where it ends with its clip.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public struct Burst
        {
            public short maxCount;
            /// <summary>
            /// The time and the minimum count are dropped.
            /// </summary>
            public Burst(float _time, short _minCount, short _maxCount) { maxCount = _maxCount; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public void SetBursts(Burst[] bursts) { system.bursts = bursts; }
        }

        public Burst[] bursts = new Burst[0];
        /// <summary>How many times Play was called.</summary>
        public int plays;
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public void Play() { plays++; }
        /// <summary>
        /// Stop does nothing, unlike Unity, which stops emission.
        /// </summary>
        public void Stop() { }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool _playing;
        float _startedAt;

        public void Play()
        {
            _playing = clip != null;
            _startedAt = Time.unscaledTime;
        }

        public void Stop() { _playing = false; }

        /// <summary>A clip that does not loop stops by itself once its length has passed.</summary>
        public bool isPlaying { get { return _playing && (loop || Time.unscaledTime - _startedAt < clip.length); } }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeAll = 126
    }

    public enum ForceMode { Force = 0, Acceleration = 5 }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    /// <summary>A body moved by its velocity each frame; nothing collides here.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
        public bool isKinematic;
        public bool detectCollisions = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // The mode is ignored and the mass is taken as 1, so a force of (0, 10, 0) with a
            // fixedDeltaTime of 0.02 adds 0.2 to velocity.y.
            velocity += force * Time.fixedDeltaTime;
        }

        internal void Move(float dt)
        {
            if (isKinematic || destroyed) return;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component { }
    public class SphereCollider : Collider { }
    public class Cloth : Component { }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Collision(GameObject other) { gameObject = other; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public enum TextAnchor { UpperCenter = 1 }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The labels drawn in this frame's OnGUI.</summary>
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }

    /// <summary>The Android bridge of a device with no other apps installed.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public T Call<T>(string methodName, params object[] args)
        {
            object result = null;
            switch (methodName)
            {
                // Methods other than these four return default(T), where Unity calls into Java and
                // throws on an unknown method.
                case "getPackageManager": result = new AndroidJavaObject("android.content.pm.PackageManager"); break;
                case "getInstalledPackages": result = new AndroidJavaObject("java.util.List"); break;
                case "size": result = 0; break;
                case "moveTaskToBack": result = true; break;
            }
            return result is T t ? t : default(T);
        }

        public T Get<T>(string fieldName) { return default(T); }

        public T GetStatic<T>(string fieldName)
        {
            object result = fieldName == "currentActivity" ? new AndroidJavaObject("android.app.Activity") : null;
            return result is T t ? t : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
