/*
 * Selects the Switch state named after the current language, or "Default" when none matches. If no
 * Switch is assigned, it uses the one on this object or adds one.
 */
using UnityEngine;

public class SwitchByLang : MonoBehaviour {

	public Switch	target;

	void Awake(){
	  if(target == null){
		if(gameObject.GetComponent<Switch>()==null){
			target = gameObject.AddComponent<Switch>();
		}else{
			target = GetComponent<Switch>();
		}
      }
	}

	/// <summary>
	/// This runs in Start, after Awake has filled the Switch's states.
	/// </summary>
	void Start(){
		if(System.Array.IndexOf(target.states,Strings.self.currentLang)!=-1){
			target.Set(Strings.self.currentLang);
		}else{
			target.Set("Default");
		}
	
	}

}
