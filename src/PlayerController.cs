/*
 * Player-side layer over a Runner: it turns dash and dodge input into Runner calls paid from a
 * stamina pool kept between 0 and 1, and mirrors boost flags into trails, a halo and the stats
 * panel. While running, Update refills stamina, counts the run's lifetime and times how long
 * forward progress (rigidbody y) has stayed below m_StuckSpeed, pausing the race with a prompt
 * once that passes m_StuckTimeout. Before Run, a coroutine plays random stretch animations; Run
 * stops it on its next wake, starts the session timer and activates the input HUD. Awake publishes
 * the component as a static instance for zombies and other code.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Runner))]
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : ChaseTarget
{
	[SerializeField]
	private float m_DashTimeout;
	[SerializeField]
	private float m_DashStamina;
	
	[SerializeField]
	private float m_StaminaRecharge;
	[SerializeField]
	private float m_StaminaRechargeBoost;

	[SerializeField]
	private TrailRenderer m_TurboTrail;
	[SerializeField]
	private TrailRenderer m_TrainersTrail;

	[SerializeField]
	private GameObject m_FoodHalo;

	[SerializeField]
	private float m_StuckSpeed = 0.25f;
	[SerializeField]
	private float m_StuckTimeout = 5f;

	private float m_Shield;

	private bool m_BoostStamina;
	private bool m_BoostSpeed;

	private Runner m_Runner;

	private Animator m_Animator;
	private Rigidbody2D m_RigidBody;

	private bool m_DashBlocked;
	private float m_Lifetime;
	private float m_OldProgress;
	private float m_StuckTimer;
	private bool m_Idling = true;

	/// <summary>
	/// Set in Awake; OnDestroy clears it only if it still points at this object, so a newer player
	/// is never unset.
	/// </summary>
	public static PlayerController instance
	{
		get;
		private set;
	}
	public float speed
	{
		get { return m_Runner.speed; }
	}
	public float progress
	{
		get { return m_RigidBody.position.y; }
	}
	public Rigidbody2D rigidBody
	{
		get { return m_RigidBody; }
	}
	public float lifetime
	{
		get { return m_Lifetime; }
	}
	public float stamina
	{
		get;
		private set;
	}
	public bool dead
	{
		get { return m_Runner.dead; }
	}
	public Runner runner
	{
		get { return m_Runner; }
	}

	public float shield
	{
		get { return m_Shield; }
		set { m_Shield = value; }
	}
	/// <summary>
	/// Rounded up, so any partial shield counts as a whole hit: 0.2 gives 1, and 1.5 minus one
	/// zombie hit leaves 0.5, still 1.
	/// </summary>
	public int shieldCount
	{
		get { return Mathf.CeilToInt(m_Shield); }
	}
	public bool boostStamina
	{
		get { return m_BoostStamina; }
		set
		{
			m_BoostStamina = value;
			UIPanelStats.instance.boostStamina = m_BoostStamina;
			m_FoodHalo.SetActive(value);
		}
	}
	public bool boostSpeed
	{
		get { return m_BoostSpeed; }
		set
		{
			// Switching the boost off also ends a held dash and its trail, so a press started
			// under the boost cannot outlast it.
			m_BoostSpeed = value;

			if (!m_BoostSpeed)
			{
				m_Runner.dashing = false;
				m_TurboTrail.enabled = false;
			}
		}
	}
	public bool ignorePenalties
	{
		get { return m_Runner.ignorePenalties; }
		set
		{
			m_Runner.ignorePenalties = value;
			m_TrainersTrail.enabled = value;
			
			EffectsManager.impactScale = value ? 2f : 1f;
		}
	}
	public bool dashing
	{
		get { return m_Runner.dashing; }
	}

	protected override void Awake()
	{
		instance = this;

		m_Runner = GetComponent<Runner>();

		m_Animator = GetComponentInChildren<Animator>();
		m_RigidBody = GetComponent<Rigidbody2D>();

		stamina = 1f;

		m_BoostStamina = false;

		base.Awake();
	}

	private void Start()
	{
		StartCoroutine(IdleCoroutine());

		if (EffectsManager.instance != null)
		{
			// Obstacle and border hits reported by the Runner spawn impact bursts; the handler is
			// attached only if an EffectsManager exists at Start.
			m_Runner.onCollide += EffectsManager.instance.SpawnImpactBurst;
		}
	}
	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	void Update()
	{
		if (m_Runner.running)
		{
			m_Lifetime += Time.deltaTime;
			
			float recharge = m_StaminaRecharge;
			if (boostStamina)
			{
				recharge += m_StaminaRechargeBoost;
			}
			
			// Example: recharge 0.1/s plus boost 0.2/s is 0.3/s, about 0.005 per frame at 60 fps;
			// the clamp stops it at 1.
			stamina = Mathf.Clamp(stamina + recharge * Time.deltaTime, 0f, 1f);
			
			var progress = this.progress;
			// Only frames at normal time scale can count as stuck; slowed or paused frames reset
			// the timer. With m_StuckSpeed 0.25, gaining 0.002 in a 1/60 s frame is 0.12 units/s
			// and counts.
			if (Mathf.Approximately(Time.timeScale, 1f) && (progress - m_OldProgress) / Time.deltaTime < m_StuckSpeed)
			{
				m_StuckTimer += Time.deltaTime;
			}
			else
			{
				m_StuckTimer = 0f;
			}
			m_OldProgress = progress;
			
			if (m_StuckTimer > m_StuckTimeout)
			{
				UIPanelStats.instance.PauseRace("You appear to be stuck. Do you want to stop the run?\n\nYou can switch controls from the options");
			}
		}
	}

	private IEnumerator IdleCoroutine()
	{
		while(true)
		{
			// Waits 5 to 10 seconds; the integer Random.Range(0, 2) then picks 0 or 1 for one of
			// the two stretches.
			yield return new WaitForSeconds(Random.Range(5f, 10f));

			if(m_Idling)
			{
				if(Random.Range(0, 2) == 0)
					m_Animator.SetTrigger(AnimationHashes.stretch1);
				else
					m_Animator.SetTrigger(AnimationHashes.stretch2);
			}
			else
			{
				break;
			}
		}
	}

	public void Run()
	{
		m_Idling = false;

		m_Runner.Run();

		// Each run starts with full stamina.
		stamina = 1f;

		if(GameSession.instance != null)
		{
			GameSession.instance.StartTimer();

			InputHUDBase.current.Activate();
		}
	}
	public void Disable()
	{
		m_Runner.Disable();
	}

	public void DashPress()
	{
		if (m_Runner.running)
		{
			// Under the speed boost a dash is a held, free continuous boost ended by DashRelease;
			// otherwise it is a one-off burst paid from stamina.
			if (boostSpeed)
			{
				m_Runner.dashing = true;
				m_TurboTrail.enabled = true;
			}
			else if (!m_DashBlocked)
			{
				// Strictly greater: with m_DashStamina 0.3, stamina of exactly 0.3 cannot dash,
				// while 0.31 dashes and leaves 0.01.
				if (stamina > m_DashStamina)
				{
					// Heading is straightened first so the burst goes straight ahead.
					m_Runner.ResetTurn();
					m_Runner.Dash();
					stamina -= m_DashStamina;
					
					// A timeout of zero or less leaves only stamina limiting dashes; dash and both
					// dodges share this one block.
					if (m_DashTimeout > 0f)
					{
						m_DashBlocked = true;
						Invoke("UnblockDash", m_DashTimeout);
					}

					EffectsManager.instance.SpawnBurstTrail(localTransform, m_Runner.speed);
				}
			}
		}
	}
	public void DashRelease()
	{
		m_Runner.dashing = false;		
		m_TurboTrail.enabled = false;
	}

	public void DodgeLeft()
	{
		if (!m_DashBlocked)
		{
			if (stamina > m_DashStamina)
			{
				m_Runner.DodgeLeft();
				stamina -= m_DashStamina;
				
				if (m_DashTimeout > 0f)
				{
					m_DashBlocked = true;
					Invoke("UnblockDash", m_DashTimeout);
				}
			}
		}
	}
	public void DodgeRight()
	{
		if (!m_DashBlocked)
		{
			if (stamina > m_DashStamina)
			{
				m_Runner.DodgeRight();
				stamina -= m_DashStamina;
				
				if (m_DashTimeout > 0f)
				{
					m_DashBlocked = true;
					Invoke("UnblockDash", m_DashTimeout);
				}
			}
		}
	}
	private void UnblockDash()
	{
		m_DashBlocked = false;
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		if (m_Runner.running)
		{
			if (other.gameObject.CompareTag("Zombie"))
			{
				// With no shield left the run ends and the timer stops; the shield itself is
				// decremented in the zombie's collision handler.
				if (shieldCount <= 0)
				{
					m_Runner.Die();

					GameSession.instance.StopTimer();
				}
				else
				{
					m_Runner.Dash();

					// The first contact gets bursts in both directions along its normal.
					var contact = other.contacts[0];
					EffectsManager.instance.SpawnImpactBurst(contact.point, contact.normal);
					EffectsManager.instance.SpawnImpactBurst(contact.point, contact.normal * -1f);
				}
			}
		}
	}
}
