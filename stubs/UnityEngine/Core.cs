// Stand-in for the Unity engine (UnityEngine.dll), which is not rebuilt here: the object tree,
// components, messages and the MonoBehaviour life cycle that the game's scripts call.
// Engine (at the end) is not Unity's surface: it is the host's handle to run frames and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// This enum has fewer values than Unity's HideFlags, which also has DontSaveInBuild (16),
    /// DontUnloadUnusedAsset (32), DontSave (52) and HideAndDontSave (61).
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) { return aNull && bNull; }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object o) { return this == (o as Object); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Gives just the name, whereas Unity's Object.ToString adds the type, as in "Root
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>Removes the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) { return; }
            Engine.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) { return; }
            Engine.DestroyNow(obj);
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, null, null);
        }

        /// <summary>
        /// Looks only through components, so T = GameObject always gives null in this stub, while
        /// Unity's FindObjectOfType&lt;GameObject&gt;() returns a GameObject.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects(false))
            {
                T c = go.GetComponent<T>();
                if (c != null) { return c; }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            Transform t = new Transform();
            t.owner = this;
            components.Add(t);
            if (!asset) { Engine.roots.Add(t); }
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted in this stub, whereas Unity throws when the tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (isAsset || destroyed) { return false; }
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.owner.active) { return false; }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) { return; }
            Engine.ChangeActivation(this, () => active = value);
        }

        internal void SetActiveSilently(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = Engine.Attach(this, type);
            // While Engine.LoadScene is running a builder, Activate defers Awake and OnEnable for
            // scripts without [ExecuteInEditMode] until the builder returns. At runtime, Unity's
            // AddComponent on an active object calls Awake before returning.
            if (activeInHierarchy && c is Behaviour) { Engine.Activate((Behaviour)c); }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) { return c; }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T) { list.Add((T)(object)c); }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Engine.Tree(this))
            {
                if (!includeInactive && !go.activeInHierarchy) { continue; }
                list.AddRange(go.GetComponents<T>());
            }
            return list.ToArray();
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy) { list.AddRange(t.gameObject.GetComponents<T>()); }
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) { return; }
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Only this overload exists in this stub, and it passes no argument. Unity also offers
        /// BroadcastMessage(name), (name, value) and (name, value, options).
        /// </summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in Engine.Tree(this))
            {
                if (go.activeInHierarchy) { received |= Engine.Send(go, methodName, null); }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>Finds an active object by name, or by a path from a scene root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                foreach (Transform root in Engine.roots.ToArray())
                {
                    if (root.name != path.Substring(0, slash)) { continue; }
                    Transform t = root.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) { return t.gameObject; }
                }
                return null;
            }
            foreach (GameObject go in Engine.AllObjects(false))
            {
                if (go.name == name) { return go; }
            }
            return null;
        }
    }

    /// <summary>
    /// Only GetComponent&lt;T&gt; and GetComponentsInChildren&lt;T&gt; forward to the owner in this
    /// stub. Unity's Component also offers tag, CompareTag, SendMessage and the other GetComponent
    /// forms.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

        /// <summary>Called by the engine when the component is added (built-in components set themselves up here).</summary>
        internal virtual void OnAttach() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) { return; }
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Empty in this stub: there is no StartCoroutine, Invoke, CancelInvoke or print, all of which
    /// Unity's MonoBehaviour has.
    /// </summary>
    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public bool hasChanged { get; set; } = true;

        void Changed()
        {
            foreach (GameObject go in Engine.Tree(gameObject)) { go.transform.hasChanged = true; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; Changed(); }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = Quaternion.Normalize(value); Changed(); }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; Changed(); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }

        public void Rotate(Vector3 eulerAngles) { localRotation = localRot * Quaternion.Euler(eulerAngles); }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Finds a child by name or path ("a/b"), inactive children too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part) { next = c; break; }
                }
                if (next == null) { return null; }
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) { return; }
            Vector3 pos = position, scl = lossyScale;
            Quaternion rot = rotation;
            Engine.ChangeActivation(gameObject, () => Link(p));
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scl.x / ps.x, ps.y == 0 ? 0 : scl.y / ps.y, ps.z == 0 ? 0 : scl.z / ps.z);
            }
            Changed();
            foreach (GameObject go in Engine.Tree(gameObject))
            {
                if (go.activeInHierarchy) { Engine.Send(go, "OnTransformParentChanged", null); }
            }
        }

        /// <summary>Moves this transform under p (null: scene root) without messages.</summary>
        internal void Link(Transform p)
        {
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            else { Engine.roots.Remove(this); }
            parentTransform = p;
            if (p != null) { p.children.Add(this); }
            else if (!gameObject.isAsset) { Engine.roots.Add(this); }
        }
    }

    /// <summary>
    /// Not Unity's surface: the host's handle on the stand-in. It runs frames (Start, Update,
    /// LateUpdate, then destroys and scene loads), loads scenes through registered builders and
    /// quits the application.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static bool loading;

        /// <summary>Exceptions thrown by scripts (logged and passed over, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The scene loaded last.</summary>
        public static string LoadedScene { get; private set; }

        /// <summary>A scene asked for that has no builder (the run stops there).</summary>
        public static string MissingScene { get; private set; }

        /// <summary>Frames per second the host runs (Time.time steps by its inverse).</summary>
        public static int FrameRate = 30;

        /// <summary>Scene objects at the top of the tree.</summary>
        public static GameObject[] RootObjects
        {
            get { return roots.ConvertAll(t => t.gameObject).ToArray(); }
        }

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

        /// <summary>Unloads the scene's objects and builds the named scene now.</summary>
        public static bool LoadScene(string name)
        {
            pendingScene = null;
            foreach (Transform t in roots.ToArray()) { DestroyNow(t.gameObject); }
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder))
            {
                MissingScene = name;
                return false;
            }
            LoadedScene = name;
            // As a scene loads: every object is made first, then the active ones wake in tree order.
            loading = true;
            try { builder(); }
            finally { loading = false; }
            foreach (GameObject go in AllObjects(false))
            {
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.awoken && !b.destroyed && go.activeInHierarchy) { Activate(b); }
                }
            }
            return true;
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>Runs one frame. False once a scene without a builder was asked for.</summary>
        public static bool RunFrame()
        {
            Time.Advance(1f / FrameRate);
            for (int i = 0; i < behaviours.Count; i++)
            {
                Behaviour b = behaviours[i];
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (string step in new[] { "Update", "LateUpdate" })
            {
                int count = behaviours.Count;
                for (int i = 0; i < count && i < behaviours.Count; i++)
                {
                    Behaviour b = behaviours[i];
                    if (b.started && !b.destroyed && b.isActiveAndEnabled) { Call(b, step); }
                }
            }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
            if (pendingScene != null) { return LoadScene(pendingScene); }
            return MissingScene == null;
        }

        /// <summary>Sends OnApplicationQuit to every script, as the player does on exit.</summary>
        public static void Quit()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.destroyed) { Call(b, "OnApplicationQuit"); }
            }
        }

        /// <summary>Clears every object, scene and pending load (a fresh player).</summary>
        public static void Reset()
        {
            foreach (Transform t in roots.ToArray()) { DestroyNow(t.gameObject); }
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            pendingScene = null;
            MissingScene = null;
            LoadedScene = null;
            Time.Reset();
            Input.Clear();
            Network.Reset();
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
            {
                foreach (GameObject d in Tree(c.gameObject)) { yield return d; }
            }
        }

        internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            foreach (Transform r in roots.ToArray())
            {
                foreach (GameObject go in Tree(r.gameObject))
                {
                    if (includeInactive || go.activeInHierarchy) { yield return go; }
                }
            }
        }

        internal static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (c is Behaviour && !go.isAsset) { behaviours.Add((Behaviour)c); }
            c.OnAttach();
            return c;
        }

        internal static void Activate(Behaviour b)
        {
            // While a scene loads only [ExecuteInEditMode] scripts run, as in the editor.
            if (loading && !b.GetType().IsDefined(typeof(ExecuteInEditMode), true)) { return; }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { Call(b, "OnEnable"); }
        }

        /// <summary>Runs a change of the tree, then wakes or disables what it turned on or off.</summary>
        internal static void ChangeActivation(GameObject top, Action change)
        {
            List<GameObject> tree = new List<GameObject>(Tree(top));
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i]) { continue; }
                foreach (Component c in tree[i].components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null) { continue; }
                    if (now) { Activate(b); }
                    else if (b.enabled && b.awoken) { Call(b, "OnDisable"); }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) { return; }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                // Destroying a Transform destroys its whole GameObject in this stub, whereas Unity
                // refuses to destroy a Transform component and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                EndComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            List<GameObject> tree = new List<GameObject>(Tree(go));
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray()) { EndComponent(c); }
            }
            go.transform.Link(null);
            roots.Remove(go.transform);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) { c.destroyed = true; }
            }
        }

        static void EndComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken && !b.destroyed)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) { Call(b, "OnDisable"); }
                Call(b, "OnDestroy");
            }
            if (b != null) { behaviours.Remove(b); }
            c.destroyed = true;
        }

        /// <summary>The message's method: the one taking as many arguments as are sent, else the other.</summary>
        static MethodInfo Method(Type type, string name, int arguments)
        {
            string key = type.FullName + ":" + name + ":" + arguments;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) { return found; }
            MethodInfo other = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name != name || count > 1) { continue; }
                    if (count == arguments) { found = m; break; }
                    if (other == null) { other = m; }
                }
            }
            found = found ?? other;
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message on one component; false when it has no such method.</summary>
        internal static bool Call(Component c, string name, object value = null)
        {
            MethodInfo m = Method(c.GetType(), name, value == null ? 0 : 1);
            if (m == null) { return false; }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args[0] = value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value;
            }
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
            }
            return true;
        }

        /// <summary>Calls a message on every script of an object.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) { received |= Call(c, name, value); }
            }
            return received;
        }

        /// <summary>Sends a message to every script in the scene (network events).</summary>
        internal static void SendAll(string name, object value)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b is MonoBehaviour && !b.destroyed && b.gameObject.activeInHierarchy) { Call(b, name, value); }
            }
        }

        /// <summary>Instantiate: copies the object tree and the components' serialized fields.</summary>
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new Identity());
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) { CopyFields((Component)pair.Key, (Component)pair.Value, map); }
            }
            copy.transform.Link(parent);
            if (position.HasValue) { copy.transform.position = position.Value; }
            if (rotation.HasValue) { copy.transform.rotation = rotation.Value; }
            foreach (GameObject g in Tree(copy))
            {
                if (!g.activeInHierarchy) { continue; }
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour) { Activate((Behaviour)c); }
                }
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.isAsset = false;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.SetActiveSilently(source.activeSelf);
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) { continue; }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = copy;
                copy.components.Add(n);
                if (n is Behaviour) { behaviours.Add((Behaviour)n); }
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.Link(copy.transform);
            }
            return copy;
        }

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // The stub's own component types copy every field, private ones included, so state
            // such as AudioSource's play start time carries over. Unity copies only a built-in
            // component's serialized settings.
            bool native = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Whether a field is copied depends only on its flags. Unity also requires a
                    // serializable field type, so a public Dictionary field, for example, is
                    // copied here but left to the clone's own initializer by Unity.
                    bool serialized = native || (f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized) { continue; }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            Array a = value as Array;
            if (a != null)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { n.SetValue(Remap(a.GetValue(i), map), i); }
                return n;
            }
            IList l = value as IList;
            if (l != null && value.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in l) { n.Add(Remap(e, map)); }
                return n;
            }
            // Any other reference, such as a [Serializable] class instance, ends up shared by the
            // original and the copy, whereas Unity's serializer gives the clone its own copy of
            // such a value.
            return value;
        }

        class Identity : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
