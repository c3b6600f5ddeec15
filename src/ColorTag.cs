/// <summary>
/// Named colours of the UI (ColorSetting.getColor).
/// </summary>
public enum ColorTag { NORMAL, GEM, COMMON_FISH_TAG, RARE_FISH_TAG, UNIQUE_FISH_TAG, SPECIAL_FISH_TAG }
