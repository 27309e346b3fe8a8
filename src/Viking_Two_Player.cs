/*
 * Drives one duelling fighter. A drag between two points sets throw power and an aim angle, which
 * turns the head and body and fixes the throw direction. LaunchSpear starts the throw animation,
 * and LaunchSimpleSpear spawns the flying spear while hiding the held one. Dodge plays jump or
 * crouch. Update blocks aiming during those states and the throw, and allows it again
 * afterwards. KillPlayer stops the animator, drops the held spear and scores for "one". The
 * trailing class only carries data about a slice through a 2D collider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public partial class Viking_Two_Player : MonoBehaviour {
	Vector2 pos1, pos2;
	Vector2 fingerVector, previous_fingerVector, vDistance, directionVector, force;

	/// <summary>
	/// Assigned in Start, so it is only valid after this fighter's Start has run.
	/// </summary>
	public static Viking_Two_Player Instance;
	public Transform r_arm_part;
	public Transform head;
	public Transform body;
	
	
	public bool isAiming = false;
	float k;
	public GameObject spear;
	public GameObject[] spears;
	GameObject spearInstance;
	public bool is_Dead = false;
	
	public bool spear_is_active =false;

	float angle, power, distance, offset, D, deg, required_angle;


	public AudioClip[] lunching_arrow_sound;
	public Animator anim;
	public AnimationClip spear_throw_anim;

	public Text scoreOnePlayer;
	private int score = 0;
	public GameObject platform;

	bool can_throw_spear = false;
	/// <summary>
	/// Starts at 1 so the first Dodge passes the 0.05 second check without waiting.
	/// </summary>
	float timeJump = 1;
	bool activeAim = true;
	bool startTimerJump = false;
	public GameObject win_Player;
	public PlayerEquipment equipment;

	private void Start()
	{
		// Registers this fighter with the single-game controller before throwing is enabled.
		SingleGameController_1.instance.player = gameObject;
		can_throw_spear = true;
		Instance = this;
	}

	private void Update()
	{
		if (startTimerJump)
		{
			timeJump += Time.deltaTime;
		}
		
		// Blocks the throw re-enable while a dodge or the throw animation plays. In any other state,
		// throwing is allowed again and the dodge timer runs every frame.
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("jump") || 
			anim.GetCurrentAnimatorStateInfo(0).IsName("crouch") ||
			anim.GetCurrentAnimatorStateInfo(0).IsName("throw_spear"))
		{
			return;
		}
		else
		{
			startTimerJump = true;
			can_throw_spear = true;
		}
	}

	private void RotateAimingBlog()
	{
		if (!can_throw_spear) return;
		fingerVector = pos2 - pos1;


		// Skips all work when the drag has not changed since the last call.
		if (previous_fingerVector == fingerVector)
			return;

		fingerVector.Normalize();
		// The drag length is capped at 6, so power ranges from 0 to 852. For example, a drag of 2
		// units gives a power of 284.
		vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
		power = (vDistance.magnitude * 142f);
		Moving();
		 

		

		Rotating();

		previous_fingerVector = fingerVector;
	}

	public void RotateAimingBlog(Vector3 pos1, Vector3 pos2)
	{
		if (!can_throw_spear)
			return;
		fingerVector = pos2 - pos1;


		if (previous_fingerVector == fingerVector)
			return;

		fingerVector.Normalize();
		vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
		power = (vDistance.magnitude * 142f);
		Moving();



		Rotating();

		previous_fingerVector = fingerVector;
	}


	void Moving()
	{
		distance = Vector2.Distance(pos1, pos2);

		if (distance > 6)
			distance = 6;
	}
	
	private void Rotating()
	{
		angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg;

		// Limits the aim before posing the fighter. At 70 degrees, the angle becomes 65, the head
		// turns 25 and the body turns 45. At 10 degrees, both head and body turn 10.
		if (angle > 65f)
			angle = 65f;
		else if (angle < (-60f))
			angle = -0f;

		if (angle < 25f && angle > -25f)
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



		// Unit vector from the clamped angle, which LaunchSimpleSpear negates to get the throw
		// direction.
		directionVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
	}


	public void LaunchSpear()
	{
		// 71 equals 0.5 times 142, so drags shorter than half a unit do nothing.
		if (power >= 71 && can_throw_spear)
		{
			anim.SetTrigger("throw_spear");
			can_throw_spear = false;
		}

	}

	#region PUBLICS 

	//Kill Process
	public void KillPlayer()
	{
		if (!is_Dead)
		{
			anim.enabled = false;

			is_Dead = true;

			CancelInvoke("FindAngleAndPower");
			CancelInvoke("LaunchingArrow");



			ResetBowString();


			// Short random delay before the held spear drops, so it falls apart from the body.
			Invoke("ReleaseSpearAfterDeath", Random.Range(0.1f, 0.3f));

			// Scores and removes the fighter only while the match is still running.
			if (!Multi_Score_Conroller.Instance.over_Game)
			{
				Multi_Score_Conroller.Instance.AddScore("one");
				Destroy(platform, 0.1f);
				Destroy(gameObject, 4f);
			}
		}
	}


	void ResetBowString()
	{


	}

	private void ReleaseSpearAfterDeath()
	{
		spear.transform.SetParent(null);
		spear.GetComponent<Rigidbody2D>().isKinematic = false;
		// The dropped spear takes the arm's current velocity.
		spear.GetComponent<Rigidbody2D>().velocity = r_arm_part.GetComponent<Rigidbody2D>().velocity;

	}




	


	public void LaunchSimpleSpear()
	{

		spear.SetActive(false);
		


		// The prefab index comes from PlayerInventory.current_bow_id, so it must be within the
		// spears array.
		spearInstance = Instantiate(spears[PlayerInventory.current_bow_id], spear.transform.position, spear.transform.rotation);
		// Throw strength is fixed at 4800, whatever the drag power. At angle 0 the force is
		// (-4800, 0).
		force = -directionVector * 6 * 800;


		spearInstance.tag = "e_arrow";

		spearInstance.GetComponent<Rigidbody2D>().AddForce(force);
		spearInstance.GetComponent<Rigidbody2D>().AddTorque(500);

		if (GlobalVariables.sound) AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);


		// Brings the held spear back 0.1 seconds before the throw clip ends.
		Invoke("ShowSpear", spear_throw_anim.length - 0.1f);
	}

	void ShowSpear()
	{
		spear.SetActive(true);
		can_throw_spear = true;
	}

	//Player Dodge Jump | Crouch Functions
	public void Dodge(string act)
	{
		if (is_Dead) return;

			// The timer is reset to 0 here and restarts only after the dodge animation ends, so
			// each dodge needs at least 0.05 seconds after that.
			if (timeJump >= 0.05f)
			{
				if (act == "jump")
					anim.SetTrigger("jump");
				else if (act == "crouch")
					anim.SetTrigger("crouch");

			// Snaps the head and body upright almost at once so the dodge plays from a neutral
			// pose.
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

	public void EndAnimationJump()
	{
		startTimerJump = true;
		activeAim = true;
		can_throw_spear = true;
		body.DORotate(Vector3.zero, 0.01f);
		head.DORotate(Vector3.zero, 0.01f);



		StopCoroutine("Rotate");
		CancelInvoke("LaunchingArrow");
		// A slower one-second tween back to upright follows the instant snap.
		body.DORotate(Vector3.zero, 1f);
		head.DORotate(Vector3.zero, 1);
	}

#endregion


	public void Winner()
	{
		win_Player.SetActive(true);
	}


}

/// <summary>
/// Holds where a cut entered and left a 2D collider, and which object it cut.
/// </summary>
public class SpriteSlicer2DSliceInfo
{
    public GameObject SlicedObject { get; set; }

	/// The entry point of the 2D vertex inside the 2D collider in world space.
    public Vector2 SliceEnterWorldPosition { get; set; }

	/// The exit point of the 2D vertex inside the 2D collider in world space.
    public Vector2 SliceExitWorldPosition { get; set; }

	/// The collider children objects that will be destroyed if any.
    private List<GameObject> m_ChildObjects = new List<GameObject>();
    public List<GameObject> ChildObjects
    {
        get { return m_ChildObjects; }
        set { m_ChildObjects = value; }
    }
}
