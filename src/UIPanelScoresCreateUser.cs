/*
 * Collects a username and a password typed twice, checks them, and asks the game services manager
 * to sign in. The static callback lets whoever opened the panel hear the outcome: cancelling
 * reports false with "User cancelled", and a successful sign-in reports its result. m_InProgress
 * keeps the typed text when a failed check shows a dialog and then brings the panel back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UIPanelScoresCreateUser : BaseUIPanel
{
    [SerializeField]
    private InputField m_UsernameText;
    [SerializeField]
    private InputField m_PasswordText;
    [SerializeField]
    private InputField m_VerifyPwdText;

    /// <summary>
    /// Static, so a caller can set it before the panel is shown, and every instance shares it.
    /// </summary>
    private static Action<bool, string> m_Callback;

    private bool m_Handled;
    private bool m_InProgress;


    public static Action<bool, string> callback
    {
        get { return m_Callback; }
        set { m_Callback = value; }
    }

    public override UIPanelHandle handle
    {
        get { return UIPanelHandle.ScoresCreateUser; }
    }

    protected override void OnShow()
    {
        m_Handled = false;
        // Fields are cleared only when no entry is in progress, so returning from an error dialog
        // keeps what the player typed.
        if (!m_InProgress)
        {
            m_UsernameText.text = string.Empty;
            m_PasswordText.text = string.Empty;
            m_VerifyPwdText.text = string.Empty;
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

            InterfaceManager.instance.SetState(UIPanelHandle.ScoresLogin);

            if (m_Callback != null)
            {
                m_Callback(false, "User cancelled");
                // Cleared after the call so a cancel reports to the caller only once.
                m_Callback = null;
            }
        }
    }

    public void OnCreateUserButton()
    {
        if (!m_Handled)
        {
            m_Handled = true;

            // Checks run in order and stop at the first failure: a username of at least 3
            // characters, a password of at least 4, a non-empty verify field, then matching
            // passwords. The username "ab" fails the first check whatever the password is.
            // IsNullOrEmpty runs before Length, so a null text never reaches the length test.
            if (string.IsNullOrEmpty(m_UsernameText.text) || m_UsernameText.text.Length < 3)
            {
                string text = "Username must be at least 3 characters long";
                // The dialog's close action re-enters this panel, and its OnShow clears m_Handled
                // so the form can be submitted again.
                UIPanelDialog.ShowDialog(text, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresCreateUser));
            }
            else if (string.IsNullOrEmpty(m_PasswordText.text) || m_PasswordText.text.Length < 4)
            {
                string text = "Password must be at least 4 characters long";
                UIPanelDialog.ShowDialog(text, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresCreateUser));
            }
            else if (string.IsNullOrEmpty(m_VerifyPwdText.text))
            {
                string text = "Please verify your password";
                UIPanelDialog.ShowDialog(text, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresCreateUser));
            }
            else if (m_PasswordText.text != m_VerifyPwdText.text)
            {
                string text = "Passwords do not match";
                UIPanelDialog.ShowDialog(text, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresCreateUser));
            }
            else
            {
                GameServicesManager.instance.Login(AuthenticateCallbackMethod);
            }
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
            if (m_Callback != null)
            {
                m_Callback(success, error);
            }    
        }
        else
        {
            // A failed sign-in shows the error and returns here without touching the callback,
            // leaving the form open for another try.
            UIPanelDialog.ShowDialog(error, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresCreateUser));
        }
    }
}
