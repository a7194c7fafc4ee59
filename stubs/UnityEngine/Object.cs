// Stand-in for the Unity engine: objects, components and the scene's hierarchy, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Copies the object with its components and children into the scene; references to the
        /// original's own objects point at the copy's.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // This stub ignores the rotation argument and copies only public instance fields into
            // each new component, where Unity applies the rotation and also copies private
            // serialized fields.
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (!(pair.Key is Component) || pair.Key is Transform)
                {
                    continue;
                }
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = field.GetValue(pair.Key);
                    if (value is Object own && copies.ContainsKey(own))
                    {
                        value = copies[own];
                    }
                    else if (value is Material material)
                    {
                        value = new Material { color = material.color };
                    }
                    field.SetValue(pair.Value, value);
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            foreach (Object made in copies.Values)
            {
                if (made is Component component)
                {
                    Player.Call(component, "Awake");
                }
            }
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                Player.doomed.Add(obj);
            }
        }

        public static T[] FindObjectsOfType<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Player.scene)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        static bool Alive(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return Alive(obj);
        }

        public override bool Equals(object other)
        {
            // A destroyed object equals null only through == in this stub; Unity's Equals also
            // treats it as null.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelf = true;
        private readonly bool inScene;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            Attach(new Transform());
            if (inScene)
            {
                Player.scene.Add(this);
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

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
            // object's enabled behaviours.
            activeSelf = value;
        }

        /// <summary>
        /// Awake runs at once, as it does for an object in the scene.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // Awake runs even when the object is inactive in this stub, while Unity waits until
            // the object becomes active.
            T component = Attach(new T());
            if (inScene)
            {
                Player.Call(component, "Awake");
            }
            return component;
        }

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return Player.scene.Find(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// What the host's UnitySendMessage does: calls the method of that name on each behaviour.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                received |= Player.Call(component, methodName, value);
            }
            if (!received)
            {
                Console.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in components)
            {
                if (!(component is Transform))
                {
                    copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copies).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    /// <summary>
    /// Keeps the world position; children move with their parent.
    /// </summary>
    public class Transform : Component
    {
        private Vector3 world;
        private Vector3 angles;
        private Transform up;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Scale here is each object's own and never passes to children, unlike Unity, where a
        /// parent's scale also scales its children.
        /// </summary>
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return world; }
            set
            {
                Vector3 move = value - world;
                world = value;
                foreach (Transform child in children)
                {
                    child.position += move;
                }
            }
        }

        public Transform parent
        {
            get { return up; }
            set
            {
                if (!(up is null))
                {
                    up.children.Remove(this);
                }
                up = value;
                if (!(up is null))
                {
                    up.children.Add(this);
                }
            }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            // Angles are only summed in this stub, so turning moves no child and changes no
            // facing, unlike Unity's Rotate.
            angles += axis * angle;
        }
    }
}
