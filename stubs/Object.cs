// Stand-in for the Unity engine's object model (not Unity's code): Object, GameObject, Component, Behaviour, MonoBehaviour and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            // The text in brackets is the short type name, so a GameObject prints as "Cube
            // (GameObject)", while Unity writes the full name with its namespace, as in "Cube
            // (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object o)
        {
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject or a Component can be cloned here: any other Object, such as a
            // ScriptableObject, fails the cast and throws InvalidCastException. Unity's
            // Instantiate copies any Object.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var pairs = new List<Component>();
            GameObject clone = CloneTree(src, null, map, pairs);
            clone.name = src.name + "(Clone)";
            clone.transform.position = src.transform.position;
            clone.transform.rotation = src.transform.rotation;
            for (int i = 0; i < pairs.Count; i += 2)
            {
                CopyFields(pairs[i], pairs[i + 1], map);
            }
            clone.ActiveChanged(false);
            return (Object)map[original];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            var g = new GameObject(src.name, src.transform is RectTransform);
            g.layer = src.layer;
            g.tag = src.tag;
            g.active = src.active;
            map[src] = g;
            foreach (Component c in src.components)
            {
                Component d = c is Transform ? g.transform : (Component)Activator.CreateInstance(c.GetType());
                d.go = g;
                if (!(c is Transform))
                {
                    g.components.Add(d);
                }
                map[c] = d;
                pairs.Add(c);
                pairs.Add(d);
            }
            if (!(parent is null))
            {
                g.transform.parentTrans = parent;
                parent.children.Add(g.transform);
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, g.transform, map, pairs);
            }
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> SerializedFields(Type t)
        {
            if (!fieldCache.TryGetValue(t, out List<FieldInfo> list))
            {
                list = new List<FieldInfo>();
                for (Type b = t; b != null && b != typeof(Object); b = b.BaseType)
                {
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && IsSerializable(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                fieldCache[t] = list;
            }
            return list;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            // Custom types are copied only when they are declared in the same assembly as Object,
            // and a struct there needs no [Serializable]. Unity takes [Serializable] classes and
            // structs from any assembly.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.Assembly == typeof(Object).Assembly && !t.IsAbstract && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false)));
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object m) ? m : o;
            }
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return r;
            }
            object copy = Activator.CreateInstance(v.GetType());
            if (v is IList list)
            {
                foreach (object e in list)
                {
                    ((IList)copy).Add(CopyValue(e, map));
                }
            }
            else
            {
                CopyFields(v, copy, map);
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Engine.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.objects)
            {
                if (g.activeInHierarchy)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is T t)
                        {
                            return t;
                        }
                    }
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool inScene;
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// in the project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            var t = rect ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            SetScene(true);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parentTrans is null || transform.parentTrans.gameObject.activeInHierarchy); } }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    var r = new RectTransform { go = this, parentTrans = transform.parentTrans, children = transform.children };
                    r.CopyFrom(transform);
                    if (!(r.parentTrans is null))
                    {
                        r.parentTrans.children[r.parentTrans.children.IndexOf(transform)] = r;
                    }
                    r.children.ForEach(c => c.parentTrans = r);
                    components[0] = r;
                }
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            if (inScene && activeInHierarchy)
            {
                c.Wake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parentTrans)
            {
                T found = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default(T);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            ActiveChanged(was);
        }

        internal void ActiveChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (was == now || !inScene)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                if (now)
                {
                    c.Wake();
                }
                else if (c is Behaviour b)
                {
                    b.Disabled();
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.ActiveChanged(was && child.gameObject.active);
            }
        }

        internal void SetScene(bool value)
        {
            if (inScene != value)
            {
                inScene = value;
                if (value)
                {
                    Engine.objects.Add(this);
                }
                else
                {
                    Engine.objects.Remove(this);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.SetScene(value);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            // A message that no MonoBehaviour can receive is silently dropped here. Unity's
            // default option, SendMessageOptions.RequireReceiver, logs an error in that case.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                    if (m != null)
                    {
                        Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public bool CompareTag(string t)
        {
            return go.tag == t;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            go.SendMessage(methodName, value);
        }

        internal virtual void Wake()
        {
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (awoken && go.inScene && go.activeInHierarchy)
                    {
                        Engine.Call(this, value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }

        internal override void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.behaviours.Add(this);
                Engine.Call(this, "Awake");
            }
            if (isEnabled && !destroyed)
            {
                Engine.Call(this, "OnEnable");
            }
        }

        internal void Disabled()
        {
            if (isEnabled && awoken)
            {
                Engine.Call(this, "OnDisable");
            }
            if (this is MonoBehaviour m)
            {
                m.StopAllCoroutines();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine is registered and run up to its first yield even when the GameObject is
            // inactive. Unity logs an error and does not start a coroutine on an inactive
            // GameObject.
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Resume(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.ForEach(c => c.done |= c.owner == this);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
