/*
 * Grows or shrinks a uniform scale. Init sets the start at once, Update eases it out towards the
 * target, and the last frame lands exactly on it.
 */
using UnityEngine;

/// <summary>
/// Tweens a uniform localScale from a start to a target, easing out.
/// </summary>
[AddComponentMenu("Transitions/Scale")]
public class Scale : MonoBehaviour {

	float scale_start = 1;
	float scale_end = 1;
	float time = 0;
	float time_end = -1;
	float val = 1;
	bool playing = false;

	public void Init(float start, float target, float _time)
	{
		scale_start = start;
		scale_end = target;
		val = start;
		transform.localScale = Vector3.one * start;

		time = 0;
		time_end = _time;

		playing = true;
	}

	public void Init(float target, float _time)
	{
		Init(transform.localScale.x, target, _time);
	}

	void Update () {

		if(playing)
		{
			// A time of zero or less gives progress 1, so Init(start, target, 0) snaps to the
			// target on the next Update and then stops.
			val = Easing.easeOutQuad(scale_start, scale_end, (time_end > 0) ? time / time_end : 1);
			transform.localScale = Vector3.one * val;

			playing = (time < time_end);

			time += Time.deltaTime;
			if(time >= time_end)
			{
				time = time_end;
			}
		}
	}
}
