/*
 * Moves an opponent whose behaviour Init rolls at random. A runner charges at the player, a
 * defender shadows the player's x, and a kicker launches one sliding tackle. Awake re-enables the
 * tackle trigger that Player switches off on contact. While Player.self.falling is set, every
 * opponent stands still. Opponents deactivate above y = 200, and each frame their z is derived
 * from y.
 */
using UnityEngine;

public class PlayerEnemy : MonoBehaviour
{
	public enum Type
	{
		runner,
		defense,
		kick
	}

	private Vector3 _speed;

	private Animator animator;

	public Type type;

	// run

	private float runSpeed;
	/// <summary>
	/// Runners whose speed exceeds this break into a run.
	/// </summary>
	private float runThreshold = 20;

	// defense

	private float defenseVel;
	/// <summary>
	/// SmoothDamp time for defenders, rerolled in Init to between 0.2 and 0.7 s.
	/// </summary>
	private float defenseSpeed = 1;

	// kick

	private bool kicked;
	private Vector2 kickVel;
	/// <summary>
	/// Flying speed of a kicker's tackle, in units per second.
	/// </summary>
	private float kickSpeed = 140;

	private GameObject shadow;


	void Awake()
	{
		animator = GetComponent<Animator>();
		shadow = transform.Find("shadow").gameObject;

		// reset trigger

		if (transform.Find("trigger") != null)
			transform.Find("trigger").collider2D.enabled = true;

		// head switch

		Switch head = transform.Find("body/neck/head").GetComponent<Switch>();

		if (head != null)
			head.Set("head-back");

		// shield

		transform.Find("body/body/shield").gameObject.SetActive(false);
	}

	public void Init()
	{
		// The integer Range over the enum's name count gives 0 to 2, so each type is equally
		// likely.
		type = (Type) Random.Range(0, System.Enum.GetNames(typeof(Type)).Length);

		// reset

		runSpeed = Random.Range(60f, 120f);
		_speed = Vector2.zero;
		animator.Play("base.walk", 0, 0);
		animator.SetBool("backwards", true);
		defenseSpeed = Random.Range(0.2f, 0.7f);
		kicked = false;
		transform.rotation = Quaternion.identity;

		// sombra

		shadow.SetActive(true);
	}

	void Update()
	{
		if (!Player.self.falling)
		{
			if (type == Type.runner)
			{
				// rompe a correr

				if (runSpeed > runThreshold && Vector2.Distance(Player.self.transform.position, transform.position) < 300)
				{
					animator.SetBool("run", true);
					// For example, a speed of 100 gives 100/20·0.25 + 0.75 = 2.0.
					animator.speed = _speed.magnitude / 20 * 0.25f + 0.75f;

					// Retargets only while more than 50 below the player, so close in it keeps its
					// last heading and can be dodged.
					if (transform.position.y < Player.self.transform.position.y - 50)
					{
						_speed = ((Vector2) Player.self.transform.position - (Vector2) transform.position).normalized * runSpeed;
					}
				}
				else
				{
					animator.SetBool("run", false);
					animator.speed = _speed.y * 0.25f;
				}

				transform.position += _speed * Time.deltaTime;
			}
			else if (type == Type.defense)
			{
				animator.speed = 2;
				animator.SetBool("run", false);

				// Tracks the player's x whenever the player is less than 150 above it, including
				// after the player has passed.
				if (Player.self.transform.position.y - transform.position.y < 150)
				{
					transform.position = new Vector3(Mathf.SmoothDamp(transform.position.x, Player.self.transform.position.x, ref defenseVel, defenseSpeed), transform.position.y, transform.position.z);
				}
			}
			else if (type == Type.kick)
			{
				animator.SetBool("run", false);

				if (!kicked)
				{
					if (Player.self.transform.position.y - transform.position.y < 100)
					{
						kicked = true;
						// Aims 50 units below the player, and the kicked flag limits this to a
						// single launch.
						kickVel = ((Vector2) Player.self.transform.position - new Vector2(0, 50) - (Vector2) transform.position).normalized * kickSpeed;

						if (transform.position.x < Player.self.transform.position.x)
						{
							animator.SetTrigger("kick_right");
							// Rotates the body so its facing axis points along the flight
							// direction.
							transform.rotation = Quaternion.FromToRotation(Vector3.right, kickVel);
						}
						else
						{
							animator.SetTrigger("kick_left");
							transform.rotation = Quaternion.FromToRotation(Vector3.left, kickVel);
						}

						shadow.SetActive(false);
					}
				}
				else
				{
					transform.position += (Vector3) kickVel * Time.deltaTime;
				}
			}
		}
		else
		{
			animator.speed = 1;
			animator.SetBool("run", false);
		}

		// limpieza

		if (transform.position.y > 200)
		{
			gameObject.SetActive(false);
		}

		// For example, y = 100 gives z = 15, so depth follows screen height.
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y - 85);
	}
}
