using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static World;

/// <summary>Records the messages it is sent.</summary>
public class Recorder : MonoBehaviour {
	/// <summary>
	/// The list keeps the order of arrival: touch phases from OnTouch and OnTouch2D, raw values
	/// from Hit and Later.
	/// </summary>
	public List<object> got = new List<object>();
	void OnTouch(TouchInfo info) { got.Add(info.phase); }
	void OnTouch2D(TouchInfo2D info) { got.Add(info.phase); }
	void Hit(object value) { got.Add(value); }
	/// <summary>
	/// The value is added only when the coroutine resumes after its yield. In the button test 3
	/// still lands before 2.5, so the coroutine has resumed by the time the next button is pressed.
	/// </summary>
	IEnumerator Later(object value) { yield return null; got.Add(value); }
}

/// <summary>Jobs 17 to 28: each component in a small scene run by the engine stand-in.</summary>
public class ComponentTests {
	static T Add<T>(GameObject go) where T : Component, new() {
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Adds one child per state name, in the order given, so the tests can treat child order as
	/// state index before any renaming.
	/// </summary>
	static Switch States(string name, Transform parent, params string[] states) {
		GameObject go = Obj(name, parent);
		foreach (string s in states) Obj(s, go.transform);
		return Add<Switch>(go);
	}

	/// <summary>
	/// The object sits at (x, 0, z) with a 10 by 10 collider, so it covers x from −5 to 5 around
	/// its centre. The z value sets its depth relative to other buttons.
	/// </summary>
	static GameObject Box2D(string name, float x = 0, float z = 0) {
		GameObject go = Obj(name, null, x, 0, z);
		Add<Collider2D>(go).size = new Vector2(10, 10);
		return go;
	}

	[Fact]
	public void TouchManagerTapsItsObjectsChainsTheNextAndReleasesOnDisable() {
		Clean();
		MainCamera();
		TouchManager front = Add<TouchManager>(Obj("front"));
		TouchManager back = Add<TouchManager>(Obj("back"));
		// Mask 1 selects layer 0, where a stays. Mask 1 << 1 = 2 selects layer 1, where b is put,
		// so a press on b reaches back only through front.chainManager.
		front.mask = 1;
		back.mask = 1 << 1;
		front.chainManager = back;
		GameObject a = Obj("a");
		Add<Collider>(a).size = new Vector3(10, 10, 1);
		Switch sa = States("states", a.transform, "one", "two");
		Add<SwitchButton>(a)._switch = sa;
		GameObject b = Obj("b", null, 20, 0);
		b.layer = 1;
		Add<Collider>(b).size = new Vector3(10, 10, 1);
		Switch over = States("over", null, "off", "on");
		Add<SwitchButtonOver>(over.gameObject);
		Add<TouchCall>(b).target = over.gameObject;
		Engine.Frame();

		// A full press and release on a is a tap, and its SwitchButton advances the switch from
		// "one" to "two".
		Touch(a.transform.position, TouchPhase.Began);
		Touch(a.transform.position, TouchPhase.Ended);
		Assert.Equal("two", sa.state);
		// The TouchCall on b forwards the touch to the SwitchButtonOver object, which shows "on"
		// while the finger is down and "off" once it lifts.
		Touch(b.transform.position, TouchPhase.Began);
		Assert.Equal("on", over.state);
		Touch(b.transform.position, TouchPhase.Ended);
		Assert.Equal("off", over.state);

		Recorder r = Add<Recorder>(a);
		Touch(a.transform.position, TouchPhase.Began);
		// Disabling the manager while the finger is held sends Canceled to the pressed object. The
		// later Ended is not delivered, so the count stays at 2.
		front.Disable();
		Assert.Equal(new object[] { TouchPhase.Began, TouchPhase.Canceled }, r.got);
		Touch(a.transform.position, TouchPhase.Ended);
		Assert.Equal(2, r.got.Count);

		// Two fingers at once: the chained manager hears each touch once, and a press on the
		// front layer stays blocked from the one beneath.
		front.Enable();
		Recorder rb = Add<Recorder>(b);
		GameObject under = Obj("under", null, 0, 0, 5);
		under.layer = 1;
		Add<Collider>(under).size = new Vector3(10, 10, 1);
		Recorder ru = Add<Recorder>(under);
		GameObject behind = Obj("behind", null, 0, 0, 5);
		Add<Collider>(behind).size = new Vector3(10, 10, 1);
		Recorder rh = Add<Recorder>(behind);
		// Input.AddTouch is used instead of Touch so both fingers begin in the same Engine.Frame.
		// WorldToScreenPoint turns the world positions into the screen points Input works in.
		Input.AddTouch(0, Camera.main.WorldToScreenPoint(b.transform.position), TouchPhase.Began);
		Input.AddTouch(1, Camera.main.WorldToScreenPoint(a.transform.position), TouchPhase.Began);
		Engine.Frame();
		// Finger 0 on b reaches back once, through the chain. under shares a's spot on back's
		// layer but hears nothing, because finger 1 on a was taken by front.
		Assert.Equal(new object[] { TouchPhase.Began }, rb.got);
		Assert.Empty(ru.got);
		// An object destroyed under a held finger is skipped, and the others still hear the end.
		UnityEngine.Object.Destroy(a);
		// Finger 1 is still held from the frame above. behind was pressed alongside a at Began, so
		// it keeps hearing Moved and Ended after a is gone.
		Input.AddTouch(1, Vector2.zero, TouchPhase.Moved);
		Engine.Frame();
		Input.AddTouch(1, Vector2.zero, TouchPhase.Ended);
		Engine.Frame();
		Assert.Equal(new object[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended }, rh.got);
	}

	[Fact]
	public void TouchManager2DByNameRaisesTappingAndButtonsCallWithTheirValues() {
		Clean();
		MainCamera();
		TouchManager2D ui = Add<TouchManager2D>(Obj("ui"));
		// game has mask 0, so it selects no layer and hears nothing here. It only shows that
		// DisableAll and EnableAll reach every manager.
		ui.mask = 1;
		Add<TouchManager2D>(Obj("game")).mask = 0;
		Recorder target = Add<Recorder>(Obj("target"));
		// The three buttons sit at x −20, 0 and 20 with 10-unit-wide colliders, so no two overlap.
		// Each press hits exactly one.
		TouchButton method = Add<TouchButton>(Box2D("method", -20));
		method.method = "Hit";
		method.Set(target, "left");
		TouchButton coroutine = Add<TouchButton>(Box2D("coroutine", 0));
		coroutine.method = "Later";
		coroutine.calltype = TouchButton.CallType.coroutine;
		coroutine.Set(target, 3);
		TouchButton action = Add<TouchButton>(Box2D("action", 20));
		action.calltype = TouchButton.CallType.action;
		action.Set(value => target.got.Add(value), 2.5f);
		List<Vector2> taps = new List<Vector2>();
		Engine.Frame();
		// self is looked up by the manager's object name, "ui".
		TouchManager2D.self["ui"].tapping += tap => taps.Add(tap.position);

		foreach (TouchButton b in new TouchButton[] { method, coroutine, action }) {
			Touch(b.transform.position, TouchPhase.Began);
			Touch(b.transform.position, TouchPhase.Ended);
		}
		Assert.Equal(new object[] { "left", 3, 2.5f }, target.got);
		// Three press-and-release pairs give six tapping events, two per pair.
		Assert.Equal(6, taps.Count);

		TouchManager2D.DisableAll();
		Touch(method.transform.position, TouchPhase.Began);
		Touch(method.transform.position, TouchPhase.Ended);
		// While DisableAll is in force, a full tap on the method button adds nothing, so the count
		// stays at the three values from before.
		Assert.Equal(3, target.got.Count);
		TouchManager2D.EnableAll();
		// EnableAll turns touch back on for every manager, including game, whose mask matches no
		// layer.
		Assert.True(TouchManager2D.self["ui"].touchActive && TouchManager2D.self["game"].touchActive);
	}

	[Fact]
	public void OnlyTheNearestButtonUnderTheFingerIsTapped() {
		Clean();
		MainCamera();
		Add<TouchManager2D>(Obj("ui")).mask = 1;
		List<object> got = new List<object>();
		// near and far overlap fully at x = 0; near is placed at z = −5 and far at z = 5.
		TouchButton near = Add<TouchButton>(Box2D("near", 0, -5));
		TouchButton far = Add<TouchButton>(Box2D("far", 0, 5));
		near.calltype = far.calltype = TouchButton.CallType.action;
		near.Set(v => got.Add(v), "near");
		far.Set(v => got.Add(v), "far");
		Engine.Frame();
		Touch(Vector3.zero, TouchPhase.Began);
		Touch(Vector3.zero, TouchPhase.Ended);
		// Only near's action runs: the tap goes to the button at the lower z, not to both.
		Assert.Equal(new object[] { "near" }, got);
		// Pressed off the button and released on it is no tap.
		Touch(new Vector3(30, 0, 0), TouchPhase.Began);
		Touch(Vector3.zero, TouchPhase.Ended);
		Assert.Single(got);
		// A button destroyed under a held finger is skipped, and the one behind still hears the end.
		Recorder behind = Add<Recorder>(far.gameObject);
		Touch(Vector3.zero, TouchPhase.Began);
		UnityEngine.Object.Destroy(near.gameObject);
		Touch(new Vector3(30, 0, 0), TouchPhase.Moved);
		Touch(new Vector3(30, 0, 0), TouchPhase.Ended);
		Assert.Equal(new object[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended }, behind.got);
	}

	[Fact]
	public void TouchButtonValuesKeepTheirTypes() {
		Clean();
		TouchButton b = Add<TouchButton>(Obj("b"));
		GameObject go = Obj("go");
		b.Set((MonoBehaviour)null, true);
		// GetValue returns the value in the type it was given as: bool stays bool, and a
		// GameObject comes back as the same instance.
		Assert.Equal(true, b.GetValue());
		b.Set((MonoBehaviour)null, go);
		Assert.Same(go, b.GetValue());
		b.paramtype = 2;
		b.numberValue = -2.9f;
		// With paramtype 2, −2.9 becomes −2: the number is truncated toward zero, not floored to
		// −3 or rounded to −3.
		Assert.Equal(-2, b.GetValue());
		b.paramtype = 3;
		// With paramtype 3, an int is rejected with InvalidCastException rather than converted.
		Assert.Throws<InvalidCastException>(() => b.SetValue(1));
		b.paramtype = 0;
		Assert.Null(b.GetValue());
	}

	[Fact]
	public void SwitchShowsOneStateByIndexOrNameAndRemembersIt() {
		Clean();
		Switch s = States("named", null, "a", "b", "c");
		s.anonymous = false;
		// With anonymous off, states is a list of names in its own order, so index 0 is now "c"
		// even though "a" is the first child.
		s.states = new string[] { "c", "a", "b" };
		Switch inner = States("inner", s.transform.Find("b"), "x", "y");
		Engine.Frame();
		Assert.Equal("c", s.state);
		Assert.True(s.Get().activeSelf && !s.Get("a").activeSelf);
		s.Set("b");
		inner.Set("y");
		// Set(0) gives "c", and each Change steps one name forward, to "a" and then "b". Showing b
		// again keeps inner's earlier "y" and makes it active in the hierarchy.
		s.Set(0);
		s.Change();
		s.Change();
		Assert.Equal("b", s.state);
		Assert.Equal("y", inner.state);
		Assert.True(inner.transform.Find("y").gameObject.activeInHierarchy);
		s.doUpdate = true;
		// With doUpdate on, update_index 0.6 is applied on the next frame and lands on index 1 of
		// the three names, "a".
		s.update_index = 0.6f;
		Engine.Frame();
		Assert.Equal("a", s.state);

		GameObject points = Obj("points");
		for (int i = 0; i < 3; i++) Obj("p" + i, points.transform, i * 10);
		SwitchPoint p = Add<SwitchPoint>(points);
		// The children start at x 0, 10 and 20. Set(2) puts p0 at p2's place, 20, and p2 at 0.
		// After Change, p0 is back at 0.
		p.Set(2);
		Assert.Equal(20, p.transform.Find("p0").localPosition.x);
		Assert.Equal(0, p.transform.Find("p2").localPosition.x);
		p.Change();
		Assert.Equal(0, p.transform.Find("p0").localPosition.x);
	}

	[Fact]
	public void SwitchIndexWrapsMirrorsNegativesAndRejectsUnknownStates() {
		Clean();
		Switch s = States("s", null, "a", "b", "c");
		Engine.Frame();
		// Negative indexes are mirrored and large ones wrap: −1 gives index 1 and 4 gives 4 − 3 =
		// 1, both "b".
		s.Set(-1);
		Assert.Equal("b", s.state);
		s.Set(4);
		Assert.Equal("b", s.state);
		// An unknown name leaves the index at 1, while Get with that name throws
		// IndexOutOfRangeException.
		s.Set("zzz");
		Assert.Equal(1, s.index);
		Assert.Throws<IndexOutOfRangeException>(() => s.Get("zzz"));
	}

	[Fact]
	public void TransitionsFadeColourMoveScaleAndFold() {
		Clean();
		GameObject root = Obj("fade");
		TextMesh text = Add<TextMesh>(root);
		Renderer sprite = Add<Renderer>(Obj("sprite", root.transform));
		sprite.sharedMaterial = new Material(Shader.Find("s")) { color = new Color(1, 1, 1, 0.8f) };
		Fade fade = Add<Fade>(root);
		GameObject solo = Obj("solo");
		Renderer soloRenderer = Add<Renderer>(solo);
		soloRenderer.sharedMaterial = new Material(Shader.Find("s"));
		Fade individual = Add<Fade>(solo);
		individual.individual = true;
		GameObject tinted = Obj("tinted");
		TextMesh tintedText = Add<TextMesh>(tinted);
		Colour colour = Add<Colour>(tinted);
		Move move = Add<Move>(Obj("move"));
		Scale scale = Add<Scale>(Obj("scale"));
		GameObject folder = Obj("folder");
		for (int i = 1; i <= 2; i++) Add<Recorder>(Obj("f" + i, folder.transform, i * 5));
		FolderTransition fold = Add<FolderTransition>(folder);
		fold.time = 0.2f;
		Engine.Frame();

		// Set(0.5) sets the text alpha to 0.5 and multiplies the sprite's own alpha, giving 0.8 ×
		// 0.5 = 0.4. That value is written to the renderer's property block, not to the shared
		// material.
		fade.Set(0.5f);
		Assert.Equal(0.5f, text.color.a, 3);
		Assert.Equal(0.4f, sprite.propertyBlock.colors["_Color"].a, 3);
		fade.Init(0, 0.5f);
		// An individual fade writes to the renderer's own materials[0], which is why the check
		// below reads materials rather than the property block.
		individual.Init(1, 0, 0.5f);
		colour.Init(Color.white, new Color(1, 0, 0), 0.2f);
		move.Init(new Vector3(10, 5, 0), 0.5f, "easeOutQuad");
		scale.Init(0, 2, 0.3f);
		fold.Close();
		// After 0.1 of the move's 0.5 seconds, the object is between 0 and 10 on x and the move
		// still reports playing.
		Engine.Run(0.1f);
		Assert.True(move.isPlaying() && move.transform.localPosition.x > 0 && move.transform.localPosition.x < 10);
		// By 0.6 seconds in total, every transition, the longest being 0.5, has reached its end
		// value.
		Engine.Run(0.5f);
		Assert.Equal(0, text.color.a);
		Assert.Equal(0, sprite.propertyBlock.colors["_Color"].a);
		Assert.Equal(0, soloRenderer.materials[0].color.a);
		Assert.Equal(new Color(1, 0, 0), tintedText.color);
		Assert.Equal(new Vector3(10, 5, 0), move.transform.localPosition);
		Assert.False(move.isPlaying());
		Assert.Equal(2, scale.transform.localScale.x);
		// Close folds each child of the folder to zero scale and position; f2 starts at x = 10.
		Assert.Equal(Vector3.zero, folder.transform.Find("f2").localScale);
		Assert.Equal(Vector3.zero, folder.transform.Find("f2").localPosition);
		// Change reopens the folder, putting f2 back at scale one and x = 10.
		fold.Change();
		Engine.Run(0.5f);
		Assert.Equal(Vector3.one, folder.transform.Find("f2").localScale);
		Assert.Equal(new Vector3(10, 0, 0), folder.transform.Find("f2").localPosition);
		// A zero time lands on the target at once.
		fade.Init(1, 0);
		colour.Init(Color.white, 0);
		move.Init(Vector3.zero, 0);
		scale.Init(1, 0);
		Engine.Frame();
		Assert.Equal(1, text.color.a);
		Assert.Equal(Color.white, tintedText.color);
		Assert.Equal(Vector3.zero, move.transform.localPosition);
		Assert.Equal(1, scale.transform.localScale.x);
	}

	[Fact]
	public void AnimationsPlayAfterTheirDelayOnSwitchAndByTools() {
		Clean();
		GameObject delayed = Obj("delayed");
		Animation a = Add<Animation>(delayed);
		a.clip = new AnimationClip { name = "delayed", length = 2 };
		AnimationDelay delay = Add<AnimationDelay>(delayed);
		delay.delay = 0.5f;
		// A range of (0, 0) leaves the fixed delay of 0.5 in force, so the clip is not playing at
		// 0.4 seconds and is playing at 0.6.
		delay.range = new RangeFloat(0, 0);
		GameObject ranged = Obj("ranged");
		Add<Animation>(ranged).clip = new AnimationClip { name = "ranged", length = 2 };
		AnimationDelay random = Add<AnimationDelay>(ranged);
		random.range = new RangeFloat(1, 2);
		Switch s = States("s", null, "idle", "show");
		Animation onSwitch = Add<Animation>(s.transform.Find("show").gameObject);
		onSwitch.clip = new AnimationClip { name = "show", length = 1 };
		Add<AnimationOnSwitch>(onSwitch.gameObject);
		Engine.Frame();
		Engine.Run(0.4f);
		Assert.False(a.isPlaying);
		Engine.Run(0.2f);
		Assert.True(a.isPlaying);
		// With a range of (1, 2), the delay is drawn from that range.
		Assert.InRange(random.delay, 1, 2);

		// The time set here is discarded: showing the state starts the clip from 0.
		onSwitch["show"].time = 0.7f;
		s.Set("show");
		Assert.True(onSwitch.isPlaying);
		Assert.Equal(0, onSwitch.sampledTime);
		Animation still = Add<Animation>(Obj("still"));
		still.clip = new AnimationClip { name = "still", length = 3 };
		// SetAnimation samples the clip at 0.3 without starting playback.
		still.SetAnimation(0.3f);
		Assert.Equal(0.3f, still.sampledTime);
		Assert.False(still.isPlaying);
		Assert.Equal(3, Tools.GetAnimationDuration(still));
	}

	[Fact]
	public void CircleMaskBuildsTheSectorOfItsValueEitherWay() {
		Clean();
		CircleMask mask = Add<CircleMask>(Obj("mask"));
		mask.value = 0.33f;
		Engine.Frame();
		Mesh mesh = mask.GetComponent<MeshFilter>().sharedMesh;
		// round(20 * 0.33) = 7 segments of two triangles.
		Assert.Equal(42, mesh.vertices.Length);
		Assert.True(mesh.vertices[2].x > 0);
		// The sector starts at 90 degrees and runs clockwise by 0.33 × 360 = 118.8 degrees, ending
		// at −28.8 degrees. With radius 2, vertex 40 has x = 2 cos(−28.8°) ≈ 1.75.
		float end = (90 - 0.33f * 360) * Mathf.Deg2Rad;
		Assert.Equal(Mathf.Cos(end) * 2, mesh.vertices[40].x, 3);
		Assert.Equal(2, mesh.triangles[2]);
		mask.clockwise = false;
		mask.value = 0;
		Engine.Frame();
		Assert.Empty(mesh.vertices);
		mask.value = 0.5f;
		Engine.Frame();
		Assert.True(mesh.vertices[2].x < 0);
		// Counterclockwise, the sector grows to negative x, and the triangle winding flips, so the
		// third index is 1 instead of 2.
		Assert.Equal(1, mesh.triangles[2]);
	}

	/// <summary>A component on a large area that a touch manager feeds.</summary>
	static T DragArea<T>() where T : Component, new() {
		Clean();
		MainCamera();
		Add<TouchManager2D>(Obj("touch")).mask = 1;
		GameObject area = Obj("area");
		// The 200 by 200 collider covers every point the drag tests touch, so no drag leaves the
		// area.
		Add<Collider2D>(area).size = new Vector2(200, 200);
		return Add<T>(area);
	}

	static Scroll ScrollScene(bool paged) {
		Scroll scroll = DragArea<Scroll>();
		// Five items 10 wide in a view 20 wide give a scroll range of 0 to 30.
		scroll.width = 10;
		scroll.count = 5;
		scroll.visibleWidth = 20;
		scroll.paged = paged;
		scroll.move = Add<Move>(Obj("content"));
		Engine.Frame();
		return scroll;
	}

	/// <summary>
	/// Begins at the first x, moves through each later x, and ends where the last move left off.
	/// </summary>
	static void Drag(params float[] xs) {
		Touch(new Vector3(xs[0], 0, 0), TouchPhase.Began);
		for (int i = 1; i < xs.Length; i++) Touch(new Vector3(xs[i], 0, 0), TouchPhase.Moved);
		Touch(new Vector3(xs[xs.Length - 1], 0, 0), TouchPhase.Ended);
	}

	[Fact]
	public void ScrollFollowsTheDragThenCoastsAndBouncesBackToItsLimit() {
		Scroll scroll = ScrollScene(false);
		Touch(Vector3.zero, TouchPhase.Began);
		Touch(new Vector3(-12, 0, 0), TouchPhase.Moved);
		// Offset and content position have opposite signs: dragging left by 12 moves the content
		// to x = −12.
		Assert.Equal(-12, scroll.move.transform.localPosition.x, 3);
		Touch(new Vector3(-22, 0, 0), TouchPhase.Moved);
		Touch(new Vector3(-22, 0, 0), TouchPhase.Ended);
		Engine.Run(0.2f);
		// After release the scroll coasts past the limit of 30 before it settles.
		Assert.True(scroll.offset > 30);
		Engine.Run(3);
		// The limit is width * count - visibleWidth = 30.
		Assert.Equal(30, scroll.offset, 3);
		Assert.Equal(-30, scroll.move.transform.localPosition.x, 3);
		// A drag to the right pushes below offset 0, and the scroll settles back at 0.
		Drag(0, 20, 40, 50);
		Engine.Run(3);
		Assert.Equal(0, scroll.offset, 3);
	}

	[Fact]
	public void PagedScrollSettlesOnAPageAndSetValueBlocksInputWhileItMoves() {
		Scroll scroll = ScrollScene(true);
		Drag(0, -12, -12);
		Engine.Run(2);
		// A 12-unit drag settles on page 1, offset 10, and value is offset divided by width, 10 /
		// 10 = 1.
		Assert.Equal(10, scroll.offset, 3);
		Assert.Equal(1, scroll.value, 3);
		scroll.SetValue(2);
		Drag(0, -5, -5);
		// SetValue(2) starts a move to offset 20, and the drag made during it is ignored, so the
		// offset stays at 20.
		Assert.Equal(20, scroll.offset, 3);
		Engine.Run(0.6f);
		Assert.Equal(-20, scroll.move.transform.localPosition.x, 3);
		Assert.True(scroll.enabled);
	}

	[Fact]
	public void ClassificationScrollPagesByDragAndClampsItsPage() {
		ClassificationScroll scroll = DragArea<ClassificationScroll>();
		scroll.target = Add<Move>(Obj("content"));
		// A negative page width makes pages run downward on y; page n sits at y = −40 n.
		scroll.page_width = -40;
		scroll.page_limit = 2;
		List<int> pages = new List<int>();
		scroll.pageChange += page => pages.Add(page);
		Engine.Frame();
		Touch(Vector3.zero, TouchPhase.Began);
		Touch(new Vector3(0, -15, 0), TouchPhase.Moved);
		Assert.Equal(-15, scroll.target.transform.localPosition.y, 3);
		Touch(new Vector3(0, -15, 0), TouchPhase.Ended);
		Engine.Run(0.6f);
		// A 15-unit drag, under half the 40-unit page, still settles on page 1 at y = −40.
		Assert.Equal(-40, scroll.target.transform.localPosition.y, 3);
		scroll.SetPage(5);
		scroll.SetPage(-3);
		// The drag raises page 1. SetPage(5) clamps to page_limit 2 and SetPage(−3) clamps to 0.
		Assert.Equal(new[] { 1, 2, 0 }, pages);

		// Not paged: a drag released within the limits keeps the list where the finger took it,
		// here clamped at its start plus offset_limit.
		scroll = DragArea<ClassificationScroll>();
		scroll.target = Add<Move>(Obj("content", null, 0, -50));
		scroll.offset_limit = -10;
		Engine.Frame();
		Touch(Vector3.zero, TouchPhase.Began);
		Touch(new Vector3(0, -30, 0), TouchPhase.Moved);
		Touch(new Vector3(0, -30, 0), TouchPhase.Ended);
		Engine.Run(0.6f);
		// Starting at y = −50, the drag takes the list to −80, which is clamped to −50 + (−10) =
		// −60.
		Assert.Equal(-60, scroll.target.transform.localPosition.y, 3);
	}

	static AudioController Audio(string name, int poolSize) {
		AudioController audio = Add<AudioController>(Obj(name));
		// Two sound clips and two 60-second music clips. The music clips are long enough that the
		// music source stays busy through every fade in the tests.
		audio.clips = new AudioClip[] { new AudioClip { name = "a" }, new AudioClip { name = "b" } };
		audio.musicClips = new AudioClip[] { new AudioClip { name = "m1", length = 60 }, new AudioClip { name = "m2", length = 60 } };
		audio.musicSource = Add<AudioSource>(Obj("music", audio.transform));
		audio.poolSize = poolSize;
		return audio;
	}

	[Fact]
	public void AudioPlaysPooledSoundsMusicWithFadesAndFollowsTheSwitches() {
		Clean();
		AudioController fx = Audio("fx", 4);
		GameObject source3D = Obj("3d");
		Add<AudioSource>(source3D);
		Add<FXSource>(source3D).layer = "fx";
		Engine.Frame();
		Assert.Equal("a", fx.Play("a").clip.name);
		fx.PlayOne("b");
		Assert.Equal(2, fx.used.Count);
		Engine.Run(1.1f);
		// Both sounds are back in the pool by 1.1 seconds.
		Assert.Empty(fx.used);

		fx.PlayMusic("m1");
		fx.PlayMusic("m2", 0.5f);
		Engine.Run(0.2f);
		// While the fade runs, m1 stays on the source; m2 has replaced it by 0.8 seconds.
		Assert.Equal("m1", fx.musicSource.clip.name);
		Engine.Run(0.6f);
		Assert.Equal("m2", fx.musicSource.clip.name);
		Assert.Equal(0.5f, fx.musicSource.volume, 3);
		fx.StopMusic();
		Engine.Run(0.3f);
		Assert.Equal(0, fx.musicSource.volume, 3);
		// StopMusic fades the volume to 0 but leaves the source playing, so ResumeMusic can fade
		// back in.
		Assert.True(fx.musicSource.isPlaying);
		fx.ResumeMusic(0.8f);
		Engine.Run(0.3f);
		Assert.Equal(0.8f, fx.musicSource.volume, 3);
		// A fade time of 0 takes effect within one frame.
		fx.StopMusic(0);
		Engine.Frame();
		Assert.Equal(0, fx.musicSource.volume);

		AudioController.SetSound();
		// The static SetSound flips the mute on every sound layer, reaching both the FXSource on
		// the 3D object and sources handed out afterwards. The second call flips it back.
		Assert.True(source3D.audio.mute && fx.Play("a").mute);
		AudioController.SetSound();
		fx.SetSound(false);
		Assert.True(source3D.audio.mute);
		AudioController.SetMusic();
		Assert.True(fx.musicSource.mute);

		// A layer made anew after the old one is destroyed, as on a scene reload, takes the toggles.
		UnityEngine.Object.Destroy(fx.gameObject);
		Engine.Frame();
		// Engine.loading is set before the new layer is built, so it comes up as it would during a
		// scene reload.
		Engine.loading = true;
		AudioController again = Audio("fx", 1);
		Engine.Frame();
		AudioController.SetSound();
		// With a pool of one, all[0] is the only source the new layer has. The static toggle
		// reaches it.
		Assert.True(again.all[0].mute);
	}

	[Fact]
	public void AudioReclaimsTheNewestSourceWhenThePoolIsEmptyAndPlayOneNeverOverlaps() {
		Clean();
		AudioController fx = Audio("fx", 2);
		Engine.Frame();
		fx.Play("a");
		AudioSource b = fx.Play("b");
		fx.PlayOne("a");
		// PlayOne("a") takes no source while "a" is already playing, so b still holds "b".
		Assert.Equal("b", b.clip.name);
		// With both sources in use, Play takes back the newest one, b, and loads "a" into it.
		Assert.Same(b, fx.Play("a"));
		Assert.Equal("a", b.clip.name);
	}

	[Fact]
	public void PoolHandsOutFreesAndGrows() {
		Clean();
		GameObject prefab = Obj("bullet");
		GameObject holder = Obj("holder");
		Engine.Frame();
		Pool pool = new Pool(prefab, holder.transform, 2);
		// The constructor creates two instances up front under the holder.
		Assert.Equal(2, holder.transform.childCount);
		GameObject first = pool.Get();
		pool.Get();
		pool.Get();
		// The third Get finds none free, so the pool grows to three.
		Assert.Equal(3, pool.all.Count);
		Assert.True(first.activeSelf);
		pool.Free(first);
		// Freeing the same object twice counts once, leaving two in use.
		pool.Free(first);
		Assert.False(first.activeSelf);
		Assert.Equal(2, pool.used.Count);
		pool.FreeAll();
		Assert.Empty(pool.used);
		Assert.Equal(3, pool.available.Count);
	}

	[Fact]
	public void APoolThatMayNotGrowReclaimsTheOldest() {
		Clean();
		GameObject prefab = Obj("bullet");
		Engine.Frame();
		Pool pool = new Pool(prefab, null, 2) { mutable = false };
		GameObject first = pool.Get();
		pool.Get();
		// With mutable off, the third Get reuses the oldest object handed out instead of growing.
		Assert.Same(first, pool.Get());
		Assert.Equal(2, pool.all.Count);
	}

	[Fact]
	public void UnityAdShowsAReadyAdAndCallsBack() {
		Clean();
		UnityAd ad = Add<UnityAd>(Obj("ads"));
		// The placement id's value does not matter: the Advertisement stub ignores placement ids.
		ad.placementId = "";
		Engine.Frame();
		bool called = false;
		Assert.True(UnityAd.self.isAvailable());
		UnityAd.self.Show(() => called = true);
		// The Advertisement stub reports Finished before Show returns, so the callback has already
		// run.
		Assert.True(called);
	}

	[Fact]
	public void SmallComponentsDoTheirOneThing() {
		Clean();
		GameObject burst = Obj("burst");
		ParticleSystem particles = Add<ParticleSystem>(burst);
		particles.duration = 1;
		particles.startLifetime = 0.5f;
		Add<AutoDestroyParticles>(burst);
		GameObject label = Obj("label");
		Add<TextMesh>(label).font = new Font { material = new Material(Shader.Find("Text")) };
		Add<MobileFont>(label);
		GameObject sprite = Obj("sprite");
		Add<Renderer>(sprite);
		SortingLayer layer = Add<SortingLayer>(sprite);
		layer.layer = "HUD";
		layer.order = 3;
		Engine.Frame();
		Assert.Equal("Mobile/Font", label.GetComponent<TextMesh>().font.material.shader.name);
		Assert.Equal("HUD", sprite.renderer.sortingLayerName);
		Assert.Equal(3, sprite.renderer.sortingOrder);
		// The effect lasts duration plus lifetime, 1 + 0.5 = 1.5 seconds: still alive at 1.4 and
		// destroyed by 1.6. The checks rely on UnityEngine.Object's conversion to bool.
		Engine.Run(1.4f);
		Assert.True(burst);
		Engine.Run(0.2f);
		Assert.False(burst);

		HashSet<int> ints = new HashSet<int>();
		for (int i = 0; i < 200; i++) {
			ints.Add(new RangeInt(1, 4).Get());
			Assert.InRange(new RangeFloat(1, 2).Get(), 1, 2);
		}
		// Over 200 draws, RangeInt(1, 4) gives every value from 1 to 3 and never 4; the upper
		// bound is exclusive.
		Assert.Equal(new HashSet<int> { 1, 2, 3 }, ints);
	}

	static Camera2D Fit(Camera2Doffset type, int width, int height) {
		Clean();
		Screen.width = width;
		Screen.height = height;
		Camera cam = MainCamera();
		Camera2D c = Add<Camera2D>(cam.gameObject);
		// The design size is 640 by 960 in portrait, and the screen size set above is what it must
		// fit into.
		c.width = 640;
		c.height = 960;
		c.type = type;
		c.orientation = ScreenOrientation.Portrait;
		return c;
	}

	[Fact]
	public void Camera2DFitsByWidthHeightOrAspect() {
		// 768x1024 by width: floor(960 * 2/3 * 4/3) = 853 high, 5.35 less.
		Camera2D c = Fit(Camera2Doffset.width, 768, 1024);
		Engine.Frame();
		// 960 − 853 = 107 units of height are lost, and 107 / 20 = 5.35. The camera moves down by
		// that much and its orthographic size is 48 − 5.35 = 42.65.
		Assert.Equal(853, c._height);
		Assert.Equal(-5.35f, c.offsetY, 2);
		Assert.Equal(-5.35f, c.transform.position.y, 2);
		Assert.Equal(42.65f, c.camera.orthographicSize, 2);
		c = Fit(Camera2Doffset.height, 640, 1136);
		Engine.Frame();
		// Fitting 960 design pixels to 1136 leaves 640 × 960 / 1136 ≈ 540.8, floored to 540. Then
		// (640 − 540) / 20 = 5 gives the −5 on x.
		Assert.Equal(540, c._width);
		Assert.Equal(-5, c.offsetX, 3);
		c = Fit(Camera2Doffset.auto, 640, 1136);
		Engine.Frame();
		Assert.Equal(0, c.offsetX);
		Assert.InRange(c.offsetY, 8.7f, 8.8f);
		// At 2048 MB of memory this screen gets texture limit 1. With 256 MB and a 1080 by 1920
		// screen it gets 2. The memory size is put back afterwards because it is a shared static.
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		SystemInfo.systemMemorySize = 256;
		Fit(Camera2Doffset.auto, 1080, 1920);
		Engine.Frame();
		SystemInfo.systemMemorySize = 2048;
		Assert.Equal(2, QualitySettings.masterTextureLimit);
	}

	[Fact]
	public void AnchoredObjectsMoveAndStretchByTheCameraOffsets() {
		Fit(Camera2Doffset.width, 768, 1024);
		GameObject corner = Obj("corner", null, 10, 10);
		CameraOffset offset = Add<CameraOffset>(corner);
		offset.anchorY = AnchorPosY.bottom;
		GameObject back = Obj("back");
		Add<Renderer>(back).bounds = new Bounds(Vector3.zero, new Vector3(10, 10, 1));
		Add<CameraSize>(back);
		GameObject guide = Obj("guide", corner.transform, 3, 4, 5);
		Add<GuideLayout>(guide);
		Engine.Frame();
		// Anchored to the bottom, the object moves up by half the 5.35 offset, from 10 to 12.675.
		Assert.Equal(10 + 5.35f / 2, corner.transform.position.y, 2);
		Assert.Equal(1 - 2 * 5.35f / 10, back.transform.localScale.y, 2);
		// GuideLayout zeroes the local x and y and keeps z.
		Assert.Equal(new Vector3(0, 0, 5), guide.transform.localPosition);

		// Fit by height, 5 less on each side: anchored right and bottom, objects move by +5 / 2
		// across, and a renderer twice as wide as high stretches by its width.
		Fit(Camera2Doffset.height, 640, 1136);
		CameraOffset corner2 = Add<CameraOffset>(Obj("corner"));
		corner2.anchorX = AnchorPosX.right;
		corner2.anchorY = AnchorPosY.bottom;
		GameObject wide = Obj("wide");
		Add<Renderer>(wide).bounds = new Bounds(Vector3.zero, new Vector3(20, 10, 1));
		Add<CameraSize>(wide);
		GameObject laid = Obj("laid");
		Add<Renderer>(laid).bounds = new Bounds(Vector3.zero, new Vector3(20, 10, 1));
		Layout layout = Add<Layout>(laid);
		layout.offset = layout.size = true;
		layout.anchorX = AnchorPosX.right;
		layout.anchorY = AnchorPosY.bottom;
		Engine.Frame();
		// Anchored to the right, both objects move from 0 to 5 / 2 = 2.5 on x.
		Assert.Equal(2.5f, corner2.transform.position.x, 3);
		Assert.Equal(2.5f, laid.transform.position.x, 3);
		Assert.Equal(0.5f, wide.transform.localScale.x, 3);
		Assert.Equal(0.5f, laid.transform.localScale.x, 3);
	}
}
