/*
 * Swordsman mover whose target_pos_x is set in the inspector. It walks when it has a shield and
 * runs when it does not, then attacks with the matching pair of animations. BreakShield stops the
 * current tween and switches to running after half a second. Run does not check for death or
 * freezing.
 */
using DG.Tweening;
using UnityEngine;

public class SwordsmanWithShield_test : MonoBehaviour
{
	E_hp hp;
	public AudioClip[] attack_sounds;
	public float target_pos_x;
	public float walk_speed;
	public float run_speed;
	public bool with_shield;
	void Start()
	{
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
		float time = -(target_pos_x - transform.position.x) / walk_speed;
		transform.DOKill();
		transform.DOMoveX(target_pos_x, time).SetEase(Ease.Linear).OnComplete(StartAttack);
	}
	private void Run()
	{
		hp.anim.SetTrigger("run");
		float time = -(target_pos_x - transform.position.x) / run_speed;
		transform.DOKill();
		transform.DOMoveX(target_pos_x, time).SetEase(Ease.Linear).OnComplete(StartAttack);
	}
	private void StartAttack()
	{
		if (SingleGameController_1.instance.isPlayerDead)
		{
			// If the player is dead, it moves to x -30 and then plays a plain attack, even when it
			// still has a shield.
			transform.DOMoveX(-30f, 2f).SetEase(Ease.Linear).OnComplete(Attack);
			return;
		}
		if (GlobalVariables.sound == true)
		{
			AudioSource.PlayClipAtPoint(attack_sounds[Random.Range(0, attack_sounds.Length)], Vector3.zero);
		}
		if (!with_shield)
		{
			Attack();
		}
		else
		{
			Attack_with_shield();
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
	public void BreakShield()
	{
		// Nothing prevents a second call; each call kills the tween and schedules Run again.
		transform.DOKill();
		hp.anim.SetTrigger("break_shield");
		with_shield = false;
		Invoke("Run", 0.5f);
	}
	public void StopMove()
	{
		transform.DOKill();
	}
}
