// Plain stand-in for the Unity engine, not the engine: objects, game objects, components and the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static implicit operator bool(Object o) => !isNull(o);
        public static bool operator ==(Object a, Object b) => isNull(a) ? isNull(b) : !isNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Engine.instantiate(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.instantiate(original, null, (position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Engine.instantiate(original, parent, (position, rotation));
        }

        /// <summary>
        /// Takes effect at the end of the frame; the game destroys only game objects.
        /// </summary>
        public static void Destroy(Object obj) => Engine.toDestroy.Add((GameObject)obj);

        /// <summary>
        /// The components of type T on active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.live<T>().ToArray();

        internal Object copy() => (Object)MemberwiseClone();

        internal void check()
        {
            if (destroyed)
            {
                throw new MissingReferenceException("The " + GetType().Name + " has been destroyed but you are still trying to access it.");
            }
        }

        static bool isNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal List<Component> components = new List<Component>();
        internal Transform t;

        internal GameObject()
        {
            Engine.objects.Add(this);
        }

        /// <summary>
        /// A RectTransform among the types becomes the object's transform.
        /// </summary>
        public GameObject(string name, params Type[] types) : this()
        {
            this.name = name;
            t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            foreach (Type type in types.Where(type => type != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public GameObject gameObject => this;
        public Transform transform
        {
            get
            {
                check();
                return t;
            }
        }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (t.parentT == null || t.parentT.go.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here. Unity runs OnEnable, OnDisable and, on first activation,
        /// Awake inside SetActive itself.
        /// </summary>
        public void SetActive(bool value)
        {
            check();
            active = value;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>()
        {
            check();
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(c => required.type.IsInstanceOfType(c)))
                {
                    AddComponent(required.type);
                }
            }
            // A script without a parameterless constructor is still made, with default arguments.
            ConstructorInfo constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(c => c.GetParameters().Length).First();
            object[] arguments = constructor.GetParameters()
                .Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            Component component = (Component)constructor.Invoke(arguments);
            component.go = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Engine.awake(behaviour);
            }
            return component;
        }

        /// <summary>
        /// As in the engine, inactive objects are left out.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            collect(this, found);
            return found.ToArray();
        }

        static void collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.t.children)
            {
                collect(child.go, found);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get
            {
                check();
                return go;
            }
        }
        public Transform transform => gameObject.transform;

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// Position and rotation are kept local to the parent; scale is not kept.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
            set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                setParent(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        internal void setParent(Transform newParent)
        {
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// A direct child by name, inactive ones too.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(child => child.go.name == name);

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        /// <summary>
        /// The loop walks a copy of the children taken when it starts, so reparenting children
        /// inside a foreach does not disturb it. Unity's Transform enumerator reads the live
        /// children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>
    /// On the screen the anchored position is the local position on the parent's rect, in pixels.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
