// Stand-in for the game engine's runtime services: time, logging, application, input, settings
// kept for the run, registered assets, JSON, attributes and the media components that only hold
// their values (no sound, no rendering); the animator also sends its clips' animation events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        internal static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        internal static float fixedDeltaTime = 0.02f;
        public static float timeScale { get; set; } = 1;

        /// <summary>
        /// Each frame here advances by the fixed 0.02 seconds scaled by timeScale, unlike Unity,
        /// whose deltaTime is the measured time of the last frame.
        /// </summary>
        internal static void Advance()
        {
            deltaTime = fixedDeltaTime * timeScale;
            unscaledTime += fixedDeltaTime;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Host.DebugBuild; } }
        /// <summary>
        /// Messages go into Host.Logs as strings instead of Unity's console, and warnings and
        /// errors only gain a text prefix.
        /// </summary>
        public static void Log(object message) { Host.Logs.Add("" + message); }
        public static void LogWarning(object message) { Host.Logs.Add("warning: " + message); }
        public static void LogError(object message) { Host.Logs.Add("error: " + message); }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        /// <summary>
        /// This stub always gives LinuxPlayer, whatever machine it runs on, unlike Unity, which
        /// reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// Quit only raises Host.QuitRequested here, unlike Unity, where it closes the player.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        /// <summary>
        /// The height is always 720 in this stub, unlike Unity, where it is the real screen or
        /// window height.
        /// </summary>
        public static int height { get { return 720; } }
    }

    public static class QualitySettings
    {
        internal static int level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public enum KeyCode { None, A, F, T, Escape }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Touch[] touches = new Touch[0];
        internal static readonly List<GameObject> uiUnderPointer = new List<GameObject>();

        public static Vector3 mousePosition { get; internal set; }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws for an
        /// axis not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }

        internal static void EndFrame() { down.Clear(); up.Clear(); mouseDown.Clear(); mouseUp.Clear(); }

        internal static void Reset()
        {
            held.Clear(); EndFrame(); mouseHeld.Clear(); axes.Clear(); uiUnderPointer.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the run and are never written to disk, unlike Unity,
        /// which saves them between sessions.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        internal static void DeleteAll() { values.Clear(); }
    }

    public static class Resources
    {
        /// <summary>
        /// What the host registered under the path (for a component type, its root's component),
        /// else a text file shipped in the game's Resources folder, else a blank placeholder of the type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Host.Assets.TryGetValue(path, out var make))
            {
                var asset = make();
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (systemTypeInstance == typeof(TextAsset) && System.IO.File.Exists(file))
                return new TextAsset { name = path, text = System.IO.File.ReadAllText(file) };
            // A path with nothing registered still yields a new GameObject, component or blank
            // object here, unlike Unity, which returns null when no asset is found.
            if (systemTypeInstance == typeof(GameObject))
            {
                var go = new GameObject(path.Split('/').Last());
                Host.MakeAsset(go);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                var holder = (GameObject)Load(path, typeof(GameObject));
                return holder.GetComponent(systemTypeInstance) ?? holder.AddComponent(systemTypeInstance);
            }
            var blank = (Object)Activator.CreateInstance(systemTypeInstance, true);
            blank.name = path.Split('/').Last();
            return blank;
        }

        /// <summary>
        /// Without a type this stub loads a GameObject, unlike Unity, which returns whatever asset
        /// lies at the path.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// This uses System.Text.Json with fields included, which also reads public properties and
        /// needs no Serializable attribute, unlike Unity's JsonUtility, which handles serializable
        /// fields only.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        internal static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        /// <summary>While false, a scene load waits at 0.9 progress, as the engine holds it.</summary>
        public bool allowSceneActivation { get; set; } = true;
        internal void Hold() { progress = 0.9f; }
        internal void Finish() { isDone = true; progress = 1; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    // Media objects: they keep their values and do nothing else.

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Texture mainTexture;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text = "";
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayedShot { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, unlike Unity, which
        /// clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip shot, float volumeScale = 1) { lastPlayedShot = shot; }
    }

    /// <summary>
    /// Holds its parameters and the state last played. Entering a state (Play, its trigger or bool
    /// turning on, the default state when enabled) plays the controller's clip of that name; as the
    /// frame loop passes the clip's event times, each event goes by name to the animator's object.
    /// A bool turning off leaves its clip.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        AnimationClip clip;
        float clipTime;
        int nextEvent;
        public string currentState { get; private set; }
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>Set up once it has woken on an active object, and while it stays enabled there.</summary>
        public bool isInitialized { get { return awoken && isActiveAndEnabled; } }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1 : 0; }
        public void Play(string stateName) { currentState = stateName; Enter(Clip(stateName)); }
        public void SetTrigger(string name) { parameters[name] = true; if (Clip(name) != null) Enter(Clip(name)); }
        public void SetBool(string name, bool value)
        {
            bool was = parameters.TryGetValue(name, out var v) && v is true;
            parameters[name] = value;
            if (value && !was && Clip(name) != null) Enter(Clip(name));
            if (!value && clip != null && clip.name == name) clip = null;
        }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0; }

        AnimationClip Clip(string state) { return runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == state); }

        void Enter(AnimationClip state) { clip = state; clipTime = 0; nextEvent = 0; }

        internal void EnterDefault() { Enter(runtimeAnimatorController?.animationClips.FirstOrDefault()); }

        /// <summary>Run by the host once per frame, after Update: every enabled animator on an active object plays on.</summary>
        internal static void StepAll()
        {
            foreach (var go in Host.Objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var animator in go.components.OfType<Animator>().ToList())
                        if (!animator.destroyed && animator.enabled) animator.Step();
        }

        void Step()
        {
            if (clip == null) return;
            clipTime += Time.deltaTime * speed;
            while (clip != null && nextEvent < clip.events.Length && clip.events[nextEvent].time <= clipTime)
            {
                string function = clip.events[nextEvent++].functionName;
                foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (!b.destroyed && b.awoken) Host.Call(b, function);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public DepthTextureMode depthTextureMode;
        public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material[] materials = new Material[0];
        // The engine copies materials handed out by material(s); the stand-in's are shared.
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }
}
