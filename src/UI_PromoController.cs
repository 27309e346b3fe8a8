/*
 * Passes a UI toggle value to the shared promo module to show or hide its promo canvas.
 */
using UnityEngine;

public class UI_PromoController : MonoBehaviour
{
    public void Change_VisiblePromo(bool stat)
    {
        Promo.PromoModule.instance.Activate_PromoCanvas(stat);
    }
}
