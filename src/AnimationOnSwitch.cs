using UnityEngine;

public class AnimationOnSwitch : MonoBehaviour {
	/// <summary>
	/// Rewinds the default clip to time zero, samples that pose at once and plays the clip again.
	/// </summary>
	void OnSwitchEnable() {
		animation[animation.clip.name].time = 0;
		animation.Sample();
		animation.Play();
	}
}
