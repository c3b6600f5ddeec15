/*
 * Shows a journey level label and its best score, falling back to the empty dash line when no
 * score exists.
 */
using UnityEngine;

public class JourneyHighScores : MonoBehaviour
{
    public tk2dTextMesh m_txtLvl;
    public HighScoreItem m_highScore;

    public void setLevel(int lvl)
    {
        Util.Settk2dTextMesh(m_txtLvl, string.Format(Language.Get("UI_JOURNEY_LEVEL", "in_game"), lvl.ToString("N0")));
    }

    public void setHighScore(BestScoreStruct _bestScore)
    {
        if (_bestScore != null)
        {
            m_highScore.setScore(_bestScore);
        }
        else
        {
            m_highScore.setEmpty();
        }
    }
}
