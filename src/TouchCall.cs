/*
 * Relays the touch messages received by this object's collider to target, which then reacts as if
 * it had been touched directly.
 */
using UnityEngine;

public class TouchCall: MonoBehaviour
{
	public GameObject target;

	void OnTouch(TouchInfo info)
	{
		target.SendMessage("OnTouch",info, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnTouch2D(TouchInfo2D info)
	{
		target.SendMessage("OnTouch2D",info, SendMessageOptions.DontRequireReceiver);
	}
}
