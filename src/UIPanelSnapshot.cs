/*
 * Spins a snapshot image in when the panel shows and back out when it hides. If Everyplay has a
 * recording, share and replay controls appear; otherwise only a back button shows and a timer
 * returns to the game over menu. m_Handled, set by back, timeout or selecting with no recording,
 * ignores later presses until the next show.
 */
using System.Collections;
using UnityEngine;


public class UIPanelSnapshot : BaseUIPanel
{
    [SerializeField]
    private Transform m_SnapshotTransform;
    [SerializeField]
    private GameObject m_BackButton;
    [SerializeField]
    private GameObject m_EveryplayGroup;
    [SerializeField]
    private float m_Timeout = 5f;
    [SerializeField]
    private float m_StartAngle = 360f;

    private float m_SourceAngle;
    private float m_TargetAngle;
    private bool m_Handled;


    public override UIPanelHandle handle
    {
        get
        {
            return UIPanelHandle.Snapshot;
        }
    }

    protected override void OnShow()
    {
        m_Handled = false;
        // The image spins from m_StartAngle (360 by default) to 5 degrees on show. OnHide swaps
        // the two angles so it turns back.
        m_TargetAngle = 5.0f;
        m_SourceAngle = m_StartAngle;

        StartCoroutine(SpinSnapshot());

        if (EveryplayManager.instance.hasRecorded)
        {
            m_BackButton.SetActive(false);
            m_EveryplayGroup.SetActive(true);
        }
        else
        {
            m_EveryplayGroup.SetActive(false);
            m_BackButton.SetActive(true);
            StartCoroutine(TimeOut());
        }
    }

    protected override void OnHide()
    {
        float angle = m_TargetAngle;
        m_TargetAngle = m_SourceAngle;
        m_SourceAngle = angle;
        StartCoroutine(SpinSnapshot());
    }

    // Overrides
    protected override void OnBackButton()
    {
        HandleBack();
    }

    // Button callbacks
    public void HandleBack()
    {
        if (!m_Handled)
        {
            m_Handled = true;
            // Stops the timer and the spin before leaving, so the timeout cannot fire a second
            // state change.
            StopAllCoroutines();

            InterfaceManager.instance.SetState(UIPanelHandle.GameOverMenu);
        }
    }

    public void HandleSnapshotSelect()
    {
        if (!m_Handled)
        {
            // Stopping coroutines here also halts the timeout. With a recording, m_Handled stays
            // false, so the panel can still be used after playback.
            StopAllCoroutines();

            EveryplayManager everyplayMgr = EveryplayManager.instance;
            if (everyplayMgr.hasRecorded)
            {
                EveryplayManager.instance.PlayLastRecording(() => SnapshotManager.instance.SnapLastAngle(true));
            }
            else
            {
                m_Handled = true;
                InterfaceManager.instance.SetState(UIPanelHandle.GameOverMenu);
            }
        }
    }

    public void HandleShare()
    {
        if (!m_Handled)
        {
            StopAllCoroutines();
            EveryplayManager.instance.Share();
        }
    }

    IEnumerator TimeOut()
    {
        yield return new WaitForSeconds(m_Timeout);
        InterfaceManager.instance.SetState(UIPanelHandle.GameOverMenu);
        m_Handled = true;
    }

    /// <summary>
    /// lerp grows by twice the unscaled frame time, so a spin takes about half a second and keeps
    /// running when the time scale is zero. The loop stops before drawing lerp = 1, so the final
    /// line sets the exact target angle.
    /// </summary>
    IEnumerator SpinSnapshot()
    {
        float lerp = 0.0f;

        while (lerp < 1.0f)
        {
            m_SnapshotTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(m_SourceAngle, m_TargetAngle, lerp));

            yield return null;
            lerp += Time.unscaledDeltaTime * 2.0f;
        }

        m_SnapshotTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, m_TargetAngle);
    }
}
