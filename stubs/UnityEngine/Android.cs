// Stand-in for UnityEngine's JNI bridge (AndroidJavaClass/AndroidJavaObject): there is no Java
// here, so each call is logged as "<Kind> <class>.<method>(args)" (a field read without the
// parentheses) and returns default(T), or a new AndroidJavaObject when T is one.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        static string Arg(object a) { return a is string ? "\"" + a + "\"" : a == null ? "null" : a.ToString(); }
        T Log<T>(string member, object[] args)
        {
            string call = args == null ? "" : "(" + string.Join(", ", Array.ConvertAll(args, Arg)) + ")";
            Debug.Log(GetType().Name + " " + className + "." + member + call);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args) { Log<object>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Log<T>(fieldName, null); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
