// Stand-in for the Unity engine: Object, GameObject and the component types, with Instantiate,
// Destroy and the engine's null semantics for destroyed objects. Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a;
            bool bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object obj ? this == obj : other == null && !this;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Destroys at once: OnDestroy runs, the object tests false and leaves the scene. A second
        /// call does nothing.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            // Unity defers destruction to the end of the frame, so there the object still tests
            // true until then.
            obj.DestroyObject();
        }

        internal virtual void DestroyObject()
        {
            _destroyed = true;
        }

        /// <summary>
        /// Copies the GameObject tree: each copy is a fresh instance, only serialized fields are
        /// copied, and references into the copied tree point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopySerializedFields(pair.Key, pair.Value, map);
            }

            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy)
                EngineHost.AwakeTree(copy);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.SceneObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component component in go.Components)
                {
                    if (component is T found)
                        return found;
                }
            }

            return null;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            // Unity appends "(Clone)" to the root copy's name; here every copy keeps the source
            // name.
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.Components)
            {
                if (component is Transform)
                    continue;
                var copied = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(copied);
                map[component] = copied;
            }

            for (int i = 0; i < source.transform.childCount; i++)
            {
                GameObject child = CopyTree(source.transform.GetChild(i).gameObject, map);
                child.transform.SetParent(copy.transform, false);
            }

            return copy;
        }

        private static void CopySerializedFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || (!field.IsPublic && !field.IsDefined(typeof(SerializeField))))
                        continue;
                    object value = field.GetValue(source);
                    // Only Object references, strings and value types are copied. A list, array or
                    // serializable-class field keeps what the fresh instance's initializer gave
                    // it, though Unity copies it. A public field marked NonSerialized is copied
                    // here, though Unity skips it.
                    if (value is Object obj)
                        field.SetValue(target, map.TryGetValue(obj, out Object mapped) ? mapped : obj);
                    else if (value == null ? typeof(Object).IsAssignableFrom(field.FieldType) : value is string || field.FieldType.IsValueType)
                        field.SetValue(target, value);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        /// <summary>
        /// True for the objects of a loaded layout: they never run and are not in the scene.
        /// </summary>
        internal readonly bool _isAsset = Resources.IsLoading;

        public GameObject(string name)
        {
            this.name = name;
            if (!_isAsset)
                EngineHost.SceneObjects.Add(this);
            // Every object gets a RectTransform; a new GameObject in Unity gets a plain Transform.
            transform = new RectTransform();
            Attach(transform);
        }

        public Transform transform { get; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal List<Component> Components => _components;

        /// <summary>
        /// Activation here only runs Awake; Unity also calls OnEnable and OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            if (activeInHierarchy)
                EngineHost.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return transform;
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy)
                EngineHost.AwakeTree(this);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => _components.Find(type.IsInstanceOfType);

        internal void Attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
        }

        internal override void DestroyObject()
        {
            base.DestroyObject();
            EngineHost.SceneObjects.Remove(this);
            foreach (Component component in _components.ToArray())
                component.DestroyObject();
            for (int i = transform.childCount - 1; i >= 0; i--)
                transform.GetChild(i).gameObject.DestroyObject();
            transform.SetParent(null, false);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override void DestroyObject()
        {
            base.DestroyObject();
            gameObject.Components.Remove(this);
            if (this is Behaviour behaviour && behaviour._awoken)
                EngineHost.Call(this, "OnDestroy");
        }
    }

    public class Behaviour : Component
    {
        internal bool _awoken;
        internal bool _started;

        /// <summary>
        /// There is no enabled flag, so a live behaviour on an active object always runs; Unity
        /// also skips Update for a disabled behaviour.
        /// </summary>
        internal bool isRunning => this && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
            return EngineHost.StartCoroutine(this, methodName, routine);
        }

        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, methodName);

        public void Invoke(string methodName, float time) => EngineHost.Invoke(this, methodName, time);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal bool stopped;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
