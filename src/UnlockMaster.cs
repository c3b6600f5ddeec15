/*
 * Popup with the zone-unlock sound that changes the player character's outlook once its opening
 * tween has ended.
 */
using UnityEngine;

public class UnlockMaster : UnlockBase {

    protected override void PlaySoundSfx()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_ZONE_UNLOCK);
    }

    protected override void OnAppearingDone()
    {
        base.OnAppearingDone();

        MonoSingleton<PlayerControlSystem>.Instance.m_playerChar.changeOutlook();
    }

}
