using UnityEngine;

/// <summary>
/// Greys a UI item out: setDim tints its sprites and texts with m_dimColor, releaseDim gives back
/// the colours they had before. Callers switch the item's collider themselves.
/// </summary>
public class tk2dUIDimItem : MonoBehaviour
{
	public tk2dBaseSprite[] m_sprites;
	public tk2dTextMesh[] m_texts;
	public Color m_dimColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	protected bool m_isDimmed;
	private Color[] m_spriteColors;
	private Color[] m_textColors;

	public void setDim() {
		keepColors();
		for(int i = 0; i < m_sprites.Length; i++) {
			m_sprites[i].color = dim(m_spriteColors[i]);
		}
		for(int i = 0; i < m_texts.Length; i++) {
			m_texts[i].color = dim(m_textColors[i]);
		}
		m_isDimmed = true;
	}

	public void releaseDim() {
		keepColors();
		for(int i = 0; i < m_sprites.Length; i++) {
			m_sprites[i].color = m_spriteColors[i];
		}
		for(int i = 0; i < m_texts.Length; i++) {
			m_texts[i].color = m_textColors[i];
		}
		m_isDimmed = false;
	}

	private Color dim(Color _c) {
		return new Color(_c.r * m_dimColor.r, _c.g * m_dimColor.g, _c.b * m_dimColor.b, _c.a * m_dimColor.a);
	}

	// The colours are taken once, before the first change.
	private void keepColors() {
		if(m_spriteColors != null) {
			return;
		}
		m_spriteColors = new Color[m_sprites.Length];
		for(int i = 0; i < m_sprites.Length; i++) {
			m_spriteColors[i] = m_sprites[i].color;
		}
		m_textColors = new Color[m_texts.Length];
		for(int i = 0; i < m_texts.Length; i++) {
			m_textColors[i] = m_texts[i].color;
		}
	}
}
