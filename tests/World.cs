using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A clean world for each test, the game's scene, and the player's commands.</summary>
public static class World {
	public static StringWriter output;

	public static void Clean(bool keepPrefs = false) {
		Engine.Reset();
		AudioController.layers.Clear();
		AudioController.self = null;
		TouchManager2D.self = null;
		Strings.words = null;
		Camera2D.self = null;
		Screen.width = 640;
		Screen.height = 960;
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.systemLanguage = SystemLanguage.English;
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "football-runner-test-prefs.json");
		if (!keepPrefs) File.Delete(PlayerPrefs.path);
		UnityEngine.Random.InitState(2);
		output = new StringWriter();
		Console.SetOut(output);
	}

	/// <summary>
	/// The game as the start builds it, on a device that `device` may set up first; with no service
	/// given, its posts are refused at once.
	/// </summary>
	public static void Game(string scoresUrl = "http://127.0.0.1:9/", bool keepPrefs = false, Action device = null) {
		Clean(keepPrefs);
		if (device != null) device();
		Scene.Build(scoresUrl);
		Engine.Frame();
	}

	public static void Play(params string[] commands) {
		foreach (string command in commands) Program.Run(command);
	}

	/// <summary>From the menu to the run: play, both tutorial steps, the countdown.</summary>
	public static void StartRun() {
		Play("tap play", "wait 1", "tap step1", "tap step2", "wait 3.1");
	}

	public static T Get<T>(string name) {
		return Scene.Find(name).GetComponent<T>();
	}

	public static string Text(string name) {
		return Get<TextMesh>(name).text;
	}

	public static bool Shown(string name) {
		return Scene.Find(name) != null;
	}

	/// <summary>Puts the first enemy on the player, so that its trigger reaches him.</summary>
	public static void Tackle() {
		foreach (Transform t in GameController.self.field) {
			if (t.GetComponent<PlayerEnemy>() != null && t.gameObject.activeSelf) {
				t.position = Player.self.transform.position;
				Engine.Frame();
				return;
			}
		}
		throw new InvalidOperationException("no enemy on the field");
	}

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A main camera of the design size 640x960 at the origin, looking along +z.</summary>
	public static Camera MainCamera() {
		GameObject cam = Obj("camera", null, 0, 0, -100);
		cam.tag = "MainCamera";
		Camera c = cam.AddComponent<Camera>();
		c.orthographicSize = 48;
		c.aspect = 640f / 960;
		return c;
	}

	public static void Touch(Vector3 world, TouchPhase phase) {
		Input.AddTouch(0, UnityEngine.Camera.main.WorldToScreenPoint(world), phase);
		Engine.Frame();
	}
}
