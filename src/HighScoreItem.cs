/*
 * Fills one high-score line with the score, the weapon name localized from the shop table, the
 * date and the cards, or blanks it.
 */
using UnityEngine;

public class HighScoreItem : MonoBehaviour
{
    public StatisticCards m_cards;
    public tk2dTextMesh m_txtScore;
    public tk2dTextMesh m_txtDate;
    public tk2dTextMesh m_txtWeapon;

    /// <summary>
    /// The rank is shown 1-based, so index 0 appears as 1 in the STAT_LINEPART template.
    /// </summary>
    public void setScores(int _index, BestScoreStruct _bestScore)
    {
        Util.Settk2dTextMesh(m_txtScore, string.Format(Language.Get("STAT_LINEPART"), _index + 1, _bestScore.score.ToString("N0")));
        //update weaponName
        Util.Settk2dTextMesh(m_txtWeapon, Language.Get(_bestScore.weapon.ToString(), "shop"));
        Util.Settk2dTextMesh(m_txtDate, _bestScore.date);
        m_cards.setCards(_bestScore.cards);
    }

    public void setEmpty(int _index)
    {
        // Keeps the rank number but leaves the score part of the template empty.
        m_txtScore.text = string.Format(Language.Get("STAT_LINEPART"), _index + 1, string.Empty);
        m_txtWeapon.text = string.Empty;
        m_txtDate.text = string.Empty;
        m_cards.setEmpty();
    }

    public void setScore(BestScoreStruct _bestScore)
    {
        Util.Settk2dTextMesh(m_txtScore, _bestScore.score.ToString("N0"));
        //update weaponName
        Util.Settk2dTextMesh(m_txtWeapon, Language.Get(_bestScore.weapon.ToString(), "shop"));
        Util.Settk2dTextMesh(m_txtDate, _bestScore.date);
        m_cards.setCards(_bestScore.cards);
    }

    /// <summary>
    /// Without a rank, an empty line shows a dash for the score.
    /// </summary>
    public void setEmpty()
    {
        m_txtScore.text = "-";
        m_txtWeapon.text = string.Empty;
        m_txtDate.text = string.Empty;
        m_cards.setEmpty();
    }
}
