// Stand-in for the Unity engine: the player's frame loop, which the host program drives, with time, input and the application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        private static bool quitting;

        /// <summary>
        /// An object kept out of the scene, to be copied by Instantiate.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false);
        }

        /// <summary>
        /// Unloads the scene, as loading another does.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in scene.ToArray())
            {
                Remove(go);
            }
            doomed.Clear();
            Input.Clear();
            quitting = false;
        }

        /// <summary>
        /// Start once before a behaviour's first Update, Update for each enabled behaviour on an
        /// active object, the bodies moved, then what was destroyed is removed.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<Behaviour> behaviours = new List<Behaviour>(Object.FindObjectsOfType<Behaviour>());
            foreach (Behaviour behaviour in behaviours)
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Step(deltaTime);
            }
            foreach (Object obj in doomed.ToArray())
            {
                if (obj is GameObject go)
                {
                    Remove(go);
                }
                else if (obj is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            doomed.Clear();
            Input.Clear();
        }

        /// <summary>
        /// OnApplicationQuit on every behaviour, once.
        /// </summary>
        public static void Quit()
        {
            if (!quitting)
            {
                quitting = true;
                foreach (Behaviour behaviour in Object.FindObjectsOfType<Behaviour>())
                {
                    Call(behaviour, "OnApplicationQuit");
                }
            }
        }

        static bool Runs(Behaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void Remove(GameObject go)
        {
            go.transform.parent = null;
            go.destroyed = true;
            scene.Remove(go);
            foreach (Component component in go.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Remove(child.gameObject);
            }
        }

        /// <summary>
        /// Calls the method of that name, with the value where it takes one; false where there is none.
        /// </summary>
        internal static bool Call(Component target, string method, object value = null)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
            {
                return false;
            }
            object[] args = info.GetParameters().Length == 0 ? null : new object[] { value };
            info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape,
        Space
    }

    /// <summary>
    /// A key or touch is down only in the frame in which the host presses it.
    /// </summary>
    public static class Input
    {
        private static readonly List<KeyCode> keys = new List<KeyCode>();
        private static bool touched;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && touched;
        }

        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }

        public static void Touch(float x, float y)
        {
            mousePosition = new Vector3(x, y);
            touched = true;
        }

        internal static void Clear()
        {
            keys.Clear();
            touched = false;
        }
    }

    public enum SystemLanguage
    {
        English,
        Korean,
        Chinese,
        Japanese,
        French,
        German,
        Spanish,
        Unknown
    }

    public static class Application
    {
        /// <summary>
        /// The language that LANG names (ko_KR.UTF-8 is Korean); English where it names none.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = (Environment.GetEnvironmentVariable("LANG") ?? "").Split('_', '.', '@')[0];
                if (code.Length != 2)
                {
                    return SystemLanguage.English;
                }
                SystemLanguage language;
                string named = new CultureInfo(code).EnglishName.Split(' ')[0];
                return Enum.TryParse(named, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            Console.WriteLine("application: quit");
            Player.Quit();
        }
    }
}
