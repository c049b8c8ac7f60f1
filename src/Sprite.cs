/*
 * Picks the renderer's shared material in Awake. With localize, Spanish uses retina_mat only when
 * retina is set and the screen is at least 640 pixels wide, and other languages use english.
 * Without localize, retina_mat is used whenever assigned. Strings.self must already be set.
 */
using UnityEngine;

[AddComponentMenu("Sprites2D/Sprite")]
public class Sprite : MonoBehaviour {

	public string sprite_name;
	public bool useAtlas = true;
	public Material english;
	public bool localize;
	public Material retina_mat;
	public bool retina;

	void Awake()
	{
		if (localize) {
			switch (Strings.self.currentLang) {
			case "Spanish":	
				if(retina && Screen.width >= 640){
					renderer.sharedMaterial = retina_mat;
				}
				break;
			default: 
				renderer.sharedMaterial = english;				
				break;
			}
			
		} else {
			if (retina_mat) {
				renderer.sharedMaterial = retina_mat;
			}
		}
	}
}
