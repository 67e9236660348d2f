using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the impact bursts and the dash trail, and lays the friends' best distances along the
/// road as rival markers.
/// </summary>
public class EffectsManager : MonoBehaviour
{
	[SerializeField]
	private ObjectPool m_ImpactPool;
	[SerializeField]
	private ObjectPool m_TrailPool;
	[SerializeField]
	private ObjectPool m_RivalPool;
	[SerializeField]
	private float m_TrailScale = 0.25f;

	/// <summary>
	/// Nearest first.
	/// </summary>
	private List<RivalScore> m_Rivals = new List<RivalScore>();
	private int m_NextRival;

	public static EffectsManager instance { get; private set; }

	public static float impactScale { get; set; }

	private void Awake()
	{
		instance = this;
		impactScale = 1f;
	}

	public void SpawnImpactBurst(Vector2 position, Vector2 normal)
	{
		EffectBurst burst = m_ImpactPool.FetchFromPool<EffectBurst>();
		if(burst != null)
		{
			burst.transform.position = new Vector3(position.x, position.y, 0f);
			burst.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg, Vector3.forward);
			// Set after the fetch, as the burst resets its multiplier when enabled.
			burst.scaleMultiplier = impactScale;
		}
	}

	public void SpawnBurstTrail(Transform target, float speed)
	{
		EffectBurst burst = m_TrailPool.FetchFromPool<EffectBurst>();
		if(burst != null)
		{
			burst.transform.position = target.position;
			burst.transform.rotation = target.rotation;
			burst.scaleMultiplier = speed * m_TrailScale;
		}
	}

	public void ResetEffects()
	{
		m_ImpactPool.PoolAll();
		m_TrailPool.PoolAll();
		m_RivalPool.PoolAll();
		m_Rivals.Clear();
		m_NextRival = 0;
	}

	/// <summary>
	/// When signed in, asks for the friends' scores; the nearest is marked first.
	/// </summary>
	public void PlaceRivalMarkers()
	{
		if(GameServicesManager.instance.loggedIn)
		{
			GameServicesManager.instance.GetRivalScores(OnRivalScores);
		}
	}

	private void OnRivalScores(List<RivalScore> scores)
	{
		if(scores != null)
		{
			m_Rivals = new List<RivalScore>(scores);
			m_Rivals.Sort((a, b) => a.distance.CompareTo(b.distance));
			m_NextRival = 0;
			ProgressRivalMarkers();
		}
	}

	/// <summary>
	/// Places the marker of the next rival; the rank counts from the farthest, which is first.
	/// </summary>
	public void ProgressRivalMarkers()
	{
		if(m_NextRival < m_Rivals.Count)
		{
			RivalMarker marker = m_RivalPool.FetchFromPool<RivalMarker>();
			if(marker != null)
			{
				RivalScore rival = m_Rivals[m_NextRival];
				marker.playerName = rival.name;
				marker.distance = rival.distance;
				marker.rank = m_Rivals.Count - m_NextRival;
				m_NextRival++;
			}
		}
	}
}
