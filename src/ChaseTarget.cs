using UnityEngine;

/// <summary>
/// Something zombies chase: the runner, a navigation point or a distraction.
/// </summary>
public class ChaseTarget : MonoBehaviour
{
	/// <summary>
	/// Layers whose colliders block the line of sight.
	/// </summary>
	[SerializeField]
	private LayerMask m_SightBlockers;

	private Transform m_LocalTransform;

	public Transform localTransform { get { return m_LocalTransform; } }

	public Vector2 position2D
	{
		get
		{
			Vector3 position = m_LocalTransform.position;
			return new Vector2(position.x, position.y);
		}
	}

	protected virtual void Awake()
	{
		m_LocalTransform = transform;
	}

	/// <summary>
	/// True when nothing on the blocking layers lies between the point and this target.
	/// </summary>
	public bool CanSee(Vector2 from)
	{
		return !Physics2D.Linecast(from, position2D, m_SightBlockers);
	}
}
