/*
 * Drives a pooled zombie on top of a Runner. An idle zombie wakes once the player reaches its y,
 * then chases a ChaseTarget (the player, a nav point or a distraction), steering the Runner toward
 * it and lunging after a cooldown from ZombieManager. Running zombies sit in a static doubly
 * linked list, newest first, with a count; when the count passes ZombieManager's quota the
 * rearmost gives up. A zombie more than DISTANCE_CUTOFF behind the player's y returns to the pool,
 * and OnDisable unlinks it.
 */
using UnityEngine;

[RequireComponent(typeof(PooledObject))]
[RequireComponent(typeof(Runner))]
[RequireComponent(typeof(Rigidbody2D))]
public class ZombieController : MonoBehaviour
{
	private const float DISTANCE_CUTOFF = 10f;

	[SerializeField]
	private float m_TurnCutoff;
	[SerializeField]
	private float m_TurnMultiplier;
	
	private Rigidbody2D m_RigidBody;
	private Runner m_Runner;
	private PooledObject m_PooledObject;

	private static ZombieController m_Root;
	private static int m_Count;

	private ZombieController m_Next;
	private ZombieController m_Previous;

	private ChaseTarget m_Target;
	private bool m_Distracted;
	private float m_Angle;
	private bool m_DashBlocked;

	/// <summary>
	/// Guards RemoveFromList so repeated calls from GiveUp, OnDisable and OnDestroy decrement the
	/// count once.
	/// </summary>
	private bool m_Tracked;

	public float progress
	{
		get { return m_RigidBody.position.y; }
	}
	public Rigidbody2D rigidBody
	{
		get { return m_RigidBody; }
	}
	public Runner runner
	{
		get { return m_Runner; }
	}

	private void Awake()
	{
		m_Runner = GetComponent<Runner>();
		m_RigidBody = GetComponent<Rigidbody2D>();
		m_PooledObject = GetComponent<PooledObject>();
	}
	private void OnDisable()
	{
		m_Target = null;

		if (m_Tracked)
		{
			RemoveFromList();
		}
		
		m_Distracted = false;
	}

	private void Update()
	{
		var player = PlayerController.instance;

		if (m_Runner.idle)
		{
			if(player.rigidBody.position.y >= m_RigidBody.position.y)
			{
				m_Runner.Run();
				m_Target = player;

				AddToList();
				
				if (count > ZombieManager.instance.zombieQuota)
				{
					// The rearmost may be the zombie just added; GiveUp slows it and unlinks it,
					// bringing the count back to the quota.
					GetRearMost().GiveUp();
				}
			}
		}
		else if (m_Runner.running)
		{
			CheckTarget();
			
			if(m_Target != null)
			{
				var myPosition = m_RigidBody.position;
				var targetPosition = m_Target.position2D;
				
				var targetVector = targetPosition - myPosition;

				// Steering updates only for a target more than 0.1 off to the side or ahead. The
				// angle from up is 0..180 and is negated for targets on the right, matching
				// Runner's positive-is-left: a target at (1, 1) gives -45.
				if(Mathf.Abs(targetVector.x) > 0.1f || targetVector.y > 0f)
				{
					// Calculate angle
					m_Angle = Vector2.Angle(Vector2.up, targetVector);
					
					if (targetVector.x > 0f)
					{
						m_Angle *= -1f;
					}

					m_Runner.Turn(m_Angle);
				}
				
				// Attempt to lunge
				if (!m_DashBlocked)
				{
					// Only one lunge is pending at a time; Dash clears the flag when it fires even
					// if the zombie has stopped.
					m_DashBlocked = true;

					Invoke("Dash", ZombieManager.instance.GetLungeCoolDown());
				}
			}
		}
		
		// Return to pool if zombie is DISTANCE_CUTOFF meters behind player
		float cutoffPoint = PlayerController.instance.progress - DISTANCE_CUTOFF;
		
		// Example: player at y 50 gives cutoff 40, so a zombie at 39.9 goes back to the pool.
		if(cutoffPoint > m_RigidBody.position.y)
		{
			m_PooledObject.ReturnToPool();
		}
	}

	private void Dash()
	{
		if (m_Runner.running)
		{
			m_Runner.Dash();
		}

		m_DashBlocked = false;
	}
	
	public void GiveUp()
	{
		m_Runner.SlowStop();
		RemoveFromList();
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		if(m_Runner.running)
		{
			if(other.gameObject.CompareTag("Player"))
			{
				var player = other.gameObject.GetComponent<PlayerController>();
				
				// A shield absorbs the hit and the zombie recoils; without one the zombie stops to
				// eat. Running into a stopped zombie also makes it stop.
				if(player.shieldCount > 0)
				{
					player.shield--;

					var collisionVector = other.contacts[0].point - m_RigidBody.position;
					m_Runner.Recoil(collisionVector, true);
				}
				else
				{
					m_Runner.Eat();
				}
			}
			else if (other.gameObject.CompareTag("Zombie"))
			{
				var runner = other.gameObject.GetComponent<Runner>();

				if(!runner.running)
				{
					m_Runner.Eat();
				}
			}
		}
	}

	public void ResetTarget(ZombieNavPoint nav)
	{
		// Reverts to the player only if the zombie was following that nav point.
		if (m_Target == nav)
		{
			m_Target = PlayerController.instance;
		}
	}
	public void DistractZombie(ZombieDistraction distraction)
	{
		// Only the first distraction counts; the flag is cleared only in OnDisable, and while it
		// is set CheckTarget never retargets.
		if (!m_Distracted)
		{
			m_Distracted = true;
			m_Target = distraction; // Set the target to the distraction

			if (m_Runner.idle)
			{
				// Activate if not running
				m_Runner.Run();
				
				// Add to the linked list for tracking
				AddToList();
				
				if (count > ZombieManager.instance.zombieQuota)
				{
					GetRearMost().GiveUp();
				}
			}
		}
	}

	/* Method to determine and set zombie target */
	private void CheckTarget()
	{
		if (!m_Distracted)
		{
			var zombiePosition = rigidBody.position;

			// If we can't see our target, find a new target
			if (!m_Target.CanSee(zombiePosition))
			{
				var player = PlayerController.instance;

				// Look for player first
				if (m_Target != player)
				{
					if(player.CanSee(zombiePosition))
					{
						 m_Target = player;
					}
				}
				else
				{
					// Try to have some navigation
					var bestNav = ZombieNavPoint.GetBestOption(zombiePosition);
					
					if (bestNav == null)
					{
						m_Target = player;
					}
					else
					{
						m_Target = bestNav;
					}
				}
			}
		}
	}

	/* Linked list methods and properties to track zombie progress */
	public static ZombieController list
	{
		get { return m_Root; }
	}
	public static int count
	{
		get { return m_Count; }
	}

	public ZombieController next
	{
		get { return m_Next; }
	}
	public ZombieController previous
	{
		get { return m_Previous; }
	}

	private void OnDestroy()
	{
		RemoveFromList();
	}

	public void AddToList()
	{
		if (m_Root == null)
		{
			m_Root = this;
		}
		else
		{
			// New zombies go in at the head, which is why the list is not ordered by progress.
			m_Next = m_Root;
			
			m_Root = this;
			m_Next.m_Previous = this;
		}

		m_Count++;

		m_Tracked = true;
	}
	public void RemoveFromList()
	{
		if (m_Tracked)
		{
			// Removing the head promotes its successor; removing an inner node joins its
			// neighbours.
			if (m_Root == this)
			{
				m_Root = next;

				if (m_Root != null)
				{
					m_Root.m_Previous = null;
				}
			}
			else
			{
				if (m_Previous != null)
				{
					m_Previous.m_Next = m_Next;
				}

				if (m_Next != null)
				{
					m_Next.m_Previous = m_Previous;
				}
			}

			m_Next = null;
			m_Previous = null;

			m_Tracked = false;
			m_Count--;
		}
	}
	/// <summary>
	/// Linear scan for the lowest y; returns null when the list is empty.
	/// </summary>
	public static ZombieController GetRearMost()
	{
		if (m_Root == null)
		{
			return null;
		}
		var minProgress = m_Root;
		var step = m_Root;
		
		while(step.m_Next != null)
		{
			step = step.m_Next;
			
			if (step.progress < minProgress.progress)
			{
				minProgress = step;
			}
		}

		return minProgress;
	}

	public static void TriggerWave()
	{
		var currentZombie = m_Root;

		while(currentZombie != null)
		{
			// The next link is read first, as GiveUp clears it.
			var nextZombie = currentZombie.m_Next;

			if (currentZombie.m_Runner.running)
			{
				currentZombie.GiveUp();
			}

			currentZombie = nextZombie;
		}
	}
}
