/*
 * Turns a completed tap on its collider into one call: a SendMessage to a method, a coroutine
 * started by name on target, or a delegate. Touch messages arrive as OnTouch or OnTouch2D.
 * paramtype picks which stored field GetValue boxes as the argument, and the Set overloads fill
 * target or action, paramtype and that field together.
 */
using UnityEngine;
 
[AddComponentMenu("Sprites2D/TouchButton")]
public class TouchButton : MonoBehaviour 
{
	public delegate void Action(object obj);
	
	public enum CallType
	{
		method,
		coroutine,
		action
	}	
	
	public string method;
	public CallType calltype;
	public Action action;
	
	public TouchPhase phase = TouchPhase.Ended;
	
	[HideInInspector]
	public int paramtype;
	[HideInInspector]
	public string stringValue = string.Empty;
	[HideInInspector]
	public float numberValue;
	[HideInInspector]
	public GameObject gameobjectValue;
	[HideInInspector]
	public object objectValue;

	public MonoBehaviour target;
	public bool _enabled = true;
	
	/// <summary>
	/// Display names indexed by paramtype, so 0 means no argument and GetValue returns null.
	/// </summary>
	public  static string[] ParamType = new string[] {"none","String","int","float","bool","GameObject","Object"};
	
	public void OnTouch(TouchInfo hit)
	{
		if(!_enabled)
			return;
		
		// Method and coroutine calls need target, but an action call can run without one.
		if(target == null && calltype != CallType.action)
			return;
	
		
		// pressed is set only by a touch that began on the object, and over requires the finger to
		// be on it now. previous is null here only for the first entry in the hit list, so a
		// release on an object that sits behind another does nothing.
		if(hit.pressed && hit.over && hit.phase == TouchPhase.Ended && hit.previous == null)
		{
			switch(calltype)
			{
				case CallType.method:
					target.SendMessage(method,GetValue(),SendMessageOptions.DontRequireReceiver);
					break;
					
				case CallType.coroutine:
					// A null argument starts the coroutine by name alone.
					if(GetValue() != null)
					{
						target.StartCoroutine(method,GetValue());
					}
					else
					{
						target.StartCoroutine(method);
					}					
					break;
					
				case CallType.action:
					if(action != null)
					{
						action(GetValue());
					}					
					break;				
			}
		}
	}
	
	public void OnTouch2D(TouchInfo2D hit)
	{
		if(!_enabled)
			return;
		
		if(target == null && calltype != CallType.action)
			return;
		
		if(hit.pressed && hit.over && hit.phase == TouchPhase.Ended && hit.previous == null)
		{
			switch(calltype)
			{
				case CallType.method:
					target.SendMessage(method,GetValue(),SendMessageOptions.DontRequireReceiver);
					break;
					
				case CallType.coroutine:
					if(GetValue() != null)
					{
						target.StartCoroutine(method,GetValue());
					}
					else
					{
						target.StartCoroutine(method);
					}					
					break;
				case CallType.action:
					if(action != null)
					{
						action(GetValue());
					}					
					break;					
			}
		}
	}
	
	public object GetValue()
	{
		object ret = null;
		
		switch(paramtype)
		{
			case 1:
			{
				ret = stringValue;
				break;		
			}
			case 2:
			{
				// The cast truncates toward zero, so 2.7 gives 2.
				ret = (int)numberValue;
				break;		
			}		
			case 3:
			{
				ret = numberValue;
				break;		
			}
			case 4:
			{
				// Bools are stored in numberValue as 0 or 1, and any nonzero number reads as true.
				ret = numberValue == 0 ? false : true;
				break;
			}
			case 5:
			{
				ret = gameobjectValue;
				break;
			}
			case 6:
			{
				ret = objectValue;
				break;
			}
		
		}		
		
		return ret;
	}
	
	public void SetValue(object value)
	{
		// The casts unbox, so value must already hold the exact type that paramtype expects, such
		// as a boxed int for 2; any other type throws InvalidCastException.
		switch(paramtype)
		{
			case 1:
			{
				stringValue = (string)value;
				break;		
			}		
			case 2:
			{
				numberValue = (int)value;
				break;		
			}		
			case 3:
			{
				numberValue = (float)value;
				break;		
			}		
			case 4:
			{
				numberValue = (bool)value == false ? 0 : 1;
				break;
			}
			case 5:
			{
				gameobjectValue = (GameObject)value;
				break;
			}
			case 6:
			{
				objectValue = value;
				break;
			}
		
		}		
	}

	/// <summary>
	/// Each overload sets only target or action, paramtype and its value, and leaves calltype as it
	/// was.
	/// </summary>
	public void Set(MonoBehaviour _target, string value)
	{
		target = _target;
		paramtype = 1;
		stringValue = value;
	}
	
	public void Set(MonoBehaviour _target, int value)
	{
		target = _target;
		paramtype = 2;
		numberValue = value;
	}

	public void Set(MonoBehaviour _target, float value)
	{
		target = _target;
		paramtype = 3;
		numberValue = value;
	}	
	
	public void Set(MonoBehaviour _target, bool value)
	{
		target = _target;
		paramtype = 4;
		numberValue = value == false ? 0 : 1;
	}
	
	public void Set(MonoBehaviour _target, GameObject value)
	{
		target = _target;
		paramtype = 5;
		gameobjectValue =  value;
	}
	
	public void Set(MonoBehaviour _target, object value)
	{
		target = _target;
		paramtype = 6;
		objectValue =  value;
	}
	
	public void Set(Action _target, string value)
	{
		action = _target;
		paramtype = 1;
		stringValue = value;
	}
	
	public void Set(Action _target, int value)
	{
		action = _target;
		paramtype = 2;
		numberValue = value;
	}
	
	public void Set(Action _target, float value)
	{
		action = _target;
		paramtype = 3;
		numberValue = value;
	}	
	
	public void Set(Action _target, bool value)
	{
		action = _target;
		paramtype = 4;
		numberValue = value == false ? 0 : 1;
	}
	
	public void Set(Action _target, GameObject value)
	{
		action = _target;
		paramtype = 5;
		gameobjectValue =  value;
	}
	
	public void Set(Action _target, object value)
	{
		action = _target;
		paramtype = 6;
		objectValue =  value;
	}
	
	public void SetEnabled(bool value)
	{
		// Switches the collider rather than _enabled. Raycasts skip a disabled collider, so no
		// touch messages reach this object.
		collider.enabled = value;
	}

}
