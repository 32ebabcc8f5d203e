using System.Collections;
using System.Reflection;

[System.Serializable]
/// <summary>
/// Reusable efffect than can be added to the cards is provided as a part of this struct.
/// </summary>

public class CardAbilities 
{
	public string categoryCode;
	public string code;
	public string label;
	public string functionName;  //The function name that is called on the target object.
	
	public CardAbilities(Hashtable loadData)
	{
		// Each of these keys must be present: a missing one gives null, and ToString on it throws.
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		label = loadData["label"].ToString();
		functionName = loadData["functionName"].ToString();
		// Line breaks at the ends are cut, because the name has to match a method on the target
		// exactly.
		functionName = functionName.Trim(new char[]{'\n','\r'});
	}
	
	/// <summary>
	///  Calls the ability's function on the given object.
	/// </summary>
	/// <returns>The generic method.</returns>
	/// <param name="_obj">Object instance that has the method.</param>
	/// <param name="args">parameters that should be passed to the function.</param>
	public object CallGenericMethod(object _obj, params object[] args)
	{
		// _obj must not be null. An unknown name logs an error and returns null without calling
		// anything.
		System.Type t = _obj.GetType();
		MethodInfo method = ReflectionUtility.LoadMethod (t, functionName);
		ParameterInfo[] param = ReflectionUtility.LoadParameters (method);
		return ReflectionUtility.CallMethod(_obj, method, param, args);
	}
}
