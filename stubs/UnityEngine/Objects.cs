/*
 * Stand-in for the Unity engine's objects: GameObject, components and MonoBehaviour's messages and
 * coroutines, run by the host one frame at a time through MonoBehaviour.RunFrame().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Neither OnDisable nor OnDestroy is invoked here, unlike Unity; children go first, then
        /// components are marked destroyed and removed from the live list.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyImmediate(child.gameObject);
                }
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                    MonoBehaviour.live.Remove(component as MonoBehaviour);
                }
                if (go.transform.parent)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
            }
            obj.destroyed = true;
        }

        // Nothing here ever unloads a scene, so every object already lasts as the marked one would.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour)
            {
                MonoBehaviour.live.Add(behaviour);
                if (activeInHierarchy)
                {
                    behaviour.Enable();
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Propagate(value);
            }
        }

        private void Propagate(bool active)
        {
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (!behaviour)
                {
                    continue;
                }
                if (active)
                {
                    behaviour.Enable();
                }
                else
                {
                    behaviour.Invoke("OnDisable");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Propagate(active);
                }
            }
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                received |= behaviour && behaviour.Invoke(methodName);
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        /// <summary>
        /// The old parent keeps this child in its list, and a null parent throws, unlike Unity,
        /// which moves the transform and accepts null.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent = newParent;
            newParent.children.Add(this);
        }

        /// <summary>
        /// Matches only direct children by name, so a path such as "a/b" finds nothing, unlike
        /// Unity.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.Find(child => child.name == childName);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class AsyncOperation
    {
        public virtual bool isDone { get; }
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        private bool awoken;
        private bool started;

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Invoke("Awake");
            }
            Invoke("OnEnable");
        }

        internal bool Invoke(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method == null || destroyed)
            {
                return false;
            }
            // DoNotWrapExceptions lets an exception from Awake, Update or a message pass out to
            // the caller of RunFrame or SendMessage, whereas Unity logs it and continues.
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext())
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        // One frame, as the engine's player loop runs it: Start once, then Update, then coroutines.
        public static void RunFrame()
        {
            List<MonoBehaviour> active = live.FindAll(behaviour => behaviour.gameObject.activeInHierarchy);
            foreach (MonoBehaviour behaviour in active)
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Invoke("Start");
                }
            }
            foreach (MonoBehaviour behaviour in active)
            {
                behaviour.Invoke("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                // Only an unfinished AsyncOperation holds a coroutine back; any other yielded
                // value, including another coroutine, resumes it on the next frame, unlike Unity.
                AsyncOperation operation = coroutine.routine.Current as AsyncOperation;
                if (operation != null && !operation.isDone)
                {
                    continue;
                }
                // Only a destroyed owner stops a coroutine; deactivating the owner's GameObject
                // does not, unlike Unity.
                if (!coroutine.owner || !coroutine.routine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }
    }
}
