using UnityEngine;

/// <summary>
/// The UI's named colours: price text (NORMAL for gold, GEM) and fish rarity titles.
/// </summary>
public class ColorSetting : MonoSingleton<ColorSetting>
{
	public Color getColor(ColorTag _tag)
	{
		switch (_tag) {
			case ColorTag.GEM:
				return new Color(0.4f, 0.9f, 1f);
			case ColorTag.RARE_FISH_TAG:
				return new Color(0.3f, 0.6f, 1f);
			case ColorTag.UNIQUE_FISH_TAG:
				return new Color(0.7f, 0.4f, 1f);
			case ColorTag.SPECIAL_FISH_TAG:
				return new Color(1f, 0.6f, 0.2f);
			default:
				return Color.white;
		}
	}
}
