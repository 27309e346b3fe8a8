/*
 * Controls the player warrior. RotateAimingBlog turns the two points of a drag into a throw power
 * and an aim angle, and tilts the head and body to match. LaunchSpear starts the throw animation.
 * LaunchSimpleSpear spawns the selected spear prefab and pushes it along the aim direction.
 * can_throw_spear gates throwing, and Update sets it back to true whenever the animator is not in
 * jump, crouch or the throw. Dodge plays jump or crouch behind a short timeJump cooldown.
 * KillPlayer drops the held spear and awards the opponent a point.
 */
using UnityEngine;
using DG.Tweening;

public partial class Viking_One_Player : MonoBehaviour
{
	Vector2 pos1, pos2;
	Vector2 fingerVector, previous_fingerVector, vDistance, directionVector, force;
	public static Viking_One_Player Instance;
	public Transform r_arm_part;

	public Transform head;
	public Transform body;
	public bool isAiming = false;
	float k;

	public GameObject spear;
	public GameObject[] spears;
	GameObject spearInstance;

	public bool is_Dead;
	public bool spear_is_active;

	float angle;
	float power;
	float distance;

	float offset;

	float D, deg, required_angle;

	public AudioClip[] lunching_arrow_sound;
	public Animator anim;
	public AnimationClip spear_throw_anim;

	public UnityEngine.UI.Text scoreTwoPlayer;
	int score = 0;

	public GameObject platform;

	bool can_throw_spear = false;

	float timeJump = 1;
	bool activeAim = true;
	bool startTimerJump = false;

	public GameObject win_Player;

    public PlayerEquipment equipment; //Карточка игрока с инвентарем

    // Use this for initialization
    void Start()
	{
		SingleGameController_1.instance.player = gameObject;
		can_throw_spear = true;
		Instance = this;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (startTimerJump)
			timeJump += Time.deltaTime;

		// While a jump or crouch plays, this returns early, so the dodge timer stays stopped; while
		// the throw plays, throwing stays blocked until ShowSpear.
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("jump") || anim.GetCurrentAnimatorStateInfo(0).IsName("crouch") || anim.GetCurrentAnimatorStateInfo(0).IsName("throw_spear"))
			return;

		startTimerJump = true;
		can_throw_spear = true;
	}

	void RotateAimingBlog()
	{
		if (!can_throw_spear) return;

		fingerVector = pos1 - pos2;

		// A drag vector that has not changed since the last applied rotation is ignored.
		if (previous_fingerVector == fingerVector) { return; }

		fingerVector.Normalize();

		// The drag is capped at 6 units, so power ranges from 0 to 852. A 3-unit drag gives 426.
		// Below 71 (a drag under 0.5 units), the aim does not rotate and LaunchSpear refuses to
		// throw.
		vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
		power = vDistance.magnitude * 142;
		Moving();
		if (power < 71)
		{
			return;
		}
		Rotating();
		previous_fingerVector = fingerVector;
	}

	public void RotateAimingBlog(Vector3 pos1, Vector3 pos2)
	{
		if (!can_throw_spear) return;

		fingerVector = pos1 - pos2;

		if (previous_fingerVector == fingerVector) { return; }

		fingerVector.Normalize();

		vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
		power = vDistance.magnitude * 142;
		Moving();
		if (power < 71)
		{
			return;
		}
		Rotating();
		previous_fingerVector = fingerVector;
	}

	void Moving()
	{
		distance = Vector2.Distance(pos1, pos2);
		if (distance > 6)
		{
			distance = 6;
		}
	}

	void Rotating()
	{
		// Angles above 65 are capped, and angles below -60 are reset to 0. The head then turns
		// within ±25 and the body within -50..45. For example, 40 turns the head 25 and the body
		// 40.
		angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg;
		if (angle > 65)
		{
			angle = 65;
		}
		else if (angle < -60)
		{
			angle = -0;
		}

		if (angle < 25 && angle > -25)
			head.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		else if (angle >= 25)
			head.rotation = Quaternion.AngleAxis(25, Vector3.forward);
		else
			head.rotation = Quaternion.AngleAxis(-25, Vector3.forward);

		if (angle > 45)
			body.rotation = Quaternion.AngleAxis(45, Vector3.forward);
		else if (angle < -50)
			body.rotation = Quaternion.AngleAxis(-50, Vector3.forward);
		else
			body.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

		// Unit vector at the clamped angle, which LaunchSimpleSpear scales into the throw force.
		directionVector = new Vector2(
				Mathf.Cos(angle * Mathf.Deg2Rad),
				Mathf.Sin(angle * Mathf.Deg2Rad)
		);
	}

	public void LaunchSpear()
	{
		if (power < 71) return;

		if (!can_throw_spear) return;

		anim.SetTrigger("throw_spear");
		can_throw_spear = false;
	}

	public void KillPlayer()
	{
		if (!is_Dead)
		{
			// анимированный труп
			anim.enabled = false;

			is_Dead = true;
			CancelInvoke("FindAngleAndPower");
			CancelInvoke("LaunchingArrow");
			ResetBowString();
			// The held spear drops after a random delay of 0.1 to 0.3 seconds.
			Invoke("ReleaseSpearAfterDeath", Random.Range(0.1f, 0.3f));

			// The point is scored only while the match is still running. The platform goes after
			// 0.1 seconds and this object after 4 seconds.
			if (!Multi_Score_Conroller.Instance.over_Game)
			{
				Multi_Score_Conroller.Instance.AddScore("two");
				Destroy(platform, 0.1f);
				Destroy(gameObject, 4);
			}
		}
	}

	void ResetBowString()
	{
	}

	void ReleaseSpearAfterDeath()
	{
		// only after death
		spear.transform.SetParent(null);
		spear.GetComponent<Rigidbody2D>().isKinematic = false;
		// The dropped spear keeps the arm's current velocity.
		spear.GetComponent<Rigidbody2D>().velocity =
			r_arm_part.GetComponent<Rigidbody2D>().velocity;
	}

	public void LaunchSimpleSpear()
	{
		spear.SetActive(false);
		// The prefab is picked by the inventory's current bow id. The force is 6*800=4800 along
		// the aim, plus a fixed spin.
		spearInstance = Instantiate(spears[PlayerInventory.current_bow_id], spear.transform.position, spear.transform.rotation);
		force = directionVector * 6f * 800f;
		spearInstance.GetComponent<Rigidbody2D>().AddForce(force);
		spearInstance.GetComponent<Rigidbody2D>().AddTorque(-500f);
		if (GlobalVariables.sound)
		{
			AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
		}

		Player_statistics.arrows_count++;
		// Shows the held spear again, and re-allows throwing, 0.1 seconds before the throw clip
		// ends.
		Invoke("ShowSpear", spear_throw_anim.length - 0.1f);
	}

	void ShowSpear()
	{
		spear.SetActive(true);
		can_throw_spear = true;
	}

	public void Dodge(string act)
	{
		if (is_Dead) return;
		// After a dodge, timeJump is 0 and stays there until Update sees the animator leave jump
		// or crouch.
		if (timeJump >= 0.05f)
		{
			if (act == "jump")
				anim.SetTrigger("jump");
			else if (act == "crouch")
				anim.SetTrigger("crouch");

			body.DORotate(Vector3.zero, 0.01f);
			head.DORotate(Vector3.zero, 0.01f);

			startTimerJump = false;
			timeJump = 0;
			activeAim = false;
			DisableCollider();
		}
	}

	public void DisableCollider()
	{

	}

	public void EnableCollider()
	{

	}

	/// <summary>
	/// Restores aiming and throwing after a jump, and turns the body and head back to zero over one
	/// second.
	/// </summary>
	public void EndAnimationJump()
	{
		startTimerJump = true;
		activeAim = true;
		can_throw_spear = true;

		body.DORotate(Vector3.zero, 0.01f);
		head.DORotate(Vector3.zero, 0.01f);

		StopCoroutine("Rotate");
		CancelInvoke("LaunchingArrow");

		body.DORotate(Vector3.zero, 1f);
		head.DORotate(Vector3.zero, 1f);
	}

	public void Winner()
	{
		win_Player.SetActive(true);
	}
}
