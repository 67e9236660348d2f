/*
 * Shown after a new best distance. It displays that distance and offers either the leaderboard or
 * a return to the start menu. m_Handled lets the back and cancel paths fire only once per showing.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIPanelNewRecord : BaseUIPanel
{
    [SerializeField]
    private Text m_DistanceText;
    private bool m_Handled;


    public override UIPanelHandle handle
    {
        get { return UIPanelHandle.NewRecord; }
    }

    protected override void OnShow()
    {
        m_Handled = false;
        // F1 keeps one decimal place, so a best distance of 123.46 reads "123.5m".
        m_DistanceText.text = string.Format("{0:F1}m", GameSession.instance.bestDistance);
    }

    protected override void OnHide()
    {
    }

    protected override void OnBackButton()
    {
        if (!m_Handled)
        {
            m_Handled = true;
            InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
        }
    }

    /// <summary>
    /// This path leaves m_Handled unset, so the player can open the leaderboard more than once.
    /// </summary>
    public void OnViewLeaderboard()
    {
        if (!m_Handled)
        {
            GameServicesManager services = GameServicesManager.instance;
            if (services.loggedIn)
            {
                services.ShowLeaderboard(false);
            }
            else
            {
                // After a successful sign-in the best distance is reported before the board opens,
                // so it can appear there. A failure shows a dialog that returns to the start menu.
                services.Login((success, error) =>
                    {
                        if (success)
                        {
                            services.ReportDistance(GameSession.instance.bestDistance);
                            services.ShowLeaderboard(false);
                        }
                        else
                        {
                            UIPanelDialog.ShowDialog("Failed to sign in. Error: " + error, () => InterfaceManager.instance.SetState(UIPanelHandle.StartMenu));
                        }
                    });                
            }
        }
    }

    public void OnCancel()
    {
        OnBackButton();
    }
}
