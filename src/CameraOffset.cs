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
		
		// Each axis takes its own sign: right flips x, bottom flips y.
		pos.x += camera2D.offsetX*((anchorX == AnchorPosX.right) ? -val : val);
		pos.y += camera2D.offsetY*((anchorY == AnchorPosY.bottom) ? -val : val);
		
		transform.position = pos;
	}
}
