/*
 * Fills one leaderboard row with a player name and a rank-and-distance line, or empties both
 * texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUiEntry : MonoBehaviour
{

    [Header("Component References")]
    [SerializeField] private Text m_UsernameText;
    [SerializeField] private Text m_DistanceText;

    //------------------------------------------------------------

    public void Initialise(LeaderboardEntryInfo info)
    {
        m_UsernameText.text = info.name;
        // Distance is shown with two decimals: rank 3 and distance 152.4 give "#3: 152.40m".
        m_DistanceText.text = string.Format("#{0}: {1:F2}m", info.rank, info.distance);
    }

    //------------------------------------------------------------

    public void Clear()
    {
        m_UsernameText.text = string.Empty;
        m_DistanceText.text = string.Empty;
    }

}
