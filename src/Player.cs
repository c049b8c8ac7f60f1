/*
 * Runs the player's dribbling run: Init(team) picks the team model through the Switch and resets
 * animators, joysticks and ball, and Run starts forward motion. Update scrolls the field by
 * localSpeed.y, slides the player sideways by localSpeed.x and carries the ball at a fixed offset.
 * Touches on either half of the grass steer diagonally, and reaching the goal stops the run and
 * pops up the kick buttons. An enemy trigger calls Fall, which costs a life and starts _Fall,
 * which either ends the game through GameController.Continue or runs Revive. Init must run before
 * Run, Fall or touch handling, because it assigns the animator, shadow, particles and face
 * references they use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	// Datos

	public static Player self;
	
	public bool run = false;

	// -------------------------------
	// Referencias

	public Transform ball;
	public Animator ballAnimator;
	public Move ballMove;
	public Renderer grass;

	public Vector3 ballOffset;

	public float speedWalk = 3;     // m/s
	public float speedRun = 40;      // m/s

	/// <summary>
	/// Velocity in units per second: y scrolls the field and x moves the player sideways.
	/// </summary>
	private Vector2 localSpeed = new Vector2(0, -40);

	private Animator animator;

	[HideInInspector]
	public bool falling = false;
	/// <summary>
	/// SmoothDamp velocity state used while localSpeed is eased to zero during a fall.
	/// </summary>
	private Vector3 _fallVel;

	/// <summary>
	/// Field position at the moment of the fall, restored by Revive.
	/// </summary>
	private Vector3 lastPosition;
	private GameObject shadow;
	private ParticleSystem particles;

	private Switch faceSwitch;

	public int lives = 3;

	private Scale joystickLeftScale;
	private Scale joystickRightScale;

	// kickers

	public TouchButton kickLeft;
	public TouchButton kickCenter;
	public TouchButton kickRight;

	// teams

	[HideInInspector]
	public Switch teams;
	private string team;


	void Awake()
	{
		self = this;

		teams = this.GetComponent<Switch>();

		// cachear escalas de los controles

		joystickLeftScale = Camera.main.transform.Find("interface-bottom/joysticks/left_joy").GetComponent<Scale>();
		joystickRightScale = Camera.main.transform.Find("interface-bottom/joysticks/right_joy").GetComponent<Scale>();
	}

	void Start()
	{
		// Captured once from the scene layout, then reapplied by Update and Reset so the ball
		// follows the player.
		ballOffset = this.transform.position - ball.position;
	}


	// -------------------------------
	// Funciones

	public void Init(string _team)
	{
		team = _team;

		run = false;

		// equipo

		teams.Set(_team, false);

		// animator

		animator = teams.Get().GetComponent<Animator>();

		// sombra

		shadow = teams.Get().transform.Find("shadow").gameObject;

		// lesiones

		particles = teams.Get().transform.Find("particles").GetComponent<ParticleSystem>();

		// lesiones

		faceSwitch = teams.Get().transform.Find("body/neck/head/head/eyes").GetComponent<Switch>();

		// init animator

		animator.Play("base.walk", 0, 0.0f);
		animator.SetBool("run", run);
		animator.SetBool("run_left", false);
		animator.SetBool("run_right", false);

		// controles

		joystickLeftScale.Init(2.0f, 0.5f);
		joystickRightScale.Init(2.0f, 0.5f);

		// init pelota

		ballAnimator.SetBool("left", false);
		ballAnimator.SetBool("right", false);

		ballAnimator.Play("base.ball_idle", 0, 0.0f);
		localSpeed = new Vector2(0, 0);

		// stop coroutines

		StopCoroutine("_Fall");

		// reset shadow

		shadow.SetActive(true);

		// reset faceSwitch

		faceSwitch.Set("normal");

		falling = false;
		ballAnimator.gameObject.SetActive(true);
	}

	public void Run()
	{
		run = true;

		animator.SetBool("run", run);
		// Starting at a random point in the first 30% of the cycle varies where the run animation
		// begins.
		animator.Play("base.run", 0, Random.Range(0, 0.3f));

		ballAnimator.gameObject.SetActive(true);

		ballAnimator.Play("base.ball", 0, 0.0f);
		localSpeed = new Vector2(0, speedRun);
	}

	public void Stop()
	{
		run = false;

		animator.SetBool("run", run);
		animator.SetBool("run_left", false);
		animator.SetBool("run_right", false);

		joystickLeftScale.Init(2.0f, 0.5f);
		joystickRightScale.Init(2.0f, 0.5f);

		ballAnimator.SetBool("left", false);
		ballAnimator.SetBool("right", false);
		localSpeed = new Vector2(0, 0);

		ballAnimator.Play("base.ball_idle", 0, 0.0f);
		// Sending the ball to its own position halts any movement it was making.
		ballMove.Set(ballMove.transform.position);

		StopCoroutine("_Fall");
	}


	// -------------------------------

	public void Fall()
	{
		// Fall leaves run set, so Update keeps scrolling the field while localSpeed eases to zero
		// over about a second.
		animator.SetTrigger("fall");
		falling = true;

		shadow.SetActive(false);

		ballAnimator.gameObject.SetActive(false);
		StartCoroutine("_Fall");

		// -------------------------------
		// damage

		Damage(1);

		// lesion

		particles.Simulate(0);
		particles.Play();

		// cara

		faceSwitch.Set("injured");

		// controles

		joystickLeftScale.Init(2.0f, 0.5f);
		joystickRightScale.Init(2.0f, 0.5f);

		// sonido falta

		AudioController.layers["audio"].Play("balon");
		AudioController.layers["audio"].Play("silbato_falta");	
		AudioController.layers["audio"].Play("ambiente_falta");	

		// análisis

		GoogleAnalytics.Event("game", "fall", "fall", 0);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// An enemy's trigger tackles once: it is switched off until PlayerEnemy.Awake resets it.
		if (!falling && other.name == "trigger")
		{
			other.enabled = false;
			Fall();
		}
	}

	private IEnumerator _Fall()
	{
		// Saved before the wait so the field's coasting distance after the fall is undone on
		// revive.
		lastPosition = GameController.self.field.localPosition;

		yield return new WaitForSeconds(4);

		// Yielding a Coroutine waits until GameController's Velado finishes.
		yield return GameController.self.StartCoroutine("Velado");

		// comprueba si current vidas == 0, empieza a hacer todo lo demàs

		if (lives <= 0)
		{
			GameController.self.Continue();

			AudioController.layers["audio"].Play("silbato_final");
			AudioController.layers["audio"].Play("ambiente_final"); 
		}
		else
		{
			yield return StartCoroutine("Revive");
		}
	}

	public IEnumerator Revive()
	{
		// Init resets the animators, controls, ball, shadow and face, and sets falling back to
		// false.
		Init(team);
		GameController.self.field.localPosition = lastPosition;
		// The count returned by ResetEnemies is handed back to InitEnemies after the countdown.
		int count = GameController.self.ResetEnemies();

		yield return GameController.self.StartCoroutine("Countdown");
		GameController.self.InitEnemies(count);
		
		Run();
	}

	public void Reset()
	{
		// Puts the player back in the centre lane while keeping y and z.
		this.transform.localPosition = new Vector3(0, this.transform.localPosition.y, this.transform.localPosition.z);
		ball.position = this.transform.position - ballOffset;

		// Zero scale hides the kick buttons until the goal approach grows them again.
		kickLeft.transform.localScale = Vector3.zero;
		kickCenter.transform.localScale = Vector3.zero;
		kickRight.transform.localScale = Vector3.zero;
	}


	// -------------------------------
	// Movimientos

	void Update()
	{
		if (falling)
			localSpeed = Vector3.SmoothDamp(localSpeed, Vector3.zero, ref _fallVel, 1);
		if (run)
		{
			GameController.self.field.localPosition += new Vector3(0, localSpeed.y, 0) * Time.deltaTime;
			this.transform.localPosition += new Vector3(localSpeed.x, 0, 0) * Time.deltaTime;
			// Limits the sideways position to ±69 so steering cannot leave the field.
			this.transform.localPosition = new Vector3(Mathf.Clamp(this.transform.localPosition.x, -69, 69), this.transform.localPosition.y, this.transform.localPosition.z);
			ball.position = this.transform.position - ballOffset;
		}

		// campo

		grass.material.mainTextureOffset = new Vector2(0, -GameController.self.field.position.y / (grass.bounds.size.y / grass.sharedMaterial.mainTextureScale.y));
	
		// -------------------------------
		// goal kicking time?

		if (!falling)
		{
			// Triggers once per approach, because Stop clears run and the check then fails.
			if (this.transform.position.y - GameController.self.porteria.position.y < 40 && run)
			{
				Stop();

				kickLeft.StartCoroutine(Tools.Animate(delegate(float value)
				{
					kickLeft.transform.localScale = Vector3.one * value;
				}, 0, 1, 0.5f, "easeOutElastic"));

				kickCenter.StartCoroutine(Tools.Animate(delegate(float value)
				{
					kickCenter.transform.localScale = Vector3.one * value;
				}, 0, 1, 0.5f, "easeOutElastic", 0.2f));

				kickRight.StartCoroutine(Tools.Animate(delegate(float value)
				{
					kickRight.transform.localScale = Vector3.one * value;
				}, 0, 1, 0.5f, "easeOutElastic", 0.4f));
			}
		}
	}

	IEnumerator BallHide(float _time)
	{
		yield return new WaitForSeconds(_time);

		ballAnimator.gameObject.SetActive(false);
	}

	private void Kick(string direction)
	{
		// The integer Range excludes 3, so 0, 1 or 2 comes up and a kick misses one time in three.
		bool fail = (Random.Range(0, 3) == 0);

		if (direction == "left")
		{
			if (fail)
			{
				// A miss sends the ball only 60 units in 0.5 s, and BallHide then hides it. A goal
				// sends it 110 units in 1 s.
				ballMove.Init(new Vector3(-40, ballMove.transform.position.y - 60, ballMove.transform.position.z), 0.5f);
				// Restarting by name keeps only one pending hide if kicks overlap.
				StopCoroutine("BallHide");
				StartCoroutine("BallHide", 0.5f);
			}
			else
			{
				ballMove.Init(new Vector3(-40, ballMove.transform.position.y - 110, ballMove.transform.position.z), 1, "easeOutQuad");
			}

			// On the side kicks the keeper dives toward the kick whether it misses or scores.
			GameController.self.portero.SetTrigger("left");
		}
		else if (direction == "center")
		{
			if (fail)
			{
				ballMove.Init(new Vector3(0, ballMove.transform.position.y - 60, ballMove.transform.position.z), 0.5f);
				StopCoroutine("BallHide");
				StartCoroutine("BallHide", 0.5f);

				GameController.self.portero.SetTrigger("center");
			}
			else
			{
				ballMove.Init(new Vector3(0, ballMove.transform.position.y - 110, ballMove.transform.position.z), 1, "easeOutQuad");

				// A centre shot that scores has the keeper dive left or right at random.
				if (Random.Range(0, 2) == 0)
				{
					GameController.self.portero.SetTrigger("left");
				}
				else
				{
					GameController.self.portero.SetTrigger("right");
				}
			}
		}
		else if (direction == "right")
		{
			if (fail)
			{
				ballMove.Init(new Vector3(40, ballMove.transform.position.y - 60, ballMove.transform.position.z), 0.5f);
				StopCoroutine("BallHide");
				StartCoroutine("BallHide", 0.5f);
			}
			else
			{
				ballMove.Init(new Vector3(40, ballMove.transform.position.y - 110, ballMove.transform.position.z), 1, "easeOutQuad");
			}

			GameController.self.portero.SetTrigger("right");
		}

		kickLeft.StartCoroutine(Tools.Animate(delegate(float value)
		{
			kickLeft.transform.localScale = Vector3.one * value;
		}, 1, 0, 0.5f, "easeOutElastic"));

		kickCenter.StartCoroutine(Tools.Animate(delegate(float value)
		{
			kickCenter.transform.localScale = Vector3.one * value;
		}, 1, 0, 0.5f, "easeOutElastic", 0.2f));

		kickRight.StartCoroutine(Tools.Animate(delegate(float value)
		{
			kickRight.transform.localScale = Vector3.one * value;
		}, 1, 0, 0.5f, "easeOutElastic", 0.4f));

		// The Goal coroutine receives true when the kick scored.
		GameController.self.StartCoroutine("Goal", !fail);
	}


	// -------------------------------
	// Controls

	void OnTouch2D(TouchInfo2D info)
	{
		if (info.hit.collider.name == "grass")
		{
			TouchGrass(info);
		}
	}

	void TouchGrass(TouchInfo2D info)
	{
		// Returns early when info.previous is set, so only touches without it steer.
		if (info.previous != null)
			return;

		Vector3 point = Camera.main.ScreenToWorldPoint(info.position);

		if (!falling)
		{
			if (run)
			{
				// World x below 0 is the left half of the screen, and it steers left.
				if (point.x < 0)
				{
					if (info.phase == TouchPhase.Began)
					{
						animator.SetBool("run_left", true);
						animator.SetBool("run_right", false);

						ballAnimator.SetBool("left", true);
						ballAnimator.SetBool("right", false);

						// A 45° heading splits speedRun into about 28.3 per axis when it is 40, so
						// forward scrolling slows while steering.
						localSpeed = new Vector2(-speedRun * Mathf.Cos(Mathf.PI / 4), speedRun * Mathf.Sin(Mathf.PI / 4));

						joystickLeftScale.Init(2.5f, 0.5f);
					}
					else if (info.phase == TouchPhase.Ended && animator.GetBool("run_left") == true)
					{
						animator.SetBool("run_left", false);
						animator.SetBool("run_right", false);

						ballAnimator.SetBool("left", false);
						ballAnimator.SetBool("right", false);

						localSpeed = new Vector2(0, speedRun);

						joystickLeftScale.Init(2.0f, 0.5f);
					}
				}
				else
				{
					if (info.phase == TouchPhase.Began)
					{
						animator.SetBool("run_left", false);
						animator.SetBool("run_right", true);

						ballAnimator.SetBool("left", false);
						ballAnimator.SetBool("right", true);

						localSpeed = new Vector2(speedRun * Mathf.Cos(Mathf.PI / 4), speedRun * Mathf.Sin(Mathf.PI / 4));

						joystickRightScale.Init(2.5f, 0.5f);
					}
					else if (info.phase == TouchPhase.Ended && animator.GetBool("run_right") == true)
					{
						animator.SetBool("run_left", false);
						animator.SetBool("run_right", false);

						ballAnimator.SetBool("left", false);
						ballAnimator.SetBool("right", false);

						localSpeed = new Vector2(0, speedRun);

						joystickRightScale.Init(2.0f, 0.5f);
					}
				}
			}
		}
	}

	public void AddLives(int count)
	{
		// Adding lives is negative damage, so it reuses the same counter update and UI pulse.
		Damage(-count);
	}

	public void Damage(int count)
	{
		lives -= count;
		// Stopping the previous pulse first means rapid hits restart it instead of stacking.
		StopCoroutine("_Damage");
		StartCoroutine("_Damage", count);
	}

	private IEnumerator _Damage(int count)
	{
		// Grows the lives label from scale 1 to 2 over 0.25 s, updates the count, then shrinks it
		// back.
		GameController.self.lives_scale.Init(1, 2, 0.25f);
		GameController.self.tm_lives.text = lives.ToString();
		yield return new WaitForSeconds(0.25f);
		GameController.self.lives_scale.Init(2, 1, 0.25f);
	}
}
