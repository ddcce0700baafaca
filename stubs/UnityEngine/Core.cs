// Stands in for the Unity engine: objects, components, transforms, the frame loop and the host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum Space { World, Self }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.m_Destroyed, bn = b is null || b.m_Destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && m_Destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, false, default, default);
        public static void Destroy(Object obj, float t = 0) { if (!(obj is null)) Engine.s_Destroys.Add((obj, Time.time + t)); }
        public static void DestroyObject(Object obj, float t = 0) => Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        internal virtual Object CloneAsset() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true, m_Asset;
        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws when a tag is set that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Asset = Engine.s_AssetBuild > 0;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = (Transform)Engine.NewComponent(this, rect ? typeof(RectTransform) : typeof(Transform));
            m_Components.Add(m_Transform);
            if (!m_Asset) Engine.s_Objects.Add(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) return Engine.MakeRect(this);
            var c = Engine.NewComponent(this, type);
            m_Components.Add(c);
            if (c is MonoBehaviour b && !m_Asset) { Engine.s_Behaviours.Add(b); Engine.Activate(b); }
            return c;
        }
        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in m_Components) if (c is T t) l.Add(t); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Engine.Collect(this, l, includeInactive); return l.ToArray(); }
        public T GetComponentInParent<T>() { for (var t = m_Transform; t != null; t = t.m_Parent) { var c = t.gameObject.GetComponent<T>(); if (c != null && t.gameObject.activeInHierarchy) return c; } return default; }
        /// <summary>
        /// This stub ignores the options argument and logs nothing when no component has the
        /// method. Under RequireReceiver, which is the default, Unity logs an error for a message
        /// with no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour b && !b.m_Destroyed) Engine.Call(b, methodName, value, true);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.s_Objects)
            {
                if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.m_Transform; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_Parent; ok = t != null && t.name == parts[i]; }
                if (ok && (!name.StartsWith("/") || t.m_Parent == null)) return go;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag gives null in this stub. Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { foreach (var go in Engine.s_Objects) if (!go.m_Destroyed && go.tag == tag && go.activeInHierarchy) return go; return null; }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject = Engine.s_NewOwner;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour b) { if (value) Engine.Activate(b); else Engine.Deactivate(b, false); } }
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner; internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>(); internal IEnumerator m_Routine;
        internal double m_WaitUntil; internal bool m_EndOfFrame, m_Done; internal Coroutine m_WaitFor; internal int m_Frame;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_On, m_Pending;
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
            var c = new Coroutine { m_Owner = this, m_Routine = routine, m_Frame = Engine.s_Frame };
            c.m_Stack.Push(routine);
            Engine.s_Coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }
        public void Invoke(string methodName, float time) => Engine.s_Invokes.Add(new Engine.Invocation { m_Target = this, m_Method = methodName, m_Time = Time.s_Time + time, m_Repeat = -1 });
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 TransformPoint(Vector3 p) { var w = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition; return m_Parent == null ? w : m_Parent.TransformPoint(w); }
        public Vector3 InverseTransformPoint(Vector3 p) { var l = m_Parent == null ? p : m_Parent.InverseTransformPoint(p); return Div(Quaternion.Inverse(m_LocalRotation) * (l - m_LocalPosition), m_LocalScale); }
        public Vector3 InverseTransformVector(Vector3 v) { var l = m_Parent == null ? v : m_Parent.InverseTransformVector(v); return Div(Quaternion.Inverse(m_LocalRotation) * l, m_LocalScale); }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == (object)m_Parent) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                m_LocalScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            if (!gameObject.m_Asset) Engine.Refresh(gameObject);
        }
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_Children) if (c.name == part) { next = c; break; }
                if ((t = next) == null) return null;
            }
            return t;
        }
        /// <summary>
        /// This stub leaves a root transform where it is. Unity reorders it among the scene's root
        /// objects.
        /// </summary>
        public void SetSiblingIndex(int i) { if (m_Parent == null) return; var l = m_Parent.m_Children; l.Remove(this); l.Insert(Math.Clamp(i, 0, l.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void Translate(Vector3 v, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(v) : v;
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// In this stub anchoredPosition is just the x and y of localPosition, and anchors and
        /// pivot play no part. In Unity it is the pivot's offset from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => m_LocalPosition; set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        public Vector3 anchoredPosition3D { get => m_LocalPosition; set => m_LocalPosition = value; }
    }

    public static class Time
    {
        internal static double s_Time, s_FixedTime;
        internal static bool s_InFixed;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Every frame here lasts exactly 1/60 second times timeScale. Unity measures the real time
        /// between frames.
        /// </summary>
        public static float deltaTime => (s_InFixed ? fixedDeltaTime : 1f / 60f) * timeScale;
        public static float time => (float)s_Time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// This stub prints errors exactly like Log messages. Unity marks them as errors in its
        /// log.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) { EngineHost.Exceptions.Add(e); Console.WriteLine(e); }
    }

    public static class EngineHost
    {
        public static event Action FrameUpdate;
        public static event Action Resetting;
        /// <summary>Exceptions thrown by scripts during engine callbacks (logged and swallowed, as the engine does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static int FrameCount => Engine.s_Frame;
        /// <summary>The live scene's root objects, active or not, in creation order.</summary>
        public static GameObject[] RootObjects() => Engine.s_Objects.FindAll(go => go.m_Transform.m_Parent == null && !go.m_Destroyed).ToArray();
        public static void RegisterScene(int index, string name, Action build) { Engine.s_Scenes.RemoveAll(s => s.index == index || s.name == name); Engine.s_Scenes.Add((index, name, build)); }
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) { Engine.s_PrefabBuilders[resourcesPath] = build; Engine.s_Prefabs.Remove(resourcesPath); }
        public static void LoadScene(int index) => Engine.LoadScene(Engine.s_Scenes.Find(s => s.index == index));
        public static void LoadScene(string name) => Engine.LoadScene(Engine.s_Scenes.Find(s => s.name == name));
        public static void TouchDown(int fingerId, Vector2 screenPos) => Input.s_Events.Add((fingerId, 0, screenPos, KeyCode.None));
        public static void TouchMove(int fingerId, Vector2 screenPos) => Input.s_Events.Add((fingerId, 1, screenPos, KeyCode.None));
        public static void TouchUp(int fingerId) => Input.s_Events.Add((fingerId, 2, default, KeyCode.None));
        public static void KeyDown(KeyCode key) => Input.s_Events.Add((-1, 0, default, key));
        public static void KeyUp(KeyCode key) => Input.s_Events.Add((-1, 2, default, key));
        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }
        internal static void RaiseFrameUpdate() { try { FrameUpdate?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
        public static void Reset()
        {
            foreach (var go in Engine.s_Objects.ToArray()) if (go.m_Transform.m_Parent == null) Engine.MarkDestroyed(go);
            Engine.s_Objects.Clear(); Engine.s_Behaviours.Clear(); Engine.s_Coroutines.Clear(); Engine.s_Invokes.Clear(); Engine.s_Destroys.Clear(); Engine.s_Pending.Clear();
            Engine.s_Scenes.Clear(); Engine.s_PrefabBuilders.Clear(); Engine.s_Prefabs.Clear(); Resources.s_Cache.Clear(); Engine.s_PendingLevel = null; Engine.s_Frame = 0; Engine.s_Defer = Engine.s_AssetBuild = 0;
            Time.s_Time = Time.s_FixedTime = 0; Time.timeScale = 1; Exceptions.Clear(); RenderTexture.active = null; Physics2D.gravity = new Vector2(0, -9.81f);
            Input.Reset(); Physics2D.s_Contacts.Clear(); LayerMask.ResetNames(); Settings.Load();
            Resetting?.Invoke();
        }
    }

    internal static class Engine
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static List<Invocation> s_Invokes = new List<Invocation>();
        internal static List<(Object obj, double time)> s_Destroys = new List<(Object, double)>();
        internal static List<(int index, string name, Action build)> s_Scenes = new List<(int, string, Action)>();
        internal static Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        internal static (int index, string name, Action build)? s_PendingLevel;
        internal static int s_Frame, s_Defer, s_AssetBuild;
        internal static GameObject s_NewOwner;
        internal static (int index, string name) s_Loaded;
        internal class Invocation { internal MonoBehaviour m_Target; internal string m_Method; internal double m_Time; internal float m_Repeat; }

        internal static Component NewComponent(GameObject go, Type type)
        {
            var prev = s_NewOwner; s_NewOwner = go;
            try { var c = (Component)Activator.CreateInstance(type, true); c.m_GameObject = go; return c; }
            catch (TargetInvocationException e) { throw e.InnerException; }
            finally { s_NewOwner = prev; }
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            var old = go.m_Transform;
            var r = (RectTransform)NewComponent(go, typeof(RectTransform));
            r.m_LocalPosition = old.m_LocalPosition; r.m_LocalRotation = old.m_LocalRotation; r.m_LocalScale = old.m_LocalScale;
            r.m_Parent = old.m_Parent; r.m_Children = old.m_Children;
            foreach (var c in r.m_Children) c.m_Parent = r;
            if (r.m_Parent != null) r.m_Parent.m_Children[r.m_Parent.m_Children.IndexOf(old)] = r;
            go.m_Components[0] = go.m_Transform = r;
            return r;
        }

        internal static void Collect<T>(GameObject go, List<T> list, bool inactive)
        {
            if (!inactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components) if (c is T t) list.Add(t);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.gameObject, list, inactive);
        }

        // Lifecycle ------------------------------------------------------------------------------
        internal static void Activate(MonoBehaviour b)
        {
            var go = b.m_GameObject;
            if (go.m_Asset || b.m_Destroyed || !go.activeInHierarchy) return;
            if (s_Defer > 0) { if (!b.m_Pending) { b.m_Pending = true; s_Pending.Add(b); } return; }
            if (!b.m_Awoken) { b.m_Awoken = true; Call(b, "Awake"); }
            if (b.m_Enabled && !b.m_On && !b.m_Destroyed && go.activeInHierarchy) { b.m_On = true; Call(b, "OnEnable"); }
        }

        internal static void Deactivate(MonoBehaviour b, bool stopCoroutines)
        {
            if (stopCoroutines) foreach (var c in s_Coroutines) if (c.m_Owner == (object)b) c.m_Done = true;
            if (!b.m_On) return;
            b.m_On = false;
            Call(b, "OnDisable");
        }

        // Brings every behaviour under go in line with its object's active state.
        internal static void Refresh(GameObject go)
        {
            if (go.m_Asset) return;
            bool on = go.activeInHierarchy;
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour b) { if (on) Activate(b); else Deactivate(b, true); }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) Refresh(ch.gameObject);
        }

        internal static void EndDefer()
        {
            if (--s_Defer > 0) return;
            for (int i = 0; i < s_Pending.Count; i++) { s_Pending[i].m_Pending = false; Activate(s_Pending[i]); }
            s_Pending.Clear();
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static object Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            var type = b.GetType();
            if (!s_Methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
                s_Methods[(type, name)] = m;
            }
            if (m == null) return null;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && !withArg && (name == "Start" || name == "Awake" || name == "OnEnable")) return b.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                var e = c.m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.m_Done = true; return; }
                if (!more) { c.m_Stack.Pop(); if (c.m_Stack.Count == 0) c.m_Done = true; continue; }
                var y = e.Current;
                if (y is IEnumerator inner) { c.m_Stack.Push(inner); continue; }
                c.m_WaitUntil = y is WaitForSeconds w ? s_Time() + w.m_Seconds - 1e-6 : 0;
                c.m_EndOfFrame = y is WaitForEndOfFrame;
                c.m_WaitFor = y as Coroutine;
                c.m_Frame = s_Frame;
                return;
            }
        }
        static double s_Time() => Time.s_Time;

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_EndOfFrame != endOfFrame || (!endOfFrame && c.m_Frame >= s_Frame)) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (c.m_WaitUntil > Time.s_Time || (c.m_WaitFor != null && !c.m_WaitFor.m_Done)) continue;
                Advance(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static void ForEachOn(string method)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_On && b.m_Started && !b.m_Destroyed) Call(b, method);
        }

        internal static void Frame()
        {
            s_Frame++;
            Time.s_Time += Time.deltaTime;
            Input.NextFrame();
            for (bool any = true; any;)
            {
                any = false;
                foreach (var b in s_Behaviours.ToArray())
                    if (b.m_On && !b.m_Started && !b.m_Destroyed) { any = b.m_Started = true; Call(b, "Start"); }
            }
            Time.s_InFixed = true;
            while (Time.timeScale > 0 && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                ForEachOn("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime * Time.timeScale);
            }
            Time.s_InFixed = false;
            ForEachOn("Update");
            RunCoroutines(false);
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.m_Time > Time.s_Time + 1e-6 || !s_Invokes.Contains(inv)) continue;
                if (inv.m_Repeat > 0) inv.m_Time += inv.m_Repeat; else s_Invokes.Remove(inv);
                if (!inv.m_Target.m_Destroyed) Call(inv.m_Target, inv.m_Method);
            }
            ForEachOn("LateUpdate");
            EngineHost.RaiseFrameUpdate();
            RunCoroutines(true);
            foreach (var d in s_Destroys.ToArray())
                if (d.time <= Time.s_Time + 1e-6) { s_Destroys.Remove(d); DestroyNow(d.obj); }
            if (s_PendingLevel != null) { var l = s_PendingLevel.Value; s_PendingLevel = null; LoadScene(l); }
        }

        // Destroying ------------------------------------------------------------------------------
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) Deactivate(b, true);
                foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) if (b.m_Awoken) Call(b, "OnDestroy");
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b) { Deactivate(b, true); if (b.m_Awoken) Call(b, "OnDestroy"); s_Behaviours.Remove(b); s_Invokes.RemoveAll(i => i.m_Target == (object)b); }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else if (!(obj is Component)) obj.m_Destroyed = true;
        }

        internal static void MarkDestroyed(GameObject go)
        {
            Mark(go);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Invokes.RemoveAll(i => i.m_Target.m_Destroyed);
        }
        static void Mark(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            foreach (var ch in go.m_Transform.m_Children) Mark(ch.gameObject);
        }

        // Scenes and prefabs ---------------------------------------------------------------------------
        internal static void LoadScene((int index, string name, Action build) scene)
        {
            if (scene.build == null) { Debug.LogError("Scene couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (var go in s_Objects.ToArray()) if (go.m_Transform.m_Parent == null) DestroyNow(go);
            s_Destroys.RemoveAll(d => d.obj.m_Destroyed);
            s_Loaded = (scene.index, scene.name);
            s_Defer++;
            try { scene.build(); } finally { EndDefer(); }
        }

        internal static void LoadLevel((int index, string name, Action build) scene)
        {
            if (scene.build == null) Debug.LogError("Level couldn't be loaded because it has not been added to the build settings");
            else s_PendingLevel = scene;
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (s_Prefabs.TryGetValue(path, out var go)) return go;
            if (!s_PrefabBuilders.TryGetValue(path, out var build)) return null;
            s_AssetBuild++;
            try { go = build(); } finally { s_AssetBuild--; }
            return s_Prefabs[path] = go;
        }

        // Instantiate ------------------------------------------------------------------------------------
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) { var a = original.CloneAsset(); a.name = original.name + "(Clone)"; return a; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            s_Defer++;
            try
            {
                var root = CloneTree(srcGo, map);
                foreach (var kv in map) if (kv.Key is Component sc) CopyFields(sc, kv.Value, sc.GetType(), map);
                root.name = srcGo.name + "(Clone)";
                var t = root.m_Transform;
                if (srcGo.m_Transform.m_Parent != null && parent == null) { t.position = srcGo.m_Transform.position; t.rotation = srcGo.m_Transform.rotation; t.m_LocalScale = srcGo.m_Transform.lossyScale; }
                if (parent != null) t.SetParent(parent, worldStays && !setPose);
                if (setPose) { t.position = pos; t.rotation = rot; }
                return (Object)map[original];
            }
            finally { EndDefer(); }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.m_ActiveSelf = src.m_ActiveSelf; go.tag = src.tag; go.layer = src.layer;
            map[src] = go; map[src.m_Transform] = go.m_Transform;
            foreach (var c in src.m_Components) if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        static List<FieldInfo> Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))) list.Add(f);
                }
            }
            return s_Fields[type] = list;
        }
        // What the engine serializes on a script: values, strings, engine objects, arrays, lists and [Serializable] classes.
        static bool Serializable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || (t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) : t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System"));

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            foreach (var f in Fields(type)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(t);
                CopyFields(v, n, t, map);
                return n;
            }
            return v;
        }
    }
}
