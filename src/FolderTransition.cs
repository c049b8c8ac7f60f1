/*
 * Animates a set of transforms between their starting local positions and the parent's origin,
 * growing them on open and shrinking them on close. Targets default to every direct child, and
 * their positions are captured in Start, so Open and Close need Start to have run. Each call first
 * stops stored coroutines on each target, then starts a new one there through
 * Tools.AnimateVectorWithObject. Each target needs a MonoBehaviour component to host its
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FolderTransition : MonoBehaviour {
	public Transform[] target;
	Vector3[] originalPos;
	public float time = 0.7f; 
	public float delay = 0.05f; 
	
	IEnumerator[] enums;
	
	void Awake() {
		if (target.Length==0) {
			target = new Transform[transform.childCount];
			for(int a=0;a<target.Length;a++) {
				target[a] = transform.GetChild(a);
			}
		}
		// One coroutine slot and one saved position per target, indexed like target.
		enums = new IEnumerator[target.Length];
		originalPos = new Vector3[target.Length];
	}
	
	[HideInInspector]
	public bool opened;
	
	void Start() {
		// Begins opened because the targets sit at their laid-out positions at start.
		opened = true;
		for(int a=0;a<target.Length;a++) {
			originalPos[a] = target[a].transform.localPosition;
		}
	}
	
	public void Open() {
		opened = true;
		for(int a=0;a<target.Length;a++) {
			foreach(IEnumerator en in enums) {
				if (en!=null) {
					target[a].GetComponent<MonoBehaviour>().StopCoroutine(en);
				}
			}
			// Scale follows the callback's time argument, and a*delay is passed for each target,
			// so with delay 0.05 the fourth target (a = 3) gets 0.15.
			enums[a] = Tools.AnimateVectorWithObject(delegate (Vector3 value, float _time, object _target) {
				((Transform)_target).transform.localPosition = value;
				((Transform)_target).transform.localScale = Vector3.one*_time;
			}, target[a].transform.localPosition, originalPos[a], time, "easeOutElastic", a*delay, target[a], false);
			target[a].GetComponent<MonoBehaviour>().StartCoroutine(enums[a]);
		}
	}
	
	public void Close() {
		opened = false;
		for(int a=0;a<target.Length;a++) {
			foreach(IEnumerator en in enums) {
				if (en!=null) {
					target[a].GetComponent<MonoBehaviour>().StopCoroutine(en);
				}
			}
			// On close the scale is one minus the time argument, floored at zero, while the
			// position heads to the origin.
			enums[a] = Tools.AnimateVectorWithObject(delegate (Vector3 value, float _time, object _target) {
				((Transform)_target).transform.localPosition = value;
				((Transform)_target).transform.localScale = Vector3.one*Mathf.Max(0, 1-_time);
			}, target[a].transform.localPosition, Vector3.zero, time, "easeOutQuad", a*delay, target[a], false);
			target[a].GetComponent<MonoBehaviour>().StartCoroutine(enums[a]);
		}
	}
	
	public void Change() {
		if (opened) {
			Close();
		} else {
			Open();
		}
	}
}
