/*
 * Advances the Switch to its next state when a touch pressed here ends over this object, using the
 * Switch on the same object if none is assigned.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour {

	public Switch _switch;

	void Awake(){
		if(_switch == null)
			_switch = GetComponent<Switch>();
	}

	void OnTouch(TouchInfo info){
		if(info.pressed && info.over && info.phase == TouchPhase.Ended){
			_switch.Change();
		}
	}
}
