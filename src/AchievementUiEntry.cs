/*
 * Shows one achievement row whose icon sprite and description text switch between the completed
 * and pending versions assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementUiEntry : MonoBehaviour
{

    [Header("Component References")]
    [SerializeField] private Image m_Icon;

    [Header("Appearance")]
    [SerializeField] private Sprite m_SpriteCompleted;
    [SerializeField] private Sprite m_SpritePending;

    [SerializeField] private Text m_DescriptionText;
    [SerializeField] private string m_DescriptionCompleted;
    [SerializeField] private string m_DescriptionPending;

    private bool m_Completed;

    /// <summary>
    /// Only assignment applies the visuals, so the row keeps its scene appearance until completed
    /// is first set. Reading the property returns the stored flag and touches nothing.
    /// </summary>
    public bool completed
    {
        get
        {
            return m_Completed;
        }
        set
        {
            m_Completed = value;
            if (value == true)
            {
                m_Icon.sprite = m_SpriteCompleted;
                m_DescriptionText.text = m_DescriptionCompleted;
            }
            else
            {
                m_Icon.sprite = m_SpritePending;
                m_DescriptionText.text = m_DescriptionPending;
            }
        }
    }

}
