/*
 * Switches the shader of the TextMesh font's material to Mobile/Font on wake, which affects every
 * text that uses that font asset.
 */
using UnityEngine;

public class MobileFont : MonoBehaviour {
	void Awake() {
		TextMesh text = GetComponent<TextMesh>();
		text.font.material.shader = Shader.Find("Mobile/Font");
	}
}
