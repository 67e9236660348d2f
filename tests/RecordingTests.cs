/*
 * Checks the recording feature through its menus: the settings toggle and its saved state, the
 * snapshot panel with and without a recording, and the start menu's replay and face cam controls.
 * The console is redirected into m_Log for the life of each test, so calls that only print a line
 * can be asserted from its text, and Dispose puts the writer back.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RecordingTests : GameTest, IDisposable
{
	private readonly StringWriter m_Log = new StringWriter();
	/// <summary>
	/// Captured at construction, before SetOut runs, so Dispose can restore the writer that was
	/// there.
	/// </summary>
	private readonly TextWriter m_Out = Console.Out;

	public RecordingTests()
	{
		Console.SetOut(m_Log);
	}

	[Fact]
	public void RecordingButtonTogglesAndIsSavedButStaysOffAndAlertsWhereUnsupported()
	{
		Boot();
		Do("press UIPanelStart.OnButtonPressSettings");
		// Enabling recording shows the full on icon and sets the enabled flag, which survives
		// Restart.
		Assert.Contains("EveryplayOnFull", Do("press UIPanelSettings.OnEveryplayPress"));
		Assert.True(EveryplayManager.instance.everyplayEnabled);

		Restart();
		Assert.True(EveryplayManager.instance.everyplayEnabled);
		// Where recording is unsupported, the press shows the off icon and a pulsing alert while
		// the saved flag stays true.
		Everyplay.standInSupported = false;
		Do("press UIPanelStart.OnButtonPressSettings");
		string screen = Do("press UIPanelSettings.OnEveryplayPress");
		Assert.Contains("EveryplayOffFull", screen);
		Assert.DoesNotContain("EveryplayOnFull", screen);
		Assert.Contains("EveryplayAlert (pulsing)", screen);
		Assert.True(EveryplayManager.instance.everyplayEnabled);
	}

	[Fact]
	public void NoRecordingWhenOffAndTheSnapshotTimesOutToGameOver()
	{
		Boot();
		Do("press UIPanelStart.OnButtonPressRun");
		Assert.False(Everyplay.IsRecording());
		string snapshot = RunToSnapshot();
		// With recording off no recording is made, the snapshot offers only a back button, and
		// after 5.1 s it times out to the game over menu.
		Assert.False(EveryplayManager.instance.hasRecorded);
		Assert.Equal(0, Everyplay.standInRecordings);
		Assert.Contains("BackButton", snapshot);
		Assert.DoesNotContain("EveryplayGroup", snapshot);

		Do("wait 5.1");
		Assert.Equal(UIPanelHandle.GameOverMenu, InterfaceManager.instance.state);
	}

	[Fact]
	public void RecordedRaceOffersReplayAndShareWithoutTimeout()
	{
		Boot();
		EveryplayManager.instance.everyplayEnabled = true;
		Do("press UIPanelStart.OnButtonPressRun");
		// With recording on, the race records from Run until the snapshot and leaves exactly one
		// recording.
		Assert.True(Everyplay.IsRecording());
		string snapshot = RunToSnapshot();
		Assert.False(Everyplay.IsRecording());
		Assert.True(EveryplayManager.instance.hasRecorded);
		Assert.Equal(1, Everyplay.standInRecordings);
		Assert.Contains("EveryplayGroup", snapshot);
		Assert.DoesNotContain("BackButton", snapshot);

		Do("wait 1");
		Transform spun = Scene.Get<Transform>(Host.Find("UIPanelSnapshot"), "m_SnapshotTransform");
		// A second after it opens, the snapshot image is turned 5 degrees.
		Assert.Equal(Quaternion.Euler(0f, 0f, 5f), spun.localRotation);

		Camera camera = Scene.Get<Camera>(SnapshotManager.instance, "m_Camera");
		Vector3 angle = camera.transform.position;
		int renders = camera.renderCount;
		// Selecting the snapshot prints the replay line and renders the camera once more without
		// moving it, staying on the snapshot panel.
		Do("press UIPanelSnapshot.HandleSnapshotSelect");
		Assert.Contains("would show replay of the last recording", m_Log.ToString());
		Assert.Equal(renders + 1, camera.renderCount);
		Assert.Equal(angle, camera.transform.position);
		Assert.Equal(UIPanelHandle.Snapshot, InterfaceManager.instance.state);

		Do("press UIPanelSnapshot.HandleShare");
		Assert.Contains("would show sharing modal", m_Log.ToString());
		// With a recording there is no timeout: after 8 s the snapshot panel is still up until
		// Back.
		Do("wait 8");
		Assert.Equal(UIPanelHandle.Snapshot, InterfaceManager.instance.state);
		Do("press UIPanelSnapshot.HandleBack");
		Assert.Equal(UIPanelHandle.GameOverMenu, InterfaceManager.instance.state);
	}

	[Fact]
	public void StartMenuOpensReplaysAndCyclesTheFaceCamAsTheServiceSupports()
	{
		Boot();
		Assert.Contains("GroupNoEP", Do("screen"));
		EveryplayManager.instance.everyplayEnabled = true;
		Restart();
		Assert.Contains("GroupEPFace <FaceCamOff>", Do("screen"));

		Do("press UIPanelStart.OnButtonPressWatchReplays");
		Assert.Contains("would show Everyplay", m_Log.ToString());

		// Face cam cycles off, microphone, camera, off; the first press grants recording
		// permission.
		Assert.False(Everyplay.FaceCamIsRecordingPermissionGranted());
		Assert.Contains("GroupEPFace <FaceCamMicrophone>", Do("press UIPanelStart.OnTogglePressFaceCam"));
		Assert.True(Everyplay.FaceCamIsRecordingPermissionGranted());
		Assert.Contains("GroupEPFace <FaceCamCamera>", Do("press UIPanelStart.OnTogglePressFaceCam"));
		Assert.Contains("GroupEPFace <FaceCamOff>", Do("press UIPanelStart.OnTogglePressFaceCam"));
		Assert.Equal(EveryplayManager.FaceCamSetting.Off, EveryplayManager.instance.faceCamSetting);

		// Without face cam support, leaving settings rebuilds the start menu with the no-face
		// group.
		Everyplay.standInFaceCamSupported = false;
		Do("press UIPanelStart.OnButtonPressSettings");
		string menu = Do("back");
		Assert.Contains("GroupEPNoFace", menu);
		Assert.DoesNotContain("GroupEPFace", menu);
	}

	/// <summary>
	/// The class lists IDisposable itself, so interface dispatch reaches this method even though it
	/// hides the base one with new; the console is restored before the base cleanup runs.
	/// </summary>
	public new void Dispose()
	{
		Console.SetOut(m_Out);
		base.Dispose();
	}
}
