// A plain stand-in for the Unity engine, not the engine: only the members that the game's scripts
// use, and Engine, through which a host builds scenes and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class GameObject : Object
    {
        List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.Objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Engine.Objects.Find(o => o.name == name);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// Calls the method on each behaviour that has it; one that returns IEnumerator starts as a coroutine.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour b in GetComponents(typeof(MonoBehaviour)))
            {
                b.Call(methodName);
            }
        }

        internal void Destroy()
        {
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour)
                {
                    (c as MonoBehaviour).StopAllCoroutines();
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Plays nothing: it only keeps the clip, the volume and whether it plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            public IEnumerator body;
            public int frame;
            public float at;
        }

        internal bool started;
        List<Routine> routines = new List<Routine>();

        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { body = routine };
            routines.Add(r);
            Step(r);
        }

        public void StartCoroutine(string methodName)
        {
            Call(methodName);
        }

        public void StopAllCoroutines()
        {
            routines.Clear();
        }

        internal void Call(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            IEnumerator routine = (m == null ? null : m.Invoke(this, null)) as IEnumerator;
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        /// <summary>
        /// Resumes the routines that yielded in an earlier frame and whose wait is over, the earliest due first.
        /// </summary>
        internal void Resume()
        {
            foreach (Routine r in routines.OrderBy(r => r.at).ToArray())
            {
                if (routines.Contains(r) && r.frame < Engine.FrameCount && Engine.Seconds >= r.at)
                {
                    Step(r);
                }
            }
        }

        void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.frame = Engine.FrameCount;
            r.at = Engine.Seconds + (wait == null ? 0 : wait.seconds);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum KeyCode
    {
        None, Alpha1, Alpha2, Alpha3, Alpha4, Q, W, E, R, A, S, D, F, Z, X, C, V
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeysDown.Contains(key);
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static int Range(int min, int max)
        {
            return rng.Next(min, max);
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            Engine.PendingLevel = name;
        }

        public static void Quit()
        {
            Engine.Quitting = true;
        }
    }

    /// <summary>
    /// Not Unity's: the host's side of this stand-in. The host names a builder for each scene, loads
    /// the first and runs frames.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static string LoadedLevel, PendingLevel;
        public static bool Quitting;
        public static int FrameCount;
        public static float Seconds;

        /// <summary>
        /// Destroys every object of the scene (their coroutines end) and builds the named one.
        /// </summary>
        public static void Load(string level)
        {
            foreach (GameObject o in Objects)
            {
                o.Destroy();
            }
            Objects.Clear();
            PendingLevel = null;
            LoadedLevel = level;
            Scenes[level]();
        }

        /// <summary>
        /// One frame: the Starts that are due, every Update, the coroutines that are due, then a
        /// pending level load. Keys held in KeysDown go down in this frame only.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            FrameCount++;
            Time.deltaTime = deltaTime;
            Seconds += deltaTime;
            List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.GetComponents(typeof(MonoBehaviour))).Cast<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.enabled))
            {
                b.Call("Update");
            }
            foreach (MonoBehaviour b in behaviours)
            {
                b.Resume();
            }
            KeysDown.Clear();
            if (PendingLevel != null)
            {
                Load(PendingLevel);
            }
        }
    }
}
