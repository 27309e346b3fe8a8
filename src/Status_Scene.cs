using UnityEngine;

namespace Assets.All_Scripts
{
    /*
     * Persistent state of the running game: the GDPR consents (kept in PlayerPrefs), the camera side,
     * sign-in and invitation flags; one for the whole run.
     */
    public class Status_Scene : PersistentSingleton<Status_Scene>
    {
        public static Status_Scene Inst { get { return Instance; } }

        public bool MainCamera_orientation;
        public bool status_first_shot_after_dead;
        public bool Status_localUser_authenticated;
        public int count_load_level1_scene;
        public bool status_order_invitation;
        public bool status_create_inv_native_rezult;

        //  Согласие на персональную рекламу
        public bool GetAcces_GDPR()
        {
            return GlobalVariables.GetBool("GDPR_AdMob");
        }

        public void SetAcces_GDPR(bool value)
        {
            GlobalVariables.SetBool("GDPR_AdMob", value);
        }

        //  Согласие на аналитику
        public bool GetAcces_GoogleAnlGDPR()
        {
            return GlobalVariables.GetBool("GDPR_GoogleAnl");
        }

        public void SetAcces_GoogleAnlGDPR(bool value)
        {
            GlobalVariables.SetBool("GDPR_GoogleAnl", value);
        }
    }
}
