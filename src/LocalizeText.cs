/*
 * At start, puts the localized string for key plus suffix into the object's TextMesh, or into a
 * TypogenicText when no TextMesh is present. It also applies a font size listed for the current
 * language.
 */
using UnityEngine;

public class LocalizeText : MonoBehaviour {
	public string key;
	public string suffix;
	
	[System.Serializable]
	public class LocalizeSize {
		public string language;
		public int size;
	}
	
	/// <summary>
	/// Per-language size overrides; the first entry whose language equals Strings.self.currentLang
	/// is used, and with none the size stays as it is.
	/// </summary>
	public LocalizeSize[] sizes;
	
	TextMesh text;
	TypogenicText textTypo;
	
	void Awake() {
		text = GetComponent<TextMesh>();
		if (text==null) {
			textTypo = GetComponent<TypogenicText>();
		}
		
	}
	
	void Start() {
		if (text!=null) {
			text.text = Strings.s(key) + suffix;
		} else if (textTypo!=null) {
			textTypo.Text = Strings.s(key) + suffix;
		}
		
		LocalizeSize l = System.Array.Find(sizes, obj => obj.language==Strings.self.currentLang);
		if (l!=null) {
			if (text != null) {
				text.fontSize = l.size;
			} else if (textTypo != null) {
				textTypo.Size = l.size;
			}
		}
	}
}
