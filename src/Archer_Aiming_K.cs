/*
 * What the two archers of the local duel share (Player_Aiming_K on the left, Player_Two_Aiming_K on
 * the right). A touch that begins on the archer's half of the screen draws the bow, moving it aims,
 * lifting it shoots an Arrrow_Controller_K arrow owned by that side. While countArrow is above 0 the
 * shot is the side's special arrow (bullets[current weapon id], bullets[0] is the plain arrow); it
 * counts down on the side's slot HUD. Player two is player one's mirror image: side is -1, the drag
 * and the shot are mirrored on x, and its prefab is flipped on x (so the arms turn by the same angles).
 * The bow itself (drawing the string, turning the head and arms, dropping bow and arrow on death) is
 * PlayerAimingD's; its Start and Update are replaced here, so its power arrow never charges.
 */
using UnityEngine;

public abstract class Archer_Aiming_K : PlayerAimingD
{
    private bool is_Frozen;

    [Header("Special arrows")]
    public int countArrow;
    public GameObject[] arrowsEffect;  // эффекты особых стрел, по id оружия - 1

    private int finger_id = -1;

    protected abstract float side { get; }             // 1 - смотрит вправо, -1 - влево
    protected abstract string player_name { get; }     // хозяин стрелы: "One" или "Two"
    protected abstract int CurrentWeaponId();
    protected abstract void RefreshArrowSlot(int count);

    void Start()
    {
        k = 0.4334147f;
        bowstring.SetVertexCount(3);
        bowstring.sortingOrder = 3;
        ResetBowString();
    }

    void Update()
    {
        if (PauseGame.instance.isPaused)
        {
            return;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            Vector2 pos = Camera.main.ScreenToWorldPoint(t.position);

            if (t.phase == TouchPhase.Began)
            {
                if (finger_id != -1 || is_Dead || is_Frozen || pos.x * side >= 0)//палец на чужой половине экрана
                {
                    continue;
                }
                finger_id = t.fingerId;
                isAiming = true;
                pos1 = Mirror(pos);
                power = 0f;
                previous_fingerVector = Vector2.zero;
            }
            else if (t.fingerId == finger_id)
            {
                if (t.phase == TouchPhase.Moved && isAiming)
                {
                    pos2 = Mirror(pos);
                    RotateAimingBlog();
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    finger_id = -1;
                    if (!isAiming)
                    {
                        continue;
                    }
                    isAiming = false;
                    bowstring.SetPosition(1, new Vector3(-0.4f, -0.1f, 0f));
                    LunchArrow();
                }
            }
        }
    }

    private Vector2 Mirror(Vector2 v)
    {
        return new Vector2(v.x * side, v.y);
    }

    protected override void ShowAimingTip()//в дуэли подсказки прицеливания нет
    {
    }

    protected override void LaunchSimpleArrow()
    {
        int id = 0;
        if (countArrow > 0)//особая стрела
        {
            id = CurrentWeaponId();
        }
        GameObject bulletInstance = Instantiate(bullets[id], arrow.transform.position, arrow.transform.rotation);
        force = Mirror(directionVector) * vDistance.magnitude * power;
        bulletInstance.GetComponent<Rigidbody2D>().AddForce(force);
        bulletInstance.GetComponent<Arrrow_Controller_K>().PlayerNumber(player_name);

        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(lunching_arrow_sound[Random.Range(0, lunching_arrow_sound.Length)], Vector3.zero);
        }
        Player_statistics.arrows_count++;

        if (countArrow > 0)
        {
            countArrow--;
            RefreshArrowSlot(countArrow);
            if (countArrow == 0)
            {
                ArrowEffect();
            }
        }
    }

    public void ArrowEffect()//Показать эффект особой стрелы, пока они есть
    {
        for (int i = 0; i < arrowsEffect.Length; i++)
        {
            arrowsEffect[i].SetActive(false);
        }
        if (countArrow == 0)
        {
            return;
        }
        arrowsEffect[CurrentWeaponId() - 1].SetActive(true);
    }

    public void Freeze()
    {
        is_Frozen = true;
        isAiming = false;
    }

    public void UnFreeze()
    {
        is_Frozen = false;
    }

    public override void KillPlayer()
    {
        isAiming = false;
        base.KillPlayer();
        RefreshArrowSlot(0);//the special arrows go with the dead archer
        Destroy(gameObject, 4f);//after the respawned archer has taken its place in Player_Spawner_K
    }

    protected override void ReleaseBowAfterDeath()
    {
        base.ReleaseBowAfterDeath();
        Destroy(bow.gameObject, 4f);
    }

    protected override void ReleaseArrowAfterDeath()
    {
        base.ReleaseArrowAfterDeath();
        Destroy(arrow, 4f);
    }
}
