/*
 * Keeps one score per id, skipping zero scores and overwriting an existing entry with the latest
 * value. It then sorts by score descending with ties ordered by id, and records a given id's
 * position, or -1 when absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FBScoreBoard 
{
	public int m_index;
	public DateTime m_cacheTime;
	public List<FbScoreUserData> m_scoreList;

	public FBScoreBoard()
	{
		m_index = -1;
		m_cacheTime = new DateTime();
		m_scoreList = new List<FbScoreUserData>();
	}
	
	public void addIntoScoreList(string _id, long _score)
	{
		if (_score == 0) {
			return;
		}

		var _index = m_scoreList.FindIndex( ni => {return ni.m_fbId == _id;} );
		if(_index == -1)
		{
			m_scoreList.Add(new FbScoreUserData{m_fbId = _id, m_score = _score});
		}
		else
		{
			m_scoreList[_index].m_score = _score;
		}
	}
	
	public void sortIntoOrder()
	{
		if(m_scoreList.Count>1)
		{
			m_scoreList = m_scoreList.OrderByDescending(ni=>ni.m_score).ThenBy(ni=>ni.m_fbId).ToList();
		}
	}

	public void setIndexOfId(string _id)
	{
		m_index = m_scoreList.FindIndex(ni => {return ni.m_fbId == _id;} );
	}
	
	public void setTimeStamp()
	{
		m_cacheTime = DateTime.Now;
	}
}
