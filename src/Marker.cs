using UnityEngine;

/// <summary>
/// Holds a fixed world rotation every frame so the sprite ignores the parent's rotation.
/// </summary>
public class Marker : MonoBehaviour
{
    // Euler angles to keep the object facing towards the camera.

    [SerializeField]
    Vector3 m_EulerAngles;

    Transform m_Transform;

    Quaternion m_Quaternion;

    void Awake()
    {
        m_Transform = transform;

        m_Quaternion = Quaternion.Euler(m_EulerAngles);
    }

    void Update()
    {
        m_Transform.rotation = m_Quaternion;
    }
}
