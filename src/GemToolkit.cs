using UnityEngine;

/// <summary>
/// Shows the gem bank. GameSystem.GemBank finds it by the tag "GemUIToolkit".
/// </summary>
public class GemToolkit : MonoBehaviour
{
	public tk2dTextMesh m_text;

	void Start() {
		UpdateText();
	}

	public void UpdateText() {
		Util.Settk2dTextMesh(m_text, GameDataManager.getGemBankSaveData().ToString("N0"));
	}
}
