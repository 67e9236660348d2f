using UnityEngine;

/// <summary>
/// Grows a mesh from start to end scale over m_Duration seconds, then returns itself to the pool.
/// </summary>
[RequireComponent(typeof(PooledObject))]
public class EffectBurst : MonoBehaviour
{
    // Amount of time the effect lives.

    [SerializeField]
    float m_Duration;

    [SerializeField]
    Transform m_MeshTransform;

    // Animation curve used to shape the growth.

    [SerializeField]
    AnimationCurve m_Curve;

    // Start scale of the mesh.

    [SerializeField]
    float m_StartDepthScale;

    [SerializeField]
    float m_EndDepthScale;

    [SerializeField]
    float m_StartWidthScale;

    [SerializeField]
    float m_EndWidthScale;

    PooledObject m_PooledObject;

    // Timer to track progress.

    float m_Timer;

    float m_InverseDuration;

    Vector3 m_Scale;

    // The scale to apply to the overall effect if used with things that are bigger.

    float m_ScaleMultiplier = 1f;

    public float scaleMultiplier
    {
        get
        {
            return m_ScaleMultiplier;
        }
        set
        {
            m_ScaleMultiplier = value;
        }
    }

    void Awake()
    {
        m_PooledObject = GetComponent<PooledObject>();

        // A zero duration would make this infinite and the effect would end after a single frame.
        m_InverseDuration = 1f / m_Duration;
    }

    void OnEnable()
    {
        m_Timer = 0f;

        // The multiplier resets on every reuse, so callers must set scaleMultiplier after
        // enabling.
        scaleMultiplier = 1f;

        m_Scale = new Vector3(m_StartWidthScale, m_StartDepthScale, m_StartWidthScale) * m_ScaleMultiplier;

        m_MeshTransform.localScale = m_Scale;
    }

    void Update()
    {
        // m_Timer is normalised, running 0 to 1 over the duration; with 2 seconds, each second
        // adds 0.5.
        if (m_Timer < 1f)
        {
            // Ease into the target length.

            float evaluate = m_Curve.Evaluate(m_Timer);
            
            // X and Z are the same.

            m_Scale.x = m_Scale.z = Mathf.Lerp(m_StartWidthScale, m_EndWidthScale, evaluate);

            // Y is the depth, which isn't a uniform scaling value.

            m_Scale.y = Mathf.Lerp(m_StartDepthScale, m_EndDepthScale, evaluate);

            // Apply the scale.

            m_MeshTransform.localScale = m_Scale * m_ScaleMultiplier;

            // The timer advances after the scale is applied, so the final frame may be drawn short
            // of the end scale.
            m_Timer += Time.deltaTime * m_InverseDuration;
        }
        else
        {
            m_PooledObject.ReturnToPool();
        }
    }
}
