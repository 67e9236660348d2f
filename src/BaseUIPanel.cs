using UnityEngine;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


/// <summary>
/// A panel of the interface. InterfaceManager shows and hides it; the panel's object stays active
/// so its coroutines run on, and its contents slide in and out.
/// </summary>
public abstract class BaseUIPanel : MonoBehaviour
{
	[SerializeField]
	private PanelContents m_Contents;

	/// <summary>
	/// A panel shown in this frame leaves the frame's back key alone, as another panel's back
	/// press may have shown it.
	/// </summary>
	private int m_ShownFrame = -1;

	//---------------------------------------------------------------------

	public abstract UIPanelHandle handle { get; }

	public bool isActiveUIPanel { get; private set; }

	//---------------------------------------------------------------------

	/// <summary>
	/// Called by InterfaceManager as it wakes, so panels keep Awake for themselves.
	/// </summary>
	public void Initialise()
	{
		if(m_Contents != null)
		{
			m_Contents.Initialise(false);
		}
	}

	//---------------------------------------------------------------------

	public void Show()
	{
		isActiveUIPanel = true;
		m_ShownFrame = Time.frameCount;
		if(m_Contents != null)
		{
			m_Contents.Show();
		}
		OnShow();
	}

	//---------------------------------------------------------------------

	public void Hide()
	{
		isActiveUIPanel = false;
		if(m_Contents != null)
		{
			m_Contents.Hide();
		}
		OnHide();
	}

	//---------------------------------------------------------------------

	protected virtual void Update()
	{
		if(isActiveUIPanel && Input.GetKeyDown(KeyCode.Escape) && (m_ShownFrame != Time.frameCount))
		{
			OnBackButton();
		}
	}

	//---------------------------------------------------------------------

	protected abstract void OnShow();

	protected abstract void OnHide();

	protected abstract void OnBackButton();

	//---------------------------------------------------------------------
}
