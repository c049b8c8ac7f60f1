/*
 * Sets the Switch to the state named "on" when a touch begins over this object and to "off" when a
 * pressed touch ends, wherever that touch ends.
 */
using UnityEngine;

public class SwitchButtonOver : MonoBehaviour {

	public Switch _switch;

	void Awake(){
		if(_switch == null)
			_switch = GetComponent<Switch>();
	}

	void OnTouch(TouchInfo info){
		if(info.over && info.phase == TouchPhase.Began){
			_switch.Set("on");
		}else if(info.pressed && info.phase == TouchPhase.Ended){
			_switch.Set("off");
		}
	}
}
