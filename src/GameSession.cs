using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The hub of a play session: the bank, the race's takings, the held item, the settings and the
/// records, saved through PlayerPrefsElite; it starts and ends races.
/// </summary>
public class GameSession : MonoBehaviour
{
	public enum Controller
	{
		Touch,
		Gyro,
		Gamepad
	}

	private const string KEY_COINAGE = "coinage";
	private const string KEY_GEMS = "gems";
	private const string KEY_BEST_DISTANCE = "bestDistance";
	private const string KEY_RACE_COUNT = "raceCount";
	private const string KEY_AUDIO = "audioOn";
	private const string KEY_MUSIC = "musicOn";
	private const string KEY_CONTROLLER = "controller";
	private const string KEY_SENSITIVITY_TOUCH = "sensitivityTouch";
	private const string KEY_SENSITIVITY_GYRO = "sensitivityGyro";
	private const string KEY_SENSITIVITY_GAMEPAD = "sensitivityGamepad";
	private const int AD_BONUS_AMOUNT = 10;

	[SerializeField]
	private GiftHandler m_GiftHandler;
	[SerializeField]
	private VideoAdsHandler m_VideoAds;
	[SerializeField]
	private PowerupManager m_Powerups;
	/// <summary>
	/// Indexed by Controller.
	/// </summary>
	[SerializeField]
	private InputHUDBase[] m_InputHUDs;
	[SerializeField]
	private float m_EndDelay = 1.5f;

	private int m_Coinage;
	private int m_Gems;
	private int m_Wave;
	private bool m_AudioOn;
	private bool m_MusicOn;
	private Controller m_Controller;
	private int m_SensitivityTouch;
	private int m_SensitivityGyro;
	private int m_SensitivityGamepad;
	private Vector2 m_StartPosition;

	public static GameSession instance { get; private set; }

	public int coinage
	{
		get { return m_Coinage; }
		set { m_Coinage = value; PlayerPrefsElite.SetInt(KEY_COINAGE, value); }
	}
	public int gems
	{
		get { return m_Gems; }
		set { m_Gems = value; PlayerPrefsElite.SetInt(KEY_GEMS, value); }
	}
	public int raceCoinage { get; set; }
	public int raceGems { get; set; }
	public float bestDistance { get; private set; }
	public bool isRecordDistance { get; private set; }
	public int raceCount { get; private set; }

	/// <summary>
	/// Each new wave sends the running zombies away.
	/// </summary>
	public int wave
	{
		get { return m_Wave; }
		set
		{
			if(value > m_Wave)
			{
				ZombieController.TriggerWave();
			}
			m_Wave = value;
		}
	}

	public Powerup inventory { get; private set; }
	public PowerupManager powerups { get { return m_Powerups; } }

	public bool audioOn
	{
		get { return m_AudioOn; }
		set { m_AudioOn = value; PlayerPrefsElite.SetBoolean(KEY_AUDIO, value); }
	}
	public bool musicOn
	{
		get { return m_MusicOn; }
		set { m_MusicOn = value; PlayerPrefsElite.SetBoolean(KEY_MUSIC, value); }
	}
	public Controller controller
	{
		get { return m_Controller; }
		set { m_Controller = value; PlayerPrefsElite.SetInt(KEY_CONTROLLER, (int)value); FocusInputHUD(); }
	}
	public int sensitivityTouch
	{
		get { return m_SensitivityTouch; }
		set { m_SensitivityTouch = value; PlayerPrefsElite.SetInt(KEY_SENSITIVITY_TOUCH, value); }
	}
	public int sensitivityGyro
	{
		get { return m_SensitivityGyro; }
		set { m_SensitivityGyro = value; PlayerPrefsElite.SetInt(KEY_SENSITIVITY_GYRO, value); }
	}
	public int sensitivityGamepad
	{
		get { return m_SensitivityGamepad; }
		set { m_SensitivityGamepad = value; PlayerPrefsElite.SetInt(KEY_SENSITIVITY_GAMEPAD, value); }
	}

	public bool giftAvailable { get { return m_GiftHandler.CheckGiftAvailable(raceCount); } }
	public int adCount { get { return m_VideoAds.count; } }
	public bool adAvailable { get { return m_VideoAds.isAvailable; } }

	private void Awake()
	{
		instance = this;

		m_Coinage = LoadInt(KEY_COINAGE, 0);
		m_Gems = LoadInt(KEY_GEMS, 0);
		bestDistance = PlayerPrefsElite.VerifyFloat(KEY_BEST_DISTANCE) ? PlayerPrefsElite.GetFloat(KEY_BEST_DISTANCE) : 0f;
		raceCount = LoadInt(KEY_RACE_COUNT, 0);
		m_AudioOn = !PlayerPrefsElite.VerifyBoolean(KEY_AUDIO) || PlayerPrefsElite.GetBoolean(KEY_AUDIO);
		m_MusicOn = !PlayerPrefsElite.VerifyBoolean(KEY_MUSIC) || PlayerPrefsElite.GetBoolean(KEY_MUSIC);
		m_Controller = (Controller)LoadInt(KEY_CONTROLLER, (int)Controller.Touch);
		m_SensitivityTouch = LoadInt(KEY_SENSITIVITY_TOUCH, 1);
		m_SensitivityGyro = LoadInt(KEY_SENSITIVITY_GYRO, 1);
		m_SensitivityGamepad = LoadInt(KEY_SENSITIVITY_GAMEPAD, 1);
	}

	private void Start()
	{
		m_StartPosition = PlayerController.instance.rigidBody.position;
		FocusInputHUD();
	}

	private static int LoadInt(string key, int fallback)
	{
		return PlayerPrefsElite.VerifyInt(key) ? PlayerPrefsElite.GetInt(key) : fallback;
	}

	/// <summary>
	/// The chosen controller's HUD takes the focus, after the others have given it up.
	/// </summary>
	private void FocusInputHUD()
	{
		for(int i = 0; i < m_InputHUDs.Length; i++)
		{
			if(i != (int)m_Controller)
			{
				m_InputHUDs[i].SetFocus(false);
			}
		}
		m_InputHUDs[(int)m_Controller].SetFocus(true);
	}

	/// <summary>
	/// Puts the race scene in its starting state and shows the start menu.
	/// </summary>
	public void Reload()
	{
		ResetRace();
		InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
	}

	private void ResetRace()
	{
		StopAllCoroutines();
		Time.timeScale = 1f;
		m_Powerups.DeactivatePowerup();
		ZombieManager.instance.ResetZombies();
		EffectsManager.instance.ResetEffects();
		ChewToyPool.instance.PoolAll();

		PlayerController player = PlayerController.instance;
		player.gameObject.SetActive(false);
		player.rigidBody.position = m_StartPosition;
		player.rigidBody.rotation = 0f;
		player.gameObject.SetActive(true);
		// Laid after the runner is back at the start, as the road is laid ahead of it.
		PropManager.instance.ResetRoad();

		raceCoinage = 0;
		raceGems = 0;
		m_Wave = 0;
		isRecordDistance = false;
	}

	/// <summary>
	/// Starts a race on a fresh road, holding the selected item, which is taken from the stock.
	/// </summary>
	public void StartRace()
	{
		Powerup held = inventory;
		ResetRace();
		if(held != Powerup.None)
		{
			m_Powerups.IncrementPowerups(held, -1);
		}
		InterfaceManager.instance.SetState(UIPanelHandle.None);
		FocusInputHUD();
		PlayerController.instance.Run();
	}

	public void StartTimer()
	{
		EveryplayManager.instance.StartRecording();
		EffectsManager.instance.PlaceRivalMarkers();
		TutorialPopup.instance.ShowControllerTutorial(m_Controller);
	}

	/// <summary>
	/// The race's end: the takings go to the bank, the race is counted and its distance recorded,
	/// then the snapshot is taken and shown.
	/// </summary>
	public void StopTimer()
	{
		InputHUDBase.current.Deactivate();
		m_Powerups.DeactivatePowerup();
		SelectPowerUp(Powerup.None);

		float distance = PlayerController.instance.progress;
		coinage += raceCoinage;
		gems += raceGems;
		raceCount++;
		isRecordDistance = distance > bestDistance;
		if(isRecordDistance)
		{
			bestDistance = distance;
		}
		FinaliseRaceDetails();

		GameServicesManager.instance.ReportDistance(distance);
		EveryplayManager.instance.StopRecording();
		StartCoroutine(EndRace());
	}

	private IEnumerator EndRace()
	{
		yield return new WaitForSeconds(m_EndDelay);
		SnapshotManager.instance.Snap();
		InterfaceManager.instance.SetState(UIPanelHandle.Snapshot);
	}

	/// <summary>
	/// Saves the session's totals.
	/// </summary>
	public void FinaliseRaceDetails()
	{
		PlayerPrefsElite.SetInt(KEY_COINAGE, m_Coinage);
		PlayerPrefsElite.SetInt(KEY_GEMS, m_Gems);
		PlayerPrefsElite.SetInt(KEY_RACE_COUNT, raceCount);
		PlayerPrefsElite.SetFloat(KEY_BEST_DISTANCE, bestDistance);
	}

	/// <summary>
	/// Called by the game services when they load a best distance that beats the saved one.
	/// </summary>
	public void UpdateBestDistance(float distance)
	{
		if(distance > bestDistance)
		{
			bestDistance = distance;
			PlayerPrefsElite.SetFloat(KEY_BEST_DISTANCE, bestDistance);
		}
	}

	public void SelectPowerUp(Powerup powerup)
	{
		inventory = powerup;
		InputHUDBase.CheckUseItemButtonState();
	}

	/// <summary>
	/// A power-up picked up in the race is held when the hand is empty, else it goes to the stock.
	/// </summary>
	public void CollectPowerUp(Powerup powerup)
	{
		if(inventory == Powerup.None)
		{
			SelectPowerUp(powerup);
		}
		else
		{
			m_Powerups.IncrementPowerups(powerup, 1);
		}
	}

	public GiftType RetrieveGift(out int value)
	{
		GiftType type = m_GiftHandler.RetrieveGift(raceCount, out value);
		switch(type)
		{
			case GiftType.Coins: coinage += value; break;
			case GiftType.Gems: gems += value; break;
			case GiftType.Powerup: m_Powerups.IncrementPowerups((Powerup)value, 1); break;
		}
		return type;
	}

	/// <summary>
	/// A watched advert doubles the race's coins, or adds ten when fewer than ten were taken.
	/// </summary>
	public void ShowAd(Action onReward, Action onDismiss, bool multiplied)
	{
		m_VideoAds.ShowRewardedVideo(() =>
			{
				coinage += multiplied ? raceCoinage : AD_BONUS_AMOUNT;
				onReward();
			}, onDismiss);
	}
}
