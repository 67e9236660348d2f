using UnityEngine;

/// <summary>
/// Takes the end-of-race snapshot: a camera circles the runner to a random angle and renders it.
/// </summary>
public class SnapshotManager : MonoBehaviour
{
	[SerializeField]
	private Camera m_Camera;
	[SerializeField]
	private float m_Distance = 6f;
	[SerializeField]
	private float m_Height = 4f;
	[SerializeField]
	private float m_MinAngle = -60f;
	[SerializeField]
	private float m_MaxAngle = 60f;

	private float m_LastAngle;

	public static SnapshotManager instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	public void Snap()
	{
		SnapAngle(Random.Range(m_MinAngle, m_MaxAngle));
	}

	/// <summary>
	/// Takes the snapshot again at the last angle, as after a replay; with showPanel the snapshot
	/// panel spins it in again.
	/// </summary>
	public void SnapLastAngle(bool showPanel)
	{
		SnapAngle(m_LastAngle);
		if(showPanel)
		{
			InterfaceManager.instance.SetState(UIPanelHandle.Snapshot);
		}
	}

	private void SnapAngle(float angle)
	{
		m_LastAngle = angle;
		Vector3 target = PlayerController.instance.localTransform.position;
		Quaternion around = Quaternion.AngleAxis(angle, Vector3.forward);
		Transform cameraTransform = m_Camera.transform;
		cameraTransform.position = target + around * new Vector3(0f, -m_Distance, -m_Height);
		cameraTransform.rotation = around * Quaternion.Euler(-60f, 0f, 0f);
		m_Camera.Render();
	}
}
