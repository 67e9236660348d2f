/*
 * Panel registered under the Thinking handle whose show, hide, back-button and per-frame hooks all
 * do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class UIPanelThinking : BaseUIPanel 
{
    public override UIPanelHandle handle { get { return UIPanelHandle.Thinking; } }

    protected override void OnShow()
    {
    }
	
	protected override void OnHide()
	{
	}
    
    protected override void OnBackButton()
    {
    }
	
	protected override void Update()
	{
	}
}
