/*
 * Zone-unlock popup showing the map's logo and localized name.
 */
using UnityEngine;

public class UnlockZone : UnlockBase {

    public tk2dBaseSprite m_spriteLogo  = null;
    public tk2dTextMesh m_zoneName      = null;

    /// <summary>
    /// Also sends an Unlock analytics event with the localized map name and the total play count.
    /// </summary>
    public void SetUnlockZone(GlobalDefination.GameMap map)
    {
        ShopMapData mapData = MonoSingleton<ShopSystem>.Instance.getMapDataFromType(map);
        m_spriteLogo.SetSprite(mapData.unlock_sprite);

        Util.Settk2dTextMesh(m_zoneName, Language.Get(map.ToString()));

		GAAgent.Instance.sendEvent ("Unlock", Language.Get(map.ToString()), "GameCount", GameDataManager.getTotalPlayCount());
    }

    protected override void PlaySoundSfx()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_ZONE_UNLOCK);
    }
}
