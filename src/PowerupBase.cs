/*
 * Base for active power-ups. Activate stores the manager and restores full life. Setting life
 * clamps it to the range 0 to 1 and asks the manager to deactivate the power-up once life reaches
 * zero.
 */
using UnityEngine;

public class PowerupBase : MonoBehaviour
{
	private PowerupManager m_Manager;
	private float m_Life;

	public Powerup id { get; protected set; }

	public float life
	{
		get { return m_Life; }
		protected set
		{
			m_Life = Mathf.Clamp01(value);
			if(Mathf.Approximately(m_Life, 0f))
			{
				m_Manager.DeactivatePowerup();
			}
		}
	}

	public virtual int GetCount()
	{
		return 0;
	}

	public virtual void TriggerDown() {}

	public virtual void TriggerUp() {}

	public void Activate(PowerupManager manager)
	{
		m_Manager = manager;
		m_Life = 1f;
		gameObject.SetActive(true);
	}
}
