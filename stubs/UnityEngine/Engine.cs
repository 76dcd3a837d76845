// Stand-in for the Unity engine (see README): the host's frame loop (PlayerLoop), time, the input device,
// rendering data, the scene manager, and copying objects as Instantiate does. No renderer, no editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // the host's part: the example and the tests build a scene, then call Step for each frame
    public static class PlayerLoop
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_sceneToLoad = -1;
        internal static int s_activeScene;

        // what is on the screen after the frame, when a script has OnRenderImage
        public static readonly RenderTexture screen = new RenderTexture(320, 180, 0);

        internal static IEnumerable<GameObject> SceneObjects { get { return s_objects; } }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        // keeps a built object out of the scene, as a prefab asset; Instantiate brings copies in
        public static GameObject Prefab(GameObject go)
        {
            go.m_isPrefab = true;
            RemoveTree(go.transform, false);
            return go;
        }

        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += deltaTime;

            foreach (MonoBehaviour b in Behaviours())
                if (!b.m_started && b.m_createdFrame < Time.frameCount && Runs(b, false))
                {
                    b.m_started = true;
                    Call(b, "Start");
                }

            // one physics step a frame, after FixedUpdate
            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b, true))
                    Call(b, "FixedUpdate");

            // Physics runs once per frame with the frame's scaled delta, where Unity runs
            // FixedUpdate and physics on a fixed timestep, zero or more times per frame.
            Physics2D.Simulate(Time.deltaTime);

            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b, true))
                    Call(b, "Update");

            RenderTexture source = null;
            // Every running script with OnRenderImage is called, on any object, with a texture
            // holding only a frame number; Unity calls it only for scripts on a camera, and passes
            // the rendered image.
            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b, true) && Find(b.GetType(), "OnRenderImage") != null)
                {
                    source = source ?? new RenderTexture(screen.width, screen.height, 0) { m_frameDrawn = Time.frameCount };
                    Call(b, "OnRenderImage", source, screen);
                }

            foreach (Object obj in s_toDestroy.ToArray())
                DestroyNow(obj);
            s_toDestroy.Clear();

            if (s_sceneToLoad >= 0)
            {
                foreach (GameObject go in s_objects.ToArray())
                    if (go.transform.parent == null && !go.m_dontDestroyOnLoad)
                        DestroyNow(go);
                s_activeScene = s_sceneToLoad;
                s_sceneToLoad = -1;
            }

            Input.EndFrame();
        }

        // empties the scene and sets the host back to its first frame
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                DestroyNow(go);
            s_objects.Clear();
            s_toDestroy.Clear();
            s_sceneToLoad = -1;
            s_activeScene = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.Reset();
            Physics2D.Reset();
            Random.InitState(0);
            Screen.fullScreen = false;
            Application.quitRequested = false;
            screen.m_frameDrawn = 0;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour b)
                        list.Add(b);
            return list;
        }

        static bool Runs(MonoBehaviour b, bool started)
        {
            return !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy && (!started || b.m_started);
        }

        internal static void LoadScene(int sceneBuildIndex) { s_sceneToLoad = sceneBuildIndex; }

        internal static void DestroyAtEndOfFrame(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !s_toDestroy.Contains(obj))
                s_toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                RemoveTree(go.transform, true);
                if (go.transform.m_parent != null)
                    go.transform.m_parent.m_children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else if (!(obj is Component))
                obj.m_destroyed = true;
        }

        static void RemoveTree(Transform t, bool destroy)
        {
            s_objects.Remove(t.gameObject);
            if (destroy)
            {
                t.gameObject.m_destroyed = true;
                foreach (Component c in t.gameObject.m_components)
                    c.m_destroyed = true;
            }
            foreach (Transform child in t.m_children.ToArray())
                RemoveTree(child, destroy);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && found == null)
                        found = m;
            s_methods[(type, name)] = found;
            return found;
        }

        // calls a script's method by name, private ones too, as Unity does; missing arguments take their defaults
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null)
                return;
            ParameterInfo[] parameters = m.GetParameters();
            object[] actual = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (i < args.Length)
                    actual[i] = args[i] is IConvertible && type.IsPrimitive ? Convert.ChangeType(args[i], type) : args[i];
                else
                    actual[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            try
            {
                m.Invoke(b, actual);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    // copies as Instantiate does: the object's tree with its components; public and [SerializeField] fields
    // copied (arrays, lists and [Serializable] values copied, not shared), references into the tree pointing
    // at the copies, private fields fresh
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return original.CloneObject();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.m_localPosition = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_activeSelf = source.m_activeSelf;
            Transform t = new Transform();
            t.m_gameObject = copy;
            t.m_localPosition = source.transform.m_localPosition;
            t.m_localAngle = source.transform.m_localAngle;
            t.m_localScale = source.transform.m_localScale;
            t.m_parent = parent;
            if (parent != null)
                parent.m_children.Add(t);
            copy.m_components.Add(t);
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                    continue;
                Component component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.m_gameObject = copy;
                component.m_createdFrame = Time.frameCount;
                copy.m_components.Add(component);
                map[c] = component;
            }
            PlayerLoop.Register(copy);
            foreach (Transform child in source.transform.m_children)
                CopyTree(child.gameObject, t, map);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static bool Serializable(Type type)
        {
            if (type.IsArray)
                return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(type.GetGenericArguments()[0]);
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object obj)
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            object target = Activator.CreateInstance(value.GetType(), true);
            if (value is IList list)
            {
                foreach (object item in list)
                    ((IList)target).Add(CopyValue(item, map));
                return target;
            }
            CopyFields(value, target, map);
            return target;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    // the device's stand-in: the host holds buttons and keys (by Unity's names) and sets axes between frames
    public static class Input
    {
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_held = new HashSet<string>();
        static HashSet<string> s_heldLastFrame = new HashSet<string>();

        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

        public static void SetButton(string name, bool held)
        {
            if (held)
                s_held.Add(name);
            else
                s_held.Remove(name);
        }

        /// <summary>
        /// An axis that was never set reads 0 here, where Unity reports an error for an axis that
        /// is not defined.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return s_held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_held.Contains(buttonName) && !s_heldLastFrame.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !s_held.Contains(buttonName) && s_heldLastFrame.Contains(buttonName); }
        /// <summary>
        /// Keys and buttons share one set here; Unity keeps key names apart from the virtual
        /// buttons of its input settings.
        /// </summary>
        public static bool GetKeyDown(string name) { return GetButtonDown(name); }

        internal static void EndFrame() { s_heldLastFrame = new HashSet<string>(s_held); }

        internal static void Reset()
        {
            s_axes.Clear();
            s_held.Clear();
            s_heldLastFrame.Clear();
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Both overloads draw nothing, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
    }

    public static class Application
    {
        // the host sees here that the game asked to quit
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// This only raises a flag for the host, where Unity's built player closes.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) { m_colors[name] = value; }
        public Color GetColor(string name) { return m_colors.TryGetValue(name, out Color c) ? c : Color.clear; }
    }

    /// <summary>
    /// This Renderer is a plain component that AddComponent can make, unlike Unity's abstract
    /// Renderer.
    /// </summary>
    public class Renderer : Component
    {
        Material m_material;

        // each renderer has its own material, as Unity's material property
        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
    }

    public class TextMesh : Component
    {
        [SerializeField] string m_text = "";

        public string text { get { return m_text; } set { m_text = value; } }
    }

    // a clip's name, length and looping are set by whoever makes the clip
    public class AnimationClip : Object
    {
        [SerializeField] float m_length;
        [SerializeField] bool m_isLooping;

        /// <summary>
        /// Unity's AnimationClip has no such constructor, and its length and isLooping can only be
        /// read, coming from the clip's own data.
        /// </summary>
        public AnimationClip(string name, float length, bool isLooping = false)
        {
            this.name = name;
            m_length = length;
            m_isLooping = isLooping;
        }

        public float length { get { return m_length; } }
        public bool isLooping { get { return m_isLooping; } }
    }

    // holds which frame was drawn into it; Blit copies that
    public class RenderTexture : Object
    {
        internal int m_frameDrawn;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            name = "RenderTexture";
        }

        public int width { get; }
        public int height { get; }
        public int frameDrawn { get { return m_frameDrawn; } }
    }

    public static class Graphics
    {
        /// <summary>
        /// Blit copies only the frame number, where Unity copies the pixels.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest) { dest.m_frameDrawn = source.m_frameDrawn; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    // at the end of the frame the scene's objects go, but those kept by DontDestroyOnLoad, and the index becomes active
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { PlayerLoop.LoadScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return new Scene { buildIndex = PlayerLoop.s_activeScene }; }
    }
}
