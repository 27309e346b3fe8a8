/*
 * Pauses and resumes a level by toggling the pause, shading, score and pause-button objects and
 * setting Time.timeScale to 0 or 1. Escape pauses the game while it runs and leaves to "level0"
 * while it is paused, and losing focus also pauses. The exit and reload handlers put timeScale
 * back to 1; the single-player ones first raise the exit flag and save weapons. The class also
 * shows the global sound, music and background settings on its buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Assets.All_Scripts;
public class PauseGame : MonoBehaviour
{
    //  Объекты панели
    public GameObject pause_panel;      //  5.  Панель паузы
    public GameObject Shading;          //  Панель затемнения
    public GameObject score_text;       //  Отображени очко на дисейбл при паузе
    public GameObject score_text_two;
    public GameObject pause_button;     //  Кнопка паузы
    public bool isPaused;               //  6.  Нахождение игры на паузе

    [Header("Sound")]
    public Image sound_img;
    public Sprite sound_on, sound_off;

    [Header("Music")]
    public Image music_img;
    public Sprite music_on, music_off;

    public Text background_text;

    /// <summary>
    /// Kept so a resume can kill the delayed freeze that Pause_if_invitation schedules before it
    /// fires.
    /// </summary>
    Tween invitation_pause;             //  Отложенная пауза приглашения

    //  синглтон
    public static PauseGame instance
    {
        get;
        private set;
    }

    void Awake()
    {
        // Each Awake overwrites the static instance, so the most recently awakened PauseGame is
        // the one returned.
        instance = this;
    }

    void Start()
    {
        //  Настраиваем звук и музыку
        SwitchSetting();
    }

    //  Метод на паузу
    public void Pause()
    {
        if (!isPaused)
        {
            isPaused = true;
            pause_panel.SetActive(true);
            Shading.SetActive(true);
            score_text.SetActive(false);
            // score_text_two is optional; Unity's null check skips it when it is unassigned.
            if (score_text_two)  score_text_two.SetActive(false);
            pause_button.SetActive(false);

            Time.timeScale = 0;
        }
        else
        {
            isPaused = false;
            pause_panel.SetActive(false);
            Shading.SetActive(false);
            score_text.SetActive(true);
            if (score_text_two) score_text_two.SetActive(true);
            pause_button.SetActive(true);

            Time.timeScale = 1;
        }
    }

    //  Метод на паузу если звонок/СМС
    public void Pause_if_invitation(bool version)
    {
        if (version == true)
        {

            isPaused = true;
            pause_panel.SetActive(true);
            Shading.SetActive(true);
            score_text.SetActive(false);
            if (score_text_two) score_text_two.SetActive(false);
            pause_button.SetActive(false);

            // Time keeps running for one more second before the freeze. The true flag makes the
            // delay count unscaled time.
            Time.timeScale = 1;
            invitation_pause = DOVirtual.DelayedCall(1, () =>
            {
                Time.timeScale = 0;
            }, true);

        }
        else if (version == false)
        {
            // Without Kill, a delayed call that has not fired yet would set timeScale to 0 again
            // after this resume.
            if (invitation_pause != null) invitation_pause.Kill();
            isPaused = false;
            pause_panel.SetActive(false);
            Shading.SetActive(false);
            score_text.SetActive(true);
            if (score_text_two) score_text_two.SetActive(true);
            pause_button.SetActive(true);

            Time.timeScale = 1;
            Debug.Log("<<<<<<< ------ Сработал 4444 --- >>>>>>> ");
        }

    }

    //  Метод перезапуска уровня
    public void Reload()
    {
        // Raises the shared exit/reload flag, saves weapons and counts the level load before
        // restoring time. No scene load is started here.
        GlobalVariables.is_exit_or_reload = true;
        GameInventoryPanel.instance.player_weapons.SaveWeapons();
        Status_Scene.Inst.count_load_level1_scene++;

        Time.timeScale = 1;
    }

    public void ReloadTwoPlayer()
    {
        // The two-player reload skips the flag and the weapon save; it only counts the load and
        // restores time.
        Status_Scene.Inst.count_load_level1_scene++;

        Time.timeScale = 1;
    }



    //  Метод на выход из игры
    public void Exit()
    {
        //  Flag reload(exit) to null
        GlobalVariables.is_exit_or_reload = true;
        //  Сохранить настройки инвентаря
        GameInventoryPanel.instance.player_weapons.SaveWeapons();

        Time.timeScale = 1;
    }

    public void Exit2()
    {
        GlobalVariables.is_exit_or_reload = true;
        GameInventoryPanel.instance.player_weapons.SaveWeapons();
        Time.timeScale = 1;
        // Unlike Exit, this method starts the load of "level0" itself. It resets timeScale first
        // because that value is global and would otherwise stay at 0.
        SELNONO_ScenesLoader.Instance.Load_Scene("level0", true);
    }

    public void ExitTwoPlayer()
    {
        Time.timeScale = 1;
    }


    //  Обработка нажатия ESC
    private void Update()
    {
        //  При нажатии на ESC игра ставиться на паузу
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape while paused leaves the level through Exit2; it does not resume the game.
            if (!isPaused) Pause();
            else Exit2();
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Only focus loss is handled. When focus returns, the game stays paused until the player
        // resumes it.
        if(!hasFocus && !isPaused)
        {
            Pause();
        }
    }

    // Настроки звука/ музыки
    void SwitchSetting()
    {
        if (GlobalVariables.sound) sound_img.sprite = sound_on;
        else sound_img.sprite = sound_off;

        if(GlobalVariables.music)
        {
            music_img.sprite = music_on;
            // Music starts only if it is not already playing and not marked as paused globally, so
            // calling this again does not restart the track.
            if (!BackgroundMusic.Instance.audio.isPlaying && !GlobalVariables.is_music_paused)
            {
                BackgroundMusic.Instance.PlayMusic();
            }
        }
        else
        {
            music_img.sprite = music_off;
            BackgroundMusic.Instance.StopMusic();
        }
    }

    public void Sound()
    {
        // Flips the flag; SwitchSetting then refreshes the icon and the music state.
        GlobalVariables.sound = (GlobalVariables.sound == true) ? false : true;
        SwitchSetting();
    }

    public void Music()
    {
        GlobalVariables.music = (GlobalVariables.music == true) ? false : true;
        SwitchSetting();
    }


    public void ChangeBackGround()
    {
        Background.instance.ChangeBackground();

        // Background id 0 is shown as "off"; any other id is shown as its number, e.g. id 3 gives
        // "bg\n3".
        if (GlobalVariables.background_id == 0) { background_text.text = "bg\noff"; }
        else { background_text.text = "bg\n" + GlobalVariables.background_id; }
    }
}
