/*
 * Tweens the colour of one GameObject hierarchy. Awake puts the component's own object in targets
 * when getChildren is set. Every colour write recurses from each target through all its child
 * transforms, so one entry covers the whole hierarchy. Init snaps all targets to the start colour
 * and starts a timed run, Update eases toward the end colour each frame until the time is used up,
 * and Set stops any run and writes a colour directly.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Transitions/Colour")]
public class Colour : MonoBehaviour {

	public List<GameObject> targets = new List<GameObject>();
	public bool getChildren = true;

	GameObject _target;
	Color _color;

	Color color_start = new Color(1,1,1,1);
	Color color_end = new Color(1,1,1,1);
	float time = 0;
	float time_end = -1;
	bool playing = false;
	/// <summary>
	/// Holds the last colour written. Its alpha is never eased, so it keeps the alpha of the start
	/// colour Init was given.
	/// </summary>
	Color val = new Color(1,1,1,1);
	
	void Awake()
	{
		if(getChildren)
		{
			targets.Add(this.gameObject);
		}
	}
	
	void GetChildren(GameObject target)
	{
		if(target.renderer != null && target.renderer.material != null)
		{
			targets.Add(target);
		}
		foreach(Transform t in target.transform)
		{
			GetChildren(t.gameObject);
		}
	}
	
	public void Init(Color start, Color target, float _time)
	{
		
		
		color_start = start;
		color_end = target;
		val = color_start;
		
		foreach(GameObject go in targets)
		{
			ChangeColor(go,start);
		}
		
		
		time = 0;
		time_end = _time;

		playing = true;
	}
	
	public void Init(Color target, float _time)
	{				
		// Because it starts from val, a new transition picks up from the colour currently shown,
		// even part way through a run.
		Init(val, target, _time);
	}

	void Update () {
		
		if(playing)
		{	
			// Progress runs from 0 to 1: a time of 0.5 with a time_end of 2 gives 0.25, and a
			// time_end of zero or less jumps straight to 1. Red and green use ease-out, while blue
			// uses ease-in-out.
			float t = (time_end > 0) ? time / time_end : 1;
			val.r = Easing.easeOutQuad(color_start.r, color_end.r, t);
			val.g = Easing.easeOutQuad(color_start.g, color_end.g, t);
			val.b = Easing.easeInOutQuad(color_start.b, color_end.b, t);
			foreach(GameObject go in targets)
			{
				_Color(go,val);
			}
			
			playing = (time < time_end);

			time += Time.deltaTime;
			if(time >= time_end)
			{
				time = time_end;
			}
		}					
	}
	
	public void Set(Color value)
	{
		val = value;
		playing = false;
		foreach(GameObject go in targets)
		{
			ChangeColor(go, value);
		}
	}
	
	public bool isPlaying()
	{
		return playing;
	}
	
	public Color currentValue()
	{
		return val;
	}
	
	public void _Color(GameObject target, Color value)
	{
	
		if(target.GetComponent<TextMesh>())
		{
			target.GetComponent<TextMesh>().color = value;
		}
		else if(target.renderer != null && target.renderer.material != null && target.renderer.material.HasProperty("_Color") && target.GetComponent<ParticleSystem>() == false)
		{				
			target.renderer.material.color = value;
	
		}	
		foreach(Transform t in target.transform)
		{
			_Color(t.gameObject, value);
		}
	}

	
	public static void ChangeColor(GameObject target, Color value)
	{
		
		if(target.GetComponent<TextMesh>())
		{
			target.GetComponent<TextMesh>().color = value;
		}
		else if(target.renderer != null && target.renderer.material != null && target.renderer.material.HasProperty("_Color") && target.GetComponent<ParticleSystem>() == false)
		{		
			target.renderer.material.color = value;
		}
		
		foreach(Transform t in target.transform)
		{
			ChangeColor(t.gameObject, value);
		}
	}
}
