using UnityEngine;

/// <summary>
/// Hands out zombies from one pool per level; higher levels join as the waves rise.
/// </summary>
public class ZombieManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by zombie level, zero based.
	/// </summary>
	[SerializeField]
	private ObjectPool[] m_Pools;
	/// <summary>
	/// The chance that a spawn point of each level releases its zombie.
	/// </summary>
	[SerializeField]
	private float[] m_SpawnChance;
	[SerializeField]
	private int m_ZombieQuota = 6;
	[SerializeField]
	private float m_LungeCoolDownMin = 2f;
	[SerializeField]
	private float m_LungeCoolDownMax = 4f;

	public static ZombieManager instance { get; private set; }

	/// <summary>
	/// The most zombies that chase at once; past it the rear-most gives up.
	/// </summary>
	public int zombieQuota { get { return m_ZombieQuota; } }

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// A level spawns from the wave of its number on (level 0 from the start), by its chance.
	/// </summary>
	public bool CheckValidSpawn(int level)
	{
		if(level < 0 || level >= m_Pools.Length || level > GameSession.instance.wave)
		{
			return false;
		}
		return Random.value < m_SpawnChance[level];
	}

	public ZombieController FetchZombie(int level)
	{
		return m_Pools[level].FetchRandomFromPool<ZombieController>();
	}

	public float GetLungeCoolDown()
	{
		return Random.Range(m_LungeCoolDownMin, m_LungeCoolDownMax);
	}

	public void ResetZombies()
	{
		foreach(ObjectPool pool in m_Pools)
		{
			pool.PoolAll();
		}
	}
}
