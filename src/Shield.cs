/*
 * Holds a swordsman's shield health. TakeHit subtracts damage, then either plays an impact sound
 * or splits the shield into two fragments and notifies SwordsmanMove. Fire damage marks the shield
 * as burning and schedules a burn break two seconds later. The is_broken flag turns whichever
 * break path runs second into a no-op.
 */
using DG.Tweening;
using UnityEngine;

public class Shield : MonoBehaviour
{
	public float hp;
	public SwordsmanMove swordsman_script;
	private bool is_broken;
	public GameObject part_1;
	public GameObject part_2;
	public AudioClip[] impact_sounds;
	public AudioClip break_sound;
	private bool is_on_fire;
	void Start()
	{

	}

	public void TakeHit(int damage_type, float damage)
	{
		if (is_broken)
		{
			return;
		}
		if (damage_type == 1)
		{
			// Every fire hit schedules another delayed burn. Those calls return early once
			// is_broken is set.
			DOVirtual.DelayedCall(2f, () => { BurnShield(); });
			is_on_fire = true;
		}
		hp -= damage;
		if (hp <= 0f)
		{
			BreakShield();
		}
		else
		{
			if (GlobalVariables.sound == true)
			{
				AudioSource.PlayClipAtPoint(impact_sounds[Random.Range(0, impact_sounds.Length)], Vector3.zero);
			}
		}
	}
	private void BreakShield()
	{
		// A burning shield breaks through BurnShield, so both fragments carry flames.
		if (is_on_fire)
		{
			BurnShield();
			return;
		}
		if (is_broken)
		{
			return;
		}
		if (GlobalVariables.sound == true)
		{
			AudioSource.PlayClipAtPoint(break_sound, Vector3.zero);
		}
		is_broken = true;
		swordsman_script.BreakShield();
		// Fragments spawn 0.5 units to the left and right of the shield's centre.
		Vector2 pos = new Vector2(transform.position.x - 0.5f, transform.position.y);
		Instantiate(part_1, pos, transform.rotation);
		pos = new Vector2(transform.position.x + 0.5f, transform.position.y);
		Instantiate(part_2, pos, transform.rotation);
		gameObject.SetActive(false);
	}
	private void BurnShield()
	{
		if (is_broken)
		{
			return;
		}
		if (GlobalVariables.sound == true)
		{
			AudioSource.PlayClipAtPoint(break_sound, Vector3.zero);
		}
		is_broken = true;
		swordsman_script.BreakShield();
		Vector2 pos = new Vector2(transform.position.x - 0.5f, transform.position.y);
		GameObject part_shield = Instantiate(part_1, pos, transform.rotation);
		// The fire is parented to each fragment so it moves with the falling piece.
		Instantiate(Effects.instance.small_fire, part_shield.transform.position, part_shield.transform.rotation, part_shield.transform);
		pos = new Vector2(transform.position.x + 0.5f, transform.position.y);
		part_shield = Instantiate(part_2, pos, transform.rotation);
		Instantiate(Effects.instance.small_fire, part_shield.transform.position, part_shield.transform.rotation, part_shield.transform);
		gameObject.SetActive(false);
	}
	void Burn()
	{
		BurnShield();
	}
}
