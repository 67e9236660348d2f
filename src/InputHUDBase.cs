/*
 * Base for the steering HUDs. One HUD at a time holds focus as the static current. Each frame,
 * Update forwards to the derived CheckInput while the HUD is running and the interface manager
 * isn't blocking, and derived HUDs turn their input into a value passed to HandleTurn.
 * SetFocus(true) must come before Activate so the derived Initialise has run. Activate then shows
 * the object, starts input and refreshes the item button through current.
 */
using UnityEngine;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


public class InputHUDBase : MonoBehaviour
{
	private bool m_Running = false;

	//---------------------------------------------------------------------

	public static InputHUDBase current
	{
		// Only SetFocus(true) sets this; unfocusing a HUD leaves it in place.
		get; private set;
	}

	//---------------------------------------------------------------------

	protected bool running { get{ return m_Running; } }

	//---------------------------------------------------------------------

	public void SetFocus(bool focussed)
	{
		// Every focus change first hides and stops the HUD; only a later Activate starts reading
		// input again.
		gameObject.SetActive(false);
		m_Running = false;
		
		if(focussed)
		{
			current = this;
			Initialise();
		}
	}

	//---------------------------------------------------------------------

	public virtual void Initialise()
	{
		// Derived class responsibility.
	}	

	//---------------------------------------------------------------------

	public virtual void Activate()
	{
		gameObject.SetActive(true);
		m_Running = true;

		CheckUseItemButtonState();
	}	

	//---------------------------------------------------------------------
	
	public virtual void Deactivate()
	{
		gameObject.SetActive(false);
		m_Running = false;
	}

	//---------------------------------------------------------------------

	protected void Update()
	{
		// Running is required so a focused but inactive HUD reads nothing, and steering also
		// pauses while the interface manager reports blocking.
		if(m_Running && !InterfaceManager.instance.blocking)
		{
			CheckInput();
		}
	}

	//---------------------------------------------------------------------

	protected virtual void CheckInput()
	{
		// Derived class responsibility.
	}

	//---------------------------------------------------------------------

	protected virtual void SetItemButtonState(bool enabled)
	{
		// Derived class responsibility.
	}

	//---------------------------------------------------------------------

	public static void CheckUseItemButtonState()
	{
		// Called externally to change the state of the item button (enabled/disabled).

		GameSession session = GameSession.instance;

		if((current != null) && (session != null))
		{
			// The item button is usable only when a powerup is held and none is active, so holding
			// one while another runs disables it.
			current.SetItemButtonState((session.inventory != Powerup.None) && (session.powerups.active == null));
		}
	}

	//---------------------------------------------------------------------

	public void HandleTurn(float turn)
	{
		if(m_Running)
		{
			// Turn is scaled to degrees: a value of 1 turns 90, and -0.5 turns -45.
			PlayerController.instance.runner.Turn(turn * 90.0f);
		}
	}

	//---------------------------------------------------------------------
}
