using UnityEngine;

/// <summary>
/// Puts the camera at its menu place, where it starts, or at its game place, gameOffset away.
/// </summary>
public class CameraMove : MonoBehaviour {
	public static CameraMove self;

	public Vector3 gameOffset;

	Vector3 menuPosition;

	void Awake() {
		self = this;
	}

	void Start() {
		// Read in Start, after Camera2D has placed the camera in its Awake.
		menuPosition = transform.position;
	}

	public void moveCameraToGame() {
		transform.position = menuPosition + gameOffset;
	}

	public void moveCameraToMenu() {
		transform.position = menuPosition;
	}
}
