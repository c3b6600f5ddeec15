using UnityEngine;

/// <summary>
/// The scaled part of a card slot (the slot's press/dim visual).
/// </summary>
public class CardDimItem : MonoBehaviour {
	public void setLocalScale(Vector3 _scale) {
		transform.localScale = _scale;
	}
}
