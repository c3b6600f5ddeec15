/*
 * Rank-up popup that animates the rank number and shows a message.
 */
using UnityEngine;

public class UnlockRankUp : UnlockBase {
    public ComboSpriteNumber    m_rankNumber        = null;
    public tk2dTextMesh         m_rankTextMsg       = null;

    /// <summary>
    /// The message value is ten times the rank with group separators, so rank 12 gives "120".
    /// </summary>
    public void SetRankNumber(int number)
    {
        m_rankNumber.Init();
        m_rankNumber.PlayNumber(number, false);


        Util.Settk2dTextMesh(m_rankTextMsg, string.Format( Language.Get("UI_RANKUP_MSG"), (number * 10).ToString("N0")));
    }

    protected override void PlaySoundSfx()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_LEVEL_UP);
    }
}
