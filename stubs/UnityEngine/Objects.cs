// Stand-in for the Unity engine (see README): objects, game objects, components and the 2D transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool m_destroyed;
        string m_name;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        // a destroyed object compares equal to null, as in Unity
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && m_destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { PlayerLoop.DestroyAtEndOfFrame(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child's call marks its whole root here; Unity applies DontDestroyOnLoad only to
            // root objects and warns otherwise.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }

        // the loaded components of that type on active game objects
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in PlayerLoop.SceneObjects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components)
                        if (c is T t && !c.m_destroyed)
                            found.Add(t);
            return found.ToArray();
        }

        internal virtual Object CloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.name = name + "(Clone)";
            return copy;
        }

        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        internal bool m_isPrefab;

        /// <summary>
        /// Any string is kept as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, -1 included; Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.m_gameObject = this;
            m_components.Add(t);
            PlayerLoop.Register(this);
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)m_components[0]; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_isPrefab || m_destroyed)
                    return false;
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Only the flag changes in this call; Unity's SetActive also runs OnEnable or OnDisable on
        /// the object's scripts at once.
        /// </summary>
        public void SetActive(bool value) { m_activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs inside this call, unlike Unity, which runs them before
            // AddComponent returns on an active object.
            T component = new T();
            component.m_gameObject = this;
            component.m_createdFrame = Time.frameCount;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T found && !c.m_destroyed)
                    return found;
            return default(T);
        }

        // depth first, on active game objects only, as Unity's
        public T GetComponentInChildren<T>()
        {
            if (activeInHierarchy)
            {
                T found = GetComponent<T>();
                if (found != null)
                    return found;
            }
            foreach (Transform child in transform.m_children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// Names are matched whole here; Unity's Find also reads a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.SceneObjects)
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, true); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, false); }

        // calls the method by name on each of this object's scripts, as the host's animation events do
        void SendMessage(string methodName, object value, bool noValue)
        {
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour behaviour)
                    PlayerLoop.Call(behaviour, methodName, value, noValue);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal int m_createdFrame;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_enabled = true;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public static void print(object message) { Console.WriteLine(message); }
    }

    // 2D: position with z, a turn about z, and scale
    public sealed class Transform : Component
    {
        internal Vector3 m_localPosition;
        internal float m_localAngle;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        float Angle { get { return m_parent == null ? m_localAngle : m_parent.Angle + m_localAngle; } }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, Angle); }
            set { m_localAngle = value.AngleZ - (m_parent == null ? 0f : m_parent.Angle); }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0f, 0f, Mathf.Repeat(Angle, 360f)); }
            set { rotation = Quaternion.Euler(0f, 0f, value.z); }
        }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0f, 0f, Mathf.Repeat(m_localAngle, 360f)); }
            set { m_localAngle = value.z; }
        }

        public Vector3 right
        {
            get { float a = Angle * Mathf.Deg2Rad; return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f); }
        }

        public Vector3 up
        {
            get { float a = Angle * Mathf.Deg2Rad; return new Vector3(-Mathf.Sin(a), Mathf.Cos(a), 0f); }
        }

        // setting the parent keeps the world position and turn
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 worldPosition = position;
                float worldAngle = Angle;
                if (m_parent != null)
                    m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null)
                    value.m_children.Add(this);
                if (value != null && value.root.gameObject.m_isPrefab)
                    PlayerLoop.Prefab(gameObject);
                // Only world position and turn are kept; localScale stays as it was, whereas
                // Unity's parent setter also keeps world scale.
                position = worldPosition;
                m_localAngle = worldAngle - (m_parent == null ? 0f : m_parent.Angle);
            }
        }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        /// <summary>
        /// Only direct children are matched, by exact name; Unity's Transform.Find also takes a '/'
        /// path to deeper children.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform child in m_children)
                if (child.name == name)
                    return child;
            return null;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            float a = m_localAngle * Mathf.Deg2Rad;
            float sx = point.x * m_localScale.x;
            float sy = point.y * m_localScale.y;
            Vector3 local = new Vector3(
                m_localPosition.x + sx * Mathf.Cos(a) - sy * Mathf.Sin(a),
                m_localPosition.y + sx * Mathf.Sin(a) + sy * Mathf.Cos(a),
                m_localPosition.z + point.z * m_localScale.z);
            return m_parent == null ? local : m_parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (m_parent == null ? point : m_parent.InverseTransformPoint(point)) - m_localPosition;
            float a = -m_localAngle * Mathf.Deg2Rad;
            float rx = p.x * Mathf.Cos(a) - p.y * Mathf.Sin(a);
            float ry = p.x * Mathf.Sin(a) + p.y * Mathf.Cos(a);
            return new Vector3(Divide(rx, m_localScale.x), Divide(ry, m_localScale.y), Divide(p.z, m_localScale.z));
        }

        static float Divide(float value, float scale) { return scale == 0f ? 0f : value / scale; }
    }
}
