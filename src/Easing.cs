using UnityEngine;

/// <summary>
/// Easing curves from start to end for a value from 0 to 1. Ease finds one by the name that Move
/// and Tools are given; with no name, or an unknown one, the curve is linear.
/// </summary>
public static class Easing {

	public static float Ease(string name, float start, float end, float value)
	{
		switch(name)
		{
			case "easeInQuad":
				return easeInQuad(start, end, value);
			case "easeOutQuad":
				return easeOutQuad(start, end, value);
			case "easeInOutQuad":
				return easeInOutQuad(start, end, value);
			case "easeOutElastic":
				return easeOutElastic(start, end, value);
			default:
				return start + (end - start) * value;
		}
	}

	public static float easeInQuad(float start, float end, float value)
	{
		return (end - start) * value * value + start;
	}

	public static float easeOutQuad(float start, float end, float value)
	{
		return -(end - start) * value * (value - 2) + start;
	}

	public static float easeInOutQuad(float start, float end, float value)
	{
		value *= 2;
		if(value < 1)
		{
			return (end - start) / 2 * value * value + start;
		}
		value--;
		return -(end - start) / 2 * (value * (value - 2) - 1) + start;
	}

	/// <summary>
	/// Overshoots the end and settles on it with a decaying wobble; exact at 0 and 1.
	/// </summary>
	public static float easeOutElastic(float start, float end, float value)
	{
		if(value <= 0) return start;
		if(value >= 1) return end;
		float period = 0.3f;
		return (end - start) * Mathf.Pow(2, -10 * value) * Mathf.Sin((value - period / 4) * (2 * Mathf.PI) / period) + end;
	}
}
