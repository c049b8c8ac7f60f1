/*
 * Serializable int range; Get returns Random.Range(from, to), which excludes to.
 */
using UnityEngine;

[System.Serializable]
public class RangeInt
{
	public int from;
	public int to;

	public RangeInt (int _from, int _to)
	{
		from = _from;
		to = _to;
	}
	
	public int Get(){
		return Random.Range (from, to);
	}
}
