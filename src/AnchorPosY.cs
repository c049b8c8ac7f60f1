/// <summary>
/// Vertical anchor of a Layout or CameraOffset; bottom flips the offset.
/// </summary>
public enum AnchorPosY {
	center,
	top,
	bottom
}
