/*
 * Handles dragging of the scroll content held by the contentController singleton. While the
 * content is dragged, this resets the controller's timer and records the content's current Y. On
 * release, it snaps Y to the nearest multiple of 190. It then picks nextNumber one slot of 190
 * further in the current direction, and flips that direction at either end of the list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResetTimerAmination : EventTrigger
{
    public override void OnDrag(PointerEventData data)
    {
        if (!contentController.Instance) { return; }
        contentController.Instance.timer = 0;
        contentController.Instance.positionYContent = (int)contentController.Instance.content.GetComponent<RectTransform>().transform.localPosition.y;

    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (!contentController.Instance) { return; }
        // Offset past the last slot boundary. For example, Y=500 gives 120, which is over half of
        // 190, so Y snaps up to 570. Y=400 gives 20, so Y snaps down to 380.
        int currentOst = (int)contentController.Instance.content.GetComponent<RectTransform>().transform.localPosition.y % 190;

        if (currentOst>95)
        {
            contentController.Instance.content.GetComponent<RectTransform>().transform.localPosition =
                new Vector3(0,(int)contentController.Instance.content.transform.localPosition.y + (190-currentOst), 0);
            contentController.Instance.positionYContent = (int)contentController.Instance.content.GetComponent<RectTransform>().transform.localPosition.y;
        }
        else
        {
            contentController.Instance.content.GetComponent<RectTransform>().transform.localPosition =
                new Vector3(0, (int)contentController.Instance.content.transform.localPosition.y - (currentOst), 0);
            contentController.Instance.positionYContent = (int)contentController.Instance.content.GetComponent<RectTransform>().transform.localPosition.y;
        }
        contentController.Instance.nextNumber = contentController.Instance.positionYContent;

        // When moving down, the next target is one slot lower unless that reaches countImage*190.
        // For example, with countImage=5 at 760, 760+190=950 reaches the end, so the direction
        // reverses and the target becomes 570.
        if (contentController.Instance.down)
        {
            if (contentController.Instance.nextNumber + 190 >= contentController.Instance.countImage * 190)
            {
                contentController.Instance.down = false;
                contentController.Instance.nextNumber = contentController.Instance.nextNumber - 190;
            }
            else
            {
                contentController.Instance.nextNumber = contentController.Instance.nextNumber + 190; ;
            }
        }
        else
        {
            // At or above the top (Y<=0), the direction only flips to down, and the target stays
            // at the snapped position.
            if (contentController.Instance.positionYContent <= 0)
            {
                contentController.Instance.down = true;
            }
            else if (contentController.Instance.nextNumber - 190 <= -190)
            {
                contentController.Instance.down = true;
                contentController.Instance.nextNumber = contentController.Instance.nextNumber + 190;
            }
            else
            {
                contentController.Instance.nextNumber = contentController.Instance.nextNumber - 190;
            }
        }
    }
}
