/*
 * Sets up an orthographic camera for a design area of width by height units, at ten units per
 * world unit. It stretches one side to match the screen's aspect and records half of the added
 * margin, in world units, as offsetX or offsetY for layout scripts. In play mode the first main
 * camera becomes the singleton, caps the frame rate at 60 and picks a texture size limit from
 * screen width and memory.
 */
using UnityEngine;

public enum Camera2Doffset {
	none,
	width,
	height,
	auto
};


[ExecuteInEditMode]
[AddComponentMenu("Sprites2D/Camera")]
public class Camera2D : MonoBehaviour {
	/// <summary>
	/// Set only by the first main camera in play mode; any later main camera destroys its own
	/// object in Awake.
	/// </summary>
	public static Camera2D self;
	public ScreenOrientation orientation;
	private ScreenOrientation currentOrientation;

	
	public Camera2Doffset type;
	
	public int width=1;
	public int height=1;
	/// <summary>
	/// View size in design units that Ortho computes; one of the two equals its design value and
	/// the other is stretched.
	/// </summary>
	[HideInInspector]
	public int _height=1;
	[HideInInspector]
	public int _width=1;
	
	/// <summary>
	/// Half the extra view beyond the design area on that axis, in world units (margin divided by
	/// 20).
	/// </summary>
	public float offsetX=0;
	public float offsetY=0;
	public bool doOffset = true;
	
	public bool isLowResolution;
	
	void Awake() {
		if (Application.isPlaying && gameObject.tag=="MainCamera") {
			if (self!=null) {
				Destroy(gameObject);
			} else {
				self = this;
				
				Debug.Log(SystemInfo.systemMemorySize);
				
				Application.targetFrameRate = 60;
				
				int i = 0;
				
				// The lower of the two limits wins: with a 720-pixel-wide screen (1) and 400 MB of
				// memory (1), i is 1, which halves texture resolution; 1024 pixels with 200 MB
				// gives 2.
				if (Screen.width>768) {
					i = 0;
				} else if (Screen.width>=640) {
					i = 1;
				} else {
					i = 2;
				}
				if (SystemInfo.systemMemorySize>512) {
					i = Mathf.Max(i, 0);
				} else if (SystemInfo.systemMemorySize>256) {
					i = Mathf.Max(i, 1);
				} else {
					i = Mathf.Max(i, 2);
				}
				
				QualitySettings.masterTextureLimit = i;
			}
		}
		
		currentOrientation = Screen.orientation;
		
		Ortho(); 
	}
	
	void Ortho() {
		int _w = width;
		int _h = height;
		int _sw = Screen.width;
		int _sh = Screen.height;
		
		
		// Only an exact portrait/landscape mismatch swaps the screen sides used below and switches
		// the device orientation.
		if (currentOrientation != orientation) {
			if ((currentOrientation == ScreenOrientation.Portrait && orientation == ScreenOrientation.Landscape)
			|| (currentOrientation == ScreenOrientation.Landscape && orientation == ScreenOrientation.Portrait)) {
				_sw = Screen.height;
				_sh = Screen.width;
				
				Screen.orientation = orientation;
				currentOrientation = orientation;
			}
		}
		
		
		// ratio is the design width over height, while screenRatio is the screen height over
		// width, so their product turns the design width into the height needed on this screen.
		float ratio = _w/(float)_h;
		float screenRatio = _sh/(float)_sw;
		
		switch(type) {
		case Camera2Doffset.none:
			_width = _w;
			_height = _h;
			offsetX = 0;
			offsetY = 0;
			break;
		case Camera2Doffset.width:
			_width = _w;
			// Example: design 640x960 on a 1080x1920 screen gives floor(960 × 0.667 × 1.778) =
			// 1137, so offsetY is (1137 - 960)/20 = 8.85.
			_height = (int)Mathf.Floor(_h*ratio*screenRatio);
			
			if (Application.isPlaying) {
				Vector3 pos = transform.position;
				// Raising the camera by offsetY keeps the bottom of the design area in place and
				// puts all the extra height above it.
				pos.y = (_height - _h)/20f;
				if (doOffset)
					transform.position = pos;
			}
			
			offsetY = (_height - _h)/20f;
			offsetX = 0;
			break; 
		case Camera2Doffset.height:
			_height = _h;
			// Keeps the height fixed and widens the view; the camera does not move, so the extra
			// width splits evenly between left and right.
			_width = (int)Mathf.Floor(_w/ratio/screenRatio);
			
			offsetX = (_width - _w)/20f;
			offsetY = 0;
			break; 
		case Camera2Doffset.auto:
			// A screen no wider than the design aspect keeps the width and grows the height; a
			// wider screen keeps the height and grows the width.
			if (_sw/(float)_sh<=ratio) {
				_width = _w;
				_height = (int)Mathf.Floor(_h*ratio*screenRatio);
				
				if (Application.isPlaying && gameObject.tag=="MainCamera") {
					Vector3 pos = transform.position;
					pos.y = (_height - _h)/20f;
					if (doOffset)
						transform.position = pos;
				}
				
				offsetX = 0;
				offsetY = (_height - _h)/20f;
			} else {
				_height = _h;
				_width = (int)Mathf.Floor(_w/ratio/screenRatio);
				
				offsetX = (_width - _w)/20f;
				offsetY = 0;
			}
			break; 
		}
		
		// orthographicSize is half the view height, so the camera shows _height/10 world units,
		// which matches the /20 half-margins above and the /10 gizmo size.
		camera.orthographicSize = _height/20f;
		camera.orthographic = true; camera.aspect = _width/(float)_height;
	}
	
	void OnDrawGizmos() {
		if ((width>0) && (height>0)) {
			Gizmos.DrawWireCube(new Vector3(transform.position.x, transform.position.y, 10), new Vector3(Mathf.Ceil(_width/10f), Mathf.Ceil(_height/10f), 0));
		}
	}
}
