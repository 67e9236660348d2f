/*
 * Steers by device tilt. Activate enables the gyroscope and records the current attitude as
 * neutral. Each frame, CheckInput measures how far the device has tilted out of that neutral
 * plane, maps ±45 degrees to ±1 through a sensitivity curve, and feeds the result to HandleTurn
 * and the tilt gauge. Initialise picks the curve, so it must run before input is read; Deactivate
 * turns the gyroscope off.
 */
using UnityEngine;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


public class InputHUDGyro : InputHUDBase
{
	[SerializeField]
	private GameObject m_ItemButton;

	[SerializeField]
	private GameObject m_DashBtnFull;

	[SerializeField]
	private GameObject m_DashBtnShort;

	[SerializeField]
	private Transform m_TiltGauge;

	[SerializeField]
	private Transform m_AttitudeProxy;

	[SerializeField]
	private AnimationCurve[] m_SensitivityCurves;

	private float m_Multiplier;
	private Plane m_CalibrationPlane;
	private AnimationCurve m_SensitivityCurve;

	//---------------------------------------------------------------------

	protected override void CheckInput()
	{
		base.CheckInput();

		m_AttitudeProxy.rotation = Input.gyro.attitude;

		// The plane holds the calibrated forward and up, so with the device as calibrated the
		// angle to its normal is 90 and the result 0; e.g. 112.5 degrees gives 22.5.
		float angleDegrees = Vector3.Angle(m_AttitudeProxy.forward, m_CalibrationPlane.normal) - 90.0f;
					
		// Normalises so 45 degrees of tilt is full lock: 22.5 becomes 0.5, and 60 clamps to 1.
		angleDegrees = Mathf.Clamp(angleDegrees / 45.0f, -1.0f, 1.0f);

		float sign = (angleDegrees >= 0.0f) ?  1.0f : -1.0f;
		// The curve sees only the magnitude in 0..1 and the sign is put back afterwards, so left
		// and right tilts respond alike.
		float turn = m_SensitivityCurve.Evaluate(Mathf.Abs(angleDegrees)) * sign;

		HandleTurn(turn);
		m_TiltGauge.localScale = new Vector3(-turn, 1.0f, 1.0f);
	}

	//---------------------------------------------------------------------

	public void ResetGyro()
	{
		Calibrate();
	}

	//---------------------------------------------------------------------

	private void Calibrate()
	{
		m_AttitudeProxy.rotation = Input.gyro.attitude;
		// The plane passes through the forward tip, the origin and the up tip, so its normal lies
		// across both vectors and tilting forward out of it is what counts.
		m_CalibrationPlane = new Plane(m_AttitudeProxy.forward, Vector3.zero, m_AttitudeProxy.up);
	}

	//---------------------------------------------------------------------

	protected override void SetItemButtonState(bool enabled)
	{
		m_ItemButton.SetActive(enabled);
		m_DashBtnShort.SetActive(enabled);
		m_DashBtnFull.SetActive(!enabled);
	}

	//---------------------------------------------------------------------

	public override void Initialise()
	{
		base.Initialise();

		Gyroscope gyro = Input.gyro;
		gyro.enabled = true;

		m_Multiplier = 100.0f / 4500.0f;

		m_SensitivityCurve = m_SensitivityCurves[GameSession.instance.sensitivityGyro];
	}

	//---------------------------------------------------------------------

	public override void Activate()
	{
		base.Activate();

		Gyroscope gyro = Input.gyro;
		if(!gyro.enabled)
		{
			gyro.enabled = true;
		}

		// Runs on each activation, so whatever attitude the device has when the HUD starts becomes
		// zero turn.
		Calibrate();
	}

	//---------------------------------------------------------------------

	public override void Deactivate()
	{
		Gyroscope gyro = Input.gyro;
		if(gyro.enabled)
		{
			gyro.enabled = false;
		}

		base.Deactivate();
	}
	
	//---------------------------------------------------------------------
}
