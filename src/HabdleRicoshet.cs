/*
 * Watches trigger contacts for surfaces the axe may rebound from. Each contact that is not the
 * blade and not one of the listed tags adds to one counter, and once the counter passes two,
 * AxeController's HandleContact starts once as a coroutine on this component. isAct is never
 * cleared here, so each instance reacts only once.
 */
using UnityEngine;

public class HabdleRicoshet : MonoBehaviour
{
    public AxeController controllerD;
    public GameObject blade;
    private int countstay;
    private bool isAct;

    private void OnTriggerEnter2D(Collider2D other)
    {

        if (isAct)
            return;

        if (other == null) { return; }

        if (other.gameObject != blade && other.tag != "p_arms" && other.tag != "Player" &&
            other.tag != "Arrow" && other.tag != "Untagged" && other.tag != "e_arms" && other.tag != "bonusHP")
        {
            // The counter is shared by Enter and Stay across all colliders; for example, one Enter
            // plus two Stay frames reaches 3 and triggers.
            countstay++;

            if (!isAct && countstay > 2)
            {
                isAct = true;
                StartCoroutine(controllerD.HandleContact(other.gameObject));
            }
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (isAct)
            return;

        if (other == null) { return; }

        if (other.gameObject != blade && other.tag != "p_arms" && other.tag != "Player" &&
            other.tag != "Arrow" && other.tag != "Untagged" && other.tag != "e_arms" && other.tag != "bonusHP")
        {
            countstay++;

            if (!isAct && countstay > 2)
            {
                isAct = true;
                if (controllerD)
                {
                    // The coroutine runs on this component, so it stops if this object is disabled
                    // or destroyed.
                    StartCoroutine(controllerD.HandleContact(other.gameObject));
                }
            }
        }
    }
}
