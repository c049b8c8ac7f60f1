/*
 * Serializable float range; Get returns Random.Range(from, to), both ends inclusive.
 */
using UnityEngine;

[System.Serializable]
public class RangeFloat
{
	public float from;
	public float to;

	public RangeFloat (float _from, float _to)
	{
		from = _from;
		to = _to;
	}
	
	public float Get(){
		return Random.Range (from, to);
	}
}
