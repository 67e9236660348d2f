// Stand-in for the Everyplay gameplay-recording SDK (static class Everyplay, global namespace).
// It records nothing but keeps the recording state and counts finished recordings; the views it
// would show (replay, sharing, the Everyplay service) are logged and close at once.

using System;
using UnityEngine;

public static class Everyplay
{
	/// <summary>
	/// The SDK's own view (replay player, sharing modal or the service) was closed.
	/// </summary>
	public static event Action WasClosed;
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;

	/// <summary>
	/// Answers FaceCamRequestRecordingPermission.
	/// </summary>
	public static event Action<bool> FaceCamRecordingPermission;

	// Test hooks: a test may change these; they return to the defaults on EngineLoop.onReset.
	public static bool standInSupported = true;
	public static bool standInFaceCamSupported = true;

	/// <summary>
	/// Number of finished recordings.
	/// </summary>
	public static int standInRecordings = 0;

	private static bool s_Recording = false;
	private static bool s_FaceCamPermission = false;
	private static bool s_FaceCamSession = false;
	private static bool s_FaceCamAudioOnly = false;

	static Everyplay()
	{
		EngineLoop.onReset += ResetStandIn;
	}

	private static void ResetStandIn()
	{
		WasClosed = null;
		RecordingStarted = null;
		RecordingStopped = null;
		FaceCamRecordingPermission = null;
		standInSupported = true;
		standInFaceCamSupported = true;
		standInRecordings = 0;
		s_Recording = false;
		s_FaceCamPermission = false;
		s_FaceCamSession = false;
		s_FaceCamAudioOnly = false;
	}

	// ----- Recording -----

	public static bool IsSupported()
	{
		return standInSupported;
	}

	public static bool IsRecordingSupported()
	{
		return standInSupported;
	}

	public static bool IsRecording()
	{
		return s_Recording;
	}

	public static void StartRecording()
	{
		if (!standInSupported || s_Recording)
		{
			return;
		}
		s_Recording = true;
		if (RecordingStarted != null)
		{
			RecordingStarted();
		}
	}

	public static void StopRecording()
	{
		if (!s_Recording)
		{
			return;
		}
		s_Recording = false;
		standInRecordings++;
		if (RecordingStopped != null)
		{
			RecordingStopped();
		}
	}

	// ----- Views -----

	public static void PlayLastRecording()
	{
		ShowView("replay of the last recording");
	}

	public static void ShowSharingModal()
	{
		ShowView("sharing modal");
	}

	public static void Show()
	{
		ShowView("Everyplay");
	}

	private static void ShowView(string what)
	{
		Debug.Log("stand-in: would show " + what);
		if (WasClosed != null)
		{
			WasClosed();
		}
	}

	// ----- Face cam -----

	public static bool FaceCamIsVideoRecordingSupported()
	{
		return standInFaceCamSupported;
	}

	public static bool FaceCamIsRecordingPermissionGranted()
	{
		return s_FaceCamPermission;
	}

	/// <summary>
	/// Grants the permission (when the face cam is supported) and answers FaceCamRecordingPermission.
	/// </summary>
	public static void FaceCamRequestRecordingPermission()
	{
		s_FaceCamPermission = standInFaceCamSupported;
		if (FaceCamRecordingPermission != null)
		{
			FaceCamRecordingPermission(s_FaceCamPermission);
		}
	}

	/// <summary>
	/// Starts a session only when the permission was granted.
	/// </summary>
	public static void FaceCamStartSession()
	{
		if (standInFaceCamSupported && s_FaceCamPermission)
		{
			s_FaceCamSession = true;
		}
	}

	public static void FaceCamStopSession()
	{
		s_FaceCamSession = false;
	}

	public static bool FaceCamIsSessionRunning()
	{
		return s_FaceCamSession;
	}

	public static void FaceCamSetAudioOnly(bool audioOnly)
	{
		s_FaceCamAudioOnly = audioOnly;
	}
}
