/*
 * Purchase-result popup that picks its icon and text colour by reward type. setMoney adds group
 * separators, so 12500 shows as "12,500" under an English culture.
 */
using UnityEngine;

public class UnlockIAP : UnlockBase {

    public tk2dSprite   m_icon          = null;
    public tk2dTextMesh m_textMesh      = null;

    public void setMoney(GlobalDefination.MissionRewardType _type, int _amount)
    {
        m_icon.SetSprite(GameSystem.getPriceIconNameFromType(_type));
        m_textMesh.color = GameSystem.getPriceTextColorFromType(_type);

        m_textMesh.text = _amount.ToString("N0");
    }

    public void setText(string _str)
    {
        m_textMesh.text = _str;
    }

    /// <summary>
    /// Plays the purchase sound; the base hook it also calls is empty.
    /// </summary>
    protected override void PlaySoundSfx()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);

        base.PlaySoundSfx();
    }
}
