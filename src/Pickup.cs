/*
 * Base for collectible items on the run. When the player leaves the trigger, the subclass's
 * HandlePickup applies the reward, and the item shrinks while moving toward the player before it
 * goes back to its pool. An item spawned during a frenzy waits for the frenzy to end, then shrinks
 * and vanishes after a second. Anything more than 25 units behind the player's progress is pooled
 * at once.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(PooledObject))]
public class Pickup : MonoBehaviour
{
	private const float DISTANCE_CUTOFF = 25f; // Distance out of the camera view to remove Obstacles and Pickups

	private PooledObject m_PooledObject;
	private CircleCollider2D m_Collider;
	private Animator m_Animator;
	private Transform m_LocalTransform;

	public Transform localTransform { get { return m_LocalTransform; } }
	public bool frenzied { get; set; }

	private void Awake()
	{
		m_LocalTransform = transform;
		m_PooledObject = GetComponent<PooledObject>();
		m_Collider = GetComponent<CircleCollider2D>();
		m_Animator = GetComponentInChildren<Animator>();
	}

	private void OnEnable()
	{
		if(m_Collider != null)
		{
			m_Collider.enabled = true;
		}
		// Reset on each reuse; PickupSpawn sets it again after fetching when the spawn spot was
		// only usable because of a frenzy.
		frenzied = false;
	}

	private void Update()
	{
		// frenzied is cleared first, so this branch runs only once per item when the frenzy ends.
		if(frenzied && !PropManager.instance.frenzy)
		{
			// If frenzied, wait until frenzy stops then shrink
			frenzied = false;
			m_Collider.enabled = false;
			m_Animator.SetTrigger(AnimationHashes.shrink);
			StartCoroutine(Vanish());
		}

		// Same cutoff as ChewToyDrop: with progress 60, an item below y 35 is pooled.
		float track = PlayerController.instance.progress - DISTANCE_CUTOFF;
		if(track > m_LocalTransform.position.y)
		{
			// Stops a running TrackRunner or Vanish before the object is pooled.
			StopAllCoroutines();
			m_PooledObject.ReturnToPool();
		}
	}

	protected virtual void HandlePickup() {}

	private void OnTriggerExit2D(Collider2D other)
	{
		// If the Pickup overlapped the runner, give them the pickup, shrink into oblivion and follow the runner
		if(other.gameObject.CompareTag("Player"))
		{
			// Clearing frenzied keeps Update from also starting Vanish on an item that has already
			// been collected.
			frenzied = false;
			HandlePickup();
			m_Animator.SetTrigger(AnimationHashes.shrink);
			m_Collider.enabled = false;
			StartCoroutine(TrackRunner(other.attachedRigidbody));
		}
	}

	private IEnumerator TrackRunner(Rigidbody2D rb)
	{
		// Waits one frame before it starts following the player.
		yield return null;
		
		float lerp = 0f;
		// lerp grows by frame time, so the chase lasts about one second. The factor lerp*lerp
		// starts small and reaches 1 at the end; at 0.5 s, for example, each frame closes a
		// quarter of the remaining gap.
		while(lerp < 1f)
		{
			lerp += Time.deltaTime;
			Vector2 r2d = rb.position;
			Vector3 r3d = new Vector3(r2d.x, r2d.y, 0f);
			m_LocalTransform.position = Vector3.Lerp(m_LocalTransform.position, r3d, lerp * lerp);
			yield return null;
		}
		
		GetComponent<PooledObject>().ReturnToPool();
	}

	private IEnumerator Vanish()
	{
		// Gives the shrink animation one second before the object is pooled.
		yield return new WaitForSeconds(1.0f);
		GetComponent<PooledObject>().ReturnToPool();
	}
}
