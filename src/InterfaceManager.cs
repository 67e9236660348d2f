/*
 * Keeps one current panel picked by handle: Awake initialises every panel, Start applies the start
 * state, and each SetState hides the current panel before showing the one whose handle matches.
 */
using UnityEngine;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


/// <summary>
/// Shows one panel at a time; the race runs in state None, so any other state blocks its input.
/// </summary>
public class InterfaceManager : MonoBehaviour
{
	[SerializeField]
	private BaseUIPanel[] m_Panels;

	[SerializeField]
	private UIPanelHandle m_StartState = UIPanelHandle.SplashScreen;

	private BaseUIPanel m_Current;

	//---------------------------------------------------------------------

	public static InterfaceManager instance { get; private set; }

	public UIPanelHandle state { get; private set; }

	public bool blocking { get { return state != UIPanelHandle.None; } }

	//---------------------------------------------------------------------

	private void Awake()
	{
		instance = this;
		foreach(BaseUIPanel panel in m_Panels)
		{
			// Done here, before Start shows the first panel.
			panel.Initialise();
		}
	}

	//---------------------------------------------------------------------

	private void Start()
	{
		SetState(m_StartState);
	}

	//---------------------------------------------------------------------

	public void SetState(UIPanelHandle newState)
	{
		if(m_Current != null)
		{
			m_Current.Hide();
		}

		state = newState;
		m_Current = null;
		// If several panels share a handle the last wins; if none match, nothing is shown but the
		// state still changes, so blocking follows it.
		foreach(BaseUIPanel panel in m_Panels)
		{
			if(panel.handle == newState)
			{
				m_Current = panel;
			}
		}

		if(m_Current != null)
		{
			m_Current.Show();
		}
	}

	//---------------------------------------------------------------------
}
