// Stand-in for Unity's engine objects: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with Unity's lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy) run by Scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = string.Empty;
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static Object FindObjectOfType(Type type)
        {
            return Scene.Find(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Scene.Find(typeof(T)).FirstOrDefault() as T;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Scene.Find(typeof(T)).Cast<T>().ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Scene.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Scene.Clone(original, position, rotation);
        }

        /// <summary>
        /// Unity waits until the end of the current Update loop to destroy an object; this stub
        /// destroys it at once, running OnDisable and OnDestroy before the caller's next line.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Scene.DestroyObject(go);
            else if (obj is Component c) Scene.DestroyComponent(c);
        }

        /// <summary>
        /// Unity ignores DontDestroyOnLoad on a child object and only warns; this stub instead
        /// flags the child's root, so the whole tree above it survives level loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_inScene;

        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_inScene = inScene;
            AddComponent(typeof(Transform));
            if (inScene) Scene.s_objects.Add(this);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_inScene || m_destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_activeSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Scene.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the types named by [RequireComponent] first; on an active object runs Awake, then OnEnable.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_type) == null) AddComponent(req.m_type);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Scene.Refresh(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponent(typeof(T)) as T;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return m_components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            // Unity's parameterless GetComponentsInChildren leaves out inactive objects; this stub
            // walks the whole subtree and returns components from inactive children too, disabled
            // ones included.
            return transform.SelfAndDescendants().SelectMany(t => t.gameObject.m_components.OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            Scene.SendMessage(this, methodName, value);
        }

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name)
        {
            return Scene.s_objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Scene.s_objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_live;
        internal bool m_started;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }

        public void SendMessage(string methodName, object value = null)
        {
            m_gameObject.SendMessage(methodName, value);
        }

        public Light light { get { return GetComponent<Light>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Scene.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scene.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Scene.s_invokes.Add(new Scene.PendingInvoke { m_owner = this, m_method = methodName, m_time = Time.time + time });
        }
    }

    /// <summary>Position is the parent's position plus the local offset; rotation is kept in world space.</summary>
    public class Transform : Component
    {
        private Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
                position = world;
                Scene.Refresh(gameObject);
            }
        }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        /// <summary>A direct child by name.</summary>
        public Transform Find(string name)
        {
            return m_children.FirstOrDefault(c => c.name == name);
        }

        public Vector3 position
        {
            // In Unity the parent's rotation and scale turn and stretch the local offset; this
            // stub only adds the parent's position, so rotating a parent never moves its children.
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        internal void SetParentSilently(Transform parent)
        {
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in m_children.ToArray())
            {
                foreach (Transform t in child.SelfAndDescendants()) yield return t;
            }
        }
    }

    public enum Space
    {
        World,
        Self
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type m_type;
        public RequireComponent(Type type) { m_type = type; }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
