using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Shared helpers: MD5 for the scores service, tweens run as coroutines by the caller, and the
/// animation calls, usable as Tools.PlayAnimation(animation, delay) or animation.PlayAnimation(delay).
/// </summary>
public static class Tools {

	/// <summary>
	/// Lower-case hex MD5 of the text's UTF-8 bytes.
	/// </summary>
	public static string Md5(string text)
	{
		return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	/// <summary>
	/// Calls back each frame with the eased value from `from` to `to`, ending exactly on `to`.
	/// </summary>
	public static IEnumerator Animate(System.Action<float> callback, float from, float to, float time, string ease, float delay = 0)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			callback(Easing.Ease(ease, from, to, t / time));
			yield return null;
		}
		callback(to);
	}

	/// <summary>
	/// Calls back each frame with the eased vector, the progress from 0 to 1 and the target. With
	/// loop set the tween starts again from `from` each time it ends.
	/// </summary>
	public static IEnumerator AnimateVectorWithObject(System.Action<Vector3, float, object> callback, Vector3 from, Vector3 to, float time, string ease, float delay, object target, bool loop)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		do
		{
			for (float t = 0; t < time; t += Time.deltaTime)
			{
				callback(new Vector3(Easing.Ease(ease, from.x, to.x, t / time), Easing.Ease(ease, from.y, to.y, t / time), Easing.Ease(ease, from.z, to.z, t / time)), t / time, target);
				yield return null;
			}
			callback(to, 1, target);
		} while (loop);
	}

	/// <summary>
	/// Plays the clip from its start, after the delay. A delay is waited on a MonoBehaviour of the
	/// animation's own object.
	/// </summary>
	public static void PlayAnimation(this Animation animation, float delay)
	{
		if (delay > 0)
		{
			animation.GetComponent<MonoBehaviour>().StartCoroutine(_PlayAnimation(animation, delay));
			return;
		}
		animation.SetAnimation(0);
		animation.Play();
	}

	static IEnumerator _PlayAnimation(Animation animation, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlayAnimation(animation, 0);
	}

	/// <summary>
	/// Puts the clip at that time and samples it, without playing.
	/// </summary>
	public static void SetAnimation(this Animation animation, float time)
	{
		animation[animation.clip.name].time = time;
		animation.Sample();
	}

	public static float GetAnimationDuration(this Animation animation)
	{
		return animation.clip.length;
	}
}
