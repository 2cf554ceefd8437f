// Stand-in for the engine, written for this project: objects, components and the transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        public virtual string name { get; set; }

        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !Gone(o);
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && Gone(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
        public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
        public static void DontDestroyOnLoad(Object obj) => Engine.kept.Add(obj is Component c ? c.gameObject : (GameObject)obj);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool self = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { self = value; Engine.Wake(this); }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponentInChildren<T>() { var all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default; }
        public T[] GetComponentsInChildren<T>() { var found = new List<T>(); Collect(transform, found, true); return found.ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        static void Collect<T>(Transform t, List<T> found, bool root)
        {
            if (!root && !t.gameObject.self) return;
            foreach (var c in t.gameObject.components) if (c is T x) found.Add(x);
            foreach (var child in t.children) Collect(child, found, false);
        }

        public static GameObject Find(string name) => Engine.FirstActive(g => g.name == name);
        public static GameObject FindWithTag(string tag) => Engine.FirstActive(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }
        public bool CompareTag(string t) => owner.tag == t;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        internal virtual void Awoken() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awake, started;
        [NonSerialized] internal Action update, fixedUpdate;

        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Schedule(this, methodName, time, repeatRate);
    }

    public class Transform : Component
    {
        [NonSerialized] internal Vector3 localPosition;
        [NonSerialized] internal Quaternion localRotation = Quaternion.identity;
        [NonSerialized] Transform up_;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 position
        {
            get => up_ == null ? localPosition : up_.rotation * localPosition + up_.position;
            set => localPosition = up_ == null ? value : Quaternion.Inverse(up_.rotation) * (value - up_.position);
        }

        public Quaternion rotation
        {
            get => up_ == null ? localRotation : up_.rotation * localRotation;
            set => localRotation = up_ == null ? value.Normalized() : (Quaternion.Inverse(up_.rotation) * value).Normalized();
        }

        public Transform parent
        {
            get => up_;
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                up_?.children.Remove(this);
                up_ = value;
                value?.children.Add(this);
                position = p; rotation = r;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
    }
}
