using UnityEngine;

/// <summary>
/// Shows the player level.
/// </summary>
public class PlayerLevelToolkit : MonoBehaviour
{
	public tk2dTextMesh m_text;

	void Start() {
		Init();
	}

	public void Init() {
		Util.Settk2dTextMesh(m_text, GameDataManager.PlayerLevel.ToString("N0"));
	}
}
