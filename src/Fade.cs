/*
 * Fades the alpha of a whole hierarchy as a fraction of each object's own starting alpha. Awake
 * empties targets, adds its own object when getChildren is set, and builds one FadeChild per
 * object in that hierarchy, each recording its first alpha. Init, Update and Set then pass a
 * single multiplier to every FadeChild, and Update eases it with ease-in over time_end seconds.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Transitions/Fade")]
public class Fade : MonoBehaviour {

	public List<GameObject> targets = new List<GameObject>();
	public int materialIndex = 0;
	public bool getChildren = true;
	public bool individual = false;
	
	GameObject _target;
	
	float alpha_start = 0;
	float alpha_end = 0;
	float time_end = -1;
	float time = 0;
	float val = 0;
	bool playing = false;
	
	List<FadeChild> firstValues;

	void Awake()
	{
		// Any targets assigned before Awake are discarded, so only the component's own object can
		// seed the list.
		targets.Clear();
		if(getChildren)
		{
			targets.Add(this.gameObject);
		}
		
		firstValues = new List<FadeChild>();
		foreach(GameObject go in targets)
		{
			GetFirstValues(go, 1f);
			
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
	
	void GetFirstValues(GameObject _go, float _value = 1)
	{
		firstValues.Add(new FadeChild(_go,_value, materialIndex, individual));
		foreach(Transform t in _go.transform)
		{
			GetFirstValues(t.gameObject, _value);
		}
	}
	
	public void Init(float start, float target, float _time)
	{
		
		alpha_start = start;
		alpha_end = target;
		val = alpha_start;
		
		foreach(FadeChild go in firstValues)
		{
			go.Alpha(start);
		}
		
		time = 0;
		time_end = _time;

		playing = true;
	}
	
	public void Init(float target, float _time)
	{				
		Init(val, target, _time);
	}

	void Update () {
		
		if(playing)
		{			
			
			// Uses the same step order as Colour: the last frame draws exactly alpha_end, and then
			// playing turns false. A zero time draws alpha_end at once.
			val = Easing.easeInQuad(alpha_start, alpha_end, (time_end > 0) ? time / time_end : 1);
			foreach(FadeChild fc in firstValues)
			{
				fc.Alpha(val);
			}
			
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
		val = value;
		playing = false;
		foreach(FadeChild go in firstValues)
		{
			go.Alpha(value);
		}
	}
	
	public bool isPlaying()
	{
		return playing;
	}
	
	public float currentValue()
	{
		return val;
	}
	
	/// <summary>
	/// Wraps either a TextMesh or one Renderer material slot, chosen once in the constructor, with
	/// the TextMesh taking precedence. An object with neither keeps both null, so Alpha does
	/// nothing for it.
	/// </summary>
	class FadeChild
	{
		public TextMesh textmesh;
		public Renderer renderer;
		
		Color color;
		bool individual;
		public float firstValue = 1f;
		int index = 0;
		public FadeChild(GameObject go, float value = 1, int _index = 0, bool _individual = false)
		{		
			index = _index;
			individual = _individual;
	
			
			if(go.GetComponent<TextMesh>())
			{	
				textmesh = go.GetComponent<TextMesh>();
				firstValue = textmesh.color.a;
			}
			else if(go.renderer != null && go.renderer.materials != null && go.renderer.materials[index] != null && go.renderer.materials[index].HasProperty("_Color") )
			{				
				this.renderer = go.renderer;
				firstValue = go.renderer.materials[index].color.a;
			}
			// The value is applied at once; Awake passes 1, which writes the recorded alpha
			// straight back.
			Alpha(value);	
		}
		
		public void Alpha(float value)
		{
			if(renderer != null)
			{
				
				color = renderer.materials[index].color;				
				// Alpha is relative: a first alpha of 0.8 with a value of 0.5 gives 0.4. RGB is
				// read from the material on each call and kept unchanged.
				color.a = value*firstValue;
				if(!individual)
				{
					// Setting a fresh block replaces any earlier property block on this renderer,
					// so only _Color is overridden and the material itself is not written.
					MaterialPropertyBlock mpb = new MaterialPropertyBlock();					
					mpb.Clear();					
					mpb.AddColor("_Color", color);
					renderer.SetPropertyBlock(mpb);
				}
				else
				{
					renderer.materials[index].color = color;
				}
				
			}
			else
			if(textmesh != null)
			{
				color = textmesh.color;
				color.a = value*firstValue;
				textmesh.color = color;
			}
		}
	}
}
