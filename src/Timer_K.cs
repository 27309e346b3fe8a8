/*
 * Runs the online match clock, and does nothing until connectedTwoPlayer is set true. A loading
 * countdown of timeLoading seconds comes first, shown in whole seconds, while player-one net
 * aimers are kept unequipped. When it reaches zero, every "Net"-tagged object is moved to y -0.67,
 * aimers are equipped, StartTimer is raised and the loading panel is hidden. The match time then
 * counts down as m:ss, and at zero the multiplayer score controller is asked once to pick the
 * winner. OnSerialize sends no state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Timer_K : NetworkBehaviour
{

    public Text timerText;
    public Text timerLoadingText;
    public float time;
    public float timeLoading;
    public bool time_over = false;

    int minutes;
    int seconds;

    string niceTime;
    /// <summary>
    /// These flags are static, so they are shared by all instances and survive scene loads; Awake
    /// resets them for each new match.
    /// </summary>
    public static bool StartTimer;
    public static bool connectedTwoPlayer;
    public static bool timerLoading;

    public GameObject panelLoading;

    void Awake()
    {
        timerLoading = true;
        connectedTwoPlayer = false;
        StartTimer = false;
    }
    // Use this for initialization
    void Start()
    {
        timerLoading = true;
    }

    // Update is called once per frame
    void Update()
    {
        //Мультиплеерный режим
        if (connectedTwoPlayer)
        {
            if (timerLoading)
            {
                if (timeLoading > 0)
                {
                    timeLoading -= Time.deltaTime;
                    ShowTimeLoading();

                    // isEquip is set false again every frame, so aimers that appear during the
                    // countdown are also held unequipped.
                    GameObject[] objectNets = GameObject.FindGameObjectsWithTag("Net");
                    foreach (GameObject objec in objectNets)
                    {
                        if (objec.GetComponent<AimingVikingsPlayerOne_Net>())
                        {
                            objec.GetComponent<AimingVikingsPlayerOne_Net>().isEquip = false;
                        }
                    }

                }
                else
                {
                    GameObject[] objectNets = GameObject.FindGameObjectsWithTag("Net");
                    foreach (GameObject objec in objectNets)
                    {
                        // Every tagged object moves to y -0.67, not just aimers; each keeps its x.
                        objec.transform.position = new Vector2(objec.transform.position.x, -0.67f);

                        if (objec.GetComponent<AimingVikingsPlayerOne_Net>())
                        {
                            objec.GetComponent<AimingVikingsPlayerOne_Net>().isEquip = true;
                        }
                    }
                    StartTimer = true;
                    panelLoading.SetActive(false);
                    timerLoading = false;
                }
            }
            else
            {
                if (time_over)
                    return;
                if (!StartTimer)
                    return;

                if (time > 0)
                {
                    time -= Time.deltaTime;
                    ShowTime();
                }
                else
                {
                    // time_over is set before DetectWinner, so the early return above stops the
                    // winner from being detected again on later frames.
                    time_over = true;
                    timerText.text = "0:00";

                    ScoreControllerMultiplayer.instance.DetectWinner();
                }
            }
        }
    }

    void ShowTime()
    {
        if (time < 0)
            return;
        // For example, time 75.4 gives minutes 1 and seconds 15, shown as "1:15".
        minutes = Mathf.FloorToInt(time / 60f);
        seconds = Mathf.FloorToInt(time - minutes * 60);

        niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);
        timerText.text = string.Empty + niceTime;
    }
    void ShowTimeLoading()
    {
        if (timeLoading < 0)
            return;

        // During loading ShowTime has not run yet, so minutes is 0 and this is simply
        // floor(timeLoading), e.g. 4.7 shows "4".
        seconds = Mathf.FloorToInt(timeLoading - minutes * 60);

        niceTime = string.Format("{0:0}", seconds);
        timerLoadingText.text = string.Empty + niceTime;
    }

    void UNetVersion()
    {

    }
    /// <summary>
    /// Writes nothing and returns false, so this object never reports a change.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
