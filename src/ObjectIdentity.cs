/// <summary>
/// Three kinds of object identity: fish, item and obstacle.
/// </summary>
public enum ObjectIdentity { FISH, ITEM, OBSTACLE }
