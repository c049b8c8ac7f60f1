/*
 * Turns touch drags into a scroll offset along one axis. A drag converts screen positions to world
 * positions and sets offset relative to where the drag began. On release, the speed of the last
 * move becomes vel. Update then decays that speed, springs back past the range 0 to LimitOffset,
 * snaps to whole multiples of width when paged, and feeds offset to move. SetValue tweens move to
 * a given position and locks input for the tween's half second.
 */
using UnityEngine;
using System.Collections;

public class Scroll : MonoBehaviour {

	public enum Direction{
		horizontal,
		vertical
	}
	
	public Direction direction;
	public bool paged;
	public int count;
	public float width;
	public float visibleWidth;
	
	public bool acceleration = true;
	public float deceleration = 15f;
	
	/// <summary>
	/// value is offset measured in widths, so with paging it is the page position.
	/// </summary>
	[HideInInspector]
	public float value;
	[HideInInspector]
	public float offset;
	[HideInInspector]
	public bool enabled = true;
	
	public delegate void PageChangeDelegate(int index);
	public event PageChangeDelegate pageChange;
	
	
	public Move move;
	
	public TouchManager2D touchToDisable;
	
	private Vector2 began_offset;
	private float began_time;
	
	private Vector2 moved_offset;
	private float moved_time;
	
	private Vector2 last_offset;
	private float last_time;
	
	
	
	
	private float delta_offset;
	private float delta_time;
	
	private float startOffset;
	private float _offset;
	
	private float vel = 0f;
	private float bounceVel = 0f;
	private float maxOffset = 0f;
	
	private float pageOffset = 0f;
	private float pageVel = 0f;
	
	
	private TouchPhase phase;
	
	private bool scrolling = false;
	
	public void OnTouch2D(TouchInfo2D info){
	
		if(!enabled){return;}
	
		// Only a touch with no previous state starts a drag, and startOffset lets it continue from
		// the current position.
		if(info.phase == TouchPhase.Began && info.previous == null){
			startOffset = offset;
		
			began_offset = Camera.main.ScreenToWorldPoint(info.position);
			
			began_time = Time.time;
			
			moved_offset = began_offset;
			moved_time = began_time;
			
			delta_offset = 0f;
			delta_time = 0f;
		
		
			phase = info.phase;
			
			
			scrolling = true;
		}else if(info.phase == TouchPhase.Moved && info.pressed && scrolling){
			last_offset = moved_offset;
			last_time = moved_time;
			
			moved_offset = Camera.main.ScreenToWorldPoint(info.position);
			moved_time = Time.time;
			
			if( direction == Direction.horizontal){
				// Horizontal movement is negated so dragging left raises offset; vertical uses
				// world y directly.
				_offset = -(moved_offset.x - began_offset.x);
				delta_offset = -(moved_offset.x - last_offset.x);
			
			}else{
			
				_offset = moved_offset.y - began_offset.y;
				delta_offset = moved_offset.y - last_offset.y;
			}
			
			delta_time = moved_time - last_time;
			
			
			offset = _offset + startOffset;
			
			// Once the drag passes 5 world units, touchToDisable is disabled until release.
			if(touchToDisable != null && Mathf.Abs(_offset)>5){
				touchToDisable.Disable();
			}
			phase = info.phase;
		}else if((info.phase == TouchPhase.Ended) && info.pressed && scrolling){
			
			
			value = offset / width;

			if(delta_time > 0f){
				// Speed comes from the last move step only, capped at ±1000; e.g. 0.5 units in
				// 0.02 s gives 25.
				vel = Mathf.Clamp(delta_offset/delta_time,-1000,1000);
			}else{
				vel = 0;
			}
			
			if(touchToDisable != null){
				touchToDisable.Enable();
			}
			phase = info.phase;
			scrolling = false;
		}
	
	}
	
	
	
	/// <summary>
	/// Largest allowed offset is the content length minus the visible length, or 0 when everything
	/// fits; e.g. width 2, count 5, visibleWidth 4 gives 6.
	/// </summary>
	float LimitOffset ()
	{
		float value = 0f;
		if (width * count <= visibleWidth) {
			value = 0f;
		} else {
			value = width * count - visibleWidth;
		
		}
		
		return value;
	}
	
	float CalculateOffset (float value)
	{
		return Mathf.Clamp (value, 0f, LimitOffset ());
	}
	
	
	private void Update () {
		// Inertia runs only after a release, because phase stays Ended until the next touch
		// begins.
		if(phase == TouchPhase.Ended && enabled ){
				
			// With deceleration 15, vel loses 1/15 of itself each frame.
			vel -= vel / deceleration;
			
			maxOffset = (offset - LimitOffset ());
			
			if(maxOffset>0){
				// Overshoot past either end pulls back at 10 units per second per unit of
				// overshoot.
				bounceVel = maxOffset * 10f;
			}else{
				if(offset<0){
					bounceVel = (offset) * 10f;
				}else{
					bounceVel = 0f;
				}
			}
			
			
			if(paged){
				// pageOffset is the distance to the nearest page after clamping; e.g. width 2,
				// offset 2.6 rounds to 2, so pageVel 6 pulls it back. Paging is off while bouncing
				// or at the upper end.
				pageOffset = offset - CalculateOffset(Mathf.Round(offset / width) * width);
				
				if(bounceVel == 0 && maxOffset < 0 && Mathf.Abs(pageOffset)>0){
					pageVel = (pageOffset) * 10f;
				}else{
					pageVel = 0f;
				}
			
			}else{
				pageVel = 0f;
			
			}
			
			
			if( Mathf.Abs(vel) < 0.1f ){
				vel = 0f;
			}
			
			
			if(!acceleration){
				vel = 0;
			}
			
			offset += ( vel - bounceVel - pageVel ) * Time.deltaTime ;
			
			// Within 0.2 of a page or an end, offset jumps to it exactly instead of creeping
			// toward it.
			if(Mathf.Abs(pageOffset)>0 && Mathf.Abs(pageOffset)<0.2f){
				offset = CalculateOffset(Mathf.Round(offset / width) * width);
			}
			
			if(maxOffset > 0 && maxOffset<0.2f){
				offset =  LimitOffset();
			}else{
				if(offset<0 && offset>-0.2f){
					offset =  0f;
				}
			}
			
			
			value = offset / width;
		}
		
		
		
		// This is skipped while move.isPlaying() is true, which lets the tween started by SetValue
		// run.
		if(move && enabled && (!move.isPlaying())){
			if(direction == Direction.vertical){
				move.Set(new Vector3(0,offset,0));
			}else{
				move.Set(new Vector3(-offset,0,0));
			}
		}
		
	}
	
	/// <summary>
	/// Sets value in widths, then tweens move over 0.5 s. The _SetValue coroutine also turns off
	/// input and inertia for that time; calling again restarts it.
	/// </summary>
	public void SetValue(float _value){
		value = _value;
		offset = value * width;
		if(move){
			
			if(direction == Direction.vertical){
				move.Init(new Vector3(0,offset,0),0.5f,"easeOutQuad");
				
			}else{
				move.Init(new Vector3(-offset,0,0),0.5f,"easeOutQuad");
			}
			if(gameObject.activeInHierarchy){
				StopCoroutine("_SetValue");
				StartCoroutine("_SetValue");
			}
		}
	}
	
	IEnumerator _SetValue(){		
		Disable();
		yield return new WaitForSeconds(0.5f);
		Enable();
	}

	public void Disable(){
		enabled = false;
	}

	public void Enable(){
		enabled = true;
	}
}
