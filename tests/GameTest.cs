using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine with its own prefs file, then builds the scene through the
/// host, as the start does.
/// </summary>
public abstract class GameTest : IDisposable
{
	private readonly string m_Prefs = Path.GetTempFileName();
	protected Host host;

	protected GameTest()
	{
		EngineLoop.Reset();
		File.WriteAllText(m_Prefs, string.Empty);
		PlayerPrefs.filePath = m_Prefs;
	}

	/// <summary>
	/// Builds the scene and runs the splash into the start menu.
	/// </summary>
	protected void Boot()
	{
		host = new Host();
		Do("wait 6");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
	}

	protected string Do(string command)
	{
		string screen = host.Do(command);
		Assert.Empty(EngineLoop.exceptions);
		return screen;
	}

	/// <summary>
	/// Runs frames until the race has ended into the snapshot panel.
	/// </summary>
	protected string RunToSnapshot()
	{
		for(int i = 0; i < 120 && InterfaceManager.instance.state != UIPanelHandle.Snapshot; i++)
		{
			Do("wait 0.5");
		}
		return Do("screen");
	}

	/// <summary>
	/// A second start on the same prefs file.
	/// </summary>
	protected void Restart()
	{
		EngineLoop.Reset();
		PlayerPrefs.filePath = m_Prefs;
		Boot();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		File.Delete(m_Prefs);
	}
}
