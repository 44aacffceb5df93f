// Stand-in for the Unity engine (UnityEngine.dll): scene objects, components and coroutines.
// Not the engine: a plain host that lets the SDK's MonoBehaviours live and receive their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        internal bool destroyed;

        public static void Destroy(Object obj)
        {
            // Unity destroys an object only after the current frame's Update loop and sends
            // OnDisable and then OnDestroy. This stub destroys it at once and sends only
            // OnDisable.
            if (obj is GameObject go)
            {
                foreach (var component in go.components.ToArray())
                    Destroy(component);
                go.destroyed = true;
            }
            else if (obj is Component component && !component.destroyed)
            {
                component.destroyed = true;
                Host.Remove(component);
                component.Send("OnDisable");
            }
        }

        // Every object of the stand-in outlives scene loads: there are no scenes.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Host.Components().Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Like Unity: the components that [RequireComponent] names come first, then Awake and OnEnable run at once.
        Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.type) == null)
                    AddComponent(require.type);

            // DisallowMultipleComponent is not checked here, so a second component of the same
            // type is added, where Unity refuses it.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            lock (components)
                components.Add(component);
            Host.Add(component);
            component.Send("Awake");
            component.Send("OnEnable");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        Component GetComponent(Type type)
        {
            lock (components)
                return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal bool started;

        // Calls a message method (Awake, Update, OnGUI...) declared anywhere below Component, private ones too.
        internal bool Send(string message, params object[] args)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.GetTypeArray(args), null);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(this, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return true;
            }
            return false;
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.done)
                Host.Add(coroutine);
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly DateTime until;

        public WaitForSeconds(float seconds)
        {
            // The deadline is fixed when the object is built, not when it is yielded. If one
            // instance is yielded again, it does not wait a second time, unlike Unity.
            until = DateTime.UtcNow.AddSeconds(seconds);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // yield null waits a frame, WaitForSeconds the real time, a WWW until it has loaded.
        internal bool ready
        {
            get
            {
                var current = routine.Current;
                if (current is WaitForSeconds wait)
                    return DateTime.UtcNow >= wait.until;
                if (current is WWW www)
                    return www.isDone;
                // A yielded Coroutine counts as ready at once here, while Unity waits until that
                // coroutine has finished.
                return true;
            }
        }

        internal void Step()
        {
            try
            {
                done = owner.destroyed || !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
