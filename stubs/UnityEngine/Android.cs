// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNI): what DynamicAndroidJavaClass calls.
// There is no Java VM here: a Java class is the class of the same full name in AndroidDevice.cs, the phone's stand-in.
// As on a phone, a thread other than Unity's main thread must be attached to the VM before it calls Java.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = typeof(AndroidJavaClass).Assembly.GetType(className);
            if (type == null)
                throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
        }

        public T GetStatic<T>(string fieldName)
        {
            AndroidJNI.EnsureAttached();
            return (T)type.GetField(fieldName).GetValue(null);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)Call(methodName, args);
        }

        object Call(string methodName, object[] args)
        {
            AndroidJNI.EnsureAttached();
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
                throw new InvalidOperationException("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
            return method.Invoke(null, args);
        }
    }

    public static class AndroidJNI
    {
        [ThreadStatic]
        static bool attached;

        public static int AttachCurrentThread()
        {
            attached = true;
            return 0;
        }

        public static int DetachCurrentThread()
        {
            attached = false;
            return 0;
        }

        internal static void EnsureAttached()
        {
            if (!attached && !Host.isMainThread)
                throw new InvalidOperationException("JNI: thread " + Thread.CurrentThread.ManagedThreadId + " is not attached to the Java VM");
        }
    }
}
