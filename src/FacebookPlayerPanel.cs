using UnityEngine;
using static GlobalDefination;

/// <summary>
/// The weapon page's friends board: the best scores of Facebook friends (and the player) for the
/// chosen map, one row per text, best first.
/// </summary>
public class FacebookPlayerPanel : MonoBehaviour
{
	public tk2dTextMesh[] m_rows;

	public void Init(GameMap _map) {
		for(int i = 0; i < m_rows.Length; i++) {
			m_rows[i].text = string.Empty;
		}
		GameSystem.Instance.m_fbScoreCallback = onScoreBoard;
		if(_map == GameMap.JOURNEY) {
			GameSystem.Instance.getJourneyScoreBoard();
		} else {
			GameSystem.Instance.getScoreBoard(_map, false);
		}
	}

	// A null board means it could not be fetched; the rows stay empty.
	private void onScoreBoard(FBScoreBoard _board) {
		if(_board == null) {
			return;
		}
		for(int i = 0; i < m_rows.Length && i < _board.m_scoreList.Count; i++) {
			m_rows[i].text = (i + 1) + ". " + _board.m_scoreList[i].m_score;
		}
	}
}
