/// <summary>
/// Background music tracks.
/// </summary>
public enum Music { MUSIC_1 }
