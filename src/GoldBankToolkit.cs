using UnityEngine;

/// <summary>
/// Shows the gold bank. GameSystem.GoldBank finds it by the tag "GoldUIToolkit".
/// </summary>
public class GoldBankToolkit : MonoBehaviour
{
	public tk2dTextMesh m_text;

	void Start() {
		UpdateGoldBank();
	}

	public void UpdateGoldBank() {
		Util.Settk2dTextMesh(m_text, GameDataManager.getGoldBankSaveData().ToString("N0"));
	}
}
