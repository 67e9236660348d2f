/*
 * Marks a rival's score along the track: once the player's progress passes the marker's height it
 * plays both particle systems and reports the rival's name and rank to the stats panel a single
 * time, then, when the player is CULL_DISTANCE beyond it, returns itself to the pool and asks the
 * effects manager to advance the rival markers.
 */
using UnityEngine;

[RequireComponent(typeof(PooledObject))]
public class RivalMarker : MonoBehaviour
{
    const float CULL_DISTANCE = 10f;

    [SerializeField]
    ParticleSystem m_ParticlesLeft;

    [SerializeField]
    ParticleSystem m_ParticlesRight;

    PooledObject m_PooledObject;

    Transform m_LocalTransform;

    bool m_Triggered;

    string m_PlayerName;

    int m_Rank;

    public string playerName
    {
        get
        {
            return m_PlayerName;
        }
        set
        {
            m_PlayerName = value;
        }
    }

    public float distance
    {
        get
        {
            return m_LocalTransform.position.y;
        }
        set
        {
            // Places the marker on the world Y axis with x and z at zero, which the getter reads
            // back.
            m_LocalTransform.position = new Vector3(0, value, 0);
        }
    }

    public int rank
    {
        get
        {
            return m_Rank;
        }
        set
        {
            m_Rank = value;
        }
    }

    void Awake()
    {
        m_PooledObject = GetComponent<PooledObject>();

        m_LocalTransform = transform;
    }

    void OnEnable()
    {
        // Cleared on every enable so that a pooled marker can trigger again after reuse.
        m_Triggered = false;
    }

    void Update()
    {
        PlayerController player = PlayerController.instance;

        if (!m_Triggered)
        {
            if (player != null && player.progress > distance)
            {
                m_Triggered = true;

                m_ParticlesLeft.Play();

                m_ParticlesRight.Play();

                UIPanelStats.instance.ShowBeatRival(m_PlayerName, m_Rank);
            }
        }
        else
        {
            if (player != null && player.progress > distance + CULL_DISTANCE)
            {
                m_PooledObject.ReturnToPool();

                m_PlayerName = string.Empty;

                EffectsManager.instance.ProgressRivalMarkers();
            }
        }
    }
}
