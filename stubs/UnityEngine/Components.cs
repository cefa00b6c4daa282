// Stand-in for the Unity engine's rendering, animation, audio, immediate-mode GUI, GL and JSON
// types (not the real engine): nothing is drawn or heard; the objects keep the state the scripts
// set and read back (material colours, the animator's state, what is playing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader { get; private set; }
        // Legacy form: the shader's source text.
        public Material(string contents) { shader = new Shader { name = contents }; }
        public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
        /// <summary>
        /// Always true and sets up nothing, whereas Unity's SetPass activates the pass for
        /// rendering and returns false when it should not render.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Sprite : Object { }
    public class Texture2D : Object { }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        public TextAsset(byte[] bytes) : this(System.Text.Encoding.UTF8.GetString(bytes)) { this.bytes = bytes; }
        public override string ToString() { return text; }
    }

    public class Renderer : Component
    {
        Material mat;
        // Each renderer gets its own material the first time it is asked for.
        public Material material
        {
            get { return mat ?? (mat = new Material("")); }
            set { mat = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        /// <summary>
        /// Matches only the exact string given to Play, whereas Unity's IsName also accepts the
        /// layer-qualified state name.
        /// </summary>
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        string state = "";
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second unless a test sets length, whereas Unity's length is the
        /// clip's real duration.
        /// </summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// A new source already has a clip here, whereas in Unity clip stays null until one is
        /// assigned.
        /// </summary>
        public AudioClip clip = new AudioClip();
        public int playCount;
        float endAt = -1;
        /// <summary>
        /// Playback ends after clip.length of scaled Time.time, whereas Unity's audio plays on
        /// regardless of Time.timeScale.
        /// </summary>
        public bool isPlaying { get { return Time.time < endAt; } }
        public void Play() { playCount++; endAt = Time.time + clip.length; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        float endAt = -1;
        /// <summary>
        /// Stops after duration even for a looping system, unlike Unity, where a looping system
        /// plays until stopped.
        /// </summary>
        public bool isPlaying { get { return Time.time < endAt; } }
        public void Play() { endAt = Time.time + duration; }
        public void Stop() { endAt = -1; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Returns any active camera and ignores the MainCamera tag that Unity's Camera.main
        /// requires.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class Canvas : Behaviour { }

    public struct LocationInfo { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = new Color(0, 0, 0);
        public Texture2D background;
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle(), textArea = new GUIStyle();
    }

    // Draws nothing. The host may queue a click on a button by its label.
    public static class GUI
    {
        public static readonly HashSet<string> Clicks = new HashSet<string>();
        public static GUISkin skin { get; } = new GUISkin();
        public static bool Button(Rect position, string text) { return Clicks.Remove(text); }
        // The text of the last Box drawn, for a host to read a message box.
        public static string BoxShown;
        public static void Box(Rect position, string text) { BoxShown = text; }
        public static void Box(Rect position, string text, GUIStyle style) { BoxShown = text; }
        public static void Label(Rect position, string text, GUIStyle style) { }
        // The text of the last TextArea, for a host to read what an overlay shows.
        public static string TextAreaShown;
        public static string TextArea(Rect position, string text) { TextAreaShown = text; return text; }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
    }

    // Draws nothing; counts the vertices given.
    public static class GL
    {
        public const int LINES = 1, QUADS = 7;
        public static int vertexCount;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { vertexCount++; }
        public static void Vertex(Vector3 v) { vertexCount++; }
    }

    // Public fields only; Dictionary fields are skipped, as the engine's serializer does.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !typeof(IDictionary).IsAssignableFrom(f.FieldType));
        }

        public static string ToJson(object obj)
        {
            var o = new JsonObject();
            foreach (var f in Fields(obj.GetType()))
                o[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj) ?? (f.FieldType == typeof(string) ? "" : null), f.FieldType, opts);
            return o.ToJsonString(opts);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            var obj = (T)Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            using (var doc = JsonDocument.Parse(json))
                foreach (var f in Fields(objectToOverwrite.GetType()))
                {
                    JsonElement e;
                    if (doc.RootElement.TryGetProperty(f.Name, out e)) f.SetValue(objectToOverwrite, e.Deserialize(f.FieldType, opts));
                }
        }
    }

    public enum TouchScreenKeyboardType { Default = 0, NumberPad = 4 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
        Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian,
        Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum KeyCode { None = 0, Space = 32, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
