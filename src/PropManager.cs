using UnityEngine;

/// <summary>
/// Lays the road endlessly ahead of the runner from pooled sections, with buildings along their
/// runs, and hands out the props and pickups that the sections' spawn points ask for.
/// </summary>
public class PropManager : MonoBehaviour
{
	[SerializeField]
	private ObjectPool m_SectionPool;
	[SerializeField]
	private ObjectPool m_BuildingPool;
	/// <summary>
	/// Indexed by a PropSpawn's pool index, like m_PropChance.
	/// </summary>
	[SerializeField]
	private ObjectPool[] m_PropPools;
	/// <summary>
	/// Percent chance that a prop spawn point of each pool fires, against RandomIntBuffer values
	/// from 0 to 99.
	/// </summary>
	[SerializeField]
	private int[] m_PropChance;
	[SerializeField]
	private ObjectPool m_PickupPool;
	[SerializeField]
	private ObjectPool m_ItemPool;
	[SerializeField]
	private float m_PickupChance = 0.5f;
	[SerializeField]
	private float m_ItemChance = 0.05f;
	[SerializeField]
	private float m_ItemChanceBoosted = 0.5f;
	[SerializeField]
	private RandomFloatBuffer m_FloatBuffer;
	[SerializeField]
	private RandomIntBuffer m_IntBuffer;
	[SerializeField]
	private float m_StartY = -20f;
	[SerializeField]
	private float m_LookAhead = 60f;
	[SerializeField]
	private float m_BuildingsLeftX = -6f;
	[SerializeField]
	private float m_BuildingsRightX = 6f;

	private float m_NextY;

	public static PropManager instance { get; private set; }

	/// <summary>
	/// While set, every pickup spawn point fires.
	/// </summary>
	public bool frenzy { get; set; }

	/// <summary>
	/// While set, pickups are more often items.
	/// </summary>
	public bool itemsBoost { get; set; }

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		while(m_NextY < PlayerController.instance.progress + m_LookAhead)
		{
			LaySection();
		}
	}

	public void ResetRoad()
	{
		m_SectionPool.PoolAll();
		m_BuildingPool.PoolAll();
		m_PickupPool.PoolAll();
		m_ItemPool.PoolAll();
		foreach(ObjectPool pool in m_PropPools)
		{
			pool.PoolAll();
		}
		frenzy = false;
		itemsBoost = false;
		m_NextY = m_StartY;
		Update();
	}

	/// <summary>
	/// Places the next section after the last by its length, and its buildings along its runs.
	/// </summary>
	private void LaySection()
	{
		RoadSection section = m_SectionPool.FetchRandomFromPool<RoadSection>();
		section.localTransform.position = new Vector3(0f, m_NextY, 0f);
		LayBuildings(section.buildingsLeft, m_BuildingsLeftX);
		LayBuildings(section.buildingsRight, m_BuildingsRightX);
		m_NextY += section.length;
	}

	private void LayBuildings(System.Collections.Generic.List<RoadSection.BuildingRun> runs, float center)
	{
		foreach(RoadSection.BuildingRun run in runs)
		{
			float y = m_NextY + run.start;
			float end = y + run.length;
			while(y < end)
			{
				Building building = m_BuildingPool.FetchRandomFromPool<Building>();
				if(building == null)
				{
					break;
				}
				building.Position(y, center);
				y += building.size;
			}
		}
	}

	public bool CheckValidSpawn(int poolIndex)
	{
		return m_IntBuffer.GetValue() < m_PropChance[poolIndex];
	}

	public bool CheckValidPickupSpawn()
	{
		return m_FloatBuffer.GetValue() < m_PickupChance;
	}

	public Prop FetchProp(int poolIndex)
	{
		return m_PropPools[poolIndex].FetchRandomFromPool<Prop>();
	}

	public Pickup FetchPickup()
	{
		float itemChance = itemsBoost ? m_ItemChanceBoosted : m_ItemChance;
		ObjectPool pool = (m_FloatBuffer.GetValue() < itemChance) ? m_ItemPool : m_PickupPool;
		return pool.FetchRandomFromPool<Pickup>();
	}
}
