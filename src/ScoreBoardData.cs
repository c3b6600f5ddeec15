/// <summary>
/// One chip lock: its id, the levels FromLevel to Level, and its chips.
/// </summary>
public class ChipsLockLevel {
  public GlobalDefination.JourneyLevelLock Id;
  public int Level;
  public int FromLevel;
  public string[] Chips;
}

public class FBUserLevelScore
{
  public fbUser m_user;
}
