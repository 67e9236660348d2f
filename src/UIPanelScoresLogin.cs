/*
 * Sign-in form for the scores section. It validates a username and password, then asks the game
 * services manager to sign in. Success moves to the leaderboard, while a validation error or a
 * failed sign-in shows a dialog. m_InProgress stops the fields from being cleared when a dialog
 * sends the player back here; back and create-user reset it so the next visit starts empty.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIPanelScoresLogin : BaseUIPanel
{
    [SerializeField]
    private InputField m_UsernameText;
    [SerializeField]
    private InputField m_PasswordText;

    private bool m_Handled;
    private bool m_InProgress;


    public override UIPanelHandle handle
    {
        get { return UIPanelHandle.ScoresLogin; }
    }

    protected override void OnShow()
    {
        m_Handled = false;
        if (!m_InProgress)
        {
            m_UsernameText.text = string.Empty;
            m_PasswordText.text = string.Empty;
            m_InProgress = true;
        }
    }

    protected override void OnHide()
    {
    }

    protected override void OnBackButton()
    {
        if (!m_Handled)
        {
            m_Handled = true;
            m_InProgress = false;
            InterfaceManager.instance.SetState(UIPanelHandle.ScoresRoot);
        }
    }

    public void OnLoginButton()
    {
        if (!m_Handled)
        {
            m_Handled = true;
            // The username needs at least 3 characters and the password at least 4, and only the
            // first failing rule is reported. The dialog's action re-shows this panel, whose
            // OnShow clears m_Handled.
            if (string.IsNullOrEmpty(m_UsernameText.text) || m_UsernameText.text.Length < 3)
            {
                string text = "Username must be at least 3 characters long";
                UIPanelDialog.ShowDialog(text, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresLogin));
            }
            else if (string.IsNullOrEmpty(m_PasswordText.text) || m_PasswordText.text.Length < 4)
            {
                string text = "Password must be at least 4 characters long";
                UIPanelDialog.ShowDialog(text, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresLogin));
            }
            else
            {
                GameServicesManager.instance.Login(AuthenticateCallbackMethod);
            }
        }
    }

    public void OnCreateUserButton()
    {
        if (!m_Handled)
        {
            m_Handled = true;
            // Reset so the form starts blank the next time this panel is shown.
            m_InProgress = false;

            InterfaceManager.instance.SetState(UIPanelHandle.ScoresCreateUser);
        }
    }

    public void OnCancelButton()
    {
        OnBackButton();
    }
    
    void AuthenticateCallbackMethod(bool success, string error)
    {
        if (success)
        {
            m_InProgress = false;
            InterfaceManager.instance.SetState(UIPanelHandle.ScoresLeaderboard);
        }
        else
        {
            // After a failed sign-in, the dialog's action moves to the create-user panel rather
            // than back to this one.
            UIPanelDialog.ShowDialog(error, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresCreateUser));
        }
    }
}
