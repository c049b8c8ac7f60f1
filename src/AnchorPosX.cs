/// <summary>
/// Horizontal anchor of a Layout or CameraOffset; right flips the offset.
/// </summary>
public enum AnchorPosX {
	center,
	left,
	right
}
