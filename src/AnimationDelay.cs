/*
 * Plays the object's animation through Tools.PlayAnimation with a delay, which is replaced by
 * range.Get() when range's ends differ, on start, on enable and on switch-enable.
 */
using UnityEngine;

public class AnimationDelay : MonoBehaviour {
	public float delay;
	public RangeFloat range;
	
	void Start() {
		if (range.from != range.to) {
			delay = range.Get();
		}
		Tools.PlayAnimation(animation, delay);
	}
	
	void OnEnable() {
		Start();
	}
	
	void OnSwitchEnable() {
		Start();
	}
}
