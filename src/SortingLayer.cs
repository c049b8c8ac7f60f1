/*
 * Applies the configured sorting layer name and order to this object's renderer once, in Awake.
 */
using UnityEngine;

public class SortingLayer : MonoBehaviour {

	public string layer;
	public int order;

	private void Awake(){
		renderer.sortingLayerName = layer;
		renderer.sortingOrder = order;
	}
	
}
