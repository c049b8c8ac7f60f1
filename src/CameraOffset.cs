using UnityEngine;

public class CameraOffset : MonoBehaviour {
	private Camera2D camera2D;

	public AnchorPosX anchorX;
	public AnchorPosY anchorY;
	
	public Vector3 pos;
	
	public float val = 0.5f;
	
	void Awake() {
		camera2D = Camera.main.GetComponent<Camera2D>();
		pos = transform.position;
		
		// One sign serves both axes: right or bottom flips both, and right with bottom cancels.
		if (anchorX == AnchorPosX.right) {val = -val;}
		if (anchorY == AnchorPosY.bottom) {val = -val;}
		
		pos.x += camera2D.offsetX*val;
		pos.y += camera2D.offsetY*val;
		
		transform.position = pos;
	}
}
