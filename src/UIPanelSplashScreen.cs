/*
 * Splash screen that keeps a background visible and then reloads the game session, either after a
 * wait or when back is pressed.
 */
using System.Collections;
using UnityEngine;


public class UIPanelSplashScreen : BaseUIPanel
{
    private bool m_Handled;

    [SerializeField]
    private float m_Timeout = 4f;

    public override UIPanelHandle handle
    {
        get
        {
            return UIPanelHandle.SplashScreen;
        }
    }

    protected override void OnShow()
    {
        m_Handled = false;
        ScreenBackground.instance.Show();
        StartCoroutine(TimeOut());
    }

    protected override void OnHide()
    {
        ScreenBackground.instance.Hide();
    }

    /// <summary>
    /// Waits for Unity's built-in splash screen to end, then for m_Timeout seconds (4 by default),
    /// then until the services manager stops blocking, and only then reloads.
    /// </summary>
    IEnumerator TimeOut()
    {
        while(Application.isShowingSplashScreen)
        {
            yield return null;
        }

        yield return new WaitForSeconds(m_Timeout);

        while(GameServicesManager.instance.blocking)
        {
            yield return null;
        }

        GameSession.instance.Reload();
        m_Handled = true;
    }

    protected override void OnBackButton()
    {
        if (!m_Handled)
        {
            // Stops the wait first so the coroutine cannot call Reload a second time.
            StopAllCoroutines();

            GameSession.instance.Reload();

            m_Handled = true;
        }
    }
}
