using UnityEngine;

public class Layout : MonoBehaviour {
	private Camera2D camera2D;
	
	public bool offset = false;
	public bool size = false;
	public bool guide = false;
	
	public bool hidden = false;
	
	public AnchorPosX anchorX;
	public AnchorPosY anchorY;
	
	public Vector3 position;
	
	public float val = 0.5f;
	
	void Awake() {
		camera2D = Camera.main.GetComponent<Camera2D>();
		
		// Snapping happens before the position is read, so the offset starts from the parent
		// origin.
		if (guide) {
			Vector3 pos = transform.localPosition;
			pos.x = 0;
			pos.y = 0;
			transform.localPosition = pos;
		}
		
		position = transform.position;
		
		if (offset) {
			// Each axis takes its own sign: right flips x, bottom flips y.
			position.x += camera2D.offsetX*((anchorX == AnchorPosX.right) ? -val : val);
			position.y += camera2D.offsetY*((anchorY == AnchorPosY.bottom) ? -val : val);
			
			transform.position = position;
		}
		
		if (size) {
			Vector3 pos = transform.position;
			
			Vector3 scale = transform.localScale;
			// Grows by 1 + 2*offset over the renderer's width and height to span the extra screen
			// margin.
			scale.x = ((camera2D.offsetX*2)/renderer.bounds.size.x + 1) * scale.x;
			scale.y = ((camera2D.offsetY*2)/renderer.bounds.size.y + 1) * scale.y;
			transform.localScale = scale;
		}
	}
	
	void Start() {
		// Deactivation waits until Start, so Awake has already placed and scaled the object.
		if (hidden) {
			gameObject.SetActive(false);
		}
	}
}
