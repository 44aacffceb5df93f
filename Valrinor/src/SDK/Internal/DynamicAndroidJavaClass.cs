/*
 * Wraps UnityEngine.AndroidJavaClass through reflection: it looks up the Unity types by
 * assembly-qualified name at run time and invokes their generic GetStatic and CallStatic methods,
 * closed over the requested return type. It also attaches and detaches the current thread to the
 * JVM via AndroidJNI and records that in a per-thread flag.
 */
using System;
using UnityEngine;
using Valrinor.Base;

using System.Linq;

namespace Valrinor.SDK.Internal
{
    // for type checking and smart cast, we need Dynamic
    public class DynamicAndroidJavaClass
    {
        /// <summary>
        /// Stays null if creation failed, because the constructor only logs the exception.
        /// </summary>
        private object instance;
        private Type type;

        /// <summary>
        /// ThreadStatic, so each thread has its own copy, which reads false until AttachThread runs
        /// on that thread.
        /// </summary>
        [ThreadStatic]
        public static bool isJNISafeThread = false;

        public DynamicAndroidJavaClass(string name)
        {
            type = System.Type.GetType("UnityEngine.AndroidJavaClass, UnityEngine");
            try
            {
                // A failed type lookup or a throwing constructor is caught below and only logged,
                // leaving instance null, so later GetStatic or CallStatic calls on this object
                // fail when invoked.
                instance = Activator.CreateInstance(type, new object[] { name });

                if (instance == null)
                {
                    throw new InvalidOperationException("Failed to create AndroidJavaClass object.");
                }
            }
            catch (Exception e)
            {
                NZDebug.Exception(e);
            }
        }

        // 安卓子线程需要attach到java虚拟机, 否则会虚拟机马上挂掉！
        public static int AttachThread()
        {
            var type = GetAndroidJNIObjectType();
            isJNISafeThread = true;
            // AttachCurrentThread is static, so it is invoked with a null target, and its int
            // return is passed back unchanged.
            return (int)type.GetMethod("AttachCurrentThread").Invoke(null, null);
        }

        // 脱离
        public static int DetachThread()
        {
            var type = GetAndroidJNIObjectType();
            isJNISafeThread = false;
            return (int)type.GetMethod("DetachCurrentThread").Invoke(null, null);
        }

        public static Type GetAndroidJavaObjectType()
        {
            return Type.GetType("UnityEngine.AndroidJavaObject, UnityEngine");
        }

        public static Type GetAndroidJNIObjectType()
        {
            return Type.GetType("UnityEngine.AndroidJNI, UnityEngine");
        }

        public T GetStatic<T>(string name)
        {
            return (T)GetStatic(name, typeof(T));
        }

        public object GetStatic(string name, Type type)
        {
            // Closes the generic GetStatic<T> over the requested type. For example,
            // GetStatic("currentActivity", AndroidJavaObject type) invokes
            // GetStatic<AndroidJavaObject>("currentActivity").
            var method = this.type
                .GetMethod("GetStatic")
                .MakeGenericMethod(new System.Type[] { type });

            return method.Invoke(instance, new object[] { name });
        }

        public T CallStatic<T>(string name, params object[] args)
        {
            return (T)CallStatic(name, typeof(T), args);
        }

        public void CallStatic(string name, params object[] args)
        {
            CallStatic(name, typeof(void), args);
        }

        public object CallStatic(string name, Type _type, params object[] args)
        {
            var methods = type.GetMethods();

            // Picks the CallStatic overload that takes a name and a params array: the non-generic
            // one for void, otherwise the generic one closed over _type. For example,
            // CallStatic<string>("request", activity, json) resolves to CallStatic<string>(name,
            // args), with activity and json passed together as the one args array. First() throws
            // if no overload matches.
            var found = methods.Where(m => m.Name == "CallStatic")
                .Select(m => new { Method = m, Params = m.GetParameters(), Args = m.GetGenericArguments() })
                .Where(x => _type == typeof(void)
                    ? x.Params.Length == 2 && x.Args.Length == 0
                    : x.Params.Length == 2 && x.Args.Length == 1)
                .Select(x => _type == typeof(void) ? x.Method : x.Method.MakeGenericMethod(new Type[] { _type }))
                .First();

            return found.Invoke(instance, new object[] { name, args });
        }
    }
}
