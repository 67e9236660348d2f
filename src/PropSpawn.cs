/*
 * Spawn marker that waits a frame, asks PropManager whether its pool index may spawn, then polls
 * each frame until the player is within LOOK_AHEAD and places one fetched prop at its own pose.
 */
using UnityEngine;
using System.Collections;

public class PropSpawn : MonoBehaviour 
{
	private const float LOOK_AHEAD = 10.0f;
	
	[SerializeField] private int m_PoolIndex;
	
	private void OnEnable()
	{
		StartCoroutine(CheckSpawn());
	}
	
	private IEnumerator CheckSpawn()
	{
		yield return null;
		
		Transform localTransform = transform;
		
		if(PropManager.instance.CheckValidSpawn(m_PoolIndex))
		{
			while(true)
			{
				yield return null;
				
				PlayerController runner = PlayerController.instance;
				
				if((runner.progress + LOOK_AHEAD) > localTransform.position.y)
				{
					Prop prop = PropManager.instance.FetchProp(m_PoolIndex);
					
					if(prop != null)
					{
						prop.SetPosition(localTransform.position, localTransform.rotation);
					}
					
					// The loop ends after one attempt even when no prop was fetched, so each
					// enable spawns at most one prop.
					break;
				}
			}
		}
	}
}
