// Stand-in for the Unity engine's objects, components and transforms; not the engine: written
// from the game's calls, with the messages (Awake, OnEnable, Start, OnDisable...) sent by Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }
        /// <summary>
        /// Gives the bare name, unlike Unity, whose Object.ToString adds the type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() => name;
        /// <summary>
        /// Only this conversion treats a destroyed object as missing. No == or != is defined here,
        /// so obj == null is false for a destroyed object, unlike Unity, where it is true.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        internal object Copy() => MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, position, rotation);
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal bool isPrefab;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        /// <summary>A new object is put in the scene; Engine.Prefab takes it out.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public IReadOnlyList<Component> Components => components;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (Engine.IsLive(this) && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        /// <summary>
        /// Any string is compared as it stands, while Unity reports an error when the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList();
            active = value;
            if (!Engine.IsLive(this)) return;
            if (value)
            {
                foreach (var g in Engine.Subtree(this).Where(g => g.activeInHierarchy && !before.Contains(g)))
                    foreach (var c in g.components.ToList())
                        if (!c.awoken) Engine.Wake(c);
                        else if (c is Behaviour b && b.enabled) Engine.Send(c, "OnEnable");
            }
            else
            {
                foreach (var g in before)
                {
                    foreach (var c in g.components.ToList())
                        if (c.awoken && c is Behaviour b && b.enabled) Engine.Send(c, "OnDisable");
                    // Deactivating an object stops the coroutines of its scripts.
                    Engine.coroutines.RemoveAll(r => r.owner.gameObject == g);
                }
            }
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
                received |= Engine.Send(c, methodName, value);
            // Logged as a plain message here, where Unity reports an error for a message with no
            // receiver.
            if (!received) Debug.Log($"SendMessage {methodName} has no receiver!");
        }

        /// <summary>
        /// The name is matched whole, so a '/' in it is not read as a path, unlike Unity, which
        /// walks the hierarchy for such a name.
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        /// <summary>Gives a copy made by Instantiate its own state where a field holds a collection.</summary>
        internal virtual void OnCopied() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && Engine.IsLive(gameObject) && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);

        /// <summary>Runs the routine up to its first yield at once; the frame loop goes on with it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                // A plain log message here, where Unity reports this as an error.
                Debug.Log($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        /// <summary>Starts the script's routine of that name, so StopCoroutine can stop it by the name.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var c = StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(string methodName) => Engine.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName);
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal double wakeAt;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal void Detach() { parentTransform?.children.Remove(this); parentTransform = null; }
        internal void Attach(Transform p) { parentTransform = p; p.children.Add(this); }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;

        /// <summary>Keeps the world position, rotation and scale, as the engine does.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Detach();
            if (p != null) Attach(p);
            position = pos;
            rotation = rot;
            localScale = p == null ? scale : Vector3.Divide(scale, p.lossyScale);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
