// One row of a friends' score board (FBScoreBoard). A class: the board changes rows in place.
public class FbScoreUserData
{
	public string m_fbId;
	public long m_score;
}
