/*
 * Registers this object's AudioSource with the named AudioController layer, so that layer's
 * SetSound can mute it, and applies the current mute state at start.
 */
using UnityEngine;

public class FXSource : MonoBehaviour {
	public string layer;
	
	void Start() {
		AudioController.layers[layer].sources3D.Add(audio);
		
		audio.mute = !AudioController.sound || !AudioController.layers[layer].playSound;
	}
}
