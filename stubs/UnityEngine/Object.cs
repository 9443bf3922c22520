// Stand-in for the Unity engine: its objects, components and the script callbacks, kept plain.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static readonly List<Object> pending = new List<Object>();   // destroyed at the end of the frame
        bool ended;                                                 // compares as null once ended

        public string name { get; set; }

        public static void Destroy(Object obj)
        {
            if (obj != null)
                pending.Add(obj);
        }

        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = false };
            copy.components.Clear();
            foreach (var c in original.components)
            {
                // Every field of each component, private ones included, is copied as is, so arrays
                // and lists are shared with the original; Unity copies only serialized fields and
                // gives the copy its own arrays and lists.
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b)
                    b.awoken = b.started = false;
                copy.components.Add(clone);
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        internal static void EndFrame()
        {
            foreach (var o in pending.ToArray())
                o.End();
            pending.Clear();
        }

        /// <summary>
        /// Ending here calls no OnDisable or OnDestroy, unlike Unity, which calls both on the
        /// scripts it destroys.
        /// </summary>
        internal virtual void End()
        {
            ended = true;
        }

        public static bool operator ==(Object a, Object b) => a is null || a.ended ? b is null || b.ended : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => GetComponent<Transform>();
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            SceneManagement.SceneManager.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeSelf && c is MonoBehaviour b)
                b.Enable();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool was = activeSelf;
            activeSelf = value;
            if (value && !was)
                foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                    b.Enable();
        }

        /// <summary>
        /// A method that no script has is skipped silently here, unlike Unity, whose default option
        /// logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)   // calls the method on every script
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                b.Call(methodName, value);
        }

        internal override void End()
        {
            base.End();
            foreach (var c in components.ToArray())
                c.End();
            SceneManagement.SceneManager.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal override void End()
        {
            base.End();
            gameObject.components.Remove(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        internal void Run(string method)    // Start once, before the first FixedUpdate or Update
        {
            if (!started)
            {
                started = true;
                Call("Start");
            }
            Call(method);
        }

        internal void Call(string method, object value = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }

    public class Transform : Component
    {
        Transform parent;

        public Vector3 position { get; set; }
        public Vector3 localPosition { set => position = (parent != null ? parent.position : default) + value; }

        /// <summary>
        /// The position is stored on its own, so a child does not follow when its parent later
        /// moves, unlike Unity.
        /// </summary>
        public void SetParent(Transform p) => parent = p;   // keeps the world position

        public void Translate(Vector3 translation) => position = position + translation;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position => transform.position;

        public void MovePosition(Vector2 p) => transform.position = new Vector3(p.x, p.y, transform.position.z);
    }

    public class Collider2D : Component
    {
        public Vector2 size;    // the box, centred on the object

        public Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 c = transform.position;
            return new Vector2(Mathf.Clamp(p.x, c.x - size.x / 2, c.x + size.x / 2), Mathf.Clamp(p.y, c.y - size.y / 2, c.y + size.y / 2));
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }
}
