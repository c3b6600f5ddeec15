/// <summary>
/// Main menu page: the map, the weapon selection (boost) page, or leaving the boost page to play.
/// </summary>
public enum MainMenuState { MAP, BOOST, BOOST_TO_PLAY }
