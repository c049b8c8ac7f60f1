/*
 * These tests drive the game from its start scene the way a player would. Each test first calls
 * Game to rebuild a clean world, then sends taps, touches, waits and back presses through Play. It
 * then reads text meshes, switch states, PlayerPrefs and the captured console output.
 * GameController.self, Player.self and the output writer are shared static state, so Game must run
 * before any Play, StartRun, Tackle or LoseLastLife. The leaderboard test runs a local
 * ScoresService on a free port and stops it in a finally block.
 */
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine;
using Xunit;
using static World;

/// <summary>Jobs 1 to 16: the game through the start's scene, as a player taps.</summary>
public class GameTests {
	/// <summary>
	/// Reads GameController.self on every use, so after each Game rebuild it points at the new
	/// controller rather than one from an earlier world.
	/// </summary>
	static GameController game { get { return GameController.self; } }

	[Fact]
	public void TeamChoiceStepsNamesAndIsRememberedOnTheNextStart() {
		Game();
		// Taps alternate between next_you and next_rival, three times each, and every step must
		// keep the two teams distinct. The shown names and the rival switch must also match the
		// players table.
		for (int i = 0; i < 6; i++) {
			Play(i % 2 == 0 ? "tap next_you" : "tap next_rival");
			Assert.NotEqual(game.country_you, game.country_rival);
			Assert.Equal(game.players[game.country_you].realname, Text("name_you"));
			Assert.Equal(game.players[game.country_rival].realname, Text("name_rival"));
			Assert.Equal(game.players[game.country_rival].name, game.rivalTeam.state);
		}
		int you = game.country_you;
		// Rebuilding with keepPrefs keeps the prefs file that Clean would otherwise delete, so the
		// chosen team has to come back from it.
		Game(keepPrefs: true);
		Assert.Equal(you, game.country_you);
		Assert.Equal(game.players[you].name, Get<Switch>("switch_you").state);
	}

	[Fact]
	public void RivalIsNeverYourTeamFromAnyStart() {
		for (int favourite = 0; favourite < 4; favourite++) {
			// Clean wipes the prefs before each favourite is written, so only favourite_team is on
			// file when the ten seeded starts read it.
			Clean();
			PlayerPrefs.SetInt("favourite_team", favourite);
			for (int seed = 0; seed < 10; seed++) {
				// The device action runs after Clean's InitState(2) and before Scene.Build, so
				// each seed replaces the default one before the rival is picked.
				Game(keepPrefs: true, device: () => UnityEngine.Random.InitState(seed));
				Assert.Equal(favourite, game.country_you);
				Assert.NotEqual(game.country_you, game.country_rival);
			}
		}
	}

	[Fact]
	public void StartingAMatchShowsTheTutorialThenCountsDownAndRuns() {
		Game();
		// One second is enough for the camera to move from the menu at x 500 to the field at x 0.
		Play("tap play", "wait 1");
		Assert.Equal(0, Camera.main.transform.position.x);
		Assert.Equal(Camera2D.self.offsetY, Scene.Find("interface-top").transform.localPosition.y, 3);
		Assert.Equal("0", Text("goal_count"));
		Assert.Equal("3", Text("life_count"));
		Assert.Equal("step1", game.transform.Find("tutorial").GetComponent<Switch>().state);
		Play("tap step1");
		Assert.Equal("step2", game.transform.Find("tutorial").GetComponent<Switch>().state);
		// After step2, the rings read 3 after one second and 2 after 0.75 more. After 1.4 more
		// they are gone and the runner runs.
		Play("tap step2", "wait 1");
		Assert.Equal("3", Get<Switch>("rings").state);
		Play("wait 0.75");
		Assert.Equal("2", Get<Switch>("rings").state);
		Assert.False(Player.self.run);
		Play("wait 1.4");
		Assert.Equal("none", Get<Switch>("rings").state);
		Assert.True(Player.self.run);
		// Goal at -500: (500 - 0 - 120) / 50 gives 7 enemies.
		Assert.Equal(7, EnemyCount());
	}

	/// <summary>
	/// Enumerating a Transform walks its direct children only. Inactive enemies are counted too,
	/// unlike in Tackle, which picks only active ones.
	/// </summary>
	static int EnemyCount() {
		int count = 0;
		foreach (Transform t in game.field) {
			if (t.GetComponent<PlayerEnemy>() != null) count++;
		}
		return count;
	}

	[Fact]
	public void AFingerOnEitherHalfSteersAndTheRunnerStaysWithinTheLines() {
		Game();
		StartRun();
		game.ResetEnemies();
		// A finger at screen x 100 is on the left half of the 640-wide screen, so the runner
		// steers left. Lifting it leaves him where he stopped. Holding at x 600 for six seconds
		// leaves him at x 69, where the right line stops him.
		Play("down 100 300", "wait 0.5");
		float left = Player.self.transform.position.x;
		Assert.True(left < -5);
		Play("up 100 300", "wait 0.5");
		Assert.Equal(left, Player.self.transform.position.x, 3);
		Play("down 600 300", "wait 6");
		Assert.Equal(69, Player.self.transform.position.x, 3);
	}

	[Fact]
	public void ATackleCostsALifeAndTheRunGoesOnFromWhereHeFell() {
		Game();
		StartRun();
		Tackle();
		Assert.True(Player.self.falling);
		Assert.Equal("2", Text("life_count"));
		float fell = game.field.localPosition.y;
		// For 4.9 s after the fall the field stays within one unit of where he fell while the
		// countdown shows 3. By 2.5 s later he runs again and the field has moved on.
		Play("wait 4.9");
		Assert.InRange(game.field.localPosition.y, fell - 1, fell);
		Assert.Equal("3", Get<Switch>("rings").state);
		Play("wait 2.5");
		Assert.True(Player.self.run && !Player.self.falling);
		Assert.True(game.field.localPosition.y > fell);
	}

	[Fact]
	public void NearTheGoalTheKicksPopInAndAKickIsAGoalOrAMissThenTheNextMatch() {
		Game();
		StartRun();
		bool goal = false, miss = false;
		// A kick's outcome varies, so this loops until it has seen both a goal and a miss, giving
		// up after eight rounds. ResetEnemies each round lets the runner reach the kick point
		// unhindered.
		for (int round = 0; round < 8 && !(goal && miss); round++) {
			game.ResetEnemies();
			float distance = game.porteria.localPosition.y;
			int goals = game.goals;
			Assert.Equal(0, Player.self.kickCenter.transform.localScale.x);
			while (Player.self.run) Engine.Frame();
			Play("wait 1");
			Assert.True(Player.self.kickCenter.transform.localScale.x > 0.9f);
			Play("tap kick_center", "wait 8");
			bool scored = game.goals == goals + 1;
			goal |= scored;
			miss |= game.goals == goals;
			// A goal moves the goal 200 further: from -500 to -700, giving floor((700 - 120) / 50)
			// = 11 enemies. A miss leaves it at -500.
			Assert.Equal(distance - (scored ? 200 : 0), game.porteria.localPosition.y);
			Assert.Equal(game.goals.ToString(), Text("goal_count"));
			Assert.True(Player.self.run);
			// The enemies follow the free field length: 7 with the goal at -500, 11 at -700.
			Assert.Equal(Mathf.FloorToInt((-game.porteria.localPosition.y - 120) / 50), EnemyCount());
		}
		Assert.True(goal && miss);
	}

	/// <summary>
	/// Setting one life first makes the tackle take the last one. The five-second wait lets the
	/// fall finish and the continue or game-over screen appear.
	/// </summary>
	static void LoseLastLife() {
		StartRun();
		Player.self.lives = 1;
		Tackle();
		Play("wait 5");
	}

	[Fact]
	public void WithNoLivesLeftTheVideoGivesOneLifeBack() {
		Game();
		LoseLastLife();
		Assert.True(Shown("continue_title"));
		Play("tap watch_video", "wait 1");
		Assert.False(Shown("continue_title"));
		Assert.Equal(1, Player.self.lives);
		Play("wait 3");
		Assert.True(Player.self.run && !Player.self.falling);
	}

	[Fact]
	public void AContinueIsOfferedOnlyOnceAndOnlyWithAnAdReady() {
		Game();
		LoseLastLife();
		// A second continue is never offered. The second half shows both ad kinds by hand before
		// the last life goes, and then expects game over straight away.
		Play("tap watch_video", "wait 4");
		Tackle();
		Play("wait 5");
		Assert.False(Shown("continue_title"));
		Assert.True(Shown("gameover_title"));

		Game();
		StartRun();
		Chartboost.showRewardedVideo(CBLocation.Default);
		Chartboost.showInterstitial(CBLocation.Default);
		Player.self.lives = 1;
		Tackle();
		Play("wait 5");
		Assert.True(Shown("gameover_title"));
	}

	[Fact]
	public void GameOverShowsTheTeamsGoalsAndKeepsTheRecord() {
		Game();
		LoseLastLife();
		// The goals are set after the loss, before no_thanks, so the game-over screen and the
		// record read 2. Clean left no earlier record on file.
		game.goals = 2;
		Play("tap no_thanks", "wait 1");
		Assert.Equal(game.players[game.country_you].realname, Text("team_you"));
		Assert.Equal(game.players[game.country_rival].realname, Text("team_rival"));
		Assert.Equal("+2", Text("goals_you"));
		Assert.Equal("-2", Text("goals_rival"));
		Assert.Equal("RECORD 2 GOAL", Text("record"));
		Assert.Equal(2, PlayerPrefs.GetInt("record"));
		Assert.Contains("admob: interstitial shown", output.ToString());
		// Back from game over returns the camera to the menu at x 500.
		Play("back", "wait 1");
		Assert.Equal(500, Camera.main.transform.position.x);
		Assert.False(Shown("gameover_title"));
	}

	[Fact]
	public void ARecordIsKeptOnlyWhenBeaten() {
		Game();
		// The record is written after Game because Clean deletes the prefs file. Three goals do
		// not beat five, so both text and pref stay at 5.
		PlayerPrefs.SetInt("record", 5);
		LoseLastLife();
		game.goals = 3;
		Play("tap no_thanks", "wait 1");
		Assert.Equal("RECORD 5 GOAL", Text("record"));
		Assert.Equal(5, PlayerPrefs.GetInt("record"));
	}

	[Fact]
	public void PauseFreezesBackResumesAndHomeReturnsToTheMenu() {
		Game();
		StartRun();
		game.ResetEnemies();
		Play("tap pause");
		Assert.True(Shown("resume"));
		float y = game.field.localPosition.y;
		Play("wait 1");
		// While paused, the field must not move over one second; the check is to two decimals.
		Assert.Equal(y, game.field.localPosition.y, 2);
		Play("back");
		Assert.False(Shown("resume"));
		Assert.Equal(1, Time.timeScale);
		// Leaving through home must also restore timeScale to 1, not only resuming.
		Play("tap pause", "tap home", "wait 1");
		Assert.False(Player.self.run);
		Assert.Equal(500, Camera.main.transform.position.x);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void RetryStartsAgainAndChangeTeamGoesToTheMenu() {
		Game();
		LoseLastLife();
		Play("tap no_thanks", "wait 1", "tap retry", "wait 1");
		Assert.False(Shown("gameover_title"));
		Assert.Equal("3", Text("life_count"));
		Play("wait 3");
		Assert.True(Player.self.run);
		Player.self.lives = 1;
		Tackle();
		// A second loss in the retried match reaches game over the same way. change_team then
		// leaves it for the menu.
		Play("wait 5", "tap no_thanks", "wait 1", "tap change_team", "wait 1");
		Assert.False(Shown("gameover_title"));
		Assert.Equal(500, Camera.main.transform.position.x);
		Assert.True(Shown("play"));
	}

	[Fact]
	public void SoundOffMutesEveryLayerAndIsSaved() {
		Game();
		Play("tap sound");
		Assert.Equal("off", Get<Switch>("sound").state);
		// The default of 1 means a 0 here can only come from a stored value, for sound and music
		// alike.
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
		Assert.True(AudioController.layers["audio"].Play("balon").mute);
		Assert.True(AudioController.layers["audio"].musicSource.mute);
		Play("tap sound");
		Assert.Equal("on", Get<Switch>("sound").state);
		Assert.False(AudioController.layers["audio"].Play("balon").mute);
		// The next start takes the saved choice.
		Play("tap sound");
		// Restarting with the prefs kept must bring the muted state back, and the run's whistle
		// must be logged as muted.
		Game(keepPrefs: true);
		Assert.Equal("off", Get<Switch>("sound").state);
		StartRun();
		Assert.Contains("sound silbato_corto (muted)", Program.Describe());
	}

	[Fact]
	public void LinksOpenTheirAddresses() {
		Game();
		// Clean sets the platform to LinuxPlayer, under which rate and more_games open the Android
		// addresses. The game_center tap shows up as an analytics event.
		Play("tap rate", "tap facebook", "tap more_games", "tap game_center");
		string shown = output.ToString();
		Assert.Contains("open url: " + game.Android_rateURL, shown);
		Assert.Contains("open url: " + game.facebookURL, shown);
		Assert.Contains("open url: " + game.Android_mivetecURL, shown);
		Assert.Contains("Event(ui, click, gamecenter, 0)", shown);
		// On iOS the store links are the iOS ones.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Play("tap rate", "tap more_games");
		Assert.Contains("open url: " + game.iOS_rateURL, output.ToString());
		Assert.Contains("open url: " + game.iOS_mivetecURL, output.ToString());
	}

	/// <summary>
	/// Binding port 0 on loopback lets the system pick a free port. The listener is stopped so
	/// ScoresService can bind the same port.
	/// </summary>
	static int FreePort() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>
	/// Joins the five columns of row i, in path order, with single spaces and trims the trailing
	/// one, giving for example "1. Brazil 3 0 3".
	/// </summary>
	static string Row(int i) {
		Transform row = Scene.Find("classification_panel").transform.Find("rows/rows/" + i);
		string text = "";
		foreach (string part in new string[] { "country/position", "country/name", "gf/value", "ga/value", "points/value" }) {
			text += row.Find(part).GetComponent<TypogenicText>().Text + " ";
		}
		return text.Trim();
	}

	[Fact]
	public void TheLeaderboardShowsTheTableOpensClosesScrollsAndTakesScores() {
		int port = FreePort();
		ScoresService service = new ScoresService(port);
		service.Start();
		try {
			string url = "http://127.0.0.1:" + port + "/";
			Game(url);
			// A 3-0 score gives Brazil 3 for, 0 against and 3 in the last column; Spain gets 0, 3
			// and -3.
			Classification.self.Score("brazil", "spain", 3);
			Play("wait 1.5");
			Assert.Equal("1. Brazil 3 0 3", Row(0));
			Assert.Equal("2. Spain 0 3 -3", Row(1));

			Play("tap button", "wait 1.2");
			Assert.Equal("close", Get<Switch>("button").state);
			Transform rows = Scene.Find("classification_panel").transform.Find("rows/rows");
			float top = rows.localPosition.y;
			// Dragging up 60 pixels scrolls the rows by more than 5 units. Releasing and waiting
			// one second brings them back to the top.
			Play("down 320 700", "move 320 760");
			Assert.True(rows.localPosition.y > top + 5);
			Play("up 320 760", "wait 1");
			Assert.Equal(top, rows.localPosition.y, 3);
			Play("back", "wait 1.2");
			Assert.Equal("open", Get<Switch>("button").state);

			// A post with a wrong hash is refused and changes nothing.
			WWWForm form = new WWWForm();
			form.AddField("data", "{\"action\":\"score\",\"country_you\":\"spain\",\"country_rival\":\"brazil\",\"goals\":9}");
			form.AddField("hash", "0");
			Assert.StartsWith("403", new WWW(url, form).error);
			// The table is read again after the refused post, so an unchanged Spain row shows
			// nothing was stored.
			Classification.self.Read();
			Play("wait 0.1");
			Assert.Equal("2. Spain 0 3 -3", Row(1));

			LoseLastLife();
			game.goals = 2;
			Play("tap no_thanks", "wait 1");
			// The match's result is posted at game over, so your team appears with 2 0 2 somewhere
			// in the first three rows and Brazil keeps its line.
			Assert.Contains(game.players[game.country_you].realname + " 2 0 2", Row(0) + Row(1) + Row(2));
			Assert.Contains("Brazil 3 0 3", Row(0) + Row(1) + Row(2));
		} finally {
			service.Stop();
		}
		// With the service stopped, the same address gets no table, and the panel is not shown.
		Game("http://127.0.0.1:" + port + "/");
		Play("wait 1");
		Assert.False(Shown("classification_panel"));
	}

	[Fact]
	public void BackRunsTheNewestActionAndQuitsOnlyOnTheMenu() {
		Game();
		List<string> ran = new List<string>();
		AndroidBack.self.Add(() => ran.Add("first"));
		AndroidBack.self.Add(() => ran.Add("second"));
		// One back press runs only the newest action. Of the next two, the first runs the
		// remaining action and the second, with nothing left, quits from the menu.
		Play("back");
		Assert.Equal(new[] { "second" }, ran);
		Play("back", "back");
		Assert.True(Application.quit);

		Game();
		// On the game screen a back press does not quit.
		Play("tap play", "wait 1", "back");
		Assert.False(Application.quit);
	}

	[Fact]
	public void AnalyticsReachTheJavaObjectOnAndroidOnly() {
		Game();
		Play("tap play", "wait 1");
		Assert.Contains("java: com.mivetec.googleanalytics.Analytics.View(game)", output.ToString());
		Application.platform = RuntimePlatform.IPhonePlayer;
		// The captured output is cleared so the empty check sees only what the iOS event writes.
		output.GetStringBuilder().Clear();
		GoogleAnalytics.Event("game", "test", "test", 1);
		Assert.Equal("", output.ToString());
	}

	[Fact]
	public void LabelsSwitchesAndSpritesFollowTheDeviceLanguage() {
		// In Spanish the play label also gets font size 28 and the banner its plain material. In
		// English the size stays 0 and the banner uses banner_english.
		Game(device: () => Application.systemLanguage = SystemLanguage.Spanish);
		Assert.Equal("JUGAR", Text("play_label"));
		Assert.Equal(28, Get<TextMesh>("play_label").fontSize);
		Assert.Equal("Spanish", Get<Switch>("logo").state);
		Assert.Equal("banner", Scene.Find("banner").GetComponent<Renderer>().sharedMaterial.name);

		Game();
		Assert.Equal("PLAY", Text("play_label"));
		Assert.Equal(0, Get<TextMesh>("play_label").fontSize);
		Assert.Equal("English", Get<Switch>("logo").state);
		Assert.Equal("banner_english", Scene.Find("banner").GetComponent<Renderer>().sharedMaterial.name);
	}

	[Fact]
	public void StringsFallBackToTheDefaultLanguageAndThenToNull() {
		// French has no strings of its own, so the default-language ones are used. An unknown key
		// yields the string "null".
		Game(device: () => Application.systemLanguage = SystemLanguage.French);
		Assert.Equal("PLAY", Text("play_label"));
		Assert.Equal("Default", Get<Switch>("logo").state);
		Assert.Equal("null", Strings.s("no such key"));
	}

	[Fact]
	public void TheDesignAreaIsFittedToTheScreen() {
		Game(device: () => {
			Screen.width = 768;
			Screen.height = 1024;
		});
		// Wider than the design aspect: the height is kept and 720 - 640 units show beside.
		Assert.Equal(4, Camera2D.self.offsetX, 3);
		// An orthographic size of 48 means the 960 design pixels span 96 units. The 768x1024
		// screen shows 720 of width, 8 units more than 640, which gives 4 on each side.
		Assert.Equal(48, Camera.main.orthographicSize);
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		// The sound button is anchored right, so it moves by -offsetX / 2.
		Assert.Equal(500 + 24 - 2, Scene.Find("sound").transform.position.x, 3);
	}
}
