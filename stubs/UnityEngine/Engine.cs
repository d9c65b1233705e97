// Stand-in for the rest of the Unity engine that the scripts call: time, input, logging,
// PlayerPrefs (kept in memory, saved to a file the host picks), application, layers, attributes,
// yield instructions, camera, renderers and materials (plain records, nothing drawn), animation,
// particles, gizmos, assets, canvas.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// These change only when the host sets them, unlike Unity, which advances them every
        /// frame.
        /// </summary>
        public static float deltaTime, unscaledDeltaTime, time, unscaledTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { None, Escape, Alpha0, Alpha9, U, LeftArrow, RightArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Host.keys.Contains(key); }
        public static int touchCount { get { return Host.touches; } }
        public static Touch GetTouch(int index)
        {
            if (index >= Host.touches) throw new ArgumentOutOfRangeException(nameof(index), "no such touch");
            // Every touch reports the Began phase here, whereas Unity gives each touch's actual
            // phase.
            return new Touch { phase = TouchPhase.Began };
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild;
        public static List<string> log = new List<string>();
        /// <summary>
        /// Messages are kept in the log list rather than shown in Unity's console.
        /// </summary>
        public static void Log(object message) { log.Add(message?.ToString()); }
        public static void LogError(object message) { log.Add("Error: " + message); }
    }

    public static class Application
    {
        public static bool isPlaying = true;
        public static bool quitRequested;
        /// <summary>
        /// Quit only records the request, while Unity's player would close.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class PlayerPrefs
    {
        /// <summary>The file Save writes and a new run reads; the host picks it.</summary>
        public static string path;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (path != null && File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only this fixed list of names resolves here; Unity reads the project's own layer
        /// settings.
        /// </summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Ground", "Hazard" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public class WaitForEndOfFrame { }
    public class WaitForSecondsRealtime { internal float seconds; public WaitForSecondsRealtime(float s) { seconds = s; } }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; colors = new Dictionary<string, Color>(source.colors); }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; if (propertyName == "_Color") color = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool ownMaterial;
        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                // The copy keeps the original name, while Unity's copies get an (Instance) suffix.
                if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        /// <summary>
        /// At most one material comes back here, while Unity returns one for each of the renderer's
        /// material slots.
        /// </summary>
        public Material[] materials { get { return material == null ? new Material[0] : new[] { material }; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f, endWidth = 1f;
        Vector3[] points = new Vector3[0];
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
    }

    public class Mesh : Object { }
    public class MeshFilter : Component { public Mesh sharedMesh; }
    public class Sprite : Object { }
    public class RuntimeAnimatorController : Object { }
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>Straight lines between the keys, flat beyond the ends.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            // Unity instead shapes each span by the keys' tangents, so the two agree only on
            // straight-line curves.
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position) { }
    }

    [Serializable]
    public class RectOffset { public int left, right, top, bottom; }

    public class Canvas : Behaviour
    {
        /// <summary>Lays out every active horizontal layout group now.</summary>
        public static void ForceUpdateCanvases()
        {
            // Unity rebuilds the layout of every canvas here, not only horizontal groups.
            foreach (UI.HorizontalLayoutGroup group in Object.FindObjectsOfType<UI.HorizontalLayoutGroup>()) group.Layout();
        }
    }
}
