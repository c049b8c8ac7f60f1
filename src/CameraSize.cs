using UnityEngine;

public class CameraSize : MonoBehaviour {
	private Camera2D camera2D;
	
	void Awake() {
		camera2D = Camera.main.GetComponent<Camera2D>();
	}
	
	void Start() {
		Vector3 pos = transform.position;
		pos.y -= camera2D.offsetY;
		
		Vector3 scale = transform.localScale;
		// Scales by 1 + 2*offset over the renderer's width and height so the object spans the extra
		// screen margin.
		scale.x = ((camera2D.offsetX*2)/renderer.bounds.size.x + 1) * scale.x;
		scale.y = ((camera2D.offsetY*2)/renderer.bounds.size.y + 1) * scale.y;
		transform.localScale = scale;
	}
}
