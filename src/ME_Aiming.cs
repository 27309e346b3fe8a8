/*
 * Drives an enemy archer that keeps firing at target_x, target_y. StartShooting waits 1 to 3
 * seconds; FindAngleAndPower picks an angle and solves the launch speed; the Rotate coroutine
 * turns arms, head and bow and draws the string over half a second; LaunchingArrow fires half a
 * second later and starts the cycle again. KillEnemy sets is_Dead, which the shooting steps check,
 * cancels pending calls and lets the bow and arrow fall away.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ME_Aiming : MonoBehaviour {

	public Transform R_arm,L_arm,R_arm_part,head,L_arm_part,bow,bow_point;
	public SpriteRenderer R_arm_spr_rnd;
	public LineRenderer bowstring;
	private float k;
	float offset;
	public GameObject arrow,bullet;
	Transform target;
	float previousAngle,angle,power,startTime,distance;
	bool is_Dead;

	[HideInInspector]
	public float target_x, target_y;
	[HideInInspector]
	public bool is_left_enemy;

	public AudioClip[] lunching_arrow_sound;


	void Start(){
		k = 0.4334147f;
		angle = 0;
		bowstring.SetVertexCount (3);
		bowstring.sortingOrder = 3;
		StartShooting();
	}

	void StartShooting(){
		if (is_Dead)
			return;
		Invoke ("FindAngleAndPower", Random.Range (1.0f, 3.0f));
	}

	void FindAngleAndPower(){
		if (is_Dead)
			return;
		Reset_R_arm_part ();

		arrow.SetActive (true);
		previousAngle = angle;
		arrow.SetActive (true);
		float Xt = target_x, Yt = target_y;
		float Xs = transform.position.x, Ys = transform.position.y;
		Vector2 v2 = new Vector2 (Xs - Xt, Ys - Yt);
		v2.Normalize();
		float v2_angle = Mathf.Asin (v2.y) * Mathf.Rad2Deg;
		// Float Random.Range: from -60 up to 5 degrees below the elevation of the shooter as seen
		// from the target, mirrored for a left-side enemy.
		angle = Random.Range (-60, v2_angle - 5);
		if (is_left_enemy)
			angle = -angle;
		float dx = Xt - Xs;
		// Projectile equation with g 9.81: sqr is the squared flight time to reach Yt and power
		// the launch speed. Example, left enemy, angle 45, dx 36, equal heights: sqr about 7.34,
		// power about 18.8, distance 3.13; a right-side enemy gets negative dx and power.
		float sqr = 2 * (Ys + (Xt - Xs) * Mathf.Tan (angle * Mathf.Deg2Rad) - Yt) / 9.81f, sqrt = Mathf.Sqrt (sqr);
		power = dx / sqrt / Mathf.Cos (angle * Mathf.Deg2Rad);
		distance = power / 6;
		if (distance > 6)
			distance = 6;
		startTime = Time.time;
		StartCoroutine ("Rotate");
	}

	IEnumerator Rotate() {
		if (is_Dead) {
			StopCoroutine ("Rotate");
			yield return null;
		}
		float current_angle = -500;
		float t = 0;
		while (t <= 1) {
			// t reaches 1 after 0.5 seconds; Lerp clamps it, so the last frame lands exactly on
			// angle and distance.
			t = (Time.time - startTime) / 0.5f;
			current_angle = Mathf.Lerp(previousAngle, angle, t);
			float current_distance = Mathf.Lerp(0, distance, t);
			RotateHandsAndBow(current_angle, current_distance);
			yield return null;
		}
		Invoke ("LaunchingArrow", 0.5f);
	}

	private void RotateHandsAndBow(float a, float d) {
		if (is_Dead)
			return;
		if (a < 25 && a > -25) {
			head.rotation = Quaternion.AngleAxis (a, Vector3.forward);
		}
		if (!is_left_enemy)
			a = a + -90;
		else
			a = a + 90;
		R_arm.rotation = Quaternion.AngleAxis(a, Vector3.forward);
		if (!is_left_enemy)
			a = a - -90;
		else
			a = a - 90;
		// asin is the angle whose sine is k times sin(a), and b is 180 minus asin and a, as in a
		// triangle. Example, right-side a of -30: asin about -12.5, b 222.5, then 132.5 after the
		// shift.
		float sin = k * Mathf.Sin (a * Mathf.Deg2Rad);
		float asin = Mathf.Asin (sin) * Mathf.Rad2Deg;

		float b = 180 - asin - a;
		if (!is_left_enemy)
			b = b - 90;
		else
			b = b + 90;
		L_arm.rotation = Quaternion.AngleAxis (- b, Vector3.forward);

		offset = R_arm.InverseTransformPoint (bow_point.position).y + 1.607f;
		if (!is_left_enemy)
			R_arm_part.localPosition = new Vector2 (0, offset + (- d / 4));
		else
			R_arm_part.localPosition = new Vector2 (0, offset + (d / 4));

		// The arm sprite hides once the drawn-back part moves above 0.029 in local y.
		if (R_arm_part.localPosition.y > 0.029f)
			R_arm_spr_rnd.enabled = false;
		else 
			R_arm_spr_rnd.enabled = true;
		
		bow.localRotation = Quaternion.Euler(new Vector3 (0, 0, - (90 + asin)));

		if (!is_left_enemy)
			bowstring.SetPosition (1, new Vector3 (-0.4f + d / 4, 0.1f, 0));
		else
			bowstring.SetPosition (1, new Vector3 (-0.4f - d / 4, -0.1f, 0));
	}

	private void LaunchingArrow() {
		if (is_Dead)
			return;
		arrow.SetActive (false);
		float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
		float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
		// Integer Random.Range, so power changes by -4 to 3 before launch.
		power += Random.Range (-4, 4);
		GameObject arrowObj = Instantiate (bullet, arrow.transform.position, arrow.transform.rotation);
		Vector2 v2 = new Vector2 (cos*195*power, sin*195*power);
		arrowObj.GetComponent<Rigidbody2D> ().AddForce (v2);
		if (GlobalVariables.sound)
			AudioSource.PlayClipAtPoint (lunching_arrow_sound [Random.Range (0, lunching_arrow_sound.Length)], Vector3.zero);
		ResetBowString ();
		StartShooting ();
	}

	void ResetBowString() {
		bowstring.SetPosition (0, new Vector3 (-0.4f, 1.38f, 0));
		bowstring.SetPosition (1, new Vector3 (-0.4f, 0.1f, 0));
		bowstring.SetPosition (2, new Vector3 (-0.4f, -1.38f, 0));
	}

	void Reset_R_arm_part() {
		float offset = R_arm.InverseTransformPoint (bow_point.position).y + 1.607f;
		R_arm_part.localPosition = new Vector2 (0, offset);
		R_arm_spr_rnd.enabled = true;
	}

	public void KillEnemy() {
		is_Dead = true;
		CancelInvoke ("FindAngleAndPower");
		CancelInvoke ("LaunchingArrow");
		// The arm part becomes dynamic and hinged so it hangs loose; the bow and arrow detach
		// separately after 0.1 to 0.3 seconds.
		R_arm_part.GetComponent<Rigidbody2D> ().isKinematic = false;
		R_arm_part.GetComponent<HingeJoint2D> ().enabled = true;
		ResetBowString ();
		R_arm_part.localPosition = new Vector2 (0, -0.76f);
		R_arm_spr_rnd.enabled = true;
		Invoke ("ReleaseArrow", Random.Range (0.1f, 0.3f));
		Invoke ("ReleaseBow", Random.Range (0.1f, 0.3f));
	}

	void PauseGame() {
		Time.timeScale = 0.2f;
	}

	void ReleaseBow() {
		bow.transform.SetParent (null);
		bow.GetComponent<Rigidbody2D> ().isKinematic = false;
		bow.GetComponent<Rigidbody2D> ().velocity = L_arm_part.GetComponent<Rigidbody2D> ().velocity;
		Destroy (bow.gameObject, 4.0f);
	}

	void ReleaseArrow() {
		arrow.transform.SetParent (null);
		arrow.GetComponent<Rigidbody2D> ().isKinematic = false;
		arrow.GetComponent<Rigidbody2D> ().velocity = R_arm_part.GetComponent<Rigidbody2D> ().velocity;
		Destroy (arrow, 4.0f);
	}

	public void DestroyEnemy() {
		Destroy (gameObject);
	}
}
