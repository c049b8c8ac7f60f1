/*
 * Moves the object to its parent's origin in x and y on wake, keeping its local z.
 */
using UnityEngine;

public class GuideLayout : MonoBehaviour {
	void Awake() {
		Vector3 pos = transform.localPosition;
		pos.x = 0;
		pos.y = 0;
		transform.localPosition = pos;
	}
}
