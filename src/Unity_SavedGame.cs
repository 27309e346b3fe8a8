/*
 * Syncs a running coin total between PlayerPrefs and a Google Play Games saved game. One second
 * after Start, Timer_Start authenticates. On success it opens the autosave with automatic conflict
 * resolution and reads it, and Get_DATA parses a six-byte record. A cloud total above the local
 * one adds the difference to the player's money, and any buffered total not yet confirmed written
 * is committed. Buy_CoinsPlayerPref raises the local and buffered totals, then reopens the save;
 * the write happens after the read. The buffer is cleared only when a write succeeds, so an
 * unconfirmed purchase is resent on the next load.
 */
using System;
using Assets.All_Scripts;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Random = System.Random;

public class Unity_SavedGame : MonoBehaviour
{
	/// <summary>
	/// The first instance is kept across scenes and later duplicates destroy themselves.
	/// Initialization still runs for both but only fills a missing key.
	/// </summary>
	public static Unity_SavedGame Instance;

	#region Переменные + инициализация переменных
	// ---------------------- Переменные + инициализация переменных ------------------------------
	private static string mAutoSaveName = "AutosavedTheVikings";
	private SavedGameMetadataUpdate updatedMetadata;
	private bool _is_Authenticate = false;
	private bool is_buy = false;
	private float _sum_forWrite = 0;

	private SavedGameRequestStatus _status;
	private ISavedGameMetadata _game;
	/// <summary>
	/// Captured from the first successful open and never replaced. Written playtime is this value
	/// plus realtimeSinceStartup; for example, 2 h in the cloud plus a 600 s session gives 2 h 10
	/// min.
	/// </summary>
	private TimeSpan? _played_beforeStart; // время игры в облаке до этого запуска
	
	private byte local_SaveGame_protocolVersion;
	private bool first_buildMetadata = true;
	/// <summary>
	/// Get_DATA accepts a record only if its first byte equals this version.
	/// </summary>
	private readonly byte SaveGame_protocolVersion = 1;
	/// <summary>
	/// Two header bytes plus a four-byte float.
	/// </summary>
	private readonly int length_save = 6;
	
	/// <summary>
	/// Highest coin total recorded locally; the cloud value is compared against it.
	/// </summary>
	private const string _Local_CountSavedCoins = "local_savedCoins";
	/// <summary>
	/// Total awaiting a confirmed cloud write; 0 means nothing is pending.
	/// </summary>
	private const string _BuffLocal_CountSavedCoins = "bufLocal_savedCoins";
	// -------------------- end ПЕРЕМЕННЫЕ + инициализация переменных --------------------
	#endregion

	public bool _is_AuthenticateLogin {
		get {
			// ReSharper disable once ConvertToAutoPropertyWhenPossible
			return _is_Authenticate;
		}
	}
	
	#region стандартные Start() +Awake()

	void Awake()
	{
		if (!Instance)
		{
			Instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(gameObject);
		}

		Initialization_CoinsPlayerPrf();
	}

	void Start(){ Invoke("Timer_Start", 1); }

	public void Timer_Start(){

		if (!_is_Authenticate) {

			// The platform is configured with saved games and activated only when the shared
			// status object says the user is not yet authenticated.
			if (!Assets.All_Scripts.Status_Scene.Inst.Status_localUser_authenticated)
			{
				PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
					.EnableSavedGames().Build();
				PlayGamesPlatform.InitializeInstance(config);
				// Activate the Google Play Games platform
				PlayGamesPlatform.Activate();
			
				Debug.Log(" ---------- Enter (timer start logining) ---------");
			}
			else{
				Debug.Log(" ---------- Exit (timer start logining) ---------");
			}
			
			
			Social.localUser.Authenticate(success => {
				// handle success or failure

				if (success) {

					Debug.Log("< -------------- We Auteriset  SAVED GAME services ----------------- >");

					Status_Scene.Inst.Status_localUser_authenticated = true;
				
					SaveToCloud(mAutoSaveName);

				} else {
					Debug.Log("< -------------- NO auterised SAVED GAME services ----------------- >");
				}
			});
		}
	}
	
	#endregion

	/// <summary>
	/// Despite the name this only opens the save; writing follows the read in SavedGameLoaded. A
	/// cast failure, for example when Social.Active is another platform, is caught and logged.
	/// </summary>
	private void SaveToCloud(string filename)
	{
		try
		{
			if (filename == null)
			{
				((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Save game progress", 4, true, true,
					SavedGameSelected);
			}
			else
			{
				((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(filename,
					GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
					ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
			}
		}
		catch (Exception e)
		{
			Debug.Log("<<<<<<<<<<<<<< ОШИБКА   ( SaveToCloud ) >>>>>>>>>>" + e);
		}
	}

	public void SavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
	{
		if (status == SelectUIStatus.SavedGameSelected)
		{
			// handle selected game save
			string filename = game.Filename;
			Debug.Log("opening saved game:  " + game);

			// An empty filename is replaced by "save" plus the binary form of the current time.
			if (String.IsNullOrEmpty(filename))
			{
				string stringDateTime = "save"+DateTime.Now.ToBinary();
				filename = stringDateTime;
			}
			
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(filename,
				GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
		}
		else {
			// handle cancel or error
			Debug.LogWarning("< ------------------- Error selecting save game: " + status + " ---------------------->");
		}
	}
	
	public void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success) {

			// Saved_GameInCloud writes only after this status and _game are set. _is_Authenticate
			// also becomes true here, not at login.
			_status = SavedGameRequestStatus.Success;
			_game = game;
			if (_played_beforeStart == null) _played_beforeStart = game.TotalTimePlayed;
			
			_is_Authenticate = true;
			
			((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
		}
		else {
			Debug.LogWarning("< ------ Error opening game: " + status + " -------- >");
		}
	}

	public void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
	{
		if (status == SavedGameRequestStatus.Success) {
			Debug.Log("SaveGameLoaded, success="+status);
			Get_DATA(data);

			// A pending purchase is committed only after the read, and after Get_DATA has merged
			// the cloud value and flushed the buffer.
			if (is_buy) {
				is_buy = false;
				Saved_GameInCloud(_sum_forWrite);
			}
		}
		else {
			Debug.LogWarning("Error reading game: " + status);
		}
	}
	
	public void Saved_GameInCloud(float count_coins) {

		if (_status == SavedGameRequestStatus.Success)
		{
			first_buildMetadata = false;

			SavedGameMetadataUpdate.Builder builder = 
				new SavedGameMetadataUpdate.Builder();
			// _played_beforeStart is non-null here, since a successful open set it.
			builder = builder
				.WithUpdatedPlayedTime(_played_beforeStart.Value + TimeSpan.FromSeconds(Time.realtimeSinceStartup))
				.WithUpdatedDescription("Saved Game at " + DateTime.Now);

			updatedMetadata = builder.Build();

			((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(_game, updatedMetadata, 
				Send_DATA(count_coins), SavedGameWritten);

		}else{
			Debug.Log("< ----- Erorr Saved_GAmeInCloud ------>");
		}
	}
	
	
	public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			Debug.Log("Game " + game.Description + " written");
			// Clearing the buffer stops Start_BuffCoinsPlayerPref from resending this total.
			Set_BuffCoinsPlayerPref(0);
		}
		else
		{
			Debug.LogWarning("Error saving game: " + status);
		}
	}
	
	private void DeleteGameData(string filename)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		
		savedGameClient.OpenWithAutomaticConflictResolution(filename, GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, DeleteSavedGame);
	}

	public void DeleteSavedGame(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		
		if (status == SavedGameRequestStatus.Success)
		{
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			
			// Deleting works only on an opened save, so DeleteGameData opens first and deletes in
			// this callback.
			savedGameClient.Delete(game);
			
			Debug.Log("< -------------- Opened File Save data is Deleted ---------------->");
			
		}
		else
		{
			Debug.Log("< -------------- Opened File Save data --NO -- Deleted ---------------->");
		}
	}
	

	#region работа с сохранением массива в ячейку облака (Пакуем ДАННЫЕ И ОТПРАВЕЛЯЕМ в GOOGLE cловами)

	private byte[] Send_DATA(float count_coins = 77444)
	{
		// Layout: [0] version, [1] 'A', [2..5] the float in BitConverter's platform byte order.
		var data = new System.Collections.Generic.List<byte>(length_save);

		data.Add(SaveGame_protocolVersion); // [0]
		data.Add((byte) 'A'); // [1]

		data.AddRange(BitConverter.GetBytes(count_coins));

		return data.ToArray();
	}

	private void Get_DATA(byte[] data)
	{
		char header = '\0';

		try
		{
			// An empty or one-byte array throws here and is caught. header stays '\0', so the
			// check below fails and nothing is applied.
			local_SaveGame_protocolVersion = data[0];
			header = (char) data[1];
		}
		catch (Exception )
		{
			Debug.Log("<<<<<<<<<<<<<< ОШИБКА РАСПАКОВКИ  ( Start ) ");
				
			if (data.Length == 0)
			{
				Debug.Log("< ------------------- Saved data = null --------------------- >");
			}
		}

		// The length must be exactly 6, so a record with any other layout is rejected even if its
		// header matches.
		if (header == 'A' && data.Length == length_save &&
		    local_SaveGame_protocolVersion == SaveGame_protocolVersion)
		{
			try
			{
				float val = System.BitConverter.ToSingle(data, 2);

				Debug.Log("<<<<<<<<<<<<<< МЫ получили данные о сохраненной игре  >>>>>>>>>>>>>>>" + val);

				//---Проверка для рекламы ---
				
				Unity_PurchaiseIAP.Instance.Bouth_ADS();

				//---Проверка для монеток ---
				
				GetValueFromCloud_CoinsPlayerPref(val);
			}
			catch (Exception e)
			{
				Debug.Log("<<<<<<<<<<<<<< ОШИБКА РАСПАКОВКИ  ( 'A' ) " + e + " >>>>>>>>>>>>>>>");
			}
		}
		else
		{
			Debug.Log("<<<<<<<<<<<<<< ОШИБКА РАСПАКОВКИ  ( 'A' )  Нету совпадения в IF >>>>>>>>>>>>>>>");
		}
		
		// Runs whatever the parse result, so a buffered total is retried after every read.
		Start_BuffCoinsPlayerPref();

	}
	
	
	#endregion

	#region Вариант сохранения Effectiv (Сравнение с   PlayerPrefs)  отдельно

	#region Монтеки (Проверяем(Облако)) + Сохраняем (PlayerPrefs)

	private void Initialization_CoinsPlayerPrf()
	{
		if (!PlayerPrefs.HasKey(_Local_CountSavedCoins))
		{
			PlayerPrefs.SetFloat(_Local_CountSavedCoins, 0);
		}
	}
	
	private void GetValueFromCloud_CoinsPlayerPref(float val)
	{
		// Only raises the local total. Example: local 100 and cloud 150 sets local to 150 and adds
		// 50 money; a cloud 80 changes nothing. The int cast drops fractions.
		var val_LocalSaved = PlayerPrefs.GetFloat(_Local_CountSavedCoins);
		
		if (val_LocalSaved < val) // если локально меньше, чем в облаке => берем из облака 
		{
			var size_buy = val - val_LocalSaved;
			
			PlayerPrefs.SetFloat(_Local_CountSavedCoins, val);
			
			
			//--- Получаем значения из облака и суммируем все в баланс игрока
			
			PlayerInventory.money_count = PlayerInventory.money_count + (int) size_buy;
			PlayerPrefs.SetInt("money_count", PlayerInventory.money_count);

			Debug.Log("-------------- SAVED  in THE Cloud --------------");
			
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu")
			{
				ShopInventoryPanel.instance.UpdateInventory();
			}
		}
	}
	
	public void Buy_CoinsPlayerPref(float buy_val=1)
	{
		// Example: local 100 and buy 50 store 150 as both local and buffered total, and 150 is
		// written after the next read.
		float val = buy_val + PlayerPrefs.GetFloat(_Local_CountSavedCoins);
		PlayerPrefs.SetFloat(_Local_CountSavedCoins, val);

		Set_BuffCoinsPlayerPref(val);
		
		_sum_forWrite = val;
		is_buy = true;
		
		SaveToCloud(mAutoSaveName);

		// Money is raised at once, before the cloud write completes.
		PlayerInventory.money_count = PlayerInventory.money_count + (int) buy_val;
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu")
		{
			ShopInventoryPanel.instance.UpdateInventory();
		}
	}
	

	#endregion

   	#region Буфер монеток ( Локально тренируем последнее присвоение города)

    void Start_BuffCoinsPlayerPref()
    {
	    if (PlayerPrefs.HasKey(_BuffLocal_CountSavedCoins))
	    {
		    float buff_vall = PlayerPrefs.GetFloat(_BuffLocal_CountSavedCoins);

		    // Resending needs a successful open this session (_is_Authenticate) and a non-zero
		    // pending total.
		    if (buff_vall > 0 && _is_Authenticate)
		    {
			    Saved_GameInCloud(buff_vall);
		    }
	    }
	    else
	    {
		    Set_BuffCoinsPlayerPref(0);
	    }
    }
    public void Set_BuffCoinsPlayerPref(float buffVal)
    {
	    PlayerPrefs.SetFloat(_BuffLocal_CountSavedCoins, buffVal);
    }

   	#endregion
      
	#endregion
	
}
