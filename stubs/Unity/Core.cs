// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, lifecycle messages, Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool na = IsNull(a), nb = IsNull(b);
            return na || nb ? na && nb : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other == null || other is Object ? this == (Object)other : false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.transform.localPosition = position;
            root.transform.localEulerAngles = rotation.eulerAngles;
            EngineLoop.Refresh(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(copy.transform);
            }
            foreach (Component c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // As Unity's serializer: public or [SerializeField] fields of plain values, engine objects and their arrays/lists.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    object v = f.GetValue(source);
                    if (ft.IsArray && Plain(ft.GetElementType()))
                    {
                        if (v != null)
                        {
                            var a = (Array)v;
                            var b = Array.CreateInstance(ft.GetElementType(), a.Length);
                            for (int i = 0; i < a.Length; i++)
                            {
                                b.SetValue(Remap(a.GetValue(i), map), i);
                            }
                            v = b;
                        }
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Plain(ft.GetGenericArguments()[0]))
                    {
                        if (v != null)
                        {
                            var l = (IList)Activator.CreateInstance(ft);
                            foreach (object x in (IList)v)
                            {
                                l.Add(Remap(x, map));
                            }
                            v = l;
                        }
                    }
                    else if (!Plain(ft))
                    {
                        continue;
                    }
                    f.SetValue(target, Remap(v, map));
                }
            }
        }

        static bool Plain(Type t)
        {
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object copy;
            return v is Object o && map.TryGetValue(o, out copy) ? copy : v;
        }

        // At the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                EngineLoop.doomed.Add(obj);
            }
        }

        /// <summary>
        /// The body is empty in this stub, so the call changes nothing. Unity keeps the object
        /// alive through later scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // In this stub, every new GameObject gets a RectTransform as its first component. In
            // Unity, a GameObject built this way gets a plain Transform.
            Attach(new RectTransform());
            EngineLoop.AllObjects.Add(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                EngineLoop.Refresh(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return EngineLoop.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            EngineLoop.Refresh(this);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                EngineLoop.behaviours.Add(b);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner == null ? null : owner.transform; }
        }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set
            {
                if (owner == null)
                {
                    base.name = value;
                }
                else
                {
                    owner.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Transform : Component
    {
        [SerializeField] Vector3 localPos;
        [SerializeField] Vector3 localEuler;
        [SerializeField] Vector3 localScl = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.parentTransform)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 wp = position, ws = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                localScl = p == null ? ws : Div(ws, p.lossyScale);
                position = wp;
            }
            EngineLoop.Refresh(gameObject);
        }

        // World = parent world position + parent world scale * local position; rotation is not composed.
        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.position + Mul(parentTransform.lossyScale, localPos); }
            set { localPos = parentTransform == null ? value : Div(value - parentTransform.position, parentTransform.lossyScale); }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Mul(parentTransform.lossyScale, localScl); }
        }

        public Vector3 localEulerAngles
        {
            get { return localEuler; }
            set { localEuler = new Vector3(Angle(value.x), Angle(value.y), Angle(value.z)); }
        }

        public Vector3 eulerAngles
        {
            // World rotation here is just the local one, with no parent rotation added. Unity
            // composes the rotations of all parents.
            get { return localEulerAngles; }
            set { localEulerAngles = value; }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis.normalized, v = position - point;
            double r = angle * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            position = point + v * c + cross * s + k * ((k.x * v.x + k.y * v.y + k.z * v.z) * (1 - c));
            // The orientation turns by adding the axis times the angle to the Euler angles. Unity
            // applies a quaternion rotation instead, so the two agree only for turns about one
            // coordinate axis of an object not rotated about the others.
            localEulerAngles = localEuler + k * angle;
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // In this stub, a root object always reports index 0, and SetSiblingIndex leaves roots
            // where they are. In Unity, a root's index is its place among the scene's root
            // objects, and it can be changed.
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform != null)
            {
                List<Transform> list = parentTransform.children;
                list.Remove(this);
                list.Insert(Math.Clamp(index, 0, list.Count), this);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        static float Angle(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal RectTransform()
        {
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (this is MonoBehaviour b && owner != null)
                    {
                        EngineLoop.Sync(b);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return EngineLoop.StartRoutine(this, (IEnumerator)EngineLoop.Call(this, methodName, false), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopRoutines(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddTimer(this, methodName, time, -1);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddTimer(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelTimers(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad,
        BeforeSceneLoad
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
            this.loadType = loadType;
        }

        public RuntimeInitializeLoadType loadType { get; }
    }
}
