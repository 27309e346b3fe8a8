/*
 * Tracks the round score and the best score, each held as two ints whose sum is the real value;
 * the best score is kept in PlayerPrefs keys b_qar and b_qar_k. ShowGameOverCanvas shows the final
 * score, sends it to analytics, updates the best score and shows round statistics, which also
 * commits the totals. It may then slide in a reward-video button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class ScoreController : MonoBehaviour
{
    public GameObject GameOverCanvas;
    public Text score_text_in_game;
    public Text score_text_in_game_over_panel;
    public Text best_score_text;

    public Text headshots_count_text;
    public Text shot_down_apples_count_text;
    public Text released_arrows_count_text;
    public Text money_count_text;
    public Text accuracy_text;


    int qar = 0;        //  score
    public int qar_k;   //  score offset
    public int b_qar;       //  best score
    public int b_qar_k;     //  best score offset

    float startTime;

    public Leaderboard leader_board;        //  Таблица лидеров игры

    //  Кнопка шаринга
    [Header("Share")]
    public GameObject share_button;
    public RectTransform share_right;
    public RectTransform new_high_score;

    //  Кнопка просмотра рекламы
    [Header("Money")]
    public RectTransform money;
    public RectTransform rewarted_button;
    public RectTransform Rewarted_button_20_coins;
    public bool coins_less_20 = false;


    // Scores for two-player-mode
    public GameObject scoreOne;
    public GameObject scoreTwo;

    public static ScoreController instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        GameOverCanvas.SetActive(false);

        // The int overload of Random.Range excludes its upper bound, so qar starts between -100
        // and -11 and qar_k is its negation; e.g. -37 and 37 display as 0.
        qar = Random.Range(-100, -10);
        qar_k = -qar;

        //  =================================   Лучший счет   =================================  
        if (!PlayerPrefs.HasKey("b_qar"))
        {
            // Migration: an old best_score key is copied into b_qar with offset 0, deleted and
            // reported to the leaderboard. With no keys at all, both keys are set to 0.
            if (PlayerPrefs.HasKey("best_score"))
            {
                b_qar = PlayerPrefs.GetInt("best_score");
                PlayerPrefs.SetInt("b_qar", b_qar);
                PlayerPrefs.SetInt("b_qar_k", 0); PlayerPrefs.DeleteKey("best_score");
                //  Для таблицы лидеров
                leader_board.IncludeScoreInLeaderboard(b_qar, b_qar_k);
            }
            else { PlayerPrefs.SetInt("b_qar", 0); PlayerPrefs.SetInt("b_qar_k", 0); }
        }

        // Read back after the migration so both fields come from PlayerPrefs in every case.
        b_qar = PlayerPrefs.GetInt("b_qar"); b_qar_k = PlayerPrefs.GetInt("b_qar_k");
        best_score_text.text = "best: " + (b_qar + b_qar_k);
        //  =================================   Лучший счет   =================================  
    }

    public void AddPoint()
    {
        // Only the base changes; the shown score is base plus offset, e.g. -37 + 1 + 37 = 1.
        qar += 1;
        UpdateScoreCount();
    }

    void UpdateScoreCount()
    {
        score_text_in_game.text = "" + (qar + qar_k);
    }

    public void ShowGameOverCanvas()
    {
        GameOverCanvas.SetActive(true);
        score_text_in_game_over_panel.text = "Score: " + (qar + qar_k);
        //  Отправляем результат в гугл аналитику
        My_GoogleAnalytics.Instance.Send_Score(qar + qar_k);

        // The best score must be updated before ShowMiniStatistic, which passes b_qar + b_qar_k to
        // SetTotalValues as the best score.
        UptadeBestScore();
        ShowMiniStatistic();    // отображаем мини статистику
        ShowRewartedButton();
    }

    public void ShowGameOverCanvasMutiplayer()
    {
        GameOverCanvas.SetActive(true);

        scoreOne.SetActive(false);
        scoreTwo.SetActive(false);

        //  Дисейбл кнопки паузы
        PauseGame.instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses a strict comparison, so a score that only ties the best changes nothing and shows no
    /// share button.
    /// </summary>
    void UptadeBestScore()
    {
        //  Сравниваем текущий счет с лучшим
        if ((qar + qar_k) > (b_qar + b_qar_k))
        {
            // Both parts are copied, so the saved best keeps this round's random split.
            b_qar = qar;
            b_qar_k = qar_k;

            PlayerPrefs.SetInt("b_qar", b_qar); PlayerPrefs.SetInt("b_qar_k", b_qar_k);
            best_score_text.text = "Best: " + (b_qar + b_qar_k);

            //  Запись пользователя в leaderboard
            leader_board.IncludeScoreInLeaderboard(b_qar, b_qar_k);

            // The share button is hidden, then re-enabled one second later through Invoke by
            // method name.
            share_button.SetActive(false); Invoke("ShowShareButton", 1f);
        }
    }

    void ShowMiniStatistic()
    {
        headshots_count_text.text = "x " + Player_statistics.headshots_count;
        shot_down_apples_count_text.text = "x " + Player_statistics.apples_count;
        released_arrows_count_text.text = "x " + Player_statistics.arrows_count;
        // Money is also stored as a count plus an offset on the inventory panel.
        money_count_text.text = "" + (GameInventoryPanel.instance.money_count + GameInventoryPanel.instance.money_count_offset);
        accuracy_text.text = " " + Player_statistics.GetAccuracy() + "%";

        Player_statistics.SetTotalValues(GameInventoryPanel.instance.money_count + GameInventoryPanel.instance.money_count_offset,
                                         (b_qar + b_qar_k));
    }

    /// <summary>
    /// Needs a loaded reward video and a non-negative money sum; otherwise no button animates in.
    /// </summary>
    void ShowRewartedButton()
    {
        //  1.  Если ревард видео загружено
        if (Start_Admob.Instance.RewardVideoIsLoaded() && (GameInventoryPanel.instance.money_count + GameInventoryPanel.instance.money_count_offset) >= 0)
        {
            //  2.  Если у юзера есть 20+ монет
            if ((GameInventoryPanel.instance.money_count + GameInventoryPanel.instance.money_count_offset) >= 20)
            {
                // At 20 coins or more, rewarted_button scales in; below 20,
                // Rewarted_button_20_coins does. coins_less_20 records which one; e.g. 15 coins
                // sets it to true.
                My_GoogleAnalytics.Instance.We_Showed_Button_Reward(true);

                // The money display first slides to its new anchor, and the chosen button scales
                // up when that tween completes.
                money.DOAnchorPos(new Vector2(-12f, -43.2f), 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                                            { rewarted_button.DOScale(1, 0.5f).SetEase(Ease.OutBounce); });
                coins_less_20 = false;
            }
            else  //  3.   Иначе
            {
                My_GoogleAnalytics.Instance.We_Showed_Button_Reward(false);
                money.DOAnchorPos(new Vector2(-12f, -43.2f), 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                                        { Rewarted_button_20_coins.DOScale(1, 0.5f).SetEase(Ease.OutBounce); });
                coins_less_20 = true;
            }

        }
    }

    void ShowShareButton()
    {
        share_button.SetActive(true);
    }

    public void ShowRewardVideo()
    {
        Start_Admob.Instance.ShowRewardVideo();
    }

}
