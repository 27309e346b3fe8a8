/*
 * Spawns combat visuals: floating score and headshot texts, blood, fire, poison, and debris from
 * wooden shields. Callers reach it through the static instance set in Awake. Each method
 * instantiates a prefab at the given spot, and some parent the result so it follows a body part or
 * the blade.
 */
using UnityEngine;
using static GlobalVariables;

public class Effects : MonoBehaviour
{
	[Header("Fire effects")]
	public GameObject fire;
	public GameObject instantly_burn_fire;
	[Header("Ice effects")]
	public GameObject[] ice_crystals;
	[Header("Poison effects")]
	public GameObject poison_effect;
	public GameObject poison_dead;
	public GameObject poison_bullets;
	public ParticleSystem plus_1;
	public ParticleSystem headshot;
	public GameObject[] blood_particles;
	public Sprite[] ice_body_sprites;
	public Sprite[] body_sprites;
	[Header("Enemy wood shilds")]
	public GameObject small_fire;
	public GameObject sparks;
	public GameObject wood_chips_1_3;
	public GameObject wood_chips_4_8;

	public static Effects instance { get; private set; }
	private string headshot_floating_text;
	private void Awake()
	{
		instance = this;
	}
	public void SpawnPlusOne(Vector2 pos)
	{
		FloatingTextController.CreateFloatingText("+1", pos);
	}
	public void ShowHeadShotEffect(Vector2 pos)
	{
		// Chooses the label from the current headshot streak. A streak of 2 gives DOUBLE KILL, 3
		// gives MULTI KILL, 4 gives MEGA KILL, and 5 or more gives ULTRA KILL. Any other count
		// gives HEADSHOT.
		if (Player_statistics.headshots_in_row == 2)
		{
			headshot_floating_text = "DOUBLE KILL";
		}
		else if (Player_statistics.headshots_in_row == 3)
		{
			headshot_floating_text = "MULTI KILL";
		}
		else if (Player_statistics.headshots_in_row == 4)
		{
			headshot_floating_text = "MEGA KILL";
		}
		else if (Player_statistics.headshots_in_row >= 5)
		{
			headshot_floating_text = "ULTRA KILL";
		}
		else
		{
			headshot_floating_text = "HEADSHOT";
		}

		FloatingTextController.CreateFloatingHeadshot(headshot_floating_text, pos);
	}
	public void SpawnBlood(Transform body_part, Transform blade, float arrow_z)
	{
		// Part names other than body and head fall back to index 0.
		int index = 0;
		if (body_part.name == "body") index = 0;
		else if (body_part.name == "head") index = 2;
		GameObject blood = Instantiate(blood_particles[index], blade.position, body_part.rotation);
		// Replaces the spawn rotation so the spray is aimed by the arrow's z angle. Parenting then
		// keeps it stuck to the part that was hit.
		blood.transform.rotation = Quaternion.Euler(new Vector3(arrow_z, -90f, 0f));
		blood.transform.SetParent(body_part);
	}
	public void SpawnBloodFromSpear(Transform body_part, Transform blade, float arrow_z)
	{
		GameObject blood = Instantiate(blood_particles[3], blade.position, body_part.rotation);
		// Same approach as SpawnBlood, but the angle is negated, the yaw is 90, and the blood
		// sticks to the blade rather than the body.
		blood.transform.rotation = Quaternion.Euler(new Vector3(-arrow_z, 90f, 0f));
		blood.transform.SetParent(blade);
	}
	//создает огонь на части тела врага
	public void BurnDeadEffect(Transform body_part)
	{
		Instantiate(fire, body_part.position, body_part.rotation, body_part);
	}
	//создает зеленое облако и ядовитые частицы при смерти
	public void PoisonDeadEffect(Transform body_part)
	{
		// The cloud is parented to this object, while the particle burst is left at the scene
		// root.
		Instantiate(poison_dead, body_part.position, body_part.rotation, transform);
		Instantiate(poison_bullets, body_part.position, body_part.rotation);
	}
	public void SpawnSparks(Vector3 pos)
	{
		Instantiate(sparks, pos, transform.rotation);
	}
	public void SpawnSmallWoodChips(Vector3 pos)
	{
		// Chips keep the prefab's own rotation, whereas sparks take this object's rotation.
		Instantiate(wood_chips_1_3, pos, wood_chips_1_3.transform.rotation);
	}
	public void SpawnBigWoodChips(Vector3 pos)
	{
		Instantiate(wood_chips_4_8, pos, wood_chips_4_8.transform.rotation);
	}
}
