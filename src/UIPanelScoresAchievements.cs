/*
 * Shows achievement completion flags and returns to the scores root on back or cancel, once per
 * showing.
 */
using UnityEngine;


public class UIPanelScoresAchievements : BaseUIPanel
{
    [SerializeField]
    private AchievementUiEntry[] m_Entries;

    private bool m_Handled;


    public override UIPanelHandle handle
    {
        get
        {
            return UIPanelHandle.ScoresAchievements;
        }
    }

    protected override void OnShow()
    {
        m_Handled = false;
    }

    protected override void OnHide()
    {
    }

    protected override void OnBackButton()
    {
        if (!m_Handled)
        {
            m_Handled = true;
            InterfaceManager.instance.SetState(UIPanelHandle.ScoresRoot);
        }
    }

    public void OnCancel()
    {
        OnBackButton();
    }

    /// <summary>
    /// Copies each flag onto the entry at the same index. If the array length differs from the
    /// entry count, it only logs an error and leaves every entry unchanged.
    /// </summary>
    public void InitialiseEntries(bool[] completed)
    {
        if (completed.Length != m_Entries.Length)
        {
            Debug.LogError("Achievement entry count does not match needed");
        }
        else
        {
            for (int i = 0; i < m_Entries.Length; i++)
            {
                m_Entries[i].completed = completed[i];
            }
        }
    }
}
