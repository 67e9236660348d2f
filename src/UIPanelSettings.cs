/*
 * Settings menu for audio, Everyplay recording, and the control scheme with its sensitivity. Each
 * button changes a value on the game session or the Everyplay manager, then calls CheckGeometry to
 * redraw the on/off objects from those values, so the objects hold no state of their own. Only the
 * back path sets m_Handled, and after that every button is ignored until the panel is shown again.
 */
using UnityEngine;


public class UIPanelSettings : BaseUIPanel
{
    [SerializeField]
    private GameObject m_AudioButtonFull;
    [SerializeField]
    private GameObject m_EveryplayButtonFull;
    [SerializeField]
    private GameObject m_ControlButtonFull;
    [SerializeField]
    private GameObject m_AudioOnFull;
    [SerializeField]
    private GameObject m_AudioOffFull;
    [SerializeField]
    private GameObject m_EveryplayOnFull;
    [SerializeField]
    private GameObject m_EveryplayOffFull;
    [SerializeField]
    private GameObject m_CtrlGyroGeo;
    [SerializeField]
    private GameObject m_CtrlTouchGeo;
    [SerializeField]
    private GameObject m_CtrlGamepadGeo;
    [SerializeField]
    private GameObject[] m_CtrlSensitivityBars;
    [SerializeField]
    private PulseTwister m_EveryplayAlert;

    private bool m_Handled;
    /// <summary>
    /// Read once in OnShow, so the Everyplay branches use the value from when the panel opened.
    /// </summary>
    private bool m_EveryplaySupported;


    public override UIPanelHandle handle
    {
        get
        {
            return UIPanelHandle.SettingsMenu;
        }
    }

    protected override void OnShow()
    {
        m_Handled = false;
        m_EveryplaySupported = Everyplay.IsSupported();
        // The three button objects are switched on at each show, before CheckGeometry sets the
        // on/off objects inside them.
        m_AudioButtonFull.SetActive(true);
        m_EveryplayButtonFull.SetActive(true);
        m_ControlButtonFull.SetActive(true);

        CheckGeometry();
    }

    protected override void OnHide()
    {
    }

    /// <summary>
    /// For each listed controller, it shows that controller's object, hides the other two, and
    /// lights sensitivity bars up to that controller's own level. Audio and Everyplay objects are
    /// then set as on/off pairs.
    /// </summary>
    void CheckGeometry()
    {
        GameSession session = GameSession.instance;

        m_AudioOnFull.SetActive(session.audioOn);
        m_AudioOffFull.SetActive(!session.audioOn);

        switch (session.controller)
        {
            case GameSession.Controller.Gamepad:
                m_CtrlGyroGeo.SetActive(false);
                m_CtrlTouchGeo.SetActive(false);
                m_CtrlGamepadGeo.SetActive(true);

                // Bar i is lit when i is at most the sensitivity, so level 0 lights one bar and
                // level 2 lights all three. The loop reads only the first three entries of
                // m_CtrlSensitivityBars.
                for (int i = 0; i < 3; i++)
                {
                    m_CtrlSensitivityBars[i].SetActive(i <= session.sensitivityGamepad);
                }
                break;
            case GameSession.Controller.Gyro:
                m_CtrlTouchGeo.SetActive(false);
                m_CtrlGamepadGeo.SetActive(false);
                m_CtrlGyroGeo.SetActive(true);

                for (int i = 0; i < 3; i++)
                {
                    m_CtrlSensitivityBars[i].SetActive(i <= session.sensitivityGyro);
                }
                break;
            case GameSession.Controller.Touch:
                m_CtrlGyroGeo.SetActive(false);
                m_CtrlGamepadGeo.SetActive(false);
                m_CtrlTouchGeo.SetActive(true);

                for (int i = 0; i < 3; i++)
                {
                    m_CtrlSensitivityBars[i].SetActive(i <= session.sensitivityTouch);
                }
                break;
        }

        // Without Everyplay support the toggle shows off and its alert object stays visible.
        if (m_EveryplaySupported)
        {
            EveryplayManager everyplayMgr = EveryplayManager.instance;

            m_EveryplayOnFull.SetActive(everyplayMgr.everyplayEnabled);
            m_EveryplayOffFull.SetActive(!everyplayMgr.everyplayEnabled);
            m_EveryplayAlert.gameObject.SetActive(false);
        }
        else
        {
            m_EveryplayOnFull.SetActive(false);
            m_EveryplayOffFull.SetActive(true);
            m_EveryplayAlert.gameObject.SetActive(true);
        }
    }

    // Overrides
    protected override void OnBackButton()
    {
        OnButtonPressBack();
    }

    // Button callbacks
    public void OnButtonPressBack()
    {
        if (!m_Handled)
        {
            // The state change and sound come first, and only then is the panel locked against
            // further presses.
            InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
            AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);

            m_Handled = true;
        }
    }

    public void OnControllerPress()
    {
        if (!m_Handled)
        {
            GameSession session = GameSession.instance;

            // Treats the controller enum as values 0 to 2 and steps forward with wrap-around: 0
            // becomes 1, 1 becomes 2, and 2 becomes 3, which is brought back to 0.
            int controlMode = (int)session.controller;
            if (++controlMode > 2)
            {
                controlMode -= 3;
            }
            session.controller = (GameSession.Controller)controlMode;

            CheckGeometry();

            // The controller tutorial is reset for the newly chosen scheme after the redraw.
            TutorialPopup.instance.ResetControllerTutorial(session.controller);

            AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
        }
    }

    public void OnControllerSensitivityCycle()
    {
        if (!m_Handled)
        {
            GameSession session = GameSession.instance;

            // Cycles only the active controller's sensitivity through 0, 1, 2 and back to 0. The
            // other controllers keep their levels.
            switch (session.controller)
            {
                case GameSession.Controller.Gyro:
                    int gyroIndex = session.sensitivityGyro;
                    if (++gyroIndex > 2)
                    {
                        gyroIndex -= 3;
                    }
                    session.sensitivityGyro = gyroIndex;
                    break;

                case GameSession.Controller.Touch:
                    int touchIndex = session.sensitivityTouch;
                    if (++touchIndex > 2)
                    {
                        touchIndex -= 3;
                    }
                    session.sensitivityTouch = touchIndex;
                    break;

                case GameSession.Controller.Gamepad:
                    int gamepadIndex = session.sensitivityGamepad;
                    if (++gamepadIndex > 2)
                    {
                        gamepadIndex -= 3;
                    }
                    session.sensitivityGamepad = gamepadIndex;
                    break;
            }

            CheckGeometry();
            AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
        }
    }

    public void OnAudioPress()
    {
        if (!m_Handled)
        {
            GameSession session = GameSession.instance;

            // Sound effects and music share one toggle. Both flags take the same new value, and
            // music is enabled or disabled to match.
            var on = !session.audioOn;

            session.audioOn = on;
            session.musicOn = on;

            CheckGeometry();
            AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
            AudioManager.instance.EnableMusic(on);
        }
    }

    public void OnEveryplayPress()
    {
        if (!m_Handled)
        {
            if (m_EveryplaySupported)
            {
                EveryplayManager everyplayMgr = EveryplayManager.instance;

                // Flips the manager's flag directly. CheckGeometry then reads it back to show the
                // matching on or off object.
                everyplayMgr.everyplayEnabled = !everyplayMgr.everyplayEnabled;

                CheckGeometry();

                AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
            }
            else
            {
                // On an unsupported device the press changes nothing and only plays an alert sound
                // and pulse.
                AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Alert);
                m_EveryplayAlert.Pulse();
            }
        }
    }

    public void OnLanguagePress()
    {
    }
}
