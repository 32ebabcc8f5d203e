using System;
using System.Reflection;

/// <summary>
/// Calls a method by its name (a card ability's function named in the data) with the arguments given.
/// </summary>
public static class ReflectionUtility
{
	/// <summary>
	/// Private and static methods are found as well as public instance ones.
	/// </summary>
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	public static MethodInfo LoadMethod(Type _type, string _name)
	{
		if (_type == null || string.IsNullOrEmpty(_name))
		{
			return null;
		}
		string name = _name.Trim();
		// Two overloads with this name make GetMethod throw AmbiguousMatchException.
		MethodInfo method = _type.GetMethod(name, Flags);
		if (method == null)
		{
			UnityEngine.Debug.LogError("ReflectionUtility: no method " + name + " in " + _type.Name);
		}
		return method;
	}

	public static ParameterInfo[] LoadParameters(MethodInfo _method)
	{
		// A missing method has no parameters, and CallMethod then returns null.
		return _method == null ? new ParameterInfo[0] : _method.GetParameters();
	}

	/// <summary>
	/// Invokes the method on the object: a params array takes the arguments as one array, missing optional ones take their defaults.
	/// </summary>
	public static object CallMethod(object _obj, MethodInfo _method, ParameterInfo[] _params, object[] _args)
	{
		if (_method == null)
		{
			return null;
		}
		object[] args = _args ?? new object[0];
		object[] values = new object[_params.Length];
		for (int i = 0; i < _params.Length; i++)
		{
			// Only the last parameter can carry params.
			bool isParams = i == _params.Length - 1 && _params[i].IsDefined(typeof(ParamArrayAttribute), false);
			if (isParams)
			{
				Type elementType = _params[i].ParameterType.GetElementType();
				int count = Math.Max(0, args.Length - i);
				// A single argument that already has the array type is passed as is. Otherwise the
				// arguments from i on are packed: (a, b, c) with params at i = 1 gives [b, c].
				if (count == 1 && args[i] != null && _params[i].ParameterType.IsInstanceOfType(args[i]))
				{
					values[i] = args[i];
				}
				else
				{
					Array rest = Array.CreateInstance(elementType, count);
					for (int j = 0; j < count; j++)
					{
						rest.SetValue(args[i + j], j);
					}
					values[i] = rest;
				}
			}
			else if (i < args.Length)
			{
				values[i] = args[i];
			}
			else
			{
				// A parameter with no argument takes its default value, or null when it has none.
				values[i] = _params[i].HasDefaultValue ? _params[i].DefaultValue : null;
			}
		}
		// A static method is invoked with no target.
		return _method.Invoke(_method.IsStatic ? null : _obj, values);
	}
}
