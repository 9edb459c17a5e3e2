// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, MonoBehaviour and coroutine waits). Nothing is drawn; Host runs the life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned here: passing a component throws
            // InvalidCastException, while Unity's Instantiate also clones a component together
            // with its object.
            return (T)(Object)Host.Clone((GameObject)(Object)original);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Host.Keep((GameObject)target);
        }

        public static void Destroy(Object obj)
        {
            // Destroy likewise accepts only a GameObject, whereas Unity also destroys a single
            // component passed to it.
            Host.Destroy((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool kept;
        private readonly Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            Host.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Host.Enable(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive && !activeInHierarchy)
            {
                Host.Disable(this);
            }
            else if (activeInHierarchy)
            {
                Host.Enable(this);
            }
        }

        public static GameObject Find(string name)
        {
            // This matches the exact name only; Unity's Find also accepts a slash-separated
            // hierarchy path.
            return Host.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToList())
            {
                MethodInfo method = component.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // When no component has a matching method, nothing happens. Unity's SendMessage by
                // default logs an error when it finds no receiver.
                if (method != null && method.GetParameters().Length == 1)
                {
                    Host.Call(component, method, value);
                }
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }

        public Transform transform { get { return _gameObject.transform; } }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 eulerAngles { get; set; }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }
    }

    /// <summary>The Transform of a UI object; animation curves bind to its anchored position.</summary>
    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enabledNow, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartRoutine(this, routine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        private volatile bool _isDone;

        public bool isDone { get { return _isDone; } internal set { _isDone = value; } }
    }
}
