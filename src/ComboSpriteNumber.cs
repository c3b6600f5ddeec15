using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Shows a number with one digit sprite per place (sprite m_spritePrefix + digit), centred on this
/// object. Digits beyond m_digits are not shown.
/// </summary>
public class ComboSpriteNumber : MonoBehaviour {
	public tk2dBaseSprite[] m_digits;
	public string m_spritePrefix = "num_";
	public float m_spacing = 1f;

	public void Init() {
		for(int i = 0; i < m_digits.Length; i++)
			m_digits[i].gameObject.SetActive(false);
		transform.localScale = Vector3.one;
	}

	public void PlayNumber(int _value, bool _animate) {
		string _text = _value.ToString();
		for(int i = 0; i < m_digits.Length; i++) {
			bool _used = i < _text.Length;
			m_digits[i].gameObject.SetActive(_used);
			if(_used) {
				m_digits[i].SetSprite(m_spritePrefix + _text[i]);
				m_digits[i].transform.SetLocalX((i - (_text.Length - 1) / 2f) * m_spacing);
			}
		}
		if(_animate)
			HOTween.From(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack).UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}
}
