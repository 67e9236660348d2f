/*
 * Trigger that makes each Runner entering it vault only once. The handled list is cleared on
 * disable, so a reused instance triggers again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vaultable : MonoBehaviour 
{
	private List<Runner> m_Collided = new List<Runner>();
		
	private void OnTriggerEnter2D(Collider2D other)
	{
		Runner runner = other.gameObject.GetComponent<Runner>();
		
		if(runner != null && !m_Collided.Contains(runner))
		{
			runner.Vault();
			m_Collided.Add(runner);
		}
	}
	
	private void OnDisable()
	{
		// Clear out this list to avoid memory leaks
		m_Collided.Clear();
	}
}
