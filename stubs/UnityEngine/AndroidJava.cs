// Stand-in for Unity's Java bridge on Android: each call is recorded, none is performed; a call that
// answers a Java object answers a recorded stand-in, any other answers the type's default, except the
// calls that the device stand-in (AndroidDevice) answers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call made through the bridge, as "Class.member(args)".</summary>
        public static readonly List<string> Calls = new List<string>();
        protected readonly string m_className;

        public AndroidJavaObject(string className, params object[] args) { m_className = className; Record("new", args); }
        protected AndroidJavaObject(string className, bool record) { m_className = className; }

        protected void Record(string member, object[] args)
        {
            Calls.Add(m_className + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")");
        }
        protected T Answer<T>(string member)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(m_className + "." + member, false);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); object answer; AndroidDevice.Answer(m_className, methodName, args ?? new object[0], out answer); }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            object answer;
            return AndroidDevice.Answer(m_className, methodName, args ?? new object[0], out answer) ? (T)answer : Answer<T>(methodName);
        }
        public T Get<T>(string fieldName) { Record(fieldName, null); return Answer<T>(fieldName); }
        public void Set<T>(string fieldName, T val) { Record(fieldName, new object[] { val }); }
        public T GetStatic<T>(string fieldName) { Record(fieldName, null); return Answer<T>(fieldName); }
        public void SetStatic<T>(string fieldName, T val) { Record(fieldName, new object[] { val }); }
        /// <summary>
        /// Always IntPtr.Zero in this stub, whereas Unity gives the object's Java reference.
        /// </summary>
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
        public override string ToString() { return m_className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { Record("class", null); }
    }
}
