/*
 * Trigger area that zombies chase: each zombie entering or leaving its collider is handed it
 * through DistractZombie, which only takes effect for a zombie not already distracted. The
 * collider follows the component's enabled state.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class ZombieDistraction : ChaseTarget 
{
	private CircleCollider2D m_Collider;

	private void OnEnable()
	{
		if(m_Collider == null)
		{
			m_Collider = GetComponent<CircleCollider2D>();
		}
		
		m_Collider.enabled = true;
	}
	private void OnDisable()
	{
		m_Collider.enabled = false;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.CompareTag("Zombie"))
		{			
			var zombie = other.GetComponent<ZombieController>();
			zombie.DistractZombie(this);
		}
	}
	void OnTriggerExit2D(Collider2D other)
	{
		
		if(other.gameObject.CompareTag("Zombie"))
		{			
			var zombie = other.GetComponent<ZombieController>();
			zombie.DistractZombie(this);
		}
	}
}
