/*
 * Tracks 2D touches per finger and per collider and reports them by message. Each frame, Update
 * polls every touch. For each one, CalculateTouch raises the tapping event, raycasts along the
 * main camera's ray, refreshes or creates a TouchInfo2D for each object hit and sends it
 * OnTouch2D, then tells the objects the finger has left. data maps a fingerId to those per-object
 * records and drops them once the touch ends or is cancelled. Instances register by GameObject
 * name in the static self, so they can be disabled or enabled together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TouchManager2D : MonoBehaviour
{
	public static Dictionary<string,TouchManager2D> self;
	public bool touchActive = true;

	public LayerMask mask;

	public delegate void Tapping(Tap tap);
	public class Tap
	{		
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}
	public event Tapping tapping;
	
	private Vector2 pos = Vector2.zero;

	
	public static void DisableAll()
	{
		// self is created in the first Awake, so calling this before any instance has woken
		// throws.
		foreach(KeyValuePair<string,TouchManager2D> kv in self)
		{
			kv.Value.Disable();
		}
	}
	
	public static void EnableAll()
	{
		foreach(KeyValuePair<string,TouchManager2D> kv in self)
		{
			kv.Value.Enable();
		}
	}

	public void Disable()
	{
		touchActive = false;
		Release();
		data.Clear();
	}
	
	public void Enable()
	{
		touchActive = true;
	}
	
    void Awake()
	{
		if(self == null)
		{
			self = new Dictionary<string, TouchManager2D>();
		}
		if(!self.ContainsKey(this.gameObject.name ))
		{
			self.Add(this.gameObject.name,this);
		}
		else
		{
			// A later instance with the same name replaces the earlier one.
			self[this.gameObject.name] = this;
		}
		
		data = new Dictionary<int, Dictionary<GameObject, TouchInfo2D>>();
	}
	
	public Dictionary<int, Dictionary<GameObject, TouchInfo2D>> data;
	
	
	void Update ()
	{
		if(!touchActive) return;
		
		if (Input.touches.Length > 0)
		{					
			for (int i = 0; i < Input.touches.Length; i++)
			{
				Tap t = new Tap();
				t.position = Input.touches[i].position;
		
				t.phase = Input.touches[i].phase;
				t.fingerId = Input.touches[i].fingerId;
				CalculateTouch(t);
			}
		}
		else
		{
			return;
		}		
	}
	
	
	private void CalculateTouch(Tap t)
	{
		Ray ray = Camera.main.ScreenPointToRay(t.position);
		
		pos = new Vector2(ray.origin.x, ray.origin.y);
		
		if(tapping != null)
		{
			tapping(t);
		}
		
		RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction, Mathf.Infinity, mask);
		
		Dictionary<GameObject, TouchInfo2D> fingerData = null;
		
		if(data.ContainsKey(t.fingerId))
		{
			fingerData = data[t.fingerId];
		}
		else
		{
			fingerData = new Dictionary<GameObject, TouchInfo2D>();
			data.Add( t.fingerId, fingerData );
		}
		
		for(int i = 0; i < hits.Length; i++)
		{
			
			TouchInfo2D h;
			if(fingerData.ContainsKey( hits[i].collider.gameObject ))
			{
				h = fingerData[hits[i].collider.gameObject];
			}
			else
			{
				h = new TouchInfo2D();
				fingerData.Add(hits[i].collider.gameObject,h);
			}	
			
			h.hit = hits[i];
			h.position = t.position;
			h.phase = t.phase;
			h.over = true;
			
			h.hits = hits;
			h.hitIndex = i;
			h.fingerId = t.fingerId;
			
			// Only the first entry in hits counts as pressed, so a press never reaches objects
			// behind it. pressed then stays set on this record across frames until the finger's
			// entry is removed.
			if(t.phase == TouchPhase.Began && h.previous == null)
			{
				h.pressed = true;
			}
			
			hits[i].collider.SendMessage("OnTouch2D",h, SendMessageOptions.DontRequireReceiver);
		}
		
		foreach(KeyValuePair<GameObject, TouchInfo2D> kv in fingerData)
		{
			TouchInfo2D fd = kv.Value;
			
			// Entries not refreshed above hold an old hit, meaning the finger has left them. They
			// keep getting messages with over false until the touch ends.
			// A destroyed object is skipped, since it can't take a message.
			if(Array.IndexOf(hits, fd.hit) == -1 && fd.hit.collider)  // not found
			{
				fd.position = t.position;
				fd.phase = t.phase;
				fd.over = false;
				fd.hits = null;
				fd.hitIndex = -1;
				fd.fingerId = t.fingerId;
				
				fd.hit.collider.SendMessage("OnTouch2D", fd, SendMessageOptions.DontRequireReceiver);
			}
			
		}		
		
		if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		{
			// A finger id reused by a new touch starts with empty records, so pressed from the
			// last touch is not carried over.
			data.Remove(t.fingerId);
		}
		
	}
	

		
	public void Release()
	{
		// The outer values are copied so that a message handler that adds or removes finger
		// entries does not break this loop.
		List<Dictionary<GameObject, TouchInfo2D>> values = new List<Dictionary<GameObject, TouchInfo2D>>(data.Values);
		foreach(Dictionary<GameObject,TouchInfo2D> d in values)
		{		
			foreach(KeyValuePair<GameObject,TouchInfo2D> fi in d)
			{		
				TouchInfo2D h = fi.Value;
			
				h.phase = TouchPhase.Canceled;		
				
				if(h.hit.collider) h.hit.collider.SendMessage("OnTouch2D",h,SendMessageOptions.DontRequireReceiver);
			}
		}	
	}
	
}
