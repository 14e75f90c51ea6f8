// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject, with Unity's serializer defaults and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        int id = nextId++;
        internal void NewId() { id = nextId++; }
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Engine.Schedule(Time.time + t, () => Destroy(obj));
            else Engine.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the object's hierarchy, so the whole tree survives a load, unlike
            // Unity, which only accepts root objects and warns for others.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool selfActive = true;
        Transform tr;
        string objTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types) : this(name, false)
        {
            foreach (Type t in types) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            Engine.objects.Add(this);
        }

        void Attach(Component c) { c.go = this; components.Add(c); }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
        /// in its tag manager.
        /// </summary>
        public string tag { get { return objTag; } set { objTag = value; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return !destroyed && selfActive && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public Scene scene { get { return SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            if (!value) { if (was) Engine.Deactivated(this); selfActive = false; }
            else { selfActive = true; if (activeInHierarchy) Engine.Activated(this); }
        }

        public bool CompareTag(string t) { return objTag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform(new RectTransform());
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(c);
            Attach(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        internal void ReplaceTransform(Transform n)
        {
            Transform old = tr;
            n.go = this;
            n.TakePlaceOf(old);
            components[components.IndexOf(old)] = n;
            tr = n;
            old.destroyed = true;
        }
        internal void AddCloned(Component c) { Attach(c); }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in tr.children.ToArray())
                foreach (GameObject g in child.gameObject.Tree(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return Tree(false).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public T GetComponentInParent<T>() { for (Transform t = tr; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default(T); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string leaf = name.TrimStart('/');
            int slash = leaf.IndexOf('/');
            if (slash >= 0)
            {
                GameObject root = Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tr.parent == null && g.name == leaf.Substring(0, slash));
                Transform t = root == null ? null : root.tr.Find(leaf.Substring(slash + 1));
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.objTag == tag); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }

        // Engine-side work of built-in components (physics bodies, agents, animators, sounds).
        internal virtual void EngineUpdate(float dt) { }
        internal virtual void EngineFixedUpdate(float dt) { }
        internal virtual Component CloneComponent() { var c = (Component)MemberwiseClone(); c.NewId(); return c; }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, enableCalled, started;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go != null && awoken && go.activeInHierarchy)
                {
                    if (value) Engine.Enable(this); else Engine.Disable(this);
                }
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, null);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Action call = null;
            call = () =>
            {
                if (this == null) return;
                Engine.Call(this, methodName, null);
                if (repeatRate >= 0f) Engine.Schedule(Time.time + repeatRate, call, this);
            };
            Engine.Schedule(Time.time + time, call, this);
        }
        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(so);
            Engine.Call(so, "Awake", null);
            Engine.Call(so, "OnEnable", null);
            return so;
        }
    }

    // Unity's serializer: what a new component holds before any code runs, and what Instantiate copies.
    internal static class Serializer
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsAbstract
                && t.GetCustomAttribute<SerializableAttribute>() != null && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;
        }
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (o == null || depth > 7) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (!IsSerialized(f) || f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsPlainSerializable(t))
                {
                    object v = Activator.CreateInstance(t);
                    f.SetValue(o, v);
                    FillDefaults(v, depth + 1);
                }
            }
        }
    }

    // Instantiate: copies the hierarchy and points references inside it at the copies.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Material mat) return new Material(mat) { name = mat.name + "(Clone)" };
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var m = new Dictionary<object, object>();
                foreach (FieldInfo f in Serializer.Fields(so.GetType()))
                    if (Serializer.IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(so), m));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(src, null, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) FixFields((Component)pair.Value, c, map);
            Transform t = clone.transform;
            if (pos.HasValue) { t.SetParent(parent, false); t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent != null)
            {
                if (worldStays) { t.localPosition = src.transform.position; t.localRotation = src.transform.rotation; }
                t.SetParent(parent, worldStays);
            }
            if (clone.activeInHierarchy) Engine.Activated(clone);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform);
            map[src] = g;
            g.tag = src.tag; g.layer = src.layer;
            if (!src.activeSelf) g.SetActive(false);
            g.transform.CopyFrom(src.transform);
            map[src.transform] = g.transform;
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n;
                if (c is MonoBehaviour)
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    ((Behaviour)n).enabled = ((Behaviour)c).enabled;
                }
                else
                {
                    n = c.CloneComponent();
                    if (n is Behaviour b) { b.awoken = b.enableCalled = b.started = false; }
                }
                g.AddCloned(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        static void FixFields(Component n, Component c, Dictionary<object, object> map)
        {
            bool mono = c is MonoBehaviour;
            foreach (FieldInfo f in Serializer.Fields(c.GetType()))
            {
                if (f.IsStatic || f.IsLiteral || f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                if (mono && !Serializer.IsSerialized(f)) continue;
                if (!mono && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(n, CopyValue(f.GetValue(c), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : v;
            if (map.TryGetValue(v, out object done)) return done;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null && !(v is Delegate) && t.Namespace != "System" && !t.IsGenericType)
            {
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                foreach (FieldInfo f in Serializer.Fields(t)) if (!f.IsStatic) f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            if (t.IsValueType && !t.IsPrimitive && t.Namespace != "UnityEngine")
            {
                object n = v;
                foreach (FieldInfo f in Serializer.Fields(t)) if (!f.IsStatic) f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }
    }
}
