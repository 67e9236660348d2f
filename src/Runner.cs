/*
 * Movement shared by the player and zombies. Each FixedUpdate while running measures real speed
 * from the distance moved since the last step, eases it toward a limit made of the session wave's
 * speed plus any dash boost, adds one-off boosts, multiplies by penalties gathered since the last
 * step, then moves the rigidbody along heading m_Turn. OnEnable resets to idle; Run turns physics
 * and the collider on, while Die, Disable and Eat stop the runner and make the body kinematic.
 * Obstacle and border hits raise onCollide and recoil the runner sideways with a speed penalty,
 * and SlowStop hands the limit to a coroutine that lowers it to zero.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D))]
public class Runner : MonoBehaviour
{
	public delegate void CollisionHandler(Vector2 position, Vector2 normal);
	/// <summary>
	/// Raised only for Obstacle and Border collisions, with the first contact's point and normal.
	/// </summary>
	public event CollisionHandler onCollide;

	[SerializeField]
	private float m_Speed;
	[SerializeField]
	private float m_SpeedLimit;
	[SerializeField]
	private float m_SpeedLimitIncrement;
	[SerializeField]
	private float m_Acceleration;
	[SerializeField]
	private float m_Deceleration;

	[SerializeField]
	private float m_Turn;
	[SerializeField]
	private float m_TurnRate;

	[SerializeField]
	private float m_DashBoost;
	[SerializeField]
	private float m_DashContinuousBoost;
	[SerializeField]
	private float m_DashAccelerationBoost;

	[SerializeField]
	private float m_DelayPenalty;
	[SerializeField]
	private float m_DodgePenalty;

	[SerializeField]
	private float m_AnimationSpeedMultiplier;

	[SerializeField]
	private bool m_HasDashAnimation;

	/// <summary>
	/// SmoothDamp velocity for Turn; zeroed whenever the heading is set outright so the next ease
	/// starts from rest.
	/// </summary>
	private float m_TurnDamping;

	private Vector2 m_OldPosition;
	
	private float m_DeltaTime;
	
	/// <summary>
	/// m_Boost is added once in the next step and cleared; m_LimitBoost raises the limit and
	/// m_AccelerationBoost the acceleration for as long as dashing is on.
	/// </summary>
	private float m_Boost;
	private float m_LimitBoost;
	private float m_AccelerationBoost;
	
	/// <summary>
	/// Multiplier built up by dodges, vaults and recoils, applied once and set back to 1 after each
	/// running step.
	/// </summary>
	private float m_Penalty;
	
	private float m_ActiveSpeedLimit;
	
	private float m_StartingSpeedLimit;
	private bool m_SlowStopping;
	
	private bool m_Running;
	private bool m_Idle;
	private bool m_Dead;
	
	private Rigidbody2D m_RigidBody;
	private Animator m_Animator;
	private CircleCollider2D m_Collider;
	
	public float speed
	{
		get { return m_Speed; }
	}
	public float speedLimit
	{
		get { return m_SpeedLimit; }
		set { m_SpeedLimit = value; }
	}
	public bool running
	{
		get { return m_Running; }
	}
	public bool idle
	{
		get { return m_Idle; }
	}
	public bool dead
	{
		get { return m_Dead; }
	}
	
	public bool ignorePenalties
	{
		get;
		set;
	}
	public bool dashing
	{
		// Read from the limit boost, so with m_DashContinuousBoost at 0 setting this true still
		// reads false.
		get { return !Mathf.Approximately(m_LimitBoost, 0f); }
		set
		{
			m_AccelerationBoost = value ? m_DashAccelerationBoost : 0f;
			m_LimitBoost = value ? m_DashContinuousBoost : 0f;
		}
	}

	private void Awake()
	{
		m_RigidBody = GetComponent<Rigidbody2D>();
		m_Collider = GetComponent<CircleCollider2D>();
		m_Animator = GetComponentInChildren<Animator>();
	}

	private void OnEnable()
	{		
		m_Idle = true;
		m_Running = false;
		m_Dead = false;
		
		// The configured limit is captured here; later writes to speedLimit reach the movement
		// only after the component is enabled again.
		m_StartingSpeedLimit = m_SpeedLimit;
		m_SlowStopping = false;
		
		// The fixed step stands in for the first step's time until FixedUpdate stores a real delta.
		m_DeltaTime = Time.fixedDeltaTime;
		
		ignorePenalties = false;
		
		m_RigidBody.freezeRotation = true;
	}
	
	public void Run()
	{
		m_Running = true;
		m_Idle = false;
		
		m_Animator.SetTrigger(AnimationHashes.start);
		m_Collider.enabled = true;
		
		m_RigidBody.freezeRotation = false;
		m_RigidBody.isKinematic = false;

		// Resetting the old position keeps the first speed measurement from including any movement
		// made while idle.
		m_OldPosition = m_RigidBody.position;
	}
	public void Die()
	{
		m_Running = false;
		m_Dead = true;
		
		m_Animator.SetTrigger(AnimationHashes.dead);
		
		m_RigidBody.freezeRotation = true;
		m_RigidBody.isKinematic = true;
		
		CancelInvoke();
	}
	public void Disable()
	{
		m_Running = false;
		
		m_RigidBody.freezeRotation = true;
		m_RigidBody.isKinematic = true;
		
		m_Collider.enabled = false;
		
		CancelInvoke();
	}
	public void Eat()
	{
		m_Running = false;
		
		m_Animator.SetTrigger(AnimationHashes.eat);
		
		m_RigidBody.freezeRotation = true;
		m_RigidBody.isKinematic = true;
		
		CancelInvoke();
	}
	
	public void Turn(float turn)
	{
		if(m_Running)
		{
			// Eases the heading toward the requested angle over roughly m_TurnRate seconds rather
			// than snapping.
			m_Turn = Mathf.SmoothDamp(m_Turn, turn, ref m_TurnDamping, m_TurnRate);
		}
	}
	public void ResetTurn()
	{
		if(m_Running)
		{
			m_Turn = 0f;
			m_TurnDamping = 0f;
		}
	}
	
	public void DodgeLeft()
	{
		if(m_Running)
		{
			// Positive angles rotate counterclockwise about Z, so 90 sends movement along -x.
			m_Turn = 90f;
			m_TurnDamping = 0f;
			
			m_Penalty *= m_DodgePenalty;
			
			m_Animator.SetTrigger(AnimationHashes.dodgeLeft);
		}
	}
	public void DodgeRight()
	{
		if(m_Running)
		{
			m_Turn = -90f;
			m_TurnDamping = 0f;
			
			m_Penalty *= m_DodgePenalty;
			
			m_Animator.SetTrigger(AnimationHashes.dodgeRight);
		}
	}
	
	public void Dash()
	{
		if(m_Running)
		{
			// Boosts add up, so two dashes before the same step both count.
			m_Boost += m_DashBoost;

			if (m_HasDashAnimation && m_Animator.isInitialized)
			{
				m_Animator.SetTrigger(AnimationHashes.lunge);
			}
		}
	}
	public void Vault()
	{
		if(m_Running)
		{
			m_Penalty *= m_DelayPenalty;
			
			m_Animator.SetTrigger(AnimationHashes.vault);
		}
	}
	
	public void SlowStop()
	{
		m_SlowStopping = true;
		StartCoroutine(SlowStopCoroutine());
	}
	private IEnumerator SlowStopCoroutine()
	{
		// Lowers the limit to zero over time; FixedUpdate leaves m_ActiveSpeedLimit to it meanwhile.
		while(m_ActiveSpeedLimit > 0f)
		{
			yield return null;
			
			m_ActiveSpeedLimit -= m_Deceleration * Time.deltaTime;
			
			if(m_ActiveSpeedLimit < 0f)
				m_ActiveSpeedLimit = 0f;
		}
	}
	
	void FixedUpdate()
	{
		if(m_Running)
		{
			// Find progress in the last frame
			m_Speed = Vector2.Distance(m_RigidBody.position, m_OldPosition) / m_DeltaTime;
			
			// Calculate current speed limit
			if(!m_SlowStopping)
				m_ActiveSpeedLimit = Mathf.Clamp(m_StartingSpeedLimit + GameSession.instance.wave * m_SpeedLimitIncrement, 1f, 7.5f) + m_LimitBoost;
			
			m_OldPosition = m_RigidBody.position;
			
			// Accelerate if speed is below limit
			if(m_Speed < m_ActiveSpeedLimit)
			{
				m_Speed += (m_Acceleration + m_AccelerationBoost) * m_DeltaTime;
				
				if(m_Speed > m_ActiveSpeedLimit)
					m_Speed = m_ActiveSpeedLimit;
			}
			
			// Decelerate if speed is above limit
			if(m_Speed > m_ActiveSpeedLimit)
			{
				m_Speed -= m_Deceleration * m_DeltaTime;
				
				if(m_Speed < m_ActiveSpeedLimit)
					m_Speed = m_ActiveSpeedLimit;
			}
			
			// Apply dash boost
			m_Speed += m_Boost;
			m_Boost = 0f;
			
			// Apply penalties
			if (!ignorePenalties)
			{
				// Penalties multiply: a dodge of 0.5 and a vault of 0.8 in one step leave 0.4 of
				// the speed.
				m_Speed *= m_Penalty;
			}
			
			// Reset penalty for next frame
			m_Penalty = 1f;

			// Clamp the speed to zero
			if(m_Speed < 0f) 
				m_Speed = 0f;
			
			// Calculate rigidbody translation
			var translationAmount = m_Speed * m_DeltaTime;
			// Forward is +y; at m_Turn 90 the step (0, d) becomes (-d, 0).
			Vector3 translation = new Vector3(0f, translationAmount, 0f);
			
			// Compute the rotation quaternion
			if (m_Turn != 0f)
			{
				var angle = Quaternion.AngleAxis(m_Turn, Vector3.forward);
				
				// Rotate the translation
				translation = angle * translation;
			}
			
			// Apply translation to rigidbody
			var newPosition = new Vector2(m_RigidBody.position.x + translation.x, 
											m_RigidBody.position.y + translation.y);
			
			m_RigidBody.MovePosition(newPosition);
			
			// Rotate rigidbody
			m_RigidBody.MoveRotation(m_Turn);

			// Update animator
			m_Animator.SetFloat(AnimationHashes.speed, m_Speed * m_AnimationSpeedMultiplier);
		}
		else
		{
			// A stopped runner has its velocity zeroed every step so physics pushes do not drift
			// it.
			m_RigidBody.velocity = Vector2.zero;
		}
		
		// Compute deltaTime for next frame
		m_DeltaTime = Time.deltaTime;
	}

	public void Recoil(Vector2 collisionVector, bool full)
	{
		if(m_Running)
		{
			// Full recoil always turns 90°; a partial one turns 60° unless already turned at least
			// that far, e.g. 70° becomes 90°.
			if(full)
				m_Turn = 90f;
			else
			{
				float oldTurn = Mathf.Abs(m_Turn);

				m_Turn = 60f;
				
				if(m_Turn <= oldTurn)
					m_Turn = 90f;
			}
			
			int animationHash = AnimationHashes.dodgeLeft;
			
			// The turn defaults to the left and is mirrored to the right for a contact on the
			// left, or, for a contact straight ahead, when the runner is left of x = 0, steering
			// it back toward the centre.
			if(collisionVector.x == 0f)
			{
				if(m_RigidBody.position.x < 0f)
				{
					m_Turn *= -1f;
					
					animationHash = AnimationHashes.dodgeRight;
				}
			}
			else if(collisionVector.x < 0)
			{
				m_Turn *= -1f;
				
				animationHash = AnimationHashes.dodgeRight;
			}
			
			m_Animator.SetTrigger(animationHash);
			
			m_TurnDamping = 0f;
			m_Penalty *= m_DelayPenalty;
		}
    }

	void OnCollisionEnter2D(Collision2D collision)
	{
		// Obstacles give a full recoil and borders a partial one.
		if(collision.gameObject.CompareTag("Obstacle"))
		{
			var contact = collision.contacts[0];
			var collisionVector = contact.point - m_RigidBody.position;

			if (onCollide != null)
			{
				onCollide(contact.point, contact.normal);
			}

			Recoil(collisionVector, true);
		}
		else if(collision.gameObject.CompareTag("Border"))
		{
			var contact = collision.contacts[0];
			var collisionVector = contact.point - m_RigidBody.position;
			
			if (onCollide != null)
			{
				onCollide(contact.point, contact.normal);
			}

			Recoil(collisionVector, false);
		}
	}
}
