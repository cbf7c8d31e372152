// Stand-in for the rest of UnityEngine that the scripts call: Time, Application, Debug,
// Resources, layers, attributes, UI canvas types, sprites, particles, GL drawing and audio
// sources. Nothing is drawn or heard: what would be drawn or played is kept for the host to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values: the stub always reports a playing build outside the editor, where Unity
        /// reports the real state.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }

        /// <summary>Ends the frame loop at the end of this frame.</summary>
        public static void Quit()
        {
            Engine.RequestQuit();
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host and tests to read.</summary>
        public static event Action<string> Logged;

        public static bool Quiet;

        private static void Write(string line)
        {
            if (Logged != null)
            {
                Logged(line);
            }
            if (!Quiet)
            {
                Console.WriteLine(line);
            }
        }

        public static void Log(object message) { Write("[Log] " + message); }
        public static void LogWarning(object message) { Write("[Warning] " + message); }
        public static void LogError(object message) { Write("[Error] " + message); }
        public static void LogException(Exception exception) { Write("[Exception] " + exception); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
    }

    public static class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static T Load<T>(string path) where T : Object
        {
            return assets.Where(a => a.Key == path).Select(a => a.Value).OfType<T>().FirstOrDefault();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return assets.Where(a => a.Key == path || a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
        }
    }

    public static class LayerMask
    {
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        /// <summary>-1 for a name the host did not declare.</summary>
        public static int NameToLayer(string layerName)
        {
            foreach (var pair in names)
            {
                if (pair.Value == layerName)
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            string layerName;
            return names.TryGetValue(layer, out layerName) ? layerName : string.Empty;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<long> ignoredLayers = new HashSet<long>();

        private static long Key(int a, int b)
        {
            return ((long)Math.Min(a, b) << 32) | (uint)Math.Max(a, b);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add(Key(layer1, layer2));
            }
            else
            {
                ignoredLayers.Remove(Key(layer1, layer2));
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredLayers.Contains(Key(layer1, layer2));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public static class Gizmos
    {
        /// <summary>Editor drawing: nothing is drawn.</summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Sprite : Object
    {
        public Sprite(Bounds bounds) { this.bounds = bounds; }

        public Bounds bounds { get; private set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;

        /// <summary>The sprite's bounds placed at the transform.</summary>
        public Bounds bounds
        {
            get
            {
                // Size is the sprite's size times lossyScale, with the transform's rotation
                // ignored, whereas Unity's renderer bounds enclose the rotated sprite.
                Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(sprite == null ? Vector3.zero : sprite.bounds.center), size);
            }
        }

        /// <summary>True while the bounds overlap the camera's view.</summary>
        public bool isVisible
        {
            get
            {
                Bounds b = bounds;
                Rect view = Engine.CameraView;
                return gameObject.activeInHierarchy && b.max.x >= view.xMin && b.min.x <= view.xMax && b.max.y >= view.yMin && b.min.y <= view.yMax;
            }
        }
    }

    /// <summary>Emits for its duration once enabled, then stops; no particles exist.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        /// <summary>How long the last emitted particles live once emission has ended.</summary>
        public float startLifetime = 0.5f;
        private float elapsed;
        private float lifeLeft;
        internal MinMaxCurve startSpeed = new MinMaxCurve(5f);

        public bool isEmitting { get; private set; }

        public MainModule main { get { return new MainModule(this); } }

        public void Play()
        {
            elapsed = 0f;
            isEmitting = true;
        }

        public void Stop()
        {
            if (isEmitting)
            {
                isEmitting = false;
                lifeLeft = startLifetime;
            }
        }

        public bool IsAlive()
        {
            return isEmitting || lifeLeft > 0f;
        }

        internal override void EngineEnable()
        {
            // Plays on every enable, unlike Unity, which starts a system on enable only when
            // play-on-awake is set.
            Play();
        }

        internal override void EngineDisable()
        {
            Stop();
        }

        internal override void EngineFrame()
        {
            elapsed += Time.deltaTime;
            lifeLeft -= Time.deltaTime;
            // Emission always ends once duration has passed, so nothing loops, while Unity's
            // particle systems loop by default.
            if (isEmitting && elapsed >= duration)
            {
                Stop();
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve startSpeed
            {
                get { return system.startSpeed; }
                set { system.startSpeed = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string shaderName)
        {
            // Any name gives a new shader here, unlike Unity, which returns null for a shader it
            // cannot find.
            return new Shader { name = shaderName };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; private set; }

        public bool SetPass(int pass)
        {
            // Always succeeds, unlike Unity, which returns false when the pass cannot be used. The
            // material is only recorded, and the next GL.Begin attaches it to its batch.
            GL.material = this;
            return true;
        }
    }

    /// <summary>Immediate-mode drawing: each finished Begin..End batch is kept in Batches.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLES = 4;
        public const int QUADS = 7;

        public static readonly List<Batch> Batches = new List<Batch>();

        internal static Material material;
        private static Batch current;
        private static UnityEngine.Color color = UnityEngine.Color.white;

        public static void Begin(int mode)
        {
            current = new Batch { Mode = mode, Color = color, Material = material };
        }

        public static void Color(UnityEngine.Color c)
        {
            color = c;
            if (current != null)
            {
                current.Color = c;
            }
        }

        public static void Vertex3(float x, float y, float z)
        {
            current.Vertices.Add(new Vector3(x, y, z));
        }

        public static void End()
        {
            Batches.Add(current);
            current = null;
        }

        public class Batch
        {
            public int Mode;
            public UnityEngine.Color Color;
            public Material Material;
            public readonly List<Vector3> Vertices = new List<Vector3>();
        }
    }

    /// <summary>A silent clip of a given length.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    /// <summary>Plays a clip in real time, stopping at its end unless it loops; no sound is made.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float time;
        private bool paused;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0f;
            paused = false;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = paused || isPlaying;
            paused = false;
        }

        internal override void EngineFrame()
        {
            if (!isPlaying)
            {
                return;
            }
            time += Time.unscaledDeltaTime;
            if (time >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    time %= clip.length;
                }
                else
                {
                    isPlaying = false;
                }
            }
        }
    }
}
