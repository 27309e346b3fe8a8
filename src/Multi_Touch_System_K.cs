/*
 * Reads touches each frame and hands each finger to a player according to the side of the world
 * where its press began: x below zero goes to player one, x above zero to player two. The touch at
 * index 0 is latched as fid1 and the touch at index 1 as fid2. For a latched finger, a press
 * starts aiming and shows the spear, a drag rotates the aim from the press point to the current
 * point, and a release stops aiming and launches the spear. A dead player, or one that is not
 * aiming, is skipped. Nothing runs while PauseGame reports paused.
 */
using UnityEngine;

public partial class Multi_Touch_System_K : MonoBehaviour
{
    /// <summary>
    /// pos1 and pos2 are the press and current world points of finger fid1, and pos3 and pos4 are
    /// the same for fid2.
    /// </summary>
    Vector2 pos1, pos2, pos3, pos4;
    /// <summary>
    /// Holds -1 until a touch is latched into it.
    /// </summary>
    int fid1;
    int fid2;
    /// <summary>
    /// While true, the next touch seen at index 0 (or index 1 for secondtap) is latched as that
    /// slot's finger.
    /// </summary>
    bool firsttap;
    bool secondtap;
    bool secondtapUp;

    void Start()
    {
        fid1 = -1;
        fid2 = -1;
        firsttap = true;
        secondtap = true;
        secondtapUp = false;
    }

    void Update()
    {
        if(PauseGame.instance.isPaused)
        {
            return;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            // Any new touch reopens both latches, so both slots are re-read from touch order in
            // the same loop. For example, if finger A is held at index 0 and finger B begins at
            // index 1, A is latched again as fid1 and B as fid2.
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                firsttap = true;
                secondtap = true;
            }

            Touch t = Input.GetTouch(i);

            if (i == 0 && firsttap)
            {
                firsttap = false;
                fid1 = t.fingerId;
            }
            if (i == 1 && secondtap)
            {
                secondtap = false;
                fid2 = t.fingerId;
            }

            // Routing uses the finger id rather than the index, so a finger keeps its slot even
            // when its index shifts after another finger lifts.
            if (t.fingerId == fid1)
            {
                //нажатие 1
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    pos1 = new Vector2(0, pos1.y);
                    pos2 = new Vector2(0, pos2.y);
                    // Only x and y of the world point are kept.
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    pos1 = new Vector2(pos.x, pos.y);

                    // The side is fixed at press time from pos1. A press exactly at x == 0 drives
                    // neither player.
                    if (pos1.x < 0)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            // continue skips the rest of this touch, including the fid2 check and
                            // the latch reset that follows a release.
                            continue;
                        }
                        if (!AimingVikingsPlayerOne.Instance.isAiming)
                        {
                            AimingVikingsPlayerOne.Instance.isAiming = true;
                        }
                        AimingVikingsPlayerOne.Instance.spear.SetActive(true);
                    }
                    else if (pos1.x > 0)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerTwo.Instance.isAiming)
                        {
                            AimingVikingsPlayerTwo.Instance.isAiming = true;
                        }
                        AimingVikingsPlayerTwo.Instance.spear.SetActive(true);
                    }
                }
                //физическое перемещение пальца 1
                if (Input.GetTouch(i).phase == TouchPhase.Moved)
                {
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    pos2 = new Vector2(pos.x, pos.y);

                    if (pos1.x < 0)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerOne.Instance.isAiming)
                        {
                            continue;
                        }
                        // The press point is the fixed anchor and the current drag point is the
                        // end.
                        AimingVikingsPlayerOne.Instance.RotateAimingBlog(pos1, pos2);
                    }
                    else if (pos1.x > 0)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerTwo.Instance.isAiming)
                        {
                            continue;
                        }
                        AimingVikingsPlayerTwo.Instance.RotateAimingBlog(pos1, pos2);
                    }
                }
                //отпускание 1
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    // The release goes to the player chosen at press, even if the finger has since
                    // crossed the middle.
                    if (pos1.x < 0)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerOne.Instance.isAiming)
                        {
                            continue;
                        }
                        AimingVikingsPlayerOne.Instance.isAiming = false;
                        AimingVikingsPlayerOne.Instance.LaunchSpear();
                    }
                    else if (pos1.x > 0)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerTwo.Instance.isAiming)
                        {
                            continue;
                        }
                        AimingVikingsPlayerTwo.Instance.isAiming = false;
                        AimingVikingsPlayerTwo.Instance.LaunchSpear();
                    }

                    // Reopening both latches lets the next touches at index 0 and 1 take over the
                    // slots. A dead or non-aiming player skips this step through continue.
                    firsttap = true;
                    secondtap = true;
                }
            }
            //=======Координаты второго пальца
            if (t.fingerId == fid2)
            {
                //нажатие 2
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    pos3 = new Vector2(0, pos3.y);
                    pos4 = new Vector2(0, pos4.y);
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    // Mirrors the first finger's handling, using pos3 and pos4.
                    pos3 = new Vector2(pos.x, pos.y);

                    if (pos3.x < 0)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerOne.Instance.isAiming)
                        {
                            AimingVikingsPlayerOne.Instance.isAiming = true;
                        }
                        AimingVikingsPlayerOne.Instance.spear.SetActive(true);
                    }
                    else if (pos3.x > 0)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerTwo.Instance.isAiming)
                        {
                            AimingVikingsPlayerTwo.Instance.isAiming = true;
                        }
                        AimingVikingsPlayerTwo.Instance.spear.SetActive(true);
                    }
                }
                //физическое перемещение пальца 2
                if (Input.GetTouch(i).phase == TouchPhase.Moved)
                {
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    pos4 = new Vector2(pos.x, pos.y);

                    if (pos3.x < 0)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerOne.Instance.isAiming)
                        {
                            continue;
                        }
                        AimingVikingsPlayerOne.Instance.RotateAimingBlog(pos3, pos4);
                    }
                    else if (pos3.x > 0)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerTwo.Instance.isAiming)
                        {
                            continue;
                        }
                        AimingVikingsPlayerTwo.Instance.RotateAimingBlog(pos3, pos4);
                    }
                }

                //отпускание 2
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    if (pos3.x < 0)
                    {
                        if (AimingVikingsPlayerOne.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerOne.Instance.isAiming)
                        {
                            continue;
                        }
                        AimingVikingsPlayerOne.Instance.isAiming = false;
                        AimingVikingsPlayerOne.Instance.LaunchSpear();
                    }
                    else if (pos3.x > 0)
                    {
                        if (AimingVikingsPlayerTwo.Instance.is_Dead)
                        {
                            continue;
                        }
                        if (!AimingVikingsPlayerTwo.Instance.isAiming)
                        {
                            continue;
                        }
                        AimingVikingsPlayerTwo.Instance.isAiming = false;
                        AimingVikingsPlayerTwo.Instance.LaunchSpear();
                    }

                    // Only the second latch reopens here, so a held first finger keeps its slot.
                    secondtap = true;
                }
            }
        }
    }
}
