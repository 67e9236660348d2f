/*
 * Fills up to ten leaderboard rows from the supplied entry data and returns to the scores root on
 * back or cancel. All rows are cleared when the panel hides.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIPanelScoresLeaderboard : BaseUIPanel
{
    [SerializeField]
    private LeaderboardUiEntry[] m_Entries;

    private bool m_Handled;
    private bool m_Social;


    public override UIPanelHandle handle
    {
        get
        {
            return UIPanelHandle.ScoresLeaderboard;
        }
    }

    public bool social
    {
        get { return m_Social; }
        set { m_Social = value; }
    }

    protected override void OnShow()
    {
        m_Handled = false;
    }

    protected override void OnHide()
    {
        foreach (LeaderboardUiEntry entry in m_Entries)
        {
            entry.Clear();
        }
    }

    protected override void OnBackButton()
    {
        if (!m_Handled)
        {
            m_Handled = true;
            InterfaceManager.instance.SetState(UIPanelHandle.ScoresRoot);
        }
    }

    public void OnSwitchSocialButton()
    {
        social = !social;
    }

    public void OnCancel()
    {
        OnBackButton();
    }

    /// <summary>
    /// Rows 0 to info.Count - 1 get data and the remaining rows are cleared. With four entries and
    /// ten rows, rows 0–3 are filled and rows 4–9 are blanked. More than ten entries only logs an
    /// error and leaves the rows untouched.
    /// </summary>
    public void InitialiseEntries(List<LeaderboardEntryInfo> info)
    {
        if(info.Count > 10)
        {
            Debug.LogError("Too many leaderboard entries");
        }
        else
        {
            int i = 0;

            for (; i < info.Count; i++)
            {
                m_Entries[i].Initialise(info[i]);
            }

            for (; i < m_Entries.Length; i++)
            {
                m_Entries[i].Clear();
            }
        }
    }
}
