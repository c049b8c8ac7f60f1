// The game's scene, built in code where the engine would load it from a scene file: every object the
// scripts look up, with the components they expect, wired as the scene wires them. All art is blank.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build fills roots with the parentless objects in creation order. Program walks that list both to
/// describe the screen and to find tap targets, so Build must run before any frame.
/// </summary>
public static class Scene {
	/// <summary>
	/// Each row holds an id and a display name. The id names the team's model objects and switch
	/// states, and the row order fixes the PlayerTeam index.
	/// </summary>
	public static readonly string[,] teams = { { "spain", "Spain" }, { "brazil", "Brazil" }, { "germany", "Germany" }, { "argentina", "Argentina" } };
	public static List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// UI is a layer mask whose bit 0 covers layer 0, where every object stays unless given
	/// another. Bodies and Table are layer numbers and become masks where used: 1 &lt;&lt; Table is
	/// 512.
	/// </summary>
	const int UI = 1 << 0;
	const int Bodies = 8;
	const int Table = 9;

	/// <summary>
	/// The position is local. A child of menu, which sits at x 500 under game, is placed relative
	/// to that point.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		if (parent == null) roots.Add(go);
		else go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component, new() {
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The material takes the object's name, and the bounds are width by height by 1 around zero.
	/// </summary>
	static Renderer Art(GameObject go, float width, float height) {
		Renderer r = Add<Renderer>(go);
		r.sharedMaterial = new Material(Shader.Find("Sprites/Default")) { name = go.name };
		r.bounds = new Bounds(Vector3.zero, new Vector3(width, height, 1));
		return r;
	}

	/// <summary>
	/// With a key, LocalizeText fills the text, with a Spanish size of 28. Without one, the text is
	/// left to the script that holds the TextMesh, as with name_you.
	/// </summary>
	static TextMesh Label(string name, Transform parent, float x, float y, string key = null) {
		GameObject go = Obj(name, parent, x, y, -1);
		TextMesh text = Add<TextMesh>(go);
		if (key != null) {
			LocalizeText l = Add<LocalizeText>(go);
			l.key = key;
			l.sizes = new LocalizeText.LocalizeSize[] { new LocalizeText.LocalizeSize { language = "Spanish", size = 28 } };
		}
		return text;
	}

	/// <summary>
	/// The art and the collider are both 10 by 6, so the touch area matches what is drawn. Methods
	/// that GameController runs as coroutines are passed CallType.coroutine.
	/// </summary>
	static TouchButton Button(string name, Transform parent, float x, float y, MonoBehaviour target, string method, TouchButton.CallType type = TouchButton.CallType.method) {
		GameObject go = Obj(name, parent, x, y, -2);
		Art(go, 10, 6);
		Add<Collider2D>(go).size = new Vector2(10, 6);
		TouchButton b = Add<TouchButton>(go);
		b.target = target;
		b.method = method;
		b.calltype = type;
		return b;
	}

	/// <summary>
	/// The state children are created in the order given, and the Switch is added only after all of
	/// them exist.
	/// </summary>
	static Switch States(string name, Transform parent, float x, float y, params string[] states) {
		GameObject go = Obj(name, parent, x, y);
		foreach (string s in states) Obj(s, go.transform);
		return Add<Switch>(go);
	}

	/// <summary>
	/// The clip is named after the object, and Tools.SetAnimation looks the clip up by that name.
	/// </summary>
	static Animation Clip(GameObject go, float length) {
		Animation a = Add<Animation>(go);
		a.clip = new AnimationClip { name = go.name, length = length };
		return a;
	}

	/// <summary>A team's player model, with what Player and PlayerEnemy look up; its tackle trigger starts off.</summary>
	static GameObject Model(string team, Transform parent) {
		GameObject m = Obj(team, parent);
		Add<Animator>(m);
		Obj("shadow", m.transform);
		Add<ParticleSystem>(Obj("particles", m.transform));
		GameObject trigger = Obj("trigger", m.transform);
		trigger.layer = Bodies;
		Collider2D t = Add<Collider2D>(trigger);
		t.isTrigger = true;
		t.enabled = false;
		t.size = new Vector2(4, 4);
		GameObject body = Obj("body", m.transform);
		Obj("shield", Obj("body", body.transform).transform);
		GameObject head = Obj("head", Obj("neck", body.transform).transform);
		States("eyes", Obj("head", head.transform).transform, 0, 0, "normal", "injured");
		Obj("head-back", head.transform);
		Add<Switch>(head);
		return m;
	}

	public static void Build(string scoresUrl) {
		roots.Clear();
		// The platform is fixed as Android before any component is added.
		Application.platform = RuntimePlatform.Android;

		// Services first: their Awake sets the `self` that the others read.
		Strings strings = Add<Strings>(Obj("strings", null));
		strings.languages = new string[] { "English", "Spanish" };
		Add<AndroidBack>(Obj("android_back", null));
		TouchManager2D touch = Add<TouchManager2D>(Obj("2D Touch", null));
		touch.mask = UI;
		Add<Admob>(Obj("admob", null));
		Add<GoogleAnalytics>(Obj("analytics", null)).trackId = "UA-TEST";
		Classification classification = Add<Classification>(Obj("classification", null));
		if (scoresUrl != null) classification.url = scoresUrl;

		GameObject audio = Obj("audio", null);
		AudioController sounds = Add<AudioController>(audio);
		string[] clips = { "ambiente_comienzo", "silbato_corto", "balon", "ambiente_gol", "silbato_gol", "ambiente_falta", "silbato_falta", "silbato_final", "ambiente_final" };
		// The clips are made from the names above, each two seconds long, in this order.
		sounds.clips = System.Array.ConvertAll(clips, c => new AudioClip { name = c, length = 2 });
		sounds.musicSource = Add<AudioSource>(Obj("music", audio.transform));
		sounds.poolSize = 8;

		// The camera starts on the menu, 500 to the right of the pitch.
		GameObject cam = Obj("Main Camera", null, 500, 0, -100);
		// The tag is what makes Camera.main return this camera, which Program uses to turn tap
		// targets into screen points.
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		Camera2D c2d = Add<Camera2D>(cam);
		c2d.width = 640;
		c2d.height = 960;
		c2d.type = Camera2Doffset.auto;
		c2d.orientation = ScreenOrientation.Portrait;
		Add<CameraMove>(cam).gameOffset = new Vector3(-500, 0, 0);
		Transform camT = cam.transform;

		GameObject controllerObj = Obj("game", null);
		GameController game = Add<GameController>(controllerObj);
		Transform gameT = controllerObj.transform;

		// HUD
		GameObject top = Obj("interface-top", camT, 0, 100, 10);
		Add<Move>(top);
		GameObject goal = Obj("goal", top.transform, -20, 42);
		Clip(goal, 1);
		Add<Scale>(Label("goal_count", goal.transform, 4, 0).gameObject);
		GameObject life = Obj("life", top.transform, 0, 42);
		Add<Scale>(Label("life_count", life.transform, 4, 0).gameObject);
		Button("pause", top.transform, 25, 42, game, "Pause");
		GameObject bottom = Obj("interface-bottom", camT, 0, -100, 10);
		Add<Move>(bottom);
		GameObject joysticks = Obj("joysticks", bottom.transform, 0, -38);
		Add<Scale>(Obj("left_joy", joysticks.transform, -20, 0));
		Add<Scale>(Obj("right_joy", joysticks.transform, 20, 0));
		States("rings", camT, 0, 0, "none", "3", "2", "1");
		GameObject velado = Obj("velado", camT, 0, 0, 5);
		Art(Obj("velado", velado.transform), 64, 96);
		Clip(Obj("mask", velado.transform), 0.5f);
		velado.SetActive(false);

		// The pitch, the goal and the windows
		Clip(Obj("goal", gameT), 1.5f);
		Clip(Obj("failed", gameT), 1.5f);
		Add<ParticleSystem>(Obj("confetti", gameT));
		GameObject field = Obj("field", gameT);
		Add<Animator>(Obj("goalkeeper", Obj("porteria", field.transform, 0, -500).transform));

		// Every step except none gets a 64 by 96 collider at z −50 that calls Tutorial, plus a
		// label keyed tutorial_step1 or tutorial_step2.
		Switch tutorial = States("tutorial", gameT, 0, 0, "none", "step1", "step2");
		foreach (Transform step in tutorial.transform) {
			if (step.name == "none") continue;
			Add<Collider2D>(step.gameObject).size = new Vector2(64, 96);
			step.localPosition = new Vector3(0, 0, -50);
			TouchButton b = Add<TouchButton>(step.gameObject);
			b.target = game;
			b.method = "Tutorial";
			Label(step.name + "_text", step, 0, 10, "tutorial_" + step.name);
		}

		// The continue, gameover and pause windows sit at z −60 and start inactive. Find and
		// Describe ignore them until the game shows them.
		GameObject cont = Obj("continue", gameT, 0, 0, -60);
		Label("continue_title", cont.transform, 0, 20, "continue_title");
		Button("watch_video", cont.transform, 0, 0, game, "ADPlay");
		Button("no_thanks", cont.transform, 0, -10, game, "ContinueCancel", TouchButton.CallType.coroutine);
		cont.SetActive(false);

		GameObject over = Obj("gameover", gameT, 0, 0, -60);
		Label("gameover_title", over.transform, 0, 40, "gameover");
		Label("team_you", over.transform, -15, 25);
		Label("team_rival", over.transform, 15, 25);
		Label("goals_you", over.transform, -15, 15);
		Label("goals_rival", over.transform, 15, 15);
		Label("record", over.transform, 0, 5);
		GameObject overPlayer = Obj("player", over.transform, -48, 190);
		Add<Move>(overPlayer);
		Button("retry", over.transform, -12, -20, game, "RetryGame", TouchButton.CallType.coroutine);
		Button("change_team", over.transform, 12, -20, game, "ChangeTeam", TouchButton.CallType.coroutine);
		over.SetActive(false);

		GameObject pause = Obj("pause", gameT, 0, 0, -60);
		Label("pause_title", pause.transform, 0, 20, "pause");
		Button("resume", pause.transform, 0, 0, game, "ResumeGame");
		Button("home", pause.transform, 0, -10, game, "GoHome");
		pause.SetActive(false);

		// The menu, where the camera starts
		GameObject menu = Obj("menu", gameT, 500, 0);
		Label("title", menu.transform, 0, 40, "title");
		Switch logo = States("logo", menu.transform, 0, 30, "English", "Spanish", "Default");
		Add<SwitchByLang>(logo.gameObject).target = logo;
		Sprite sprite = Add<Sprite>(Obj("banner", menu.transform, 0, 25));
		Art(sprite.gameObject, 40, 5);
		sprite.localize = true;
		sprite.english = new Material(Shader.Find("Sprites/Default")) { name = "banner_english" };
		Button("play", menu.transform, 0, -30, game, "GotoGame", TouchButton.CallType.coroutine);
		Label("play_label", menu.transform, 0, -30, "play");
		Button("next_you", menu.transform, -15, 0, game, "ChangeCountryYou");
		Button("next_rival", menu.transform, 15, 0, game, "ChangeCountryRival");
		Button("rate", menu.transform, -24, -42, game, "GotoRate");
		Button("facebook", menu.transform, -12, -42, game, "GotoFacebook");
		Button("more_games", menu.transform, 0, -42, game, "GotoMivetec");
		Button("game_center", menu.transform, 12, -42, game, "GotoGamecenter");
		// The Switch on the sound button has the on and off children as its two states.
		TouchButton soundButton = Button("sound", menu.transform, 24, -42, game, "SetSound");
		Obj("on", soundButton.transform);
		Obj("off", soundButton.transform);
		game.sound_buttons = new Switch[] { Add<Switch>(soundButton.gameObject) };
		Layout corner = Add<Layout>(soundButton.gameObject);
		corner.offset = true;
		// The right anchor flips the layout offset.
		corner.anchorX = AnchorPosX.right;

		// players[i] and state i of both team switches come from the same row. For example, index
		// 1 is brazil.
		game.players = new PlayerTeam[teams.GetLength(0)];
		string[] names = new string[teams.GetLength(0)];
		for (int i = 0; i < names.Length; i++) {
			names[i] = teams[i, 0];
			game.players[i] = new PlayerTeam { name = teams[i, 0], realname = teams[i, 1] };
		}
		game.playerTeam = States("switch_you", menu.transform, -15, 10, names);
		game.rivalTeam = States("switch_rival", menu.transform, 15, 10, names);
		game.country_name_you = Label("name_you", menu.transform, -15, -8);
		game.country_name_rival = Label("name_rival", menu.transform, 15, -8);
		game.facebookURL = "https://facebook.example/game";
		game.Android_rateURL = "https://store.example/rate";
		game.Android_mivetecURL = "https://store.example/more";
		game.iOS_rateURL = "https://ios-store.example/rate";
		game.iOS_mivetecURL = "https://ios-store.example/more";

		// The player: one model per team under his Switch, the ball, the grass and the kicks
		GameObject grass = Obj("grass", null, 0, 0, 50);
		Art(grass, 200, 200);
		Add<Collider2D>(grass).size = new Vector2(2000, 2000);
		GameObject playerObj = Obj("Player", null);
		playerObj.layer = Bodies;
		Player player = Add<Player>(playerObj);
		Add<Collider2D>(playerObj).size = new Vector2(4, 4);
		Add<TouchCall>(grass).target = playerObj;
		// Each team's model appears twice: under the Player for play, and under gameover's player
		// for the results.
		foreach (string team in names) {
			Model(team, playerObj.transform);
			Model(team, overPlayer.transform);
		}
		// These Switches are added after the models, so their states are the team models in teams
		// order.
		Add<Switch>(playerObj);
		Add<Switch>(overPlayer);
		GameObject ball = Obj("ball", null, 0, -6);
		player.ball = ball.transform;
		player.ballAnimator = Add<Animator>(ball);
		player.ballMove = Add<Move>(ball);
		player.grass = grass.GetComponent<Renderer>();
		player.kickLeft = Button("kick_left", camT, -15, -25, player, "Kick");
		player.kickCenter = Button("kick_center", camT, 0, -25, player, "Kick");
		player.kickRight = Button("kick_right", camT, 15, -25, player, "Kick");
		// The kicks start at scale zero. Program reports them hidden until the x scale passes 0.5.
		foreach (TouchButton kick in new TouchButton[] { player.kickLeft, player.kickCenter, player.kickRight }) kick.transform.localScale = Vector3.zero;
		player.kickLeft.Set(player, "left");
		player.kickCenter.Set(player, "center");
		player.kickRight.Set(player, "right");

		// The leaderboard panel, on the camera
		GameObject prefabs = Obj("prefabs", null);
		GameObject row = Obj("row", prefabs.transform);
		foreach (string part in new string[] { "country/position", "country/name", "gf/value", "ga/value", "points/value" }) {
			string[] path = part.Split('/');
			// A part reuses a parent made by an earlier part, so position and name share one
			// country: row/country/position, row/country/name, row/gf/value, row/ga/value,
			// row/points/value.
			Transform parent = row.transform.Find(path[0]) ?? Obj(path[0], row.transform).transform;
			Add<TypogenicText>(Obj(path[1], parent));
		}
		// Deactivating the template keeps it off the screen and out of Find.
		prefabs.SetActive(false);
		GameObject panel = Obj("classification_panel", camT, -2.8f, -88.35f, -184.64f);
		Add<Move>(panel);
		ClassificationController table = Add<ClassificationController>(panel);
		table.rowPrefab = row;
		table.count = 8;
		Switch tableButton = States("button", panel.transform, 0, 50, "open", "close");
		Add<Collider2D>(tableButton.gameObject).size = new Vector2(10, 6);
		TouchButton show = Add<TouchButton>(tableButton.gameObject);
		show.target = table;
		show.method = "Show";
		// The rows take their drags from a touch manager of their own, since a drag disables the interface's.
		Add<TouchManager2D>(Obj("table touch", null)).mask = 1 << Table;
		GameObject rows = Obj("rows", panel.transform, 0, -40);
		rows.layer = Table;
		Add<Collider2D>(rows).size = new Vector2(60, 80);
		ClassificationScroll scroll = Add<ClassificationScroll>(rows);
		// The inner rows sit at y 40 inside the outer rows at −40, which places them at panel y 0.
		// Their y is what Program reports as the scroll.
		scroll.target = Add<Move>(Obj("rows", rows.transform, 0, 40));
		scroll.interfaceTouch = touch;
	}

	/// <summary>The first active object of that name, searching the whole scene.</summary>
	public static GameObject Find(string name) {
		foreach (GameObject root in roots) {
			GameObject found = Find(root.transform, name);
			if (found != null) return found;
		}
		return null;
	}

	static GameObject Find(Transform t, string name) {
		// An inactive object ends the search down that branch, so none of its children can match
		// even if they are active themselves.
		if (!t.gameObject.activeInHierarchy) return null;
		if (t.name == name) return t.gameObject;
		foreach (Transform child in t) {
			GameObject found = Find(child, name);
			if (found != null) return found;
		}
		return null;
	}
}
