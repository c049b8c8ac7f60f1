/*
 * Shows one of several objects, each named by a state string. Awake builds the list from every
 * child when anonymous, or, when objects is empty, finds the children named in states. Set
 * deactivates each object with an OnSwitchDisable broadcast, then activates the chosen one and
 * broadcasts OnSwitchEnable. Unless forced, it does nothing when the index is unchanged.
 */
using UnityEngine;

[AddComponentMenu("Sprites2D/Switch")]
public class Switch : MonoBehaviour {
	public int          index;
	public bool         anonymous = true;
	public string[]     states = new string[0];
	public GameObject[] objects;
	public string       state = string.Empty;
	public bool start = true;
	
	public bool doUpdate;
	public float update_index;
	
	private int lastIndex;

	void Awake()
	{
		if (anonymous){
			objects = new GameObject[transform.childCount];
			states = new string[transform.childCount];
			int i = 0;
			foreach (Transform child in transform) {
				states[i] = child.name;
				objects[i] = child.gameObject;
				i++;
			}
		}
		else if (objects.Length == 0) {
			objects = new GameObject[states.Length]; 
			for (int i = 0; i < states.Length; i++) {
				objects[i] = transform.Find (states[i]).gameObject;
			}
		}
	}

	public void	Set(int _index, bool force = false)
	{
		lastIndex = index;
		// Negative indexes use their absolute value and large ones wrap; e.g. with 3 states, -4
		// becomes 1.
		index = Mathf.Abs(_index) % states.Length;
		state = states [index];
		if (!force && lastIndex == index)
			return;
			
		// Any exception while toggling is logged with this object as context instead of being
		// thrown.
		try
		{
			//desactivar todos los estados
			for (int i = 0; i < objects.Length; i++) {
				if (objects[i]!=null) {					
					
					objects[i].BroadcastMessage("OnSwitchDisable",null,SendMessageOptions.DontRequireReceiver);
					objects[i].SetActive(false);
				}
			}
			
			//activar el actual
			if (objects[index]!=null) {
							
				objects[index].SetActive(true);
				objects[index].BroadcastMessage("OnSwitchEnable",null,SendMessageOptions.DontRequireReceiver);
			}
		} catch {
			Debug.LogError("Switch error:"+this, gameObject);
		}
	}
	
	public void Set(string _state, bool force = false){
		state = _state;
		// An unknown name only logs an error and leaves the index as it was.
		if (System.Array.IndexOf (states, state) != -1) {
			Set (System.Array.IndexOf (states, state), force);
		} else {
			Debug.LogError("Swtich error: no index for "+state, gameObject);
		}
	}
	
	//pasa al siguiente estado
	public void Change(){
		Set ((index+1) % states.Length);
	}

	public GameObject Get(){
		return objects [index];
	}

	public GameObject Get(string _state){
		return objects [System.Array.IndexOf (states, _state)];
	}
	
	void Start ()
	{
		if (start)
			if (state == string.Empty)
				Set(index, true);
			else
				Set(state,true);
		
	}
	
	//cuando se vuelve a activar el switch debe de mostrar el actual y no volver a la incial
	void OnSwitchEnable(){
		// Forcing re-shows the current state even though the index has not changed.
		if (state == string.Empty)
			Set(index, true);
		else
			Set(state, true);
	}
	
	void Update(){
		if(doUpdate){
			// The rounded update_index is applied each frame, and Set returns early when it is
			// unchanged.
			Set((int)Mathf.Round( update_index ));
		}
	}
}
