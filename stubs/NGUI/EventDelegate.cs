// Stand-in for NGUI's EventDelegate: a callback held by buttons, tweens and the game's own lists, given
// as a delegate or as a target behaviour and a method name, with the method's parameters to fill in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>One argument of the method: a fixed value, an object, or a field or property of an object.</summary>
    [Serializable]
    public class Parameter
    {
        public Object obj;
        public string field;
        internal Type expectedType = typeof(void);
        [SerializeField] object m_value;
        [SerializeField] bool m_hasValue;

        public Parameter() { }
        public Parameter(Object obj, string field)
        {
            this.obj = obj;
            this.field = field;
        }
        public Parameter(object val)
        {
            value = val;
        }

        public object value
        {
            get
            {
                if (m_hasValue) return m_value;
                if (obj != null && !string.IsNullOrEmpty(this.field))
                {
                    Type t = obj.GetType();
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    FieldInfo f = t.GetField(this.field, flags);
                    if (f != null) return f.GetValue(obj);
                    PropertyInfo p = t.GetProperty(this.field, flags);
                    if (p != null) return p.GetValue(obj, null);
                    return null;
                }
                return obj != null ? obj : null;
            }
            set
            {
                m_value = value;
                m_hasValue = true;
            }
        }
    }

    // The target, method name and arguments are what a copy of the delegate keeps; the rest is found again.
    [SerializeField] MonoBehaviour m_target;
    [SerializeField] string m_methodName;
    [SerializeField] Parameter[] m_parameters;
    [NonSerialized] Callback m_callback;
    [NonSerialized] MethodInfo m_method;
    [NonSerialized] bool m_cached;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return m_target; } }

    public string methodName { get { return m_methodName; } }

    /// <summary>The method's arguments, one for each of its parameters, to be filled in by the caller.</summary>
    public Parameter[] parameters
    {
        get
        {
            Cache();
            return m_parameters;
        }
    }

    void Set(Callback call)
    {
        Clear();
        if (call == null) return;
        m_callback = call;
        m_target = call.Target as MonoBehaviour;
        m_methodName = call.Method.Name;
        m_parameters = new Parameter[0];
        m_cached = true;
    }

    void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        m_target = target;
        m_methodName = methodName;
    }

    void Clear()
    {
        m_target = null;
        m_methodName = null;
        m_callback = null;
        m_method = null;
        m_parameters = null;
        m_cached = false;
    }

    // Finds the named method on the target and makes one parameter slot for each of its parameters.
    void Cache()
    {
        if (m_cached) return;
        m_cached = true;
        m_method = null;
        if (ReferenceEquals(m_target, null) || string.IsNullOrEmpty(m_methodName))
        {
            if (m_parameters == null) m_parameters = new Parameter[0];
            return;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = m_target.GetType(); t != null && m_method == null; t = t.BaseType)
        {
            m_method = t.GetMethods(flags)
                .Where(m => m.Name == m_methodName && !m.IsGenericMethodDefinition)
                .OrderBy(m => m.GetParameters().Length)
                .FirstOrDefault();
        }
        if (m_method == null)
        {
            Debug.LogError("Could not find method '" + m_methodName + "' on " + m_target.GetType());
            if (m_parameters == null) m_parameters = new Parameter[0];
            return;
        }
        // Arguments already given (a copied delegate's) are kept when they fit the method.
        ParameterInfo[] infos = m_method.GetParameters();
        if (m_parameters == null || m_parameters.Length != infos.Length)
        {
            m_parameters = new Parameter[infos.Length];
            for (int i = 0; i < infos.Length; i++) m_parameters[i] = new Parameter();
        }
        for (int i = 0; i < infos.Length; i++) m_parameters[i].expectedType = infos[i].ParameterType;
    }

    /// <summary>Calls the method. False when there is nothing to call.</summary>
    public bool Execute()
    {
        if (m_callback != null)
        {
            if (m_callback.Target is Object o && o == null) return false;
            m_callback();
            return true;
        }
        Cache();
        if (m_method == null || m_target == null) return false;
        ParameterInfo[] infos = m_method.GetParameters();
        object[] args = infos.Length == 0 ? null : new object[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            object v = i < m_parameters.Length ? m_parameters[i].value : null;
            args[i] = Convert(v, infos[i].ParameterType);
        }
        object result;
        try
        {
            result = m_method.Invoke(m_target, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
            return true;
        }
        if (result is IEnumerator routine && m_target.gameObject != null && m_target.gameObject.activeInHierarchy)
            m_target.StartCoroutine(routine);
        return true;
    }

    static object Convert(object value, Type type)
    {
        if (value == null || (value is Object o && o == null)) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type.IsInstanceOfType(value)) return value;
        if (type.IsEnum) return Enum.ToObject(type, value);
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
        return value;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        if (obj is Callback cb)
        {
            if (m_callback != null) return m_callback.Equals(cb);
            return ReferenceEquals(m_target, cb.Target) && m_methodName == cb.Method.Name;
        }
        if (obj is EventDelegate d)
        {
            if (ReferenceEquals(this, d)) return true;
            if (m_callback != null && d.m_callback != null) return m_callback.Equals(d.m_callback);
            return ReferenceEquals(m_target, d.m_target) && m_methodName == d.m_methodName;
        }
        return false;
    }

    public override int GetHashCode() { return m_methodName != null ? m_methodName.GetHashCode() : 0; }

    public override string ToString()
    {
        if (m_target != null) return m_target.GetType().Name + "/" + m_methodName;
        return m_callback != null ? m_methodName : null;
    }

    /// <summary>Runs each delegate of the list in order. A delegate that an earlier one removed from the
    /// list does not run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        EventDelegate[] snapshot = list.ToArray();
        foreach (EventDelegate del in snapshot)
        {
            if (del == null || !list.Any(d => ReferenceEquals(d, del))) continue;
            del.Execute();
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    /// <summary>Adds the callback to the list unless it is there already; the list's delegate for it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate existing in list)
            if (existing != null && existing.Equals(callback)) return existing;
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    /// <summary>Adds the delegate unless the list holds it already. The same method twice runs once;
    /// delegates that carry their own arguments are kept apart.</summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate existing in list)
        {
            if (existing == null) continue;
            if (ReferenceEquals(existing, ev)) return;
            if (existing.Equals(ev) && existing.parameters.Length == 0 && ev.parameters.Length == 0) return;
        }
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        int i = list.FindIndex(d => d != null && d.Equals(callback));
        if (i < 0) return false;
        list.RemoveAt(i);
        return true;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        int i = list.FindIndex(d => d != null && d.Equals(ev));
        if (i < 0) return false;
        list.RemoveAt(i);
        return true;
    }
}
