/*
 * Popup showing a map's final collection reward; the click sound and the close tween happen only
 * on the first close request after setMapId.
 */
using UnityEngine;
using Holoville.HOTween;

public class UnlockFinalCollectionInfo : UnlockBase {

	public CollectionFinalReward m_info;

	protected bool m_closing = false;

	public void setMapId(GlobalDefination.GameMap _mapId){
		m_closing = false;
		m_info.setMapId (_mapId);
	}

	override public void DestroyThePop()
	{
		if (m_closing)
			return;

		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		m_closing = true;
		base.DestroyThePop();
	}
}
