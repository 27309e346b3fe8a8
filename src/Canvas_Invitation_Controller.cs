/*
 * Drives a persistent overlay that slides one of two invitation panels into view: a single named
 * challenge on panel_1, or a count of pending invitations on panel_2. While a panel is up, the
 * single-player level is paused. The shared status_run_panels flag lets only one panel show at a
 * time. Each show resets that panel's click flags, so each button acts once per showing. Accepting
 * sets flags on Status_Scene, hides the panel, shows the waiting plate and loads "Main". Closing
 * hides everything and sets timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Assets.All_Scripts;

public partial class Canvas_Invitation_Controller : MonoBehaviour
{
    public Vector3 start_pos;

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static Canvas_Invitation_Controller Instance { get; private set; }

    [SerializeField]
    private Text someone_text;
    [SerializeField]
    private Image someone_photo;
    [SerializeField]
	private GameObject Wait_plashka;
	[SerializeField]
	private GameObject Panel_Blocker;

    public Texture2D get_spt;

    public Sprite def_someone_photo;
    /// <summary>
    /// Click guards: set true on each show and false on the first click, so repeated taps during
    /// the slide-out do nothing.
    /// </summary>
    private bool status_click_button_close = true;
    private bool status_click_button_play = true;

    [SerializeField]
    private Text more_someone_text;
    [SerializeField]
    private GameObject Panel_More_inv;
    private bool status_click_button_show_inv_more = true;
    private bool status_click_button_close_inv_more = true;

    public RectTransform panel_1;
    public RectTransform panel_2;

    private string def_someone_text = " challenges you!";
    private string plus_someone_text = " challenges you!";

    /// <summary>
    /// True while no panel is showing; both Show_ methods read and flip it, so panel_1 and panel_2
    /// never show together.
    /// </summary>
    private bool status_run_panels = true;
    public bool _status_run_panels { get { return status_run_panels; } }

    void Awake()
    {
        // The first instance survives scene loads, so an invitation can appear over any scene.
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        someone_photo.sprite = def_someone_photo;
    }

    public void test()
    {
        Show_Canvas_invitation(true, "11111");
    }

    public void Show_Canvas_invitation(bool stat, string nic_name)
    {
        // With invitations off in the settings, nothing is shown.
        if (stat && !GlobalVariables.invitation) return;
        // A show request made while a panel is already up falls to the else branch and hides the
        // current panel instead.
        if (stat & status_run_panels)
        {
            status_run_panels = false;
            Panel_Blocker.SetActive(!status_run_panels);
            isSingl_Plaer_Scene(true);
            // An empty name falls back to the default text; longer names are clipped, e.g.
            // "PlayerNameLong1" gives "PlayerNam... challenges you!".
            if (nic_name != string.Empty)
            {
                someone_text.text = Get_12_Chars(nic_name) + string.Empty + plus_someone_text;
            }
            else
            {
                someone_text.text = def_someone_text;

            }
            panel_1.DOLocalMove(Vector2.zero, 0.2f).SetEase(Ease.OutBounce);
            Debug.Log("<<<<<<<<<<<<<< ПриШОЛ запрос в сам ИНВИТ >>>>>>>>>>>>>>>");
            status_click_button_close = true;
            status_click_button_play = true;
            // The sound waits 0.2 s, the same time as the slide-in.
            DOVirtual.DelayedCall(0.2f, () =>
            {
                GetComponent<AudioSource>().Play();
            });
        }
        else
        {
            status_run_panels = true;
            Panel_Blocker.SetActive(!status_run_panels);
            isSingl_Plaer_Scene(false);
            Time.timeScale = 1;
            // Besides hiding the plate, this turns Panel_Blocker off again and resumes level1.
            Show_plashka_waiting(false);
            panel_1.DOLocalMove(start_pos, 0.2f).SetEase(Ease.OutBounce);
            panel_2.DOLocalMove(start_pos, 0.2f).SetEase(Ease.OutBounce);
            // Photo and text are reset 1.5 s later, after the 0.2 s slide-out has finished.
            DOVirtual.DelayedCall(1.5f, () =>
            {
                someone_photo.sprite = def_someone_photo;
                someone_text.text = def_someone_text;

            });
        }
    }

    public void Click_Button_Play()
    {
        if (status_click_button_play)
        {
            status_click_button_play = false;

            My_GoogleAnalytics.Instance.Click_Play_Invitation();

            isSingl_Plaer_Scene(false);
            Time.timeScale = 1;
            // These flags are set before the scene load is requested.
            Status_Scene.Inst.status_order_invitation = true;
            Status_Scene.Inst.status_create_inv_native_rezult = true;
            Show_Canvas_invitation(false, def_someone_text);
            SELNONO_ScenesLoader.Instance.Load_Scene("Main", false);
            // This must come after the hide call, because the hide branch switches the plate and
            // blocker off; here they come back on, and level1 is paused again while the load runs.
            Show_plashka_waiting(true);
            DOVirtual.DelayedCall(1f, () =>
            {
			});
        }
    }

    public void Click_Button_Close(bool stat = true)
    {
        if (status_click_button_close)
        {
            status_click_button_close = false;
            Show_plashka_waiting(false);
            isSingl_Plaer_Scene(false);
            Time.timeScale = 1;
            Show_Canvas_invitation(false, def_someone_text);
            
			if (stat)
			{
                DOVirtual.DelayedCall(1f, () =>
                {
				});
				
			}			
        }
	}


	/// <summary>
	/// Builds a sprite from the whole texture with a bottom-left pivot and 0.01 pixels per unit,
	/// then shows it; the next hide restores def_someone_photo.
	/// </summary>
	public void Change_Avatar(Texture2D get_sprites2d)
    {
        Sprite mySprite = null;
        Texture2D spriteTexture = get_sprites2d;
        Rect rct = new Rect(0, 0, spriteTexture.width, spriteTexture.height);
        Sprite.Create(spriteTexture, rct, new Vector2(0, 0), 2.0f);
        mySprite = Sprite.Create(spriteTexture, rct, new Vector2(0, 0), 0.01f);

        if (mySprite != null)
        {
            someone_photo.sprite = mySprite;
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>> ПРИШЛО АВАТАР ПОЗЖЕ И ПРИСОИЛИ  не ноль3333<<<<<<<<<<<<<<<<<<<<<<<<<<" + mySprite.ToString());
        }
        else
        {
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>> ПРИШЛО АВАТАР ПОЗЖЕ И ПРИСОИЛИ  NULL   <<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }
    }

	/// <summary>
	/// True shows the plate and blocker and pauses level1; false hides both, resumes and forces
	/// timeScale to 1.
	/// </summary>
	public void Show_plashka_waiting(bool status)
	{
		if (status)
		{
			Wait_plashka.SetActive(true);
			Panel_Blocker.SetActive(true);
			isSingl_Plaer_Scene(true);
		}
		else
		{
			Wait_plashka.SetActive(false);
			Panel_Blocker.SetActive(false);
			isSingl_Plaer_Scene(false);
			Time.timeScale = 1;
		}

	}

    // ПОКАЗ ОКНА МОР ИНВИТ -----------------------------------------------------------------------------------------

    public void Show_More_invitation(bool stat, int count)
    {
        if (stat && !GlobalVariables.invitation) return;
        // Works like Show_Canvas_invitation, but for panel_2: a count of 0 gives the generic text,
        // and a count of 3 gives "You have 3 invitations!".
        if (stat & status_run_panels)
        {
            status_run_panels = false;

            Panel_Blocker.SetActive(!status_run_panels);
            isSingl_Plaer_Scene(true);
            if (count != 0)
            {
                more_someone_text.text = "You have " + count + " invitations!";
            }
            else
            {
                more_someone_text.text = "You have a lot of invitations!";
            }
            panel_2.DOLocalMove(Vector2.zero, 0.2f).SetEase(Ease.OutBounce);
            status_click_button_close_inv_more = true;
            status_click_button_show_inv_more = true;
            DOVirtual.DelayedCall(0.2f, () =>
            {
                GetComponent<AudioSource>().Play();
            });
        }
        else
        {
            status_run_panels = true;
            Panel_Blocker.SetActive(!status_run_panels);
            isSingl_Plaer_Scene(false);
            panel_1.DOLocalMove(start_pos, 0.2f).SetEase(Ease.OutBounce);
            panel_2.DOLocalMove(start_pos, 0.2f).SetEase(Ease.OutBounce);
        }
    }

    public void Click_Button_Show()
    {
        if (status_click_button_show_inv_more)
        {
            status_click_button_show_inv_more = false;
            Status_Scene.Inst.status_order_invitation = true;
            Status_Scene.Inst.status_create_inv_native_rezult = true;
            Show_More_invitation(false, 0);
            isSingl_Plaer_Scene(false);
            Time.timeScale = 1;
            Show_plashka_waiting(true);
            DOVirtual.DelayedCall(0.2f, () =>
            {
                // The scene load waits 0.2 s, the length of the panel slide-out.
                SELNONO_ScenesLoader.Instance.Load_Scene("Main", false);
            });
            DOVirtual.DelayedCall(1f, () =>
            {
			});
			
        }
    }

    public void Click_Button_Close_Show_Inv(bool stat = true)
    {
        if (status_click_button_close_inv_more)
        {
            status_click_button_close_inv_more = false;
            Show_plashka_waiting(false);
            Show_More_invitation(false, 0);
            isSingl_Plaer_Scene(false);
            Time.timeScale = 1;
            if (stat)
            {
                DOVirtual.DelayedCall(1f, () =>
                {
				});
				
			}			
        }
	}


	/// <summary>
	/// Names of 12 characters or fewer pass unchanged. Longer names keep their first 9 characters
	/// plus "...", 12 in total. Null or empty input returns an empty string.
	/// </summary>
	private string Get_12_Chars(string str)
	{
		string get_new_str = string.Empty;
		if (str != null)
        {
            if (str != string.Empty)
            {
                if (str.Length <= 12)
                {
                    get_new_str = str;
                }
                else if(str.Length > 12)
                {
                    get_new_str = str.Substring(0, 9);
                    get_new_str = get_new_str + "...";
                }
            }
        }
		
		return get_new_str;
	}

    private void isSingl_Plaer_Scene(bool version)
    {
        // Only a scene named "level1" is paused or resumed; in other scenes this does nothing.
        if (Application.loadedLevelName == "level1")
        {
            if (version == true)
            {
                PauseGame.instance.Pause_if_invitation(true);
            }
            else
            {
                PauseGame.instance.Pause_if_invitation(false);
            }
        }
    }
}
