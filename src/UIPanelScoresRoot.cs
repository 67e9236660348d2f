/*
 * Hub of the scores section. It shows whether the player is signed in to the game services,
 * toggles sign-in and sign-out, and opens the leaderboard, achievements or friend invites.
 * m_LoggedIn is read from the services on each show and updated by the sign-in button and its
 * callback. m_Pending blocks a second sign-in while one is running. CheckSignInUI turns these two
 * flags into visible objects and status text, so it must run after either one changes.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIPanelScoresRoot : BaseUIPanel
{
    private const string TEXT_SIGNEDIN = "You are signed in to Google Play";
    private const string TEXT_SIGNEDOUT = "You are not signed in";
    private const string TEXT_PENDING = "Signing in...";

    [SerializeField]
    private GameObject m_GeoSignIn;
    [SerializeField]
    private GameObject m_GeoSignOut;
    [SerializeField]
    private GameObject m_InviteFriendsButton;
    [SerializeField]
    private Text m_SignInText;
    [SerializeField]
    private PulseTwister m_LeaderboardAlert;
    [SerializeField]
    private PulseTwister m_AchievementsAlert;

    private bool m_LoggedIn;
    /// <summary>
    /// True from the moment a sign-in request is sent until SignInCallback runs.
    /// </summary>
    private bool m_Pending;
    private bool m_Handled;


    public override UIPanelHandle handle
    {
        get
        {
            return UIPanelHandle.ScoresRoot;
        }
    }

    protected override void OnShow()
    {
        GameServicesManager services = GameServicesManager.instance;

        m_Handled = false;
        m_LoggedIn = services.loggedIn;

        CheckSignInUI();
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
            AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
        }
    }

    public void OnCancelButtonPress()
    {
        OnBackButton();
    }

    public void OnSignInButtonPress()
    {
        // The button does nothing while a sign-in is pending, so only one Login request is
        // outstanding at a time.
        if (!m_Handled && !m_Pending)
        {
            if (m_LoggedIn)
            {
                // Cleared before CheckSignInUI runs so the refreshed UI shows the signed-out
                // state.
                m_LoggedIn = false;

                GameServicesManager.instance.Logout();

                CheckSignInUI();
            }
            else
            {
                m_SignInText.text = TEXT_PENDING;
                m_Pending = true;

                GameServicesManager.instance.Login(SignInCallback);
            }

            AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
        }
    }

    public void OnLeaderboardButtonPress()
    {
        if (!m_Handled)
        {
            if (m_LoggedIn)
            {
                GameServicesManager.instance.ShowLeaderboard(false);
                AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
            }
            else
            {
                // A signed-out player gets a pulsing alert and an alert sound instead of the
                // leaderboard. The achievements button below follows the same rule.
                m_LeaderboardAlert.Pulse();
                AudioManager.instance.PlayEffect( AudioManager.SoundEffect.Alert );
            }
        }
    }

    public void OnAchievementsButtonPress()
    {
        if (!m_Handled)
        {
            if (m_LoggedIn)
            {
                GameServicesManager.instance.ShowAchievements();
                AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
            }
            else
            {
                m_AchievementsAlert.Pulse();
                AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Alert);
            }
        }
    }

    public void OnInviteFriendsButtonPress()
    {
        if (!m_Handled)
        {
            GameServicesManager.instance.InviteFriends();
        }
    }

    void SignInCallback(bool success, string message)
    {
        // Pending is cleared before the flags are applied, so CheckSignInUI no longer shows the
        // pending text when it runs.
        m_Pending = false;
        m_LoggedIn = success;

        if (success)
        {
            CheckSignInUI();
        }
        else
        {
            // m_LoggedIn is already false at this point, and the dialog's action returns to this
            // panel's state.
            UIPanelDialog.ShowDialog("Failed to sign in. Error: " + message, () => InterfaceManager.instance.SetState(UIPanelHandle.ScoresRoot));
        }
    }

    void CheckSignInUI()
    {
        if (m_LoggedIn)
        {
            m_GeoSignIn.SetActive(false);
            m_GeoSignOut.SetActive(true);

            m_SignInText.text = TEXT_SIGNEDIN;
        }
        else
        {
            m_GeoSignOut.SetActive(false);
            m_GeoSignIn.SetActive(true);

            if (m_Pending)
            {
                m_SignInText.text = TEXT_PENDING;
            }
            else
            {
                m_SignInText.text = TEXT_SIGNEDOUT;
            }
        }

        // The alerts show only while signed out. The invite button needs both a sign-in and invite
        // support from the services.
        m_LeaderboardAlert.gameObject.SetActive(!m_LoggedIn);
        m_AchievementsAlert.gameObject.SetActive(!m_LoggedIn);
        m_InviteFriendsButton.SetActive(m_LoggedIn && GameServicesManager.instance.supportsInvites);
    }
}
