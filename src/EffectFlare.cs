/*
 * Animates a two-part flare: each frame the inner and outer transforms spin in opposite directions
 * about local Z at m_SpinRate degrees per second and bob along local Z through a curve mapped
 * between m_BobBottom and m_BobTop, with their bob timers kept half a cycle apart.
 */
using UnityEngine;

public class EffectFlare : MonoBehaviour
{
    [SerializeField]
    Transform m_OuterFlare;

    [SerializeField]
    Transform m_InnerFlare;

    // Rate to spin the flare.

    [SerializeField]
    float m_SpinRate;

    [SerializeField]
    AnimationCurve m_Bob;

    [SerializeField]
    float m_BobTop;

    [SerializeField]
    float m_BobBottom;

    float m_TimerInner;

    float m_TimerOuter;

    Vector3 m_PositionInner;

    Vector3 m_PositionOuter;

    float m_RotationInner;

    float m_RotationOuter;
    
    void OnEnable()
    {
        m_TimerInner = 0f;

        // Starting half a cycle after the inner timer keeps the two flares bobbing out of phase.
        m_TimerOuter = 0.5f;

        m_PositionInner = new Vector3(0f, 0f, GetBob(m_TimerInner));

        m_PositionOuter = new Vector3(0f, 0f, GetBob(m_TimerOuter));

        m_InnerFlare.localPosition = m_PositionInner;

        m_OuterFlare.localPosition = m_PositionOuter;

        m_RotationInner = 0f;

        m_RotationOuter = 0f;

        m_InnerFlare.localRotation = Quaternion.identity;

        m_OuterFlare.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Curve output 0 gives m_BobBottom and 1 gives m_BobTop; Mathf.Lerp clamps anything outside
    /// that range.
    /// </summary>
    float GetBob(float timer)
    {
        float bob = m_Bob.Evaluate(timer);

        return Mathf.Lerp(m_BobBottom, m_BobTop, bob);
    }

    void Update()
    {
        float delta = Time.deltaTime;

        float increment = m_SpinRate * delta;

        m_RotationInner -= increment;

        m_RotationOuter += increment;

        m_InnerFlare.localRotation = Quaternion.Euler(180, 0, m_RotationInner);

        m_OuterFlare.localRotation = Quaternion.Euler(180, 0, m_RotationOuter);

        m_PositionInner.z = GetBob(m_TimerInner);

        m_PositionOuter.z = GetBob(m_TimerOuter);

        m_InnerFlare.localPosition = m_PositionInner;

        m_OuterFlare.localPosition = m_PositionOuter;

        m_TimerInner += delta;

        if (m_TimerInner > 1f)
        {
            // Wraps the timer back into 0 to 1 so the bob repeats every second, e.g. 1.2 becomes
            // 0.2.
            m_TimerInner -= Mathf.Floor(m_TimerInner);
        }

        m_TimerOuter += delta;

        if (m_TimerOuter > 1f)
        {
            m_TimerOuter -= Mathf.Floor(m_TimerOuter);
        }
    }
}
