using System;
using UnityEngine;

/// <summary>
/// Records each race through Everyplay while recording is enabled, and offers the replay, sharing
/// and the face cam setting.
/// </summary>
public class EveryplayManager : MonoBehaviour
{
	public enum FaceCamSetting
	{
		Off,
		Microphone,
		Camera
	}

	private const string KEY_ENABLED = "everyplayEnabled";
	private const string KEY_FACE_CAM = "faceCam";

	private bool m_Enabled;
	private FaceCamSetting m_FaceCamSetting;
	private Action m_OnClosed;

	public static EveryplayManager instance { get; private set; }

	public bool supported { get { return Everyplay.IsRecordingSupported(); } }
	public bool faceCamSupported { get { return Everyplay.FaceCamIsVideoRecordingSupported(); } }
	public bool hasRecorded { get; private set; }

	public bool everyplayEnabled
	{
		get { return m_Enabled; }
		set { m_Enabled = value; PlayerPrefsElite.SetBoolean(KEY_ENABLED, value); }
	}

	public FaceCamSetting faceCamSetting { get { return m_FaceCamSetting; } }

	private void Awake()
	{
		instance = this;
		m_Enabled = PlayerPrefsElite.VerifyBoolean(KEY_ENABLED) && PlayerPrefsElite.GetBoolean(KEY_ENABLED);
		m_FaceCamSetting = PlayerPrefsElite.VerifyInt(KEY_FACE_CAM) ? (FaceCamSetting)PlayerPrefsElite.GetInt(KEY_FACE_CAM) : FaceCamSetting.Off;
		Everyplay.WasClosed += OnWasClosed;
		Everyplay.FaceCamRecordingPermission += OnFaceCamPermission;
	}

	private void OnDestroy()
	{
		Everyplay.WasClosed -= OnWasClosed;
		Everyplay.FaceCamRecordingPermission -= OnFaceCamPermission;
	}

	public void StartRecording()
	{
		hasRecorded = false;
		if(m_Enabled && supported)
		{
			if(m_FaceCamSetting != FaceCamSetting.Off)
			{
				Everyplay.FaceCamSetAudioOnly(m_FaceCamSetting == FaceCamSetting.Microphone);
				Everyplay.FaceCamStartSession();
			}
			Everyplay.StartRecording();
		}
	}

	public void StopRecording()
	{
		if(Everyplay.IsRecording())
		{
			Everyplay.StopRecording();
			if(Everyplay.FaceCamIsSessionRunning())
			{
				Everyplay.FaceCamStopSession();
			}
			hasRecorded = true;
		}
	}

	/// <summary>
	/// Plays the last race's recording; onClosed runs when the player is closed.
	/// </summary>
	public void PlayLastRecording(Action onClosed)
	{
		m_OnClosed = onClosed;
		Everyplay.PlayLastRecording();
	}

	public void Share()
	{
		Everyplay.ShowSharingModal();
	}

	public void ShowService()
	{
		Everyplay.Show();
	}

	/// <summary>
	/// Off, microphone, camera, then off again; the camera needs the recording permission, which
	/// is asked for when missing.
	/// </summary>
	public void CycleFaceCamSetting()
	{
		m_FaceCamSetting = (FaceCamSetting)(((int)m_FaceCamSetting + 1) % 3);
		PlayerPrefsElite.SetInt(KEY_FACE_CAM, (int)m_FaceCamSetting);
		if(m_FaceCamSetting != FaceCamSetting.Off && !Everyplay.FaceCamIsRecordingPermissionGranted())
		{
			Everyplay.FaceCamRequestRecordingPermission();
		}
	}

	private void OnFaceCamPermission(bool granted)
	{
		// Without the permission the face cam stays off.
		if(!granted)
		{
			m_FaceCamSetting = FaceCamSetting.Off;
			PlayerPrefsElite.SetInt(KEY_FACE_CAM, (int)m_FaceCamSetting);
		}
	}

	private void OnWasClosed()
	{
		if(m_OnClosed != null)
		{
			Action onClosed = m_OnClosed;
			m_OnClosed = null;
			onClosed();
		}
	}
}
