using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raycasts each touch into the 3D scene and keeps one TouchInfo per finger and object, so objects
/// hear about press, move, leave and release.
/// </summary>
public class TouchManager : MonoBehaviour
{
	/// <summary>
	/// Points to whichever instance ran Awake last.
	/// </summary>
	public static TouchManager self;
	public bool touchActive = true;
	
	public LayerMask mask;
	public class Tap
	{		
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}
	public Camera cameraBase;
	
	private Vector2 pos = Vector2.zero;
	
	/// <summary>
	/// The chained manager skips its own Update and is driven from here instead.
	/// </summary>
	public TouchManager chainManager;
	[HideInInspector]
	public bool chained = false;
	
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
		self = this;
		data = new Dictionary<int, Dictionary<GameObject, TouchInfo>>();
		
		if(cameraBase == null) cameraBase = Camera.main;
		
		if(chainManager != null)
		{
			chainManager.chained = true;
		}
	}
	
	public Dictionary<int, Dictionary<GameObject, TouchInfo>> data;
	
	void Update ()
	{
		// A chained manager receives input only through the manager that chains it.
		if(!touchActive || chained) return;
		
		CalculateInput();
	}	
	
	public void CalculateInput()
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
		Ray ray = cameraBase.ScreenPointToRay(t.position);
		
		pos = new Vector2(ray.origin.x, ray.origin.y);
		RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, mask);
		
		Array.Sort(hits, delegate(RaycastHit x, RaycastHit y)
			{
				//sort by closer first
				return x.distance.CompareTo(y.distance);
			}
		);	
		
		if(chainManager != null)
		{
			// A new touch that hits something here is not passed on, so this layer blocks presses
			// beneath it; moves and releases always pass through. Only this touch is passed on.
			if((hits.Length == 0 || t.phase != TouchPhase.Began) && chainManager.touchActive)
			{
				chainManager.CalculateTouch(t);	
			}
		}
		
		Dictionary<GameObject, TouchInfo> fingerData = null;
		
		if(data.ContainsKey(t.fingerId))
		{
			fingerData = data[t.fingerId];
		}
		else
		{
			fingerData = new Dictionary<GameObject, TouchInfo>();
			data.Add( t.fingerId, fingerData );
		}
		
		for(int i = 0; i < hits.Length; i++)
		{
			
			TouchInfo h;
			if(fingerData.ContainsKey( hits[i].collider.gameObject ))
			{
				h = fingerData[hits[i].collider.gameObject];
			}
			else
			{
				h = new TouchInfo();
				fingerData.Add(hits[i].collider.gameObject,h);
			}	
			
			h.hit = hits[i];
			h.position = t.position;
			h.phase = t.phase;
			h.over = true;
			
			h.hits = hits;
			h.hitIndex = i;
			h.fingerId = t.fingerId;
			
			// pressed is set only when the touch begins over the object. An object entered
			// mid-drag stays unpressed, so releasing over it is not a tap.
			if(t.phase == TouchPhase.Began)
			{
				h.pressed = true;
			}
			
			hits[i].collider.SendMessage("OnTouch",h,SendMessageOptions.DontRequireReceiver);
		}
		
		foreach(KeyValuePair<GameObject, TouchInfo> kv in fingerData)
		{
			TouchInfo fd = kv.Value;
			
			// Entries not refreshed above still hold an old hit that is not in hits, meaning the
			// finger has left them. They keep getting messages with over false until the touch
			// ends.
			// A destroyed object is skipped, since it can't take a message.
			if(Array.IndexOf(hits, fd.hit) == -1 && fd.hit.collider)  // not found
			{
				fd.position = t.position;
				fd.phase = t.phase;
				fd.over = false;
				fd.hits = null;
				fd.hitIndex = -1;
				fd.fingerId = t.fingerId;
				
				fd.hit.collider.SendMessage("OnTouch",fd,SendMessageOptions.DontRequireReceiver);
			}
			
		}		
		// Dropping this finger's entries lets the next touch with the same fingerId start fresh.
		if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		{
			data.Remove(t.fingerId);
		}
	
	}

		
	/// <summary>
	/// Sends Canceled to every tracked object not destroyed, leaving over and pressed unchanged.
	/// </summary>
	private void Release()
	{
		//check and release input
		
		foreach(KeyValuePair<int, Dictionary<GameObject,TouchInfo>> kv in data)
		{		
			Dictionary<GameObject,TouchInfo> fingerData = kv.Value;
			
			foreach(KeyValuePair<GameObject,TouchInfo> fi in fingerData)
			{		
				TouchInfo h = fi.Value;
			
				h.phase = TouchPhase.Canceled;		
				
				if(h.hit.collider) h.hit.collider.SendMessage("OnTouch",h,SendMessageOptions.DontRequireReceiver);
			}
		}	
	}
	
}
