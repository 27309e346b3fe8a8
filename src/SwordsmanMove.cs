/*
 * Moves a swordsman enemy along x with DOTween toward a point three units right of the player. It
 * walks while holding a shield and runs otherwise, then triggers a random attack animation. Shield
 * breaks, freezes and deaths stop the tween with DOKill and then restart or end the motion. On
 * death the sword and shield are detached as physics bodies that carry the arm's velocity.
 */
using DG.Tweening;
using UnityEngine;

public class SwordsmanMove : MonoBehaviour
{
	E_hp hp;
	public AudioClip[] attack_sounds;
	public float walk_speed;
	public float run_speed;
	public bool with_shield;
	private float target_pos_x;
	public Rigidbody2D sword_rgb;
	public Rigidbody2D shield_rgb;
	public Rigidbody2D L_arm_part;
	public Rigidbody2D R_arm_part;
	public bool sword_in_right_hand;
	void Start()
	{
		// The target is fixed once at spawn, so later player movement does not change it.
		target_pos_x = SingleGameController_1.instance.player.transform.position.x + 3f;
		hp = transform.GetComponent<E_hp>();
		if (with_shield)
		{
			Walk();
		}
		else
		{
			Run();
		}
	}
	private void Walk()
	{
		hp.anim.SetTrigger("walk");
		// Enemies approach from the right, so the negated difference is the remaining distance.
		// For example, x of 10, a target of -12 and walk_speed of 2 give 11 seconds.
		float time = -(target_pos_x - transform.position.x) / walk_speed;
		// Any running tween is killed first so two DOMoveX tweens never fight over the position.
		transform.DOKill();
		transform.DOMoveX(target_pos_x, time).SetEase(Ease.Linear).OnComplete(StartAttack);
	}
	private void Run()
	{
		// A dead or frozen enemy does not move; UnFreeze calls this again later.
		if (hp.isDead || hp.current_state == E_hp.states.frozen)
		{
			return;
		}
		hp.anim.SetTrigger("run");
		float time = -(target_pos_x - transform.position.x) / run_speed;
		transform.DOKill();
		transform.DOMoveX(target_pos_x, time).SetEase(Ease.Linear).OnComplete(StartAttack);
	}
	private void StartAttack()
	{
		if (SingleGameController_1.instance.isPlayerDead)
		{
			// With the player dead, the swordsman moves on to a fixed x before swinging.
			transform.DOMoveX(-29.5f, 2f).SetEase(Ease.Linear).OnComplete(Attack);
			return;
		}
		if (GlobalVariables.sound == true)
		{
			AudioSource.PlayClipAtPoint(attack_sounds[Random.Range(0, attack_sounds.Length)], Vector3.zero);
		}
		if (with_shield)
		{
			Attack_with_shield();
		}
		else
		{
			Attack();
		}
	}
	private void Attack()
	{
		if (Random.value > 0.5f)
		{
			hp.anim.SetTrigger("attack_1");
		}
		else
		{
			hp.anim.SetTrigger("attack_2");
		}
	}
	private void Attack_with_shield()
	{
		if (Random.value > 0.5f)
		{
			hp.anim.SetTrigger("attack_with_shield_1");
		}
		else
		{
			hp.anim.SetTrigger("attack_with_shield_2");
		}
	}
	// Animation event of the attack clips: the blow lands on the player, if still alive.
	public void SwordHit()
	{
		if (SingleGameController_1.instance.isPlayerDead)
		{
			return;
		}
		SingleGameController_1.instance.player.GetComponentInChildren<PlayerCriticalPointD>().TakeHit(sword_rgb.position, sword_rgb.rotation);
	}
	public void BreakShield()
	{
		if (!with_shield)
		{
			return;
		}
		// Cleared first so repeat calls return early and UnFreeze chooses Run.
		with_shield = false;
		transform.DOKill();
		hp.anim.SetBool("with_shield", false);
		if (hp.current_state != E_hp.states.frozen)
		{
			hp.anim.SetTrigger("break_shield");
			// While frozen, no run is scheduled; UnFreeze starts one later because with_shield is
			// now false.
			Invoke("Run", 0.4f);
		}
	}
	public void StopMove()
	{
		transform.DOKill();
	}
	public void Freeze()
	{
		StopMove();
	}
	public void UnFreeze()
	{
		if (with_shield)
		{
			Walk();
		}
		else
		{
			Run();
		}
	}
	public void KillEnemy()
	{
		StopMove();
		// A frozen body drops its weapons at once; otherwise each release waits a random 0.1 to
		// 0.3 seconds.
		if (hp.current_state == E_hp.states.frozen)
		{
			ReleaseSword();
			ReleaseShield();
		}
		else
		{
			Invoke("ReleaseSword", Random.Range(0.1f, 0.3f));
			if (with_shield)
			{
				Invoke("ReleaseShield", Random.Range(0.1f, 0.3f));
			}
		}
	}
	private void ReleaseSword()
	{
		if (sword_rgb == null)
		{
			return;
		}
		sword_rgb.GetComponent<Transform>().SetParent(null);
		// Detaching the sword and making it non-kinematic lets physics take over from the animated
		// hand.
		sword_rgb.isKinematic = false;
		sword_rgb.GetComponent<CapsuleCollider2D>().isTrigger = false;
		sword_rgb.gameObject.layer = 21;
		if (sword_in_right_hand)
		{
			// The sword takes the velocity of the arm that holds it, so it keeps moving with the
			// fall.
			sword_rgb.velocity = R_arm_part.velocity;
		}
		else
		{
			sword_rgb.velocity = L_arm_part.velocity;
		}

	}
	public void ReleaseShield()
	{
		// A shield that has already broken off is not released again.
		if (!with_shield)
		{
			return;
		}
		if (shield_rgb == null)
		{
			return;
		}
		shield_rgb.GetComponent<Transform>().SetParent(null);
		shield_rgb.isKinematic = false;
		shield_rgb.velocity = L_arm_part.velocity;
	}
}
