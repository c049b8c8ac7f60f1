/*
 * Swaps one chosen transform with point 0, moving each to the other's starting local position.
 * Awake collects the children when points is empty and records every point's starting local
 * position. Change steps to the next index, wrapping to 0.
 */
using UnityEngine;


public class SwitchPoint : MonoBehaviour {

	public Transform[] points;
	[HideInInspector]
	public int index;

	Vector3[] positions;
	void Awake(){
		if (points.Length == 0) {
			points = new Transform[transform.childCount];
			for(int i=0;i<points.Length;i++){
				points[i] = transform.GetChild(i);
			}
		}
		positions = new Vector3[points.Length];
		for(int i=0;i<points.Length;i++){
			positions[i] = points[i].localPosition;
		}
	}



	public void Change(){
		Set((index+1) % points.Length);
	}

	public void Set(int _index){
		// Undoing the previous swap first means only one point is moved away at a time; with index
		// 0 both later lines put point 0 back at its own spot.
		points[index].localPosition = positions[index];
		index = _index;
		points[index].localPosition = positions[0];
		points[0].localPosition = positions[index];
	}

}
