// The start: builds the game's scene, runs its frames at 60 a second and takes a player's commands,
// one a line on standard input: tap NAME, down X Y, move X Y, up X Y, wait SECONDS, back, screen.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Main builds the scene once and then turns each input line into injected input and engine frames.
/// After that, only Run touches the game.
/// </summary>
public static class Program {
	public static void Main() {
		// The random generator is seeded only when SEED is set, so the same commands replay the
		// same game. The value must be an integer for int.Parse.
		if (Environment.GetEnvironmentVariable("SEED") != null) UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("SEED")));
		// SCORES_URL may be unset. Build then leaves the Classification component's own url in
		// place.
		Scene.Build(Environment.GetEnvironmentVariable("SCORES_URL"));
		// One frame runs before the first line is read, so a leading screen command describes the
		// scene after a frame rather than as Build left it.
		Engine.Frame();
		string line;
		// Application.quit is tested before each read, so once a frame sets it, no further line is
		// consumed.
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			Run(line);
		}
	}

	/// <summary>
	/// Splitting drops empty entries, so extra spaces are harmless and a blank line does nothing.
	/// tap advances two frames; down, move, up and back advance one each; wait hands its seconds to
	/// Engine.Run; screen advances none.
	/// </summary>
	public static void Run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0]) {
			case "tap": Tap(words[1]); break;
			case "down": Touch(words, TouchPhase.Began); break;
			case "move": Touch(words, TouchPhase.Moved); break;
			case "up": Touch(words, TouchPhase.Ended); break;
			// The invariant culture makes "wait 0.5" parse the same whatever the machine's locale.
			case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			case "back": Input.AddKeyUp(KeyCode.Escape); Engine.Frame(); break;
			case "screen": Console.Write(Describe()); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	/// <summary>A finger down and up on the centre of the active object of that name.</summary>
	static void Tap(string name) {
		// Scene.Find skips inactive objects, so a button inside a hidden window, such as resume
		// while pause is off, reports nothing on the screen.
		GameObject target = Scene.Find(name);
		if (target == null) {
			Console.WriteLine("nothing named " + name + " is on the screen");
			return;
		}
		Vector2 point = Camera.main.WorldToScreenPoint(target.transform.position);
		// Began and Ended go in separate frames with the same finger 0, so the game sees a press
		// and then a release at one point.
		Input.AddTouch(0, point, TouchPhase.Began);
		Engine.Frame();
		Input.AddTouch(0, point, TouchPhase.Ended);
		Engine.Frame();
	}

	static void Touch(string[] words, TouchPhase phase) {
		// X and Y are screen coordinates. All three commands use finger 0, so down, move and up
		// make up one drag.
		Input.AddTouch(0, new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)), phase);
		Engine.Frame();
	}

	/// <summary>What the screen shows: the active labels, switches (outside the player models) and sounds.</summary>
	public static string Describe() {
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in Scene.roots) Describe(root.transform, sb);
		Player p = Player.self;
		string enemies = "";
		// Only children that are active themselves and carry PlayerEnemy are listed, each with its
		// world x and y rounded to whole units.
		foreach (Transform e in GameController.self.field) {
			PlayerEnemy enemy = e.GetComponent<PlayerEnemy>();
			if (e.gameObject.activeSelf && enemy != null) enemies += string.Format(CultureInfo.InvariantCulture, " {0} ({1:F0}, {2:F0})", enemy.type, e.position.x, e.position.y);
		}
		// The format indices are out of order: {7} is the kick buttons and {6} the camera. falling
		// wins over run. The kick buttons count as shown once kickCenter's x scale passes 0.5,
		// since Build starts them at zero.
		sb.AppendFormat(CultureInfo.InvariantCulture, "player: x={0:F1} {1}, lives {2}, goals {3}, field y={4:F0}, kick buttons {7}, camera at {6}\nenemies:{5}\n",
			p.transform.position.x, p.falling ? "falling" : p.run ? "running" : "standing", p.lives, GameController.self.goals,
			GameController.self.field.localPosition.y, enemies, Camera.main.transform.position, p.kickCenter.transform.localScale.x > 0.5f ? "shown" : "hidden");
		return sb.ToString();
	}

	static void Describe(Transform t, StringBuilder sb) {
		GameObject go = t.gameObject;
		// Returning here also skips every child, so nothing inside a player model, the ball or the
		// goalkeeper (each carries an Animator) is described.
		if (!go.activeInHierarchy || go.GetComponent<Animator>() != null) return;
		TextMesh text = go.GetComponent<TextMesh>();
		TypogenicText typo = go.GetComponent<TypogenicText>();
		Switch sw = go.GetComponent<Switch>();
		// Newlines become spaces so each label stays on one output line. The size is printed only
		// when it is positive.
		if (text != null) sb.Append("label " + go.name + ": " + text.text.Replace("\n", " ") + (text.fontSize > 0 ? " (size " + text.fontSize + ")" : "") + "\n");
		// The name uses the grandparent and parent, the three-level row/column/cell shape of the
		// leaderboard prefab. Empty texts are left out.
		if (typo != null && typo.Text != "") sb.Append("label " + t.parent.parent.name + "/" + t.parent.name + "/" + go.name + ": " + typo.Text + "\n");
		if (sw != null) sb.Append("switch " + go.name + ": " + sw.state + "\n");
		ClassificationScroll scroll = go.GetComponent<ClassificationScroll>();
		if (scroll != null) sb.AppendFormat(CultureInfo.InvariantCulture, "scroll {0}: y={1:F1}\n", go.name, scroll.target.transform.localPosition.y);
		AudioController audio = go.GetComponent<AudioController>();
		if (audio != null) {
			foreach (AudioSource source in audio.used) {
				// Only pooled sources that are playing are listed, with muted ones marked.
				if (source.isPlaying) sb.Append("sound " + source.clip.name + (source.mute ? " (muted)" : "") + "\n");
			}
		}
		// Children come after their parent's own lines, depth first, so the output follows
		// hierarchy order.
		foreach (Transform child in t) Describe(child, sb);
	}
}
