/*
 * Trigger that halts zombies: a zombie entering its collider has its Runner switched to eating,
 * which stops it. The collider follows the component's enabled state.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class ZombieDistractionSource : ChaseTarget 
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

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.CompareTag("Zombie"))
		{			
			var zombie = other.GetComponent<Runner>();
			zombie.Eat();
		}
	}
}
