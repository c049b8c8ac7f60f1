/*
 * Per-finger, per-object touch state that the touch manager updates and sends with each OnTouch.
 */
using UnityEngine;

public class TouchInfo
{
	public RaycastHit hit;
	public Vector2 position;
	public TouchPhase phase;
	
	public bool over;
	public bool pressed;
	
	public RaycastHit[] hits;
	public int hitIndex;
	public int fingerId;
	
	public GameObject previous
	{
		get
		{
			// Returns the neighbouring entry in hits, or null at index 0 and at -1; -1 marks an
			// object the finger has left.
			return hitIndex != -1 && hitIndex > 0 ? hits[hitIndex-1].collider.gameObject : null;
		}
	}
	
	public GameObject next
	{
		get
		{
			return hitIndex != -1 && hitIndex < hits.Length-1 ? hits[hitIndex+1].collider.gameObject : null;
		}
	}
	
	public bool tapped
	{
		get
		{
			return over && pressed && phase == TouchPhase.Ended;
		}
	}
	public override string ToString()
	{
		return "{"+hit.collider.name+","+position+","+phase+",over="+over+",pressed="+pressed+",previous="+previous+",next="+next+"}";
	}
}
