using UnityEngine;

/// <summary>
/// Tweens this object's localPosition from a start to a target with a named easing.
/// </summary>
[AddComponentMenu("Transitions/Move")]
public class Move : MonoBehaviour {

	Vector3 position_start;
	Vector3 position_end;
	string ease;
	float time = 0;
	float time_end = -1;
	bool playing = false;

	public void Init(Vector3 start, Vector3 target, float _time, string _ease = null)
	{
		position_start = start;
		position_end = target;
		ease = _ease;
		transform.localPosition = start;

		time = 0;
		time_end = _time;

		playing = true;
	}

	/// <summary>
	/// Starts from where the object is now.
	/// </summary>
	public void Init(Vector3 target, float _time, string _ease = null)
	{
		Init(transform.localPosition, target, _time, _ease);
	}

	void Update () {

		if(playing)
		{
			// Same step order as Colour and Fade: the last frame lands exactly on the target, and
			// then playing turns false.
			float t = (time_end > 0) ? time / time_end : 1;
			transform.localPosition = new Vector3(Easing.Ease(ease, position_start.x, position_end.x, t),
				Easing.Ease(ease, position_start.y, position_end.y, t),
				Easing.Ease(ease, position_start.z, position_end.z, t));

			playing = (time < time_end);

			time += Time.deltaTime;
			if(time >= time_end)
			{
				time = time_end;
			}
		}
	}

	public void Set(Vector3 value)
	{
		playing = false;
		transform.localPosition = value;
	}

	public bool isPlaying()
	{
		return playing;
	}
}
