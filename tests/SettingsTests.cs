/*
 * Drives the settings and dialog flows with text commands to Do, then checks the panel state and
 * the GameSession values, and after Restart checks that those values were saved. Every test calls
 * Boot first, and the SETTINGS press opens the panel that the CONTROLLER and SENSITIVITY presses
 * act on. Controller presses go touch, gyro, gamepad, then back to touch. Sensitivity presses
 * change only the current controller's value, so several tests press CONTROLLER twice to reach the
 * gamepad first.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
	private const string SETTINGS = "press UIPanelStart.OnButtonPressSettings";
	private const string CONTROLLER = "press UIPanelSettings.OnControllerPress";
	private const string SENSITIVITY = "press UIPanelSettings.OnControllerSensitivityCycle";

	[Fact]
	public void QuitAsksFirstNoOrBackReturnsAndYesQuits()
	{
		Boot();
		string dialog = Do("press UIPanelStart.OnButtonPressQuit");
		Assert.Contains("Description: Are you sure you want to quit?", dialog);
		Assert.Contains("YesButtonShort", dialog);
		Assert.Contains("NoButton", dialog);

		// After No the state is StartMenu, back opens the quit dialog again, and a second back
		// closes it; none of these steps asks to quit.
		Do("press UIPanelDialog.OnButtonPressNo");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Do("back");
		Assert.Equal(UIPanelHandle.DialogPopup, InterfaceManager.instance.state);
		Do("back");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Assert.False(Application.quitRequested);

		Do("press UIPanelStart.OnButtonPressQuit");
		Do("press UIPanelDialog.OnButtonPressYes");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void DialogWithoutNoShowsOneButtonAndBackOnlyClosesIt()
	{
		Boot();
		int yes = 0;
		// The only action given is the yes callback, and back must run it exactly once, as yes
		// equal to 1 and the StartMenu state it sets both show.
		UIPanelDialog.ShowDialog("Sign-in failed.", () => { yes++; InterfaceManager.instance.SetState(UIPanelHandle.StartMenu); });
		string dialog = Do("screen");
		// With no No action, the single button takes its full form in place of the short yes and
		// the no button.
		Assert.Contains("YesButtonFull", dialog);
		Assert.DoesNotContain("YesButtonShort", dialog);
		Assert.DoesNotContain("NoButton", dialog);

		Do("back");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Assert.Equal(1, yes);
		Assert.False(Application.quitRequested);
	}

	[Fact]
	public void AudioSilencesEffectsAndMusicTogetherAndIsSavedAndBackReturns()
	{
		Boot();
		AudioSource effects = Source("m_EffectSource");
		AudioSource music = Source("m_MusicSource");
		Assert.True(music.isPlaying);

		Do(SETTINGS);
		// One press turns both effects and music off and stops the music that was playing at boot.
		Assert.Contains("AudioOffFull", Do("press UIPanelSettings.OnAudioPress"));
		Assert.False(GameSession.instance.audioOn);
		Assert.False(GameSession.instance.musicOn);
		Assert.False(music.isPlaying);
		// The count is taken after the audio press, so the next button press and the looping coin
		// effect can be shown to add nothing.
		int heard = effects.played.Count;
		Do(CONTROLLER);
		AudioManager.instance.PlayLoopingEffect(AudioManager.SoundEffect.CoinLoop);
		Assert.Equal(heard, effects.played.Count);
		Assert.Empty(Source("m_LoopSource").played);

		Do("back");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Restart();
		Assert.False(GameSession.instance.audioOn);
		Assert.False(Source("m_MusicSource").isPlaying);

		Do(SETTINGS);
		Assert.Contains("AudioOnFull", Do("press UIPanelSettings.OnAudioPress"));
		Assert.True(Source("m_MusicSource").isPlaying);
		// The audio button's own press sound is heard once audio is back on.
		Assert.Contains(Source("m_EffectSource").played, c => c.name == "ButtonHit");
	}

	[Fact]
	public void ControllerCyclesWrapsFocusesItsHudResetsItsTutorialAndIsSaved()
	{
		Boot();
		Do(SETTINGS);
		Assert.Contains("CtrlTouchGeo", Do("screen"));
		// Showing the gamepad tutorial first makes the false flag below a reset done by the
		// controller change, not a default.
		TutorialPopup.instance.ShowControllerTutorial(GameSession.Controller.Gamepad);
		Assert.Contains("CtrlGyroGeo", Do(CONTROLLER));
		string gamepad = Do(CONTROLLER);
		Assert.Contains("CtrlGamepadGeo", gamepad);
		Assert.DoesNotContain("CtrlTouchGeo", gamepad);
		Assert.False(PlayerPrefsElite.GetBoolean("tutorialSeenGamepad"));
		Assert.IsType<InputHUDGamepad>(InputHUDBase.current);
		Assert.False(Host.Find("InputHUDTouch").gameObject.activeSelf);

		Restart();
		Assert.Equal(GameSession.Controller.Gamepad, GameSession.instance.controller);
		Assert.IsType<InputHUDGamepad>(InputHUDBase.current);
		Do(SETTINGS);
		// From the saved gamepad, one press wraps back to touch and the HUD switches with it.
		Assert.Contains("CtrlTouchGeo", Do(CONTROLLER));
		Assert.IsType<InputHUDTouch>(InputHUDBase.current);
	}

	[Fact]
	public void SensitivityCyclesOnlyTheCurrentControllersWrappingTwoToZeroAndIsSaved()
	{
		Boot();
		Do(SETTINGS);
		Do(CONTROLLER);
		Do(CONTROLLER);
		// From 1, one press gives 2, drawn as three bars; the next wraps to 0, drawn as one bar,
		// so the bar count is the value plus one.
		Assert.Contains("SensitivityBar3", Do(SENSITIVITY));
		Assert.Equal(2, GameSession.instance.sensitivityGamepad);
		string wrapped = Do(SENSITIVITY);
		Assert.Contains("SensitivityBar1", wrapped);
		Assert.DoesNotContain("SensitivityBar2", wrapped);
		Assert.Equal(0, GameSession.instance.sensitivityGamepad);
		// Two more presses go from 0 to 1 to 2, while the touch and gyro values stay at 1.
		Do(SENSITIVITY);
		Do(SENSITIVITY);
		Assert.Equal(1, GameSession.instance.sensitivityTouch);
		Assert.Equal(1, GameSession.instance.sensitivityGyro);

		Restart();
		Assert.Equal(2, GameSession.instance.sensitivityGamepad);
	}

	[Fact]
	public void TheRaceSteersWithTheChosenHudAtItsOwnSensitivity()
	{
		Boot();
		Do(SETTINGS);
		Do(CONTROLLER);
		Do(CONTROLLER);
		Do(SENSITIVITY);
		Do("back");
		Do("press UIPanelStart.OnButtonPressRun");
		Do("wait 1");
		InputHUDBase hud = InputHUDBase.current;
		Assert.IsType<InputHUDGamepad>(hud);
		Assert.True(hud.gameObject.activeSelf);
		Assert.False(Host.Find("InputHUDTouch").gameObject.activeSelf);
		// The race HUD holds the gamepad's own value, 2.
		Assert.Equal(2, Scene.Get<int>(hud, "m_Sensitivity"));

		float before = PlayerController.instance.rigidBody.position.x;
		Do("axis -1");
		Do("wait 0.5");
		Assert.NotEqual(before, PlayerController.instance.rigidBody.position.x);
	}

	[Fact]
	public void TutorialShowsOnceAtTheRaceStartUntilItsControllerIsReset()
	{
		Boot();
		Assert.Contains("TutorialTouch", Do("press UIPanelStart.OnButtonPressRun"));

		Restart();
		// The first run marks the tutorial as seen, and the mark survives Restart.
		Assert.DoesNotContain("Tutorial", Do("press UIPanelStart.OnButtonPressRun"));

		Restart();
		Do(SETTINGS);
		// Three presses go round to touch again, which resets its tutorial so the next race shows
		// it once more; five seconds later it is gone.
		Do(CONTROLLER);
		Do(CONTROLLER);
		Do(CONTROLLER);
		Do("back");
		Assert.Contains("TutorialTouch", Do("press UIPanelStart.OnButtonPressRun"));
		Assert.DoesNotContain("Tutorial", Do("wait 5"));
	}

	/// <summary>
	/// Reads a named private AudioSource field of the AudioManager instance.
	/// </summary>
	private static AudioSource Source(string field)
	{
		return Scene.Get<AudioSource>(AudioManager.instance, field);
	}
}
