/*
 * Auto-scrolls the promo list. content holds one icon per game in slots of 190 px, slot i at Y =
 * i*190. Each time timer reaches delay, the next slot is picked in the current direction (down =
 * growing Y), flipping at either end of the list, and content moves there. A drag
 * (ResetTimerAmination) resets timer and picks nextNumber itself. The title of the game in the
 * current slot is shown through NamesGame.
 */
using UnityEngine;

public class contentController : MonoBehaviour
{
    public static contentController Instance;

    public GameObject content;
    public float timer;
    public float delay = 3f;
    public float speed = 380f;
    public int positionYContent;
    public int nextNumber;
    public bool down = true;
    public int countImage;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        countImage = content.transform.childCount;
        if (countImage == 0) { return; }
        int slot = Mathf.Clamp(Mathf.RoundToInt(content.transform.localPosition.y / 190), 0, countImage - 1);
        NamesGame.Instance.GetName(content.transform.GetChild(slot).GetComponent<OpenUrl>().nameGame);

        timer += Time.deltaTime;
        if (countImage < 2 || timer < delay) { return; }
        if (content.transform.localPosition.y == nextNumber)
        {
            // E.g. with 3 icons, moving down at 380 the list ends, so the next slot is 190.
            if (down && nextNumber + 190 >= countImage * 190 || !down && nextNumber <= 0)
                down = !down;
            nextNumber += down ? 190 : -190;
        }
        float y = Mathf.MoveTowards(content.transform.localPosition.y, nextNumber, speed * Time.deltaTime);
        content.transform.localPosition = new Vector3(0, y, 0);
        if (y == nextNumber)
        {
            timer = 0;
            positionYContent = nextNumber;
        }
    }
}
