using UnityEngine;

/// <summary>
/// Keeps the saved stock of each power-up and runs the one in use: the item button activates the
/// held power-up and passes its presses on.
/// </summary>
public class PowerupManager : MonoBehaviour
{
	private const string KEY_STOCK = "powerups";

	/// <summary>
	/// Indexed by icon index (Powerup value minus one), like m_Descriptions.
	/// </summary>
	[SerializeField]
	private PowerupBase[] m_Powerups;
	[SerializeField]
	private string[] m_Descriptions;

	public static PowerupManager instance { get; private set; }

	public PowerupBase active { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	public int GetAvailablePowerups(Powerup powerup)
	{
		string key = KEY_STOCK + powerup;
		return PlayerPrefsElite.VerifyInt(key) ? PlayerPrefsElite.GetInt(key) : 0;
	}

	public int GetTotalAvailablePowerups()
	{
		int total = 0;
		for(int i = 1; i <= m_Powerups.Length; i++)
		{
			total += GetAvailablePowerups((Powerup)i);
		}
		return total;
	}

	public void IncrementPowerups(Powerup powerup, int amount)
	{
		PlayerPrefsElite.SetInt(KEY_STOCK + powerup, GetAvailablePowerups(powerup) + amount);
	}

	public string GetDescription(Powerup powerup)
	{
		return m_Descriptions[(int)powerup - 1];
	}

	/// <summary>
	/// The item button: the first press activates the held power-up; every press goes on to the
	/// active one.
	/// </summary>
	public void TriggerDown()
	{
		Powerup held = GameSession.instance.inventory;
		if(active == null && held != Powerup.None)
		{
			active = m_Powerups[(int)held - 1];
			active.Activate(this);
		}
		if(active != null)
		{
			active.TriggerDown();
		}
	}

	public void TriggerUp()
	{
		if(active != null)
		{
			active.TriggerUp();
		}
	}

	public void DeactivatePowerup()
	{
		if(active != null)
		{
			PowerupBase powerup = active;
			active = null;
			powerup.gameObject.SetActive(false);
			InputHUDBase.CheckUseItemButtonState();
		}
	}
}
