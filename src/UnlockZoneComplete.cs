/*
 * Popup for a completed zone, showing the map's power item animation, title and description.
 */
using UnityEngine;
using Holoville.HOTween;

public class UnlockZoneComplete : UnlockBase
{
    public tk2dSpriteAnimator m_itemPic     = null;
    public tk2dTextMesh m_itemTitle         = null;
    public tk2dTextMesh m_itemDesc          = null;

    /// <summary>
    /// Adds nothing beyond the base reset.
    /// </summary>
    public override void ReadyThePop()
    {
        base.ReadyThePop();
    }

    /// <summary>
    /// Text keys are the map enum name plus "_PNAME" or "_PDESC"; the localized title also goes
    /// into an Unlock analytics event with the total play count.
    /// </summary>
    public void setZone(GlobalDefination.GameMap _mapId)
    {
        PowerItemData data = FishManager.Instance.getPowerItemDataFromMap(_mapId);

        m_itemPic.Play(data.ani_name);

        Util.Settk2dTextMesh(m_itemTitle, Language.Get(_mapId.ToString() + "_PNAME"));
        Util.Settk2dTextMesh(m_itemDesc, Language.Get(_mapId.ToString() + "_PDESC"));

        GAAgent.Instance.sendEvent("Unlock", Language.Get(_mapId.ToString() + "_PNAME"), "GameCount", GameDataManager.getTotalPlayCount());
    }

    protected override void PlaySoundSfx()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_ZONE_UNLOCK_COMPLETE);
    }
}
