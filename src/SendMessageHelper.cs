/*
 * Routes named calls to delegates registered on an object, in place of Unity's string-based
 * messaging. Handlers are kept in three dictionaries by argument shape (none, one object, an
 * object array), with one list per method name. The static helpers find this component on a target
 * and dispatch to it. Some overloads fall back to Unity's SendMessage or BroadcastMessage when no
 * component exists. A handler must be registered before its message arrives; a call with no
 * matching name only logs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SendMessageHelper : MonoBehaviour 
{
	public delegate void SIMPLE_FUNCTION();
	public delegate void FUNCTION(object value);
	public delegate void COMPLEX_FUNCTION(object[] value);

	private Dictionary<string, List<SIMPLE_FUNCTION>> m_simpleFunctions = new Dictionary<string, List<SIMPLE_FUNCTION>>();
	private Dictionary<string, List<FUNCTION>> m_functions = new Dictionary<string, List<FUNCTION>>();
	private Dictionary<string, List<COMPLEX_FUNCTION>> m_collisionFunctions = new Dictionary<string, List<COMPLEX_FUNCTION>>();

	/// <summary>
	/// The key is the method name alone, so same-named methods on different objects share one list
	/// and one call invokes them all. Delegate equality compares target and method, so registering
	/// the same method on the same instance twice is refused with a log.
	/// </summary>
	public void RegisterSimpleFunction(SIMPLE_FUNCTION function)
	{
		string key = function.Method.Name;
		
		if(!m_simpleFunctions.ContainsKey(key))
		{
			m_simpleFunctions.Add (key, new List<SIMPLE_FUNCTION>());
		}
		
		List<SIMPLE_FUNCTION> list = m_simpleFunctions[key];
		
		if(list.Contains(function))
		{
			Debug.Log("Function list ... " + key + " contains a similar function");
		}
		else
		{
			m_simpleFunctions[key].Add(function);
		}
	}

	public void RegisterFunction(FUNCTION function)
	{
		string key = function.Method.Name;

		if(!m_functions.ContainsKey(key))
		{
			m_functions.Add (key, new List<FUNCTION>());
		}

		List<FUNCTION> list = m_functions[key];

		if(list.Contains(function))
		{
			Debug.Log("Function list ... " + key + " contains a similar function");
		}
		else
		{
			m_functions[key].Add(function);
		}
	}

	public void RegisterComplexFunction(COMPLEX_FUNCTION function)
	{
		string key = function.Method.Name;
		
		if(!m_collisionFunctions.ContainsKey(key))
		{
			m_collisionFunctions.Add (key, new List<COMPLEX_FUNCTION>());
		}
		
		List<COMPLEX_FUNCTION> list = m_collisionFunctions[key];
		
		if(list.Contains(function))
		{
			Debug.Log("Function list ... " + key + " contains a similar function");
		}
		else
		{
			m_collisionFunctions[key].Add(function);
		}
	}

	/// <summary>
	/// Handlers run in registration order. A handler must not register under the same name during
	/// the call, because changing a List inside foreach throws.
	/// </summary>
	public void CallSimpleFunction(string functionName, bool requireReciever = true)
	{
		if(m_simpleFunctions.ContainsKey(functionName))
		{
			List<SIMPLE_FUNCTION> functions = m_simpleFunctions[functionName];
			
			foreach(SIMPLE_FUNCTION function in functions)
			{
				function();
			}
		}
		else 
		{
			// Pass requireReciever as false for optional messages to suppress this warning.
			if(requireReciever)
				Debug.LogWarning("Could not find reciever for function ... [" + functionName + "] on object " + gameObject.name);
		}
	}

	public void CallFunction(string functionName, object value, bool requireReciever = true)
	{
		if(m_functions.ContainsKey(functionName))
		{
			List<FUNCTION> functions = m_functions[functionName];

			foreach(FUNCTION function in functions)
			{
				function(value);
			}
		}	
		else 
		{
			if(requireReciever)
				Debug.LogWarning("Could not find reciever for function ... [" + functionName + "] on object " + gameObject.name);
		}
	}


	public void CallComplexFunction(string functionName, object[] value, bool requireReciever = true)
	{
		if(m_collisionFunctions.ContainsKey(functionName))
		{
			List<COMPLEX_FUNCTION> functions = m_collisionFunctions[functionName];
			
			foreach(COMPLEX_FUNCTION function in functions)
			{
				function(value);
			}
		}	
		else 
		{
			if(requireReciever)
				Debug.LogWarning("Could not find reciever for function ... [" + functionName + "] on object " + gameObject.name);
		}
	}

	/// <summary>
	/// Checks only the single-argument handlers; simple and complex handlers are not found here.
	/// </summary>
	public bool ContainsFunction(string functionName)
	{
		return m_functions.ContainsKey(functionName);
	}

	/// <summary>
	/// Gets the component or adds it, so repeated calls on one object return the same component.
	/// </summary>
	public static SendMessageHelper GetSendMessageHelper(GameObject obj)
	{
		SendMessageHelper smh = obj.GetComponent<SendMessageHelper>();

		if(smh == null)
			smh = obj.AddComponent<SendMessageHelper>();

		return smh;
	}

	/// <summary>
	/// If the object has no helper, the message is dropped without a log.
	/// </summary>
	public static void SendMessage(GameObject obj, string function, bool requireReciever)
	{
		SendMessageHelper helper = obj.GetComponent<SendMessageHelper>();

		if(helper != null)
			helper.CallSimpleFunction(function, requireReciever);
	}

	public static void SendMessage(GameObject obj, string function, object value, bool requireReciever)
	{
		SendMessageHelper helper = obj.GetComponent<SendMessageHelper>();
		
		if(helper != null)
			helper.CallFunction(function, value, requireReciever);
	}

	public static void SendMessage(GameObject obj, string function, object[] value, bool requireReciever)
	{
		SendMessageHelper helper = obj.GetComponent<SendMessageHelper>();
		
		if(helper != null)
			helper.CallComplexFunction(function, value, requireReciever);
		else
			obj.SendMessage(function, value, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Reaches helpers on the object and its children. If any exist, a helper without the name only
	/// warns; Unity's BroadcastMessage is used only when none exist.
	/// </summary>
	public static void BroadcastMessage(GameObject obj, string function, object value, bool requireReciever)
	{
		SendMessageHelper[] helpers = obj.GetComponentsInChildren<SendMessageHelper>();

		if(helpers.Length > 0)
		{
			foreach(SendMessageHelper helper in helpers)
				helper.CallFunction(function, value, requireReciever);
		}
		else
		{
			Debug.LogWarning("Could not find any delegates manager through childrens on object ... " + obj.name);
			obj.BroadcastMessage(function, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void BroadcastMessage(GameObject obj, string function, object[] value, bool requireReciever)
	{
		SendMessageHelper[] helpers = obj.GetComponentsInChildren<SendMessageHelper>();
		
		if(helpers.Length > 0)
		{
			// The array is passed to the single-argument handlers as one object; complex handlers
			// are not called.
			foreach(SendMessageHelper helper in helpers)
				helper.CallFunction(function, value, requireReciever);
		}
		else
		{
			Debug.LogWarning("Could not find any delegates manager through childrens on object ... " + obj.name);
			obj.BroadcastMessage(function, value, SendMessageOptions.DontRequireReceiver);
		}
	}

}
