/*
 * Runs a football game in Unity: the team-picking menu, each match, goal or miss outcomes,
 * ad-funded continues and the game-over screen. Awake caches scene objects and builds the team
 * lookup, and Start sets up the menu. A session begins in StartGame. Each match then runs Reset,
 * then _StartGame (a countdown, then enemy spawning), then Goal when the shot ends; Goal either
 * adds a goal and calls NextMatch(true) with the goal moved farther away, or calls
 * NextMatch(false). Continue offers revives paid for by an ad before Gameover records the score,
 * and Velado freezes a screenshot over the scene while each screen change happens. The static
 * self, the country_you and country_rival indices into players, goals and continues are the state
 * these steps share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Set to the instance in Awake; other code reaches the controller through it, as _Goal does
	/// with self.AddGoals.
	/// </summary>
	public static GameController self = null;
	/// <summary>
	/// Awake stamps each entry's index with its array position, and country_you and country_rival
	/// index into this array.
	/// </summary>
	public PlayerTeam[] players;
	/// <summary>
	/// StartGame resets this to 1, and Continue spends one on each call.
	/// </summary>
	[HideInInspector] public int continues = 1;
	/// <summary>
	/// While true, StartGame shows the tutorial steps instead of the countdown; Tutorial clears it
	/// after the second step, so later sessions go straight to the countdown.
	/// </summary>
	[HideInInspector] public bool tutorial = true;

	public Dictionary<string, PlayerTeam> playersDict;

	public Switch playerTeam;
	public Switch rivalTeam;
	/// <summary>
	/// SetCountryYou and SetCountryRival wrap both values with a modulo, keeping them in 0 to
	/// players.Length - 1.
	/// </summary>
	public int country_you;
	public int country_rival;
	public TextMesh country_name_you;
	public TextMesh country_name_rival;
	public Switch[] sound_buttons;

	public string facebookURL;
	public string iOS_mivetecURL;
	public string iOS_rateURL;
	public string Android_mivetecURL;
	public string Android_rateURL;

	#region CONTROLS

		[HideInInspector] public Transform field;
		[HideInInspector] public Transform porteria;
		[HideInInspector] public Animator portero;
		[HideInInspector] public int goals;
		[HideInInspector] public TextMesh tm_goals;
		[HideInInspector] public TextMesh tm_lives;
		[HideInInspector] public Scale goals_scale;
		[HideInInspector] public Animation goals_animation;
		[HideInInspector] public ParticleSystem confetti;
		[HideInInspector] public Scale lives_scale;

		private List<PlayerEnemy> enemies;
		private Switch rings;
		private Animation goalAnimation;
		private Animation failedAnimation;
		private Move hudTopMove;
		private Move hudBottomMove;
		private GameObject velado;
		private Renderer veladoRenderer;
		private Animation veladoMask;
		private GameObject continueWindow;
		private GameObject gameoverWindow;
		private GameObject pauseWindow;
		private TextMesh goals_scored_you;
		private TextMesh goals_scored_rival;
		private TextMesh team_you;
		private TextMesh team_rival;
		private TextMesh goals_record;
		private Switch gameoverPlayer;
		private Switch tutorialSwitch;

	#endregion

	#region GENERAL

		/// <summary>
		/// Every lookup uses a fixed child path under the main camera or this object; if a path is
		/// renamed, Find returns null and the chained call throws. Dictionary.Add throws on a
		/// repeated key, so every PlayerTeam needs a distinct name.
		/// </summary>
		void Awake () {
			self = this;
			hudTopMove = Camera.main.transform.Find("interface-top").GetComponent<Move>();
			hudBottomMove = Camera.main.transform.Find("interface-bottom").GetComponent<Move>();
			tm_goals = Camera.main.transform.Find("interface-top/goal/goal_count").GetComponent<TextMesh>();
			tm_lives = Camera.main.transform.Find("interface-top/life/life_count").GetComponent<TextMesh>();
			goals_scale = tm_goals.GetComponent<Scale>();
			lives_scale = tm_lives.GetComponent<Scale>();
			goals_animation = Camera.main.transform.Find("interface-top/goal").GetComponent<Animation>();
			goalAnimation = transform.Find("goal").animation;
			failedAnimation = transform.Find("failed").animation;
			confetti = transform.Find("confetti").GetComponent<ParticleSystem>();
			velado = Camera.main.transform.Find("velado").gameObject;
			veladoRenderer = velado.transform.Find("velado").renderer;
			veladoMask = velado.transform.Find("mask").animation;
			continueWindow = transform.Find("continue").gameObject;
			gameoverWindow = transform.Find("gameover").gameObject;
			pauseWindow = transform.Find("pause").gameObject;
			tutorialSwitch = transform.Find("tutorial").GetComponent<Switch>();
			goals_scored_you = gameoverWindow.transform.Find("goals_you").GetComponent<TextMesh>();
			goals_scored_rival = gameoverWindow.transform.Find("goals_rival").GetComponent<TextMesh>();
			team_you = gameoverWindow.transform.Find("team_you").GetComponent<TextMesh>();
			team_rival = gameoverWindow.transform.Find("team_rival").GetComponent<TextMesh>();
			goals_record = gameoverWindow.transform.Find("record").GetComponent<TextMesh>();
			gameoverPlayer = gameoverWindow.transform.Find("player").GetComponent<Switch>();
			field = transform.Find("field");
			porteria = transform.Find("field/porteria");
			portero = porteria.Find("goalkeeper").GetComponent<Animator>();

			playersDict = new Dictionary<string, PlayerTeam>();
			int i = 0;
			foreach (PlayerTeam p in players) {
				p.index = i;
				playersDict.Add(p.name, p);
				++i;
			}
		}

		void Start () {
			// The HUD bars sit 100 units above and below the view on the menu; StartGame,
			// NextMatch and ContinueOk slide them to plus and minus Camera2D offsetY.
			hudTopMove.Set(new Vector3(0, 100, hudTopMove.transform.localPosition.z));
			hudBottomMove.Set(new Vector3(0, -100, hudBottomMove.transform.localPosition.z));

			rings = Camera.main.transform.Find("rings").GetComponent<Switch>();
			rings.Set("none", false);
			goalAnimation.SetAnimation(0);
			failedAnimation.SetAnimation(0);

			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

	        Social.localUser.Authenticate((bool success) => {
	            if (success) {
	                Debug.Log("logged");
	            } else {
	            }
	        });

			// Falls back to a random team when no favourite has been saved yet.
			int index = PlayerPrefs.GetInt("favourite_team", Random.Range(0, players.Length));
			SetCountryYou(index);
			// Integer Random.Range excludes its maximum, so the offset from index runs from 1 to
			// players.Length - 2, and after the modulo the rival is never the player's team.
			// Example: 8 teams and index 3 give 4 to 9, which wrap to 4, 5, 6, 7, 0, 1.
			SetCountryRival(Random.Range(index + 1, index + players.Length - 1));
			enemies = new List<PlayerEnemy>();
			foreach (Switch button in sound_buttons) {
				button.Set(AudioController.sound ? "on" : "off", false);
			}

			GoogleAnalytics.View("home");
			// With quit set, the back button exits the app; GotoGame clears it for play.
			AndroidBack.self.quit = true;
		}

		public IEnumerator GotoGame () {
			// Resumes once the screen is captured, so the camera move and StartGame happen under
			// the frozen image.
			yield return StartCoroutine("Velado");
				CameraMove.self.moveCameraToGame();
				StartGame();
			AndroidBack.self.quit = false;
			GoogleAnalytics.View("game");
		}

		public void StartGame () {
			hudTopMove.Init(new Vector3(0, Camera2D.self.offsetY, hudTopMove.transform.localPosition.z), 0.25f, "easeOutQuad");
			hudBottomMove.Init(new Vector3(0, -Camera2D.self.offsetY, hudBottomMove.transform.localPosition.z), 0.25f, "easeOutQuad");

			// Per-session counters: zero goals, one continue, three lives, and the goal back at
			// its starting depth.
			goals = 0;
			continues = 1;
			tm_goals.text = goals.ToString();
			Player.self.lives = 3;
			tm_lives.text = Player.self.lives.ToString();
			// NextMatch(true) moves the goal another 200 units down after each goal, which raises
			// the enemy count in _StartGame.
			porteria.transform.localPosition = new Vector3(0, -500, porteria.transform.localPosition.z);

			// Caches both ad kinds now, so Continue can find one ready when the player loses.
			Chartboost.cacheInterstitial(CBLocation.Default);
			Chartboost.cacheRewardedVideo(CBLocation.Default);

			// The player takes the chosen team before Reset, which calls Player.self.Reset.
			Player.self.Init(players[country_you].name);
			Reset();

			AudioController.layers["audio"].Play("ambiente_comienzo");
			GoogleAnalytics.Event("game", "startgame", "start game", 0);

			if (tutorial) {
				tutorialSwitch.Set("step1", false);
			} else {
				StartCoroutine("_StartGame");
			}
		}

		/// <summary>
		/// Moves from step1 to step2, then to none and starts the match; in any other state it does
		/// nothing.
		/// </summary>
		private void Tutorial () {
			if (tutorialSwitch.state == "step1") {
				tutorialSwitch.Set("step2", false);
			} else if (tutorialSwitch.state == "step2") {
				tutorialSwitch.Set("none", false);
				tutorial = false;
				StartCoroutine("_StartGame");
			}
		}

		public void NextMatch (bool harder) {
			hudTopMove.Init(new Vector3(0, Camera2D.self.offsetY, hudTopMove.transform.localPosition.z), 0.25f, "easeOutQuad");
			hudBottomMove.Init(new Vector3(0, -Camera2D.self.offsetY, hudBottomMove.transform.localPosition.z), 0.25f, "easeOutQuad");
			if (harder) {
				porteria.transform.localPosition -= new Vector3(0, 200, 0);
			}
			GoogleAnalytics.Event("game", "startgame", "next match", 0);
			Reset();
			StartCoroutine("_StartGame");
		}

		public void ChangeCountryYou () {
			// Steps over the rival's team. Example: 4 teams, you 1, rival 2: (1 + 1) % 4 equals 2,
			// so SetCountryYou(3).
			if ((country_you + 1) % players.Length == country_rival) {
				SetCountryYou(country_you + 2);
			} else {
				SetCountryYou(country_you + 1);
			}
		}

		public void ChangeCountryRival () {
			if ((country_rival + 1) % players.Length == country_you) {
				SetCountryRival(country_rival + 2);
			} else {
				SetCountryRival(country_rival + 1);
			}
		}

		/// <summary>
		/// Each change is saved as the favourite team that Start reads back; the rival is not
		/// saved.
		/// </summary>
		public void SetCountryYou (int index) {
			country_you = index % players.Length;
			playerTeam.Set(players[country_you].name, false);
			country_name_you.text = players[country_you].realname;
			PlayerPrefs.SetInt("favourite_team", country_you);
		}

		public void SetCountryRival (int index) {
			country_rival = index % players.Length;
			rivalTeam.Set(players[country_rival].name, false);
			country_name_rival.text = players[country_rival].realname;
		}

		private IEnumerator _StartGame () {
			// Stopping by name first means a countdown still running from an earlier call cannot
			// overlap this one.
			StopCoroutine("Countdown");
			yield return StartCoroutine("Countdown");
			Player.self.Run();
			// Fits one enemy every 50 units, from 120 below the field down to the goal. Example:
			// field at world y 0 and goal at -500 give floor(380 / 50) = 7; one goal later, with
			// the goal at -700, this gives 11.
			int maxCount = Mathf.FloorToInt((-porteria.localPosition.y - field.position.y - 120) / 50);
			foreach (PlayerEnemy enemy in enemies) {
				Destroy(enemy.gameObject);
			}
			enemies.Clear();
			for (int i = 0; i < maxCount; ++i) {
				CreateEnemy(i);
			}
		}

		private void CreateEnemy (int index) {
			GameObject a = Instantiate(Player.self.teams.Get(players[country_rival].name)) as GameObject;
			a.SetActive(true);
			PlayerEnemy c = a.AddComponent<PlayerEnemy>();
			enemies.Add(c);
			c.transform.parent = field;
			// x is random within 72 units either side; y stacks enemies 50 apart, starting 120
			// below the field, so index 0 sits at -120 and index 6 at -420.
			c.transform.localPosition = new Vector3(Random.Range(-72f, 72f), -field.position.y - 120 - index * 50, -10);
			c.Init();
		}

		/// <summary>
		/// Four waits of 0.75 s, so the whistle sounds 3 s after the start.
		/// </summary>
		public IEnumerator Countdown () {
			yield return new WaitForSeconds(0.75f);
			rings.Set("3", false);
			yield return new WaitForSeconds(0.75f);
			rings.Set("2", false);
			yield return new WaitForSeconds(0.75f);
			rings.Set("1", false);
			yield return new WaitForSeconds(0.75f);
			rings.Set("none", false);
			AudioController.layers["audio"].Play("silbato_corto");
		}

		public void Reset () {
			field.localPosition = new Vector3(0, 0, field.localPosition.z);
			ResetEnemies();
			Player.self.Reset();
			portero.Play("base.idle", 0, 0);
		}

		/// <summary>
		/// Counts as kills the enemies whose world y is below the player's; every enemy is
		/// destroyed either way and the list is emptied.
		/// </summary>
		public int ResetEnemies () {
			int kills = 0;
			foreach (PlayerEnemy enemy in enemies) {
				if (enemy.transform.position.y < Player.self.transform.position.y) {
					kills++;
				}
				Destroy(enemy.gameObject);
			}
			enemies.Clear();
			return kills;
		}

		public void InitEnemies (int count) {
			// Uses the _StartGame formula with 80 in place of 50, while CreateEnemy still spaces
			// them 50 apart. Example: goal at -500 and field at 0 give floor(380 / 80) = 4
			// enemies, at -120 to -270.
			int maxCount = Mathf.FloorToInt((-porteria.localPosition.y - field.position.y - 120) / 80);
			for (int i = 0; i < maxCount; ++i) {
				CreateEnemy(i);
			}
		}

		public void AddGoals (int count) {
			// The total changes at once; the coroutine only redraws the text and pulses the scale,
			// and restarting it makes a call within 0.25 s of another start the pulse over from
			// size 1.
			goals += count;
			StopCoroutine("_AddGoals");
			StartCoroutine("_AddGoals", count);
		}

		private IEnumerator _AddGoals (int count) {
			goals_scale.Init(1, 2, 0.25f);
			tm_goals.text = goals.ToString();
			yield return new WaitForSeconds(0.25f);
			goals_scale.Init(2, 1, 0.25f);
		}

		public void Goal (bool success) {
			// Touch stays off through the outcome; the _Velado started by _Goal turns it back on
			// after the transition.
			TouchManager2D.self["2D Touch"].Disable();
			if (success) {
				GoogleAnalytics.Event("game", "goal", "goal", 0);
				StartCoroutine("_Goal", success);
			} else {
				GoogleAnalytics.Event("game", "goalFail", "goalFail", 0);
				StartCoroutine("_Goal", success);
			}
		}

		/// <summary>
		/// On a goal: crowd sound, 1 s, the goal animation with whistle and confetti, then the HUD
		/// goal animation, the count raised 0.5 s in, and the transition to a harder match. On a
		/// miss: 1 s, the failed animation, and the transition to a match at the same goal depth.
		/// </summary>
		private IEnumerator _Goal (bool success) {
				AudioController.layers["audio"].Play("balon");
				if (success) {
					AudioController.layers["audio"].Play("ambiente_gol");
					yield return new WaitForSeconds(1);
					goalAnimation.PlayAnimation(0);
					AudioController.layers["audio"].Play("silbato_gol");
					confetti.Simulate(0);
					confetti.Play();
					yield return new WaitForSeconds(goalAnimation.GetAnimationDuration());
					// Rewinding and sampling makes the animation replay from its first frame even
					// after an earlier play.
					goals_animation[goals_animation.clip.name].time = 0;
					goals_animation.Sample();
					goals_animation.Play();
					yield return new WaitForSeconds(0.5f);
					self.AddGoals(1);
					// Together with the 0.5 s above, this waits the clip's full length.
					yield return new WaitForSeconds(goals_animation[goals_animation.clip.name].length - 0.5f);
					confetti.Simulate(0);
					confetti.Stop();
					yield return StartCoroutine("Velado");
					self.NextMatch(true);
				} else {
					AudioController.layers["audio"].Play("ambiente_falta");
					yield return new WaitForSeconds(1);
					failedAnimation.PlayAnimation(0);
					yield return new WaitForSeconds(failedAnimation.GetAnimationDuration());
					yield return StartCoroutine("Velado");
					self.NextMatch(false);
				}
		}

		public IEnumerator Velado () {
			// Returns after one end-of-frame wait rather than after the mask animation, so callers
			// change the scene while the captured image covers it.
			TouchManager2D.self["2D Touch"].Disable();
			StartCoroutine("_Velado");
			yield return new WaitForEndOfFrame();
		}

		private IEnumerator _Velado () {
			// ReadPixels must run after the frame is rendered, hence this wait before the capture.
			yield return new WaitForEndOfFrame();
			int width = Screen.width;
			int height = Screen.height;
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			tex.Apply();
			// Destroys the previous capture, so each transition does not leave a full-screen
			// texture behind.
			if (veladoRenderer.material.mainTexture) {
				Destroy(veladoRenderer.material.mainTexture);
				veladoRenderer.material.mainTexture = null;
			}
			veladoRenderer.material.mainTexture = tex;
			veladoRenderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
			velado.SetActive(true);
			veladoMask[veladoMask.clip.name].time = 0;
			veladoMask.Play();
			veladoMask.Sample();
			yield return new WaitForSeconds(veladoMask[veladoMask.clip.name].length);
			velado.SetActive(false);
			// Touch comes back only once the mask animation has finished.
			TouchManager2D.self["2D Touch"].Enable();
		}

		/// <summary>
		/// Example: continues starts at 1, so the first call with an ad cached shows the continue
		/// window and leaves 0; the next call ends the game with "no more continues".
		/// </summary>
		public void Continue () {
			hudTopMove.Set(new Vector3(0, 100, hudTopMove.transform.localPosition.z));
			hudBottomMove.Set(new Vector3(0, -100, hudBottomMove.transform.localPosition.z));
			if (continues > 0 && (Chartboost.hasRewardedVideo(CBLocation.Default) || Chartboost.hasInterstitial(CBLocation.Default))) {
				continueWindow.SetActive(true);
				gameoverWindow.SetActive(false);
				GoogleAnalytics.View("continue");
			} else {
				if (continues == 0) {
					GoogleAnalytics.Event("game", "continue", "no more continues", 0);
				} else {
					GoogleAnalytics.Event("game", "continue", "no video", 0);
				}
				Gameover();
			}
			// Decremented on both paths, including the one that ends the game.
			continues--;
		}

		private void ADPlay () {
			GoogleAnalytics.Event("game", "continue", "continue ok", 0);
			// Music and sound are muted while the ad plays and restored in whichever branch runs.
			AudioController.layers["audio"].SetMusic(false);
			AudioController.layers["audio"].SetSound(false);
			if (Chartboost.hasRewardedVideo(CBLocation.Default)) {
				// Declared null first so the lambda can refer to itself and unsubscribe, which
				// makes it run once for this ad.
				System.Action<CBLocation> callback = null;
				callback = obj => {
					GoogleAnalytics.Event("game", "continue", "video watched", 0);
					AudioController.layers["audio"].SetMusic(true);
					AudioController.layers["audio"].SetSound(true);
					StartCoroutine("ContinueOk");
					Chartboost.didCloseRewardedVideo -= callback;
				};
				Chartboost.didCloseRewardedVideo += callback;
				Chartboost.showRewardedVideo(CBLocation.Default);
			} else if (Chartboost.hasInterstitial(CBLocation.Default)) {
				System.Action<CBLocation> callback = null;
				callback = obj => {
					GoogleAnalytics.Event("game", "continue", "video watched", 0);
					AudioController.layers["audio"].SetMusic(true);
					AudioController.layers["audio"].SetSound(true);
					StartCoroutine("ContinueOk");
					Chartboost.didDismissInterstitial -= callback;
				};
				Chartboost.didDismissInterstitial += callback;
				Chartboost.showInterstitial(CBLocation.Default);
			} else {
				// The ad is gone: the sound comes back and the game ends, as on cancel.
				AudioController.layers["audio"].SetMusic(true);
				AudioController.layers["audio"].SetSound(true);
				StartCoroutine("ContinueCancel");
			}
		}

		/// <summary>
		/// Grants one life and lets the player's own Revive coroutine resume play after the
		/// transition.
		/// </summary>
		private IEnumerator ContinueOk () {
			yield return StartCoroutine("Velado");
			continueWindow.SetActive(false);
			hudTopMove.Init(new Vector3(0, Camera2D.self.offsetY, hudTopMove.transform.localPosition.z), 0.25f, "easeOutQuad");
			hudBottomMove.Init(new Vector3(0, -Camera2D.self.offsetY, hudBottomMove.transform.localPosition.z), 0.25f, "easeOutQuad");
			Player.self.AddLives(1);
			AudioController.layers["audio"].Play("ambiente_comienzo");
			Player.self.StartCoroutine("Revive");
		}

		private IEnumerator ContinueCancel () {
			yield return StartCoroutine("Velado");
			Gameover();
			GoogleAnalytics.Event("game", "continue", "continue cancel", 0);
		}

		private void Gameover () {
			GoogleAnalytics.View("gameover");
			continueWindow.SetActive(false);
			gameoverWindow.SetActive(true);
			// Classification records the result against both team names with the session's goal
			// total.
			Classification.self.Score(players[country_you].name, players[country_rival].name, goals);
			GoogleAnalytics.Event("score", "goals for", players[country_you].name, goals);
			GoogleAnalytics.Event("score", "goals against", players[country_rival].name, goals);
			int record = PlayerPrefs.GetInt("record", 0);
			// The stored record only ever rises.
			if (goals > record) {
				record = goals;
				PlayerPrefs.SetInt("record", goals);
			}
			gameoverPlayer.Set(players[country_you].name, false);
			gameoverPlayer.GetComponent<Move>().Init(new Vector3(-48, 190), new Vector3(-48, 40, -10), 2, "easeOutQuad");
			gameoverPlayer.Get().transform.Find("particles").GetComponent<ParticleSystem>().Simulate(0);
			gameoverPlayer.Get().transform.Find("particles").GetComponent<ParticleSystem>().Play();
			// Spaces become line breaks, so long team names stack in the window.
			team_you.text = players[country_you].realname.Replace(' ', '\n');
			team_rival.text = players[country_rival].realname.Replace(' ', '\n');
			goals_scored_you.text = "+" + goals.ToString();
			goals_scored_rival.text = "-" + goals.ToString();
			goals_record.text = "RECORD " + record.ToString() + " GOAL";
			Admob.self.ShowInterstitial();
			// On the game-over screen the back button returns to the menu.
			AndroidBack.self.Add(new AndroidBack.BackAction(GoHome));
		}

		private IEnumerator RetryGame () {
			GoogleAnalytics.Event("game", "retry game", "retry game", 0);
			// Restores the time scale and clears the back actions first, in case the retry comes
			// while the game is paused.
			ResumeGame();
			yield return StartCoroutine("Velado");
			gameoverWindow.SetActive(false);
			StartGame();
		}

		private IEnumerator ChangeTeam () {
			yield return StartCoroutine("Velado");
			gameoverWindow.SetActive(false);
			hudTopMove.Init(new Vector3(0, 100, hudTopMove.transform.localPosition.z), 0.25f, "easeOutQuad");
			hudBottomMove.Init(new Vector3(0, -100, hudBottomMove.transform.localPosition.z), 0.25f, "easeOutQuad");
			CameraMove.self.moveCameraToMenu();
			GoogleAnalytics.Event("game", "change team", "change team", 0);
			// Clears back actions, then quit set: back exits the app again.
			AndroidBack.self.Reset();
			AndroidBack.self.quit = true;
		}

		private void Pause () {
			GoogleAnalytics.Event("ui", "click", "pause", 0);
			pauseWindow.SetActive(true);
			// Time runs at the smallest positive scale, so timed waits in the coroutines
			// effectively halt until ResumeGame sets it back to 1.
			Time.timeScale = float.Epsilon;
			AndroidBack.self.Add(new AndroidBack.BackAction(ResumeGame));
		}

		private void ResumeGame () {
			GoogleAnalytics.Event("ui", "click", "resume game", 0);
			pauseWindow.SetActive(false);
			Time.timeScale = 1;
			AndroidBack.self.Reset();
		}

		private void SetSound () {
			GoogleAnalytics.Event("ui", "click", "set sound", 0);
			// The buttons show only the sound flag, not the music flag.
			AudioController.SetMusic();
			AudioController.SetSound();
			foreach (Switch button in sound_buttons) {
				button.Set(AudioController.sound ? "on" : "off", false);
			}
		}

		/// <summary>
		/// Undoes pause and countdown state before the transition, so the menu is not left slowed
		/// or showing rings.
		/// </summary>
		private void GoHome () {
			pauseWindow.SetActive(false);
			Time.timeScale = 1;
			StopCoroutine("Countdown");
			rings.Set("none", false);
			Reset();
			Player.self.Stop();
			StartCoroutine("ChangeTeam");
		}

		private void GotoRate () {
			// Only the iPhone player uses the iOS link; every other platform opens the Android
			// one.
			Application.OpenURL((Application.platform == RuntimePlatform.IPhonePlayer) ? iOS_rateURL : Android_rateURL);
			GoogleAnalytics.Event("ui", "click", "rate", 0);
		}

		private void GotoFacebook () {
			Application.OpenURL(facebookURL);
			GoogleAnalytics.Event("ui", "click", "facebook", 0);
		}

		private void GotoMivetec () {
			Application.OpenURL((Application.platform == RuntimePlatform.IPhonePlayer) ? iOS_mivetecURL : Android_mivetecURL);
			GoogleAnalytics.Event("ui", "click", "mivetec games", 0);
		}

		private void GotoGamecenter () {
			// Only records the click; nothing else runs here.
			GoogleAnalytics.Event("ui", "click", "gamecenter", 0);
		}

	#endregion

}
