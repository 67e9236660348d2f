/*
 * Checks the splash screen. Bank values are saved in PlayerPrefsElite before the Host is made, and
 * after about three more seconds of splash the start menu shows them. A back key on the splash
 * skips the wait.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void SplashWaitsThenReloadsIntoTheStartMenuWithTheSavedBank()
	{
		PlayerPrefsElite.SetInt("coinage", 120);
		PlayerPrefsElite.SetInt("gems", 3);
		PlayerPrefsElite.SetFloat("bestDistance", 42.3f);
		host = new Host();

		// Three seconds in, the splash and its background are still up; three more bring the menu
		// and hide the background.
		Do("wait 3");
		Assert.Equal(UIPanelHandle.SplashScreen, InterfaceManager.instance.state);
		Assert.Equal("True", ScreenBackgroundState());

		string menu = Do("wait 3");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Assert.Contains("CashText: 120", menu);
		Assert.Contains("GemsText: 3", menu);
		Assert.Contains("GroupServices: 42.3m", menu);
		Assert.Contains("StorePulserFull", menu);
		Assert.DoesNotContain("GiftButton", menu);
		Assert.Equal("False", ScreenBackgroundState());
	}

	[Fact]
	public void BackKeyOnTheSplashSkipsTheWaitAndReloadsOnce()
	{
		host = new Host();
		Do("wait 1");
		Assert.Equal(UIPanelHandle.SplashScreen, InterfaceManager.instance.state);

		Do("back");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);

		// The splash's own wait no longer reloads: a panel shown over the menu stays.
		Do("press UIPanelStart.OnButtonPressSettings");
		Do("wait 6");
		Assert.Equal(UIPanelHandle.SettingsMenu, InterfaceManager.instance.state);
	}

	/// <summary>
	/// Returns the activeSelf of the splash background as the text True or False.
	/// </summary>
	private static string ScreenBackgroundState()
	{
		return Scene.Get<GameObject>(ScreenBackground.instance, "m_Background").activeSelf.ToString();
	}
}
