/*
 * Sets up a mission row with fish sprites on its cards and a rarity tag with a matching
 * description.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionListRowItem : MonoBehaviour
{
    public List<MissionFishCard> m_totalCard;
    public tk2dBaseSprite m_tagSprite;
    public tk2dTextMesh m_tagText;
    public tk2dTextMesh m_descText;

    public void SetFishSprite(tk2dSpriteCollectionData data, params string[] fishSprites)
    {
        // Sprites go to cards in order, so m_totalCard needs at least as many entries as sprites
        // passed.
        for (int i = 0; i < fishSprites.Length; i++)
        {
            m_totalCard[i].SetFishSprite(data, fishSprites[i]);
        }
    }

    protected void SetDesc(string desc)
    {
        Util.Settk2dTextMesh(m_descText, desc);
    }

    public void SetRarity(GlobalDefination.FishRarity rarity)
    {
        // Only RARE, SPECIAL and UNIQUE change the row; any other rarity leaves the tag, label and
        // description unchanged.
        switch (rarity)
        {
            case GlobalDefination.FishRarity.RARE:
                m_tagSprite.SetSprite("ui_tag_03");
                Util.Settk2dTextMesh(m_tagText, Language.Get("UI_TAG_RARE"));
                SetDesc(Language.Get("MISSION_MSG_RARE"));
                break;
            case GlobalDefination.FishRarity.SPECIAL:
                m_tagSprite.SetSprite("ui_tag_02");
                Util.Settk2dTextMesh(m_tagText, Language.Get("UI_TAG_SPECIAL"));
                SetDesc(Language.Get("MISSION_MSG_SPECIAL"));
                break;
            case GlobalDefination.FishRarity.UNIQUE:
                m_tagSprite.SetSprite("ui_tag_04");
                Util.Settk2dTextMesh(m_tagText, Language.Get("UI_TAG_UNIQUE"));
                SetDesc(Language.Get("MISSION_MSG_UNIQUE"));
                break;
        }
    }
}
