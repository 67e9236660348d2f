/*
 * Lets the player pick one available powerup before a race starts. OnShow collects the icons whose
 * matching powerup is in stock, and the left and right buttons move through that list. Select or
 * cancel hands the choice, or Powerup.None, to the session and starts the race. After that,
 * m_Handled ignores further input until the panel is shown again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelItemSelection : BaseUIPanel
{
    [SerializeField]
    private Text m_ItemCountText;
    [SerializeField]
    private Text m_DescriptionText;
    [SerializeField]
    private IconSwitcher m_Icons;

    private int m_ItemCount;
    private int m_Index;
    private bool m_Handled;
    /// <summary>
    /// Holds icon indices, not powerup values. Icon i stands for enum value i + 1, so icon 0 maps
    /// to (Powerup)1.
    /// </summary>
    private List<int> m_Items = new List<int>(8);

    public override UIPanelHandle handle
    {
        get { return UIPanelHandle.ItemSelectMenu; }
    }

    protected override void OnShow()
    {
        m_Handled = false;
        GameSession session = GameSession.instance;
        PowerupManager powerups = session.powerups;

        for (int i = 0; i < m_Icons.count; i++)
        {
            // Only powerups with a count above zero get a slot, so the list can skip icons. With
            // stock only for icons 0 and 3, m_Index 1 refers to icon 3.
            if (powerups.GetAvailablePowerups((Powerup)(i + 1)) > 0)
            {
                m_Items.Add(i);
            }
        }

        m_Index = 0;
        // The first listed powerup becomes the initial selection, so the loop must have found at
        // least one entry for this read to succeed.
        int firstPowerupIndex = m_Items[0];
        Powerup firstPowerup = (Powerup)(firstPowerupIndex + 1);

        m_Icons.SelectIconInstant(firstPowerupIndex);

        m_DescriptionText.text = PowerupManager.instance.GetDescription(firstPowerup);

        m_ItemCount = GameSession.instance.powerups.GetAvailablePowerups(firstPowerup);

        m_ItemCountText.text = m_ItemCount.ToString();
    }

    protected override void OnHide()
    {
        // OnShow appends to m_Items without clearing it first, so this reset keeps the list from
        // gaining duplicates on the next show.
        m_Items.Clear();
    }

    void OnHandled()
    {
        GameSession.instance.StartRace();
        AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
        m_Handled = true;
    }

    // Overrides
    protected override void OnBackButton()
    {
        OnCancelButtonPress();
    }

    // Button Callbacks
    public void OnSelectButtonPress()
    {
        if (!m_Handled)
        {
            GameSession.instance.SelectPowerUp((Powerup)(m_Items[m_Index] + 1));
            OnHandled();
        }
    }

    public void OnCancelButtonPress()
    {
        if (!m_Handled)
        {
            GameSession.instance.SelectPowerUp(Powerup.None);
            OnHandled();
        }
    }

    public void OnButtonPressSelectLeft()
    {
        if (!m_Handled)
        {
            if (m_Index > 0)
            {
                m_Index--;
                SelectIndex();
            }

            AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
        }
    }

    public void OnButtonPressSelectRight()
    {
        if (!m_Handled)
        {
            // Movement stops at either end instead of wrapping. The button sound still plays when
            // the index does not change.
            if (m_Index < m_Items.Count - 1)
            {
                m_Index++;
                SelectIndex();
            }

            AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
        }
    }

    /// <summary>
    /// Refreshes the description, stored count and icon for the entry at m_Index. OnShow uses
    /// SelectIconInstant, but navigation goes through SelectIcon.
    /// </summary>
    void SelectIndex()
    {
        int index = m_Items[m_Index];
        Powerup powerup = (Powerup)(index + 1);

        m_DescriptionText.text = PowerupManager.instance.GetDescription(powerup);

        m_ItemCount = GameSession.instance.powerups.GetAvailablePowerups(powerup);

        m_ItemCountText.text = m_ItemCount.ToString();

        m_Icons.SelectIcon(index);
    }
}
