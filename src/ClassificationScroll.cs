/*
 * Drags a Move target vertically by touch, then on release either snaps it to a page or eases it
 * back into an offset range. OnTouch2D records the start on Began and tracks the drag distance on
 * Moved, and Update applies that distance each frame while moving is set. A negative page_width
 * selects paged mode through SetPage; otherwise the release clamps against offset_start and
 * offset_limit. interfaceTouch is disabled during a drag and re-enabled on release.
 */
using UnityEngine;

public class ClassificationScroll : MonoBehaviour {
	public Move target;
	public TouchManager2D interfaceTouch;
	
	public bool enable = true;
	public float offset;
	public float page_width;
	public int page_limit;
	public float offset_limit;
	
	public int page;
	
	private float offset_start;
	private Vector3 pos_start;
	private Vector3 pos_move;
	private Vector3 target_start;
	private Vector3 v;
	private float _offset;
	private bool moving;
	
	private float time_start;
	private float time_move;
	
	public delegate void PageChangeDelegate(int index);
	public event PageChangeDelegate pageChange;
	
	void Awake() {
	}
	
	void Start() {
		offset_start = target.transform.localPosition.y;
	}
	
	Vector3 GetPosition() {
		return target.transform.localPosition;
	}
	
	public void OnTouch2D(TouchInfo2D info) {
		if (!enable) return;
		if (info.phase == TouchPhase.Began) {
			target_start = GetPosition();
			pos_start = Camera.main.ScreenToWorldPoint(info.position);
			time_start = Time.time;
			_offset = 0f;
		}
		else if (info.phase == TouchPhase.Moved && info.pressed) {
			pos_move = Camera.main.ScreenToWorldPoint(info.position);
			_offset = pos_move.y - pos_start.y;
			
			// A drag only counts once the vertical distance exceeds 5 world units, so small
			// jitters leave interfaceTouch active.
			if (!moving && Mathf.Abs(_offset) > 5) {
				moving = true;
				if (interfaceTouch != null) {
					interfaceTouch.Disable();
				}
			}
		}
		else if (info.phase == TouchPhase.Ended && info.pressed) {
			moving = false;
			if (interfaceTouch != null) {
				interfaceTouch.Enable();
			}
		
			offset += _offset;
			if (page_width < 0) {
				// With page_width -8 the threshold is -2: an _offset of -3 advances a page, 3 goes
				// back one, and anything between keeps the page.
				if (_offset < page_width / 4) page++;
				else if (_offset > -page_width / 4) page--;
				SetPage(page);
			}
			else {
				Vector3 pos = GetPosition();
				if (offset < offset_start) {
					offset = 0;
					pos.y = offset_start;
					target.Init(pos, 0.5f, "easeOutQuad");
				}
				else if (offset > offset_limit) {
					offset = offset_limit;
					pos.y = offset + offset_start;
					target.Init(pos, 0.5f, "easeOutQuad");
				}
				else {
					// The target follows the finger from its drag start position, and the result
					// is clamped to the range between offset_start and offset_limit +
					// offset_start.
					Vector3 new_pos = target_start + new Vector3(0, 1, 0) * _offset;
					if (new_pos.y > offset_start) {
						offset = 0;
						new_pos.y = offset_start;
					}
					else if (new_pos.y < offset_limit + offset_start) {
						offset = offset_limit;
						new_pos.y = offset_limit + offset_start;
					}
					target.Init(new_pos, 0.5f, "easeOutQuad");
				}
			}
		}
	}
	
	public void Disable() {
		enable = false;
		moving = false;
	}
	public void Enable() {
		enable = true;
		moving = false;
	}
	
	public void SetOffset(float _offset) {
		if (page_width < 0) {
			// With page_width -8, an offset of -12 gives 1.5, which rounds to page 2.
			SetPage((int)Mathf.Round(_offset / page_width));
		}
		else {
			offset = _offset;
			Vector3 pos = GetPosition();
			pos.y = offset + offset_start;
			target.Set(pos);
		}
	}
	
	public void SetPage(int _page) {
		if (page_width < 0) {
			page = _page;
			// The page is clamped to 0 through page_limit before the offset is derived from it.
			if (page < 0) page = 0;
			else if (page > page_limit) page = page_limit;
			
			offset = page * page_width;
			Vector3 pos = GetPosition();
			pos.y = page * page_width;
			target.Init(pos, 0.5f, "easeOutQuad");
			
			if (pageChange != null) pageChange(page);
		}
	}
	
	void Update() {
		// During a drag the target is placed directly each frame, so it tracks the finger without
		// easing.
		if (moving) {
			v = target_start;
			v.y += _offset;
			target.Set(v);
		}
	}
}
