// Stand-in for the Unity engine: time, input, the application, rendering and sound objects that
// only keep their values, and scene loading.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// This is a constant here, where in Unity it is a property that can be set.
        /// </summary>
        public const float fixedDeltaTime = 0.02f;
        internal static bool sInFixedStep;
        static float sDeltaTime;
        public static float timeScale = 1;
        public static float time { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>The frame's scaled time, or the fixed step inside FixedUpdate.</summary>
        public static float deltaTime => sInFixedStep ? fixedDeltaTime : sDeltaTime;

        internal static void Reset() { time = fixedTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = sDeltaTime = 0; timeScale = 1; }

        /// <summary>Every frame lasts 0.02 s of real time, so runs repeat exactly.</summary>
        internal static void Advance()
        {
            unscaledDeltaTime = 0.02f;
            unscaledTime += unscaledDeltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
            sDeltaTime = unscaledDeltaTime * timeScale;
            time += sDeltaTime;
        }
    }

    public enum KeyCode { None, Escape }

    /// <summary>The gamepads: the host sets which named buttons, axes and keys are held before a frame.</summary>
    public static class Input
    {
        static Dictionary<string, float> sNow = new Dictionary<string, float>(), sBefore = new Dictionary<string, float>();

        public static void SetState(Dictionary<string, float> state) { sBefore = sNow; sNow = new Dictionary<string, float>(state); }
        internal static void Clear() { sBefore = new Dictionary<string, float>(); sNow = new Dictionary<string, float>(); }

        static bool Held(Dictionary<string, float> state, string name) => state.TryGetValue(name, out float v) && v != 0;
        /// <summary>
        /// It gives the value the host set, as it is, with none of the smoothing Unity applies to
        /// keyboard axes.
        /// </summary>
        public static float GetAxis(string name) => sNow.TryGetValue(name, out float v) ? v : 0;
        public static bool GetButtonDown(string name) => Held(sNow, name) && !Held(sBefore, name);
        public static bool GetButtonUp(string name) => !Held(sNow, name) && Held(sBefore, name);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    }

    public static class Application
    {
        public static bool sQuitRequested;
        /// <summary>Asks the host loop to stop.</summary>
        public static void Quit() { sQuitRequested = true; }
    }

    public struct LayerMask { }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetColor(string property, Color value) { colors[property] = value; }
        public void SetFloat(string property, float value) { floats[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public float time = 0.2f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour { public float orthographicSize = 5; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until something sets it otherwise, while in Unity it turns false
        /// when a clip that is not looping ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.sActiveScene };
        /// <summary>Carried out at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { Host.sPendingScene = sceneBuildIndex; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { mListeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in mListeners.ToArray()) a(); }

        /// <summary>A copy whose listeners call the copies of their targets, for Instantiate.</summary>
        internal UnityEvent Remapped(System.Func<object, object> remap)
        {
            // Unity's Instantiate does not carry over listeners added with AddListener, since they
            // are not serialized; the copy here keeps each one, retargeted.
            var copy = new UnityEvent();
            foreach (UnityAction a in mListeners)
                copy.mListeners.Add(a.Target == null ? a : (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), remap(a.Target), a.Method));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems { internal class EventSystem { } }

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { }

    public struct ColorBlock { public Color disabledColor; }

    public class Scrollbar : Behaviour
    {
        float mSize = 1;
        public ColorBlock colors;
        public float size { get => mSize; set => mSize = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Form fields kept in the order they were added.</summary>
    public class WWWForm
    {
        public readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, int i) { fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString())); }
    }

    /// <summary>Stands in for the score server: nothing goes to the network, sent requests are kept for the host.</summary>
    public class UnityWebRequest
    {
        public static readonly List<UnityWebRequest> sSent = new List<UnityWebRequest>();
        public string url;
        public WWWForm form;
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { url = uri, form = formData };
        public UnityWebRequest SendWebRequest() { sSent.Add(this); return this; }
    }
}
