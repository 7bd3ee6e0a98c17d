// Plain stand-in for UnityEngine's rendering types, written from this project's calls. Nothing is
// drawn: cameras, lights, renderers, materials, textures and particle systems keep the values set
// on them; ScreenCapture writes a blank PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        public static Camera main
        {
            get
            {
                foreach (var c in all)
                    if (c.isActiveAndEnabled && c.go.IsLive && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        internal override void OnAttached() => all.Add(this);
        internal override void OnRemoved() => all.Remove(this);
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Render draws nothing in this stub and leaves the target texture untouched, unlike Unity,
        /// which renders the camera's view into its target.
        /// </summary>
        public void Render() { }
    }

    public class AudioClip : Object { public float length { get; set; } }

    /// <summary>Unity's own audio source: keeps its clip and settings; plays for the clip's length.</summary>
    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => startedAt >= 0 && (loop || Time.time - startedAt < (clip?.length ?? 0));
        /// <summary>
        /// In this stub, pitch does not change how long isPlaying stays true, unlike Unity, where a
        /// higher pitch plays the clip faster and ends it sooner.
        /// </summary>
        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = -1f; }
        public void PlayOneShot(AudioClip c) { }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightType type { get; set; } = LightType.Point;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Find always gives a new shader here, even for an unknown name, unlike Unity, which
        /// returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// A new blank 4x4 texture comes back on each call here, unlike Unity, which returns one
        /// shared white texture.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Always gives the same 1x1 blank PNG, whatever the texture's size or pixels, unlike
        /// Unity, which encodes the texture's own contents.
        /// </summary>
        public byte[] EncodeToPNG() => BlankPng.Bytes;
        /// <summary>
        /// Any non-empty data counts as loaded here, and width and height stay as they were, unlike
        /// Unity, which decodes the image, resizes the texture and returns false for data it cannot
        /// read.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; keywords.UnionWith(source.keywords); }
        public Shader shader { get; set; }
        public bool enableInstancing { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        /// <summary>
        /// A color set by ID is stored apart from the same color set by name, so GetColor("_Color")
        /// does not see it, unlike Unity, where both address the same property.
        /// </summary>
        public void SetColor(int id, Color c) => props["#" + id] = c;
        public Color GetColor(int id) => GetColor("#" + id);
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetInt(string n, int i) => props[n] = (float)i;
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => props.TryGetValue(n, out var v) ? v as Texture : null;
        public void EnableKeyword(string k) => keywords.Add(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void Clear() => props.Clear();
        internal void CopyTo(MaterialPropertyBlock other) { other.props.Clear(); foreach (var p in props) other.props[p.Key] = p.Value; }
    }

    public class Renderer : Component
    {
        Material[] mats = { null };
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool isVisible => isEnabled && go.activeInHierarchy;
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        /// <summary>
        /// Gives the shared material itself here, or a new one with no shader when none is set,
        /// unlike Unity, which gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (mats.Length == 0) mats = new Material[1];
                if (mats[0] == null) mats[0] = new Material((Shader)null);
                return mats[0];
            }
            set => sharedMaterial = value;
        }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
        public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
        /// <summary>
        /// These bounds are the transform's position and lossy scale, unlike Unity, which takes
        /// them from the mesh or sprite being drawn.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public int sortingOrder { get; set; }
        public void SetPropertyBlock(MaterialPropertyBlock b) => b.CopyTo(block);
        public void GetPropertyBlock(MaterialPropertyBlock b) => block.CopyTo(b);
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public void SetPosition(int i, Vector3 p) => points[i] = p;
        public Vector3 GetPosition(int i) => points[i];
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float played;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        internal Vector3 shapeScale = Vector3.one;
        public bool IsAlive() => IsAlive(true);
        /// <summary>
        /// Alive here means only playing, unlike Unity, where a stopped system stays alive until
        /// its remaining particles die.
        /// </summary>
        public bool IsAlive(bool withChildren) => playing || withChildren && GetComponentsInChildren<ParticleSystem>().Any(c => c != this && c.playing);
        internal float rate = 10f;
        internal bool emissionEnabled = true;
        internal Color startColor = Color.white;
        internal float startSize = 1f, startSpeed = 5f, startLifetime = 5f, simulationSpeed = 1f;
        internal bool playOnAwake = true;
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true; played = 0;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Stop(false);
        }
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior) => Stop(withChildren);
        /// <summary>
        /// Pausing makes isStopped true in this stub, unlike Unity, which keeps a paused system
        /// apart from a stopped one.
        /// </summary>
        public void Pause() { playing = false; }
        public void Clear() { }
        public void Emit(int count) { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value.constant; }
            public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value.constant; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constant; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public float rateOverTimeMultiplier { get => ps.rate; set => ps.rate = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve(f);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
    }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
    }

    public struct Resolution
    {
        public int width, height;
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; } = Color.gray;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// The file is written at once here, with a blank image and without superSize, unlike
        /// Unity, which captures the rendered screen at the end of the frame.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, BlankPng.Bytes);
        }
        public static void CaptureScreenshot(string filename, int superSize) => CaptureScreenshot(filename);
    }

    /// <summary>A 1x1 black PNG: the blank picture every capture gives.</summary>
    internal static class BlankPng
    {
        internal static byte[] Bytes => Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>A whole sprite: its inner UVs span the texture.</summary>
        public static Vector4 GetInnerUV(Sprite sprite) => new Vector4(0, 0, 1, 1);
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
    }

    /// <summary>Immediate-mode labels: what OnGUI draws this frame, kept so the host can show it.</summary>
    public static class GUI
    {
        internal static readonly System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
        public static void Label(Rect position, string text) => labels.Add(text);
    }
}
