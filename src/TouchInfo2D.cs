/*
 * Per-finger, per-object 2D touch state that TouchManager2D updates and sends with each OnTouch2D.
 */
using UnityEngine;

public class TouchInfo2D
{
	public RaycastHit2D hit;
	public Vector2 position;
	public TouchPhase phase;
	
	public bool over;
	public bool pressed;
	
	public RaycastHit2D[] hits;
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
