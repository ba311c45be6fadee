// Stand-in for Unity's player loop: the scene's objects, messages, coroutines, invokes, level loads,
// and the host's part (frame step, level builders, keys, axes and GUI clicks) for the example and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal class PendingInvoke
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_time;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        internal static string s_levelName = string.Empty;
        internal static int s_levelIndex;
        internal static string s_pendingLevel;
        internal static bool s_inFrame;

        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static IEnumerable<Component> Find(Type type)
        {
            return s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components)
                .Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToList();
        }

        internal static List<MonoBehaviour> Live()
        {
            return s_objects.SelectMany(g => g.m_components).OfType<MonoBehaviour>().Where(m => m.m_live).ToList();
        }

        /// <summary>Runs Awake and OnEnable or OnDisable on each script below go whose state changed.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.m_components.ToArray()) Refresh(c);
            }
        }

        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_destroyed) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
            bool live = mb.gameObject.activeInHierarchy && mb.enabled && !mb.m_destroyed;
            if (live && !mb.m_live)
            {
                mb.m_live = true;
                Call(mb, "OnEnable");
            }
            else if (!live && mb.m_live)
            {
                mb.m_live = false;
                // Deactivating the object stops its coroutines at once.
                if (!mb.gameObject.activeInHierarchy) s_coroutines.ForEach(co => co.m_done |= co.m_owner == mb);
                Call(mb, "OnDisable");
            }
        }

        private static MethodInfo Method(Type type, string name, bool withArgument)
        {
            if (s_methods.TryGetValue((type, name, withArgument), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = methods.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? methods.FirstOrDefault();
            }
            s_methods[(type, name, withArgument)] = found;
            return found;
        }

        /// <summary>Calls the named method if the script has it; an exception is logged, as Unity does.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object value = null, bool withArgument = false)
        {
            MethodInfo m = Method(mb.GetType(), name, withArgument);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                // Unity reports a missing receiver with an error by default; this stub logs it as
                // an ordinary message.
                received |= Call(mb, name, value, value != null);
            }
            if (!received) Debug.Log("SendMessage " + name + " has no receiver on " + go.name);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            try
            {
                if (!co.m_routine.MoveNext())
                {
                    co.m_done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                co.m_done = true;
                return;
            }
            co.m_wait = co.m_routine.Current;
            co.m_frame = Time.frameCount;
            if (co.m_wait is WaitForSeconds w) co.m_until = Time.time + w.m_seconds;
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.m_wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_until;
                case WWW www: return www.isDone;
                case Coroutine inner: return inner.m_done;
                default: return Time.frameCount > co.m_frame;
            }
        }

        internal static void Step(float deltaTime)
        {
            s_inFrame = true;
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // In Unity realtimeSinceStartup is wall-clock time; this stub advances it by the given
            // step, so it always equals the sum of the deltaTime values passed so far.
            Time.realtimeSinceStartup += deltaTime;

            foreach (MonoBehaviour mb in Live().Where(m => !m.m_started))
            {
                if (!mb.m_live) continue;
                mb.m_started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.m_live && mb.m_started) Call(mb, "Update");
            }
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) co.m_done = true;
                else if (Ready(co)) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
            foreach (PendingInvoke invoke in s_invokes.Where(i => i.m_time <= Time.time).ToArray())
            {
                s_invokes.Remove(invoke);
                if (invoke.m_owner) Call(invoke.m_owner, invoke.m_method);
            }
            GUI.s_drawn.Clear();
            // Unity calls OnGUI several times per frame, once for each GUI event such as layout
            // and repaint; this stub calls it once per step, which is also the only pass that can
            // see a click queued by Host.ClickGUI.
            foreach (MonoBehaviour mb in Live()) Call(mb, "OnGUI");
            GUI.s_click = null;
            Input.EndFrame();
            s_inFrame = false;

            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                s_pendingLevel = null;
                LoadLevel(level);
            }
        }

        /// <summary>Inside a frame the load waits for the frame's end, as in Unity.</summary>
        internal static void LoadLevel(string name)
        {
            if (s_inFrame)
            {
                s_pendingLevel = name;
                return;
            }
            foreach (GameObject go in s_objects.Where(g => g.transform.parent == null && !g.m_keepOnLoad).ToArray()) DestroyObject(go);
            s_levelName = name;
            s_levelIndex = Host.s_levels.IndexOf(name);
            if (Host.s_builders.TryGetValue(name, out Action build)) build();
            foreach (MonoBehaviour mb in Live()) Call(mb, "OnLevelWasLoaded", s_levelIndex, true);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.m_destroyed) return;
            foreach (Transform t in go.transform.SelfAndDescendants().Reverse())
            {
                foreach (Component c in t.gameObject.m_components.ToArray()) DestroyComponent(c);
                t.gameObject.m_destroyed = true;
                s_objects.Remove(t.gameObject);
            }
            if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_live)
                {
                    mb.m_live = false;
                    Call(mb, "OnDisable");
                }
                if (mb.m_awoken) Call(mb, "OnDestroy");
            }
            c.m_destroyed = true;
            if (!(c is Transform)) c.gameObject.m_components.Remove(c);
        }

        /// <summary>Copies the object with its children and its scripts' fields, then wakes the copy in the scene.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = CloneTree(source, null);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (Transform t in copy.transform.SelfAndDescendants())
            {
                t.gameObject.m_inScene = true;
                s_objects.Add(t.gameObject);
            }
            Refresh(copy);
            if (original is GameObject) return copy;
            return copy.m_components[source.m_components.IndexOf((Component)original)];
        }

        private static GameObject CloneTree(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name, false) { tag = source.tag, m_activeSelf = source.m_activeSelf };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component c in source.m_components.Skip(1))
            {
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.m_gameObject = copy;
                if (c is Behaviour b) ((Behaviour)clone).m_enabled = b.m_enabled;
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Unity copies only serialized fields, and it remaps references to objects
                        // inside the cloned hierarchy so they point at the copies. This stub
                        // copies every writable field shallowly, including private ones that are
                        // not serialized. A field that pointed at the source's own component or
                        // child therefore still points at the original.
                        if (!f.IsInitOnly) f.SetValue(clone, f.GetValue(c));
                    }
                }
                copy.m_components.Add(clone);
            }
            copy.transform.SetParentSilently(parent);
            foreach (Transform child in source.transform.m_children) CloneTree(child.gameObject, copy.transform);
            return copy;
        }
    }

    /// <summary>
    /// The host's part of the engine, for the example and the tests: the levels and their builders,
    /// one frame step, held keys and axes, a GUI button click, and clearing the scene.
    /// </summary>
    public static class Host
    {
        internal static readonly List<string> s_levels = new List<string>();
        internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();

        /// <summary>Registers a level; its build index is its place in the order of registration.</summary>
        public static void AddLevel(string name, Action build)
        {
            if (!s_levels.Contains(name)) s_levels.Add(name);
            s_builders[name] = build;
        }

        public static void Step(float deltaTime = 0.02f)
        {
            Scene.Step(deltaTime);
        }

        public static void Press(KeyCode key) { Input.s_held.Add(key); }
        public static void Release(KeyCode key) { Input.s_held.Remove(key); }
        public static void SetAxis(string axis, float value) { Input.s_axes[axis] = value; }

        /// <summary>The next OnGUI's button whose text starts with this reports a click.</summary>
        public static void ClickGUI(string textStart) { GUI.s_click = textStart; }

        /// <summary>The texts the last OnGUI drew.</summary>
        public static IList<string> guiDrawn { get { return GUI.s_drawn; } }

        /// <summary>Destroys every object, kept ones too, and forgets the levels, coroutines, invokes and input.</summary>
        public static void Clear()
        {
            s_levels.Clear();
            s_builders.Clear();
            foreach (GameObject go in Scene.s_objects.Where(g => g.transform.parent == null).ToArray()) Scene.DestroyObject(go);
            Scene.s_coroutines.Clear();
            Scene.s_invokes.Clear();
            Scene.s_pendingLevel = null;
            Scene.s_levelName = string.Empty;
            Input.s_held.Clear();
            Input.s_axes.Clear();
            Input.EndFrame();
        }
    }
}
