/*
 * Draws the aiming hint during a drag, either as a line between two markers or as a pool of dots
 * placed along the predicted flight arc. ShowAimingTip is the per-drag entry point, and releasing
 * the mouse button in Update hides whatever is shown. Start builds the dot pool once.
 * setTrajectoryPoints moves the dots along the arc, hides them past the first blocking collider,
 * and leaves the arc time that TimeAxeFlying reports.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class AimTips : MonoBehaviour
{
	Vector2 previous_directionVector;
	Vector2 force;
	Vector3 start_pos;
	public GameObject point_1;
	public GameObject point_2;

    public LineRenderer line_rnd;

    [Header("degrees_text")]
    bool is_line_active;

    public GameObject TrajectoryPointPrefeb;
	public GameObject TrajectoryPointPrefeb_red;

    public List<GameObject> trajectoryPoints = new List<GameObject>();

    float timeFlyAxe;
    float vDistance;

    float previous_distance;

    bool is_TrajectoryPoints_active;

    public bool show_line;

    public bool show_trajectory;

    public bool use_red_line = false;


    public int numOfTrajectoryPoints = 200;

    public bool isMultiplayer;

    /// <summary>
    /// Holds the layer index from NameToLayer rather than a bit mask, so it is compared directly
    /// with gameObject.layer.
    /// </summary>
    LayerMask shield_layer;

    public static AimTips instance { get; private set; }

    private void Awake()
    {
        // The last AimTips to wake becomes the shared instance.
        instance = this;
    }

    private void Start()
	{
            shield_layer = LayerMask.NameToLayer("Shield");

       
            

		// Both branches end with trajectory on and line off; the setting only decides whether the
		// dots are visible. With the tip off the dots are still placed, just transparent, so
		// TimeAxeFlying keeps getting updated.
		if (GlobalVariables.aiming_tip == 1)
		{
                show_trajectory = true;
                show_line = false;
                if (!isMultiplayer)
                {
                    CreateTrajectoryPoints(true);
                }
                else
                {
                    CreateTrajectoryPoints(true);
                }
            
		}
		else
		{
                if (!isMultiplayer)
                {
                    CreateTrajectoryPoints(false);
                }
                else
                {
                    CreateTrajectoryPoints(false);
                }
                show_trajectory = true;
                show_line = false;
            
			
		}
	}

	public void CreateTrajectoryPoints(bool enable)
	{
		// Clear drops the references only; dots made by an earlier call stay in the scene.
		trajectoryPoints.Clear();

		for (int i = 0; i < numOfTrajectoryPoints; i++)
		{
			GameObject dot;
			// Red dots keep the prefab colour whatever enable says. Normal dots turn fully
			// transparent when disabled, opaque white in single player, and keep the prefab colour
			// in multiplayer.
			if (use_red_line)
			{
				dot = Instantiate(TrajectoryPointPrefeb_red);
			}
			else
			{
				dot = Instantiate(TrajectoryPointPrefeb);
				if (!enable)
				{
					dot.GetComponent<SpriteRenderer>().color = new Color32(0,0,0,0);
				}
				else if (!isMultiplayer)
				{
					dot.GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);
				}
            }
			dot.SetActive(false);
			trajectoryPoints.Add(dot);
		}

	}

	public void ShowAimingTip(Vector2 pos, float distance, Vector2 direction, Vector3 arrow_pos)
	{
		if (show_line)
		{
			ShowLine(pos, distance);
		}
		if (show_trajectory)
		{
			ShowTrajectoryPoints(distance, direction, arrow_pos);
		}
		else
		{
			DeactivateTrajectoryPoints();
		}
	}

	private void Update()
	{
		// Releasing the mouse button ends the aim and hides both hints.
		if (Input.GetMouseButtonUp(0))
		{
			if (is_line_active)
			{
				DeactivatePoits();
			}
			if (is_TrajectoryPoints_active)
			{
				DeactivateTrajectoryPoints();
			}
		}
	}

	private void ActivatePoits(Vector2 pos)
	{
		is_line_active = true;
		point_1.SetActive(true);
		point_2.SetActive(true);
		Vector2 pos_2 = new Vector2(pos.x, pos.y);
        line_rnd.positionCount = 2;
        line_rnd.SetPosition(0, pos_2);
        line_rnd.SetPosition(1, pos_2);
		point_1.transform.position = pos_2;
		point_2.transform.position = pos_2;

	}

	private void ShowLine(Vector2 pos, float distance)
	{
		if (!is_line_active)
		{
			ActivatePoits(pos);
		}
		Vector2 pos_2 = new Vector2(pos.x, pos.y);
		point_2.transform.position = pos_2;
        line_rnd.SetPosition(1, pos_2);
        // Width shrinks as the drag grows: distance 1 gives 0.5, distance 4 gives 0.25 and
        // distance 7 gives 0.
        line_rnd.startWidth = (7-distance)/12;
        line_rnd.endWidth = (7-distance)/12;
    }

	private void DeactivatePoits()
	{
		point_1.SetActive(false);
		point_2.SetActive(false);
        line_rnd.positionCount = 0;
        is_line_active = false;
	}


    void ActivateTrajectoryPoints()
    {
        for (int i = 0; i < trajectoryPoints.Count; i++)
        {
            trajectoryPoints[i].SetActive(true);
        }
        is_TrajectoryPoints_active = true;
    }

    void ShowTrajectoryPoints(float distance, Vector2 direction, Vector3 arrow_pos)
    {
        if (!show_trajectory)
            return;

        // Skips all placement and raycasts when the aim has not changed since the last call.
        if (previous_directionVector == direction && previous_distance == distance)
            return;

        if (!is_TrajectoryPoints_active)
            ActivateTrajectoryPoints();

        // Launch velocity grows with the square of the drag: direction (1,0) and distance 2 give 4
        // × 142 / 202 ≈ 2.81 along x.
        force = direction * distance * distance * 142.0f / 202.0f;
        start_pos = arrow_pos;
        setTrajectoryPoints(start_pos, force);
        previous_directionVector = direction;
        previous_distance = distance;
    }

    public void DeactivateTrajectoryPoints()
    {
        for (int i = 0; i < trajectoryPoints.Count; i++)
        {
            trajectoryPoints[i].SetActive(false);
        }
        is_TrajectoryPoints_active = false;
    }

    private void setTrajectoryPoints(Vector3 pStartPosition, Vector2 pVelocity)
    {
        float velocity = Mathf.Sqrt((pVelocity.x * pVelocity.x) + (pVelocity.y * pVelocity.y));
        float angle = Mathf.Rad2Deg * (Mathf.Atan2(pVelocity.y, pVelocity.x));
        float fTime = 0;

        // Points are sampled every 0.01 seconds starting at t = 0.01, so 200 points cover about 2
        // seconds of flight.
        fTime += 0.01f;
        for (int i = 0; i < numOfTrajectoryPoints; i++)
        {
            float dx = velocity * fTime * Mathf.Cos(angle * Mathf.Deg2Rad);
            // Projectile arc with the 2D gravity magnitude pulling straight down; every dot sits
            // at z 2.
            float dy = velocity * fTime * Mathf.Sin(angle * Mathf.Deg2Rad) - (Physics2D.gravity.magnitude * fTime * fTime / 2.0f);
            Vector3 pos = new Vector3(pStartPosition.x + dx,
                                      pStartPosition.y + dy,
                                      2);
            trajectoryPoints[i].transform.position = pos;

            //rotate red line
            if (use_red_line)
            {
                trajectoryPoints[i].transform.eulerAngles = new Vector3(0, 0,
                    (Mathf.Atan2(pVelocity.y - Physics.gravity.magnitude * fTime, pVelocity.x) * Mathf.Rad2Deg));
            }

            // A ray with zero direction acts as a point test and returns a collider that contains
            // this point.
            RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);
            trajectoryPoints[i].SetActive(true);
            // Any collider other than the shield layer, enemy_platform, bow or e_arms ends the
            // arc. This dot and all later ones are hidden and the loop stops, leaving timeFlyAxe
            // at this dot's time.
            if (hit.collider && hit.collider.gameObject.layer != shield_layer && hit.collider.gameObject.name != "enemy_platform" && hit.collider.gameObject.name != "bow" && hit.collider.gameObject.tag != "e_arms")
            {
                for (int j = i; j < numOfTrajectoryPoints; j++)
                {
                    if (trajectoryPoints[j] != null)
                    {
                        trajectoryPoints[j].SetActive(false);
                    }
                }
                break;
            }

            // Inside the player's own shield the tail is hidden but the loop goes on, and the next
            // pass shows its own dot again, so only the dots within that shield stay hidden.
            if(hit.collider && hit.collider.gameObject.layer == shield_layer && hit.collider.GetComponent<DetectPlayer>() && hit.collider.GetComponent<DetectPlayer>().IdPlayer == playerId)
            {
                for (int j = i; j < numOfTrajectoryPoints; j++)
                    {
                        if (trajectoryPoints[j] != null)
                        {
                            trajectoryPoints[j].SetActive(false);
                        }
                    }
            }

            fTime += 0.01f;
            timeFlyAxe = fTime;
        }
    }

    public float timeP;

    public int playerId;

    public float TimeAxeFlying()
    {
        // If the arc is blocked at the 100th dot, timeFlyAxe is 1.00 and this returns 0.45; an
        // unblocked 200-dot arc gives 2.01 and returns 0.955.
        return timeFlyAxe / 2.0f - 0.05f;
    }
}
