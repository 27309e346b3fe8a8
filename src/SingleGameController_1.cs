using UnityEngine;

public class SingleGameController_1 : MonoBehaviour
{
    public bool isPlayerDead;                       //  1. Игрок погиб
    public bool isGameOver;                         //  Игра окончена
    public GameObject Canvas, Skills_Canvas,        //  2. Дисейбл объектов при нахождении на игровом экране/экране результатов
                            PausePanel, ScoreText;  //  2. .

    public Transform camera_trs;                    //  3. Трансформ камеры для разброса стрелы

    public GameObject player;                       //  4. Ссылка на игрока

    //  ============================   Aim, if there gold bonus, if helmet players on player   ============================   
    public bool is_helmet_on_player;          //  Флаг нахождения шлема на игроке носителе
    public bool use_helmet_with_gold_bonus;   //  Шлем damager => увеличение золота умноженного на 2
    public bool use_helmet_with_aim;          //  Шлем damager => линия предсказывающая траекторию стрелы
    public int gold_bonus_count;              //  Кол-во собранного золота из возможных 12
    //  ============================   Aim, if there gold bonus, if helmet players on player   ============================   

    //  ============================   Глобалльные значения для достижений   ============================   
    public bool firs_enemy_was_killed;
    //  ============================   Глобалльные значения для достижений   ============================   

    public static SingleGameController_1 instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        GlobalVariables.is_exit_or_reload = false;
        Player_statistics.ResetStatistics();
        FloatingTextController.GetCanvas();
    }

    public void PlayerDead()
    {
        isPlayerDead = true;
        Invoke("GameOver", 1f);
    }

    private void GameOver()
    {
        isGameOver = true;
        //  Отображение экрана Game Over
        ScoreController.instance.ShowGameOverCanvas();
        //  Дисейбл панели
        Canvas.SetActive(false);
        //  Дисейбл скиллов
        Skills_Canvas.SetActive(false);
        //  Дисейбл кнопки паузы
        PausePanel.SetActive(false);
        //  Дисейбл очков убийства
        ScoreText.SetActive(false);
        //  Дисейблим инвентарь игрока после смерти
        GameInventoryPanel.instance.Hide();
        //  Сохранение травмированного оружия
        GameInventoryPanel.instance.SaveInventory();
        //  ================================================   Глобальные переменные   ================================================
        if (!firs_enemy_was_killed) GlobalVariables.deaths_from_first_enemy_count++;
        //  ================================================   Глобальные переменные   ================================================
    }
}
