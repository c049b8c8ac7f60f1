/*
 * Fades the music source of the AudioController on the same object. Init records the current
 * volume and the target, and each Update eases between them with easeInOutQuad over the given
 * seconds. Set stops any fade and jumps straight to a volume.
 */
using UnityEngine;

/// <summary>
/// Tweens the volume of the AudioController's musicSource on this object.
/// </summary>
public class FadeAudio : MonoBehaviour {

	AudioController controller;

	float volume_start = 0;
	float volume_end = 0;
	float time = 0;
	float time_end = -1;
	bool playing = false;

	void Awake()
	{
		controller = GetComponent<AudioController>();
	}

	public void Init(float target, float _time)
	{
		volume_start = controller.musicSource.volume;
		volume_end = target;

		time = 0;
		time_end = _time;

		playing = true;
	}

	void Update () {

		if(playing)
		{
			controller.musicSource.volume = Easing.easeInOutQuad(volume_start, volume_end, (time_end > 0) ? time / time_end : 1);

			// playing is computed before time advances, so the frame that reaches time_end writes
			// the exact target once more before the fade stops.
			playing = (time < time_end);

			time += Time.deltaTime;
			if(time >= time_end)
			{
				time = time_end;
			}
		}
	}

	public void Set(float value)
	{
		playing = false;
		controller.musicSource.volume = value;
	}
}
