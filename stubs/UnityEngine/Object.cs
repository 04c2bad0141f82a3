// Stand-in for the Unity engine: objects, components, the scripts' life cycle, coroutines and the
// player loop, written from what the game's scripts call. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Set when the object is destroyed. This stub defines no ==, so a destroyed object still
    /// compares unequal to null, unlike Unity, whose == makes a destroyed object equal null.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Copies the whole object with its children and components; every reference inside the
        /// copy that points at a part of the original points at the copy's own part.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.Attach(parent);
            foreach (var pair in map.Where(pair => pair.Key is Component))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.Awaken();
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in source.transform)
            {
                Clone(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies every instance field not marked NonSerialized, private ones included, unlike
        /// Unity, which copies into an instance only the serialized fields (public ones, or ones
        /// marked SerializeField).
        /// </summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    var value = field.GetValue(from);
                    field.SetValue(to, value is Object reference && map.TryGetValue(reference, out var mapped) ? mapped : value);
                }
            }
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.destroyQueue.Add(obj);
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            owner.components.Remove(this);
            (this as MonoBehaviour)?.StopAllCoroutines();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag in this stub; Unity calls OnEnable or OnDisable when it changes, and this
        /// stub calls neither.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new();
        [NonSerialized] internal readonly List<Component> components = new();
        internal bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform as its first component, where Unity gives an
            // object made with new GameObject a plain Transform.
            Add(new RectTransform());
            roots.Add(this);
        }

        public Transform transform => (Transform)components[0];

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            var wasActive = activeInHierarchy;
            // Unlike Unity, no OnEnable or OnDisable is called here: deactivating only stops
            // coroutines and activating only calls Awake.
            activeSelf = value;
            if (wasActive && !activeInHierarchy)
            {
                foreach (var behaviour in Subtree().SelectMany(o => o.components).OfType<MonoBehaviour>())
                    behaviour.StopAllCoroutines();
            }
            else if (!wasActive && activeInHierarchy)
            {
                Awaken();
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        /// <summary>
        /// Wakes the new component at once when its object is active in the hierarchy.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = Add(new T());
            Awaken();
            return component;
        }

        internal T Add<T>(T component) where T : Component
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Subtree()
        {
            return transform.children.ToArray().SelectMany(child => child.gameObject.Subtree()).Prepend(this);
        }

        /// <summary>
        /// Calls Awake once on each script that is now active in the hierarchy; a script that hides
        /// its own object keeps its children asleep.
        /// </summary>
        internal void Awaken()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (activeInHierarchy && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    PlayerLoop.Call(behaviour, "Awake");
                }
            }
            foreach (var child in transform.children.ToArray())
            {
                if (activeInHierarchy)
                    child.gameObject.Awaken();
            }
        }

        internal override void DestroyNow()
        {
            transform.Detach();
            // Marks the whole subtree destroyed and stops its coroutines but calls no OnDisable or
            // OnDestroy, which Unity does call.
            foreach (var component in Subtree().SelectMany(part => part.components.Prepend<Object>(part)))
            {
                component.destroyed = true;
                (component as MonoBehaviour)?.StopAllCoroutines();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            PlayerLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in PlayerLoop.coroutines.Where(c => c.owner == this))
                coroutine.finished = true;
        }
    }

    /// <summary>
    /// A running routine: a nested IEnumerator runs to its end first, WaitForSeconds waits game
    /// time, anything else waits one frame. An exception is logged and ends this routine only.
    /// </summary>
    public sealed class Coroutine
    {
        private readonly Stack<IEnumerator> _stack = new();
        private int _resumeFrame;
        private double _resumeTime;
        internal readonly MonoBehaviour owner;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal void Step()
        {
            if (finished || Time.frameCount < _resumeFrame || Time.time + 1e-6 < _resumeTime)
                return;
            try
            {
                while (!finished && _stack.Count > 0)
                {
                    var top = _stack.Peek();
                    if (!top.MoveNext())
                    {
                        _stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        _stack.Push(nested);
                        continue;
                    }
                    // A yielded Coroutine, such as StartCoroutine returns, only waits one frame
                    // here, whereas Unity waits until that coroutine has finished.
                    _resumeFrame = Time.frameCount + 1;
                    _resumeTime = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            finished = true;
        }
    }

    /// <summary>
    /// The stand-in's own entry for a host: runs one frame of game time.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<Object> destroyQueue = new();

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            var behaviours = GameObject.roots.ToArray().SelectMany(root => root.Subtree())
                .Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
            foreach (var behaviour in behaviours.Where(b => !b.started && Running(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(Running))
                Call(behaviour, "Update");
            foreach (var coroutine in coroutines.ToArray())
                coroutine.Step();
            coroutines.RemoveAll(c => c.finished);
            foreach (var obj in destroyQueue.ToArray())
                obj.DestroyNow();
            destroyQueue.Clear();
            Input.pressed.Clear();
        }

        private static bool Running(MonoBehaviour behaviour)
        {
            return behaviour.awoken && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Call(MonoBehaviour behaviour, string message)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log(e.InnerException);
                }
                return;
            }
        }
    }
}
