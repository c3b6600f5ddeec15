/*
 * Popup announcing a newly unlocked weapon or shop utility, with its sprite and a name localized
 * from the "shop" table.
 */
using UnityEngine;

public class UnlockWeapon : UnlockBase {

    public tk2dSpriteCollectionData m_shopUtility   = null;
    public tk2dBaseSprite           m_weaponSprite  = null;
    public tk2dTextMesh             m_weaponName    = null;

    /// <summary>
    /// The weapon sprite is set by the name GameSystem gives for the power type, within the
    /// sprite's current collection.
    /// </summary>
    public void SetUnlockWeapon( GlobalDefination.PowerType type)
    {
        string spriteName = GameSystem.Instance.GetMineSpriteNameByPowerType(type);
        
        m_weaponSprite.SetSprite(spriteName);
        Util.Settk2dTextMesh(m_weaponName, Language.Get(type.ToString(), "shop"));

    }

    /// <summary>
    /// ENGINE is rejected with a warning and nothing changes; other utilities use the second
    /// sprite_name entry from the m_shopUtility collection.
    /// </summary>
    public void SetUnlockUtility(GlobalDefination.ShopUtility utility)
    {
        if (utility == GlobalDefination.ShopUtility.ENGINE)
        {
            Debug.LogWarning("this is impossible, ENGINE HAS NO CHANCE TO BE UNLOCKED!");
            return;
        }

        ShopUtilityData utilityData = MonoSingleton<ShopSystem>.Instance.getUtilityDataFromType(utility);

        m_weaponSprite.SetSprite(m_shopUtility, utilityData.sprite_name[1]);
        Util.Settk2dTextMesh(m_weaponName, Language.Get(utility.ToString(), "shop"));
    }

    protected override void PlaySoundSfx()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_WEAPON_UNLOCK);
    }
}
