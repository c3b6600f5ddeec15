/*
 * Fills one quest card as either a fish-kill mission or a weapon mission, can replace the title
 * and description with a reward line, and slides the card in or out with fades. setFishMission
 * hides the weapon tail and repositions and rescales the main sprite, while setInit restores those
 * along with the text visibility, so a reused card should pass through setInit before it is filled
 * again. MoveAnimate tweens only objects that are currently active, so anything hidden by these
 * setters is left alone.
 */
using Holoville.HOTween;
using UnityEngine;

public class QuestContent : MonoBehaviour
{
	public Transform		m_myTrans;
	public tk2dSpriteCollectionData		m_weaponData;
	public tk2dTextMesh		m_questTitle;
	public tk2dTextMesh		m_questDesc;
	public tk2dTextMesh		m_questFishName;
	public tk2dTextMesh		m_questKill;
	public tk2dTextMesh		m_rewardText;
	public tk2dBaseSprite	m_weaponTailSprite;
	public tk2dBaseSprite	m_mainContentSprite;
	public tk2dBaseSprite	m_newTag;
	public tk2dBaseSprite	m_bgSprite;
	/// <summary>
	/// Local position the fish sprite is moved to in fish missions; setInit puts the sprite back at
	/// (0, -0.2, 0).
	/// </summary>
	public Vector3			m_fishSpritePos;
	
	public void setFishMission(GlobalDefination.GameMap _map, string _fishSpriteName, int _targetCount)
	{
		Util.Settk2dTextMesh(m_questTitle, Language.Get("MISSION_TITLE_WANTED"));
		// The prefix strings here and in setWeaponMission are inline colour codes read by the text
		// mesh.
		Util.Settk2dTextMesh(m_questDesc, "^C000000FF" + Language.Get(_map.ToString()));
		Util.Settk2dTextMesh(m_questKill, string.Format(Language.Get("MISSION_MSG_KILL"), _targetCount.ToString("N0")));
		Util.Settk2dTextMesh(m_questFishName, Language.Get(_fishSpriteName, "fish_name"));

		m_mainContentSprite.SetSprite(GameSystem.Instance.getFishSpriteCollectionByMap(_map), _fishSpriteName);
		m_mainContentSprite.scale = Util.FishSpriteScaleRatio(m_mainContentSprite, 2.6f);
		m_mainContentSprite.transform.localPosition = m_fishSpritePos;
		m_weaponTailSprite.gameObject.SetActive(false);
	}
	
	public void setWeaponMission(GlobalDefination.PowerType _type, int _targetCount)
	{
		Util.Settk2dTextMesh(m_questTitle, Language.Get("MISSION_TITLE_QUEST"));
		Util.Settk2dTextMesh(m_questDesc, string.Format(Language.Get("MISSION_MSG_WEAPON"), "^C000000FF", " ^C73336EFF", Language.Get(_type.ToString(), "shop")));
		Util.Settk2dTextMesh(m_questKill, string.Format(Language.Get("MISSION_MSG_KILL"), _targetCount.ToString("N0")));
		Util.Settk2dTextMesh(m_questFishName, Language.Get("UI_MOBFISH"));

		m_mainContentSprite.SetSprite(m_weaponData, GameSystem.Instance.GetMineSpriteNameByPowerType(_type));
		// The tail sprite is chosen from the player's engine level, not from the mission's power
		// type.
		m_weaponTailSprite.SetSprite(GameSystem.Instance.GetTailSpriteNameByPowerLevel(GameDataManager.EngineLevel));
	}

	public void setNew(bool isNew)
	{
		m_newTag.gameObject.SetActive(isNew);
	}

	public void setRewardShown(int _number)
	{
		// Shows the reward line in place of the title and description; setInit reverses this.
		m_rewardText.gameObject.SetActive(true);

		Util.Settk2dTextMesh(m_rewardText, string.Format(Language.Get("POP_MSG_REWARD"), (_number), "4"));
		m_questTitle.gameObject.SetActive(false);
		m_questDesc.gameObject.SetActive(false);
	}
	
	public void setInit()
	{
		m_rewardText.gameObject.SetActive(false);
		m_questTitle.gameObject.SetActive(true);
		m_questDesc.gameObject.SetActive(true);
		m_weaponTailSprite.gameObject.SetActive(true);
		m_mainContentSprite.transform.localPosition = new Vector3(0, -0.2f, 0);
		m_mainContentSprite.scale = Vector3.one;
	}

	/// <summary>
	/// _time is the duration for every tween, so the movement and the fades finish together.
	/// </summary>
	public void MoveAnimate(float _time, bool _appear)
	{
		if (_appear)
		{
			// HOTween.From starts each property at the given value and tweens back to its current
			// one, so the card enters from 13 units to the right and fades in from transparent
			// white.
			HOTween.From(m_myTrans, _time, "localPosition", m_myTrans.localPosition+Vector3.right*13);
			if (m_questTitle.gameObject.activeSelf)
				HOTween.From(m_questTitle, _time, "color", new Color(1,1,1,0));
			if (m_questDesc.gameObject.activeSelf)
				HOTween.From(m_questDesc, _time, "color", new Color(1,1,1,0));
			if (m_questFishName.gameObject.activeSelf)
				HOTween.From(m_questFishName, _time, "color", new Color(1,1,1,0));
			if (m_questKill.gameObject.activeSelf)
				HOTween.From(m_questKill, _time, "color", new Color(1,1,1,0));
			if (m_rewardText.gameObject.activeSelf)
				HOTween.From(m_rewardText, _time, "color", new Color(1,1,1,0));
			if (m_weaponTailSprite.gameObject.activeSelf)
				HOTween.From(m_weaponTailSprite, _time, "color", new Color(1,1,1,0));
			if (m_mainContentSprite.gameObject.activeSelf)
				HOTween.From(m_mainContentSprite, _time, "color", new Color(1,1,1,0));
			if (m_newTag.gameObject.activeSelf)
				HOTween.From(m_newTag,_time, "color", new Color (1, 1, 1, 0));
			if (m_bgSprite.gameObject.activeSelf)
				HOTween.From(m_bgSprite,_time, "color", new Color (1, 1, 1, 0));
		}
		else
		{
			// HOTween.To ends at the given values, so the card leaves 13 units to the left and
			// fades to transparent white; the offset is taken from the position at call time.
			HOTween.To(m_myTrans, _time, "localPosition", m_myTrans.localPosition+Vector3.left*13);
			if (m_questTitle.gameObject.activeSelf)
				HOTween.To(m_questTitle, _time, "color", new Color(1,1,1,0));
			if (m_questDesc.gameObject.activeSelf)
				HOTween.To(m_questDesc, _time, "color", new Color(1,1,1,0));
			if (m_questFishName.gameObject.activeSelf)
				HOTween.To(m_questFishName, _time, "color", new Color(1,1,1,0));
			if (m_questKill.gameObject.activeSelf)
				HOTween.To(m_questKill, _time, "color", new Color(1,1,1,0));
			if (m_rewardText.gameObject.activeSelf)
				HOTween.To(m_rewardText, _time, "color", new Color(1,1,1,0));
			if (m_weaponTailSprite.gameObject.activeSelf)
				HOTween.To(m_weaponTailSprite, _time, "color", new Color(1,1,1,0));
			if (m_mainContentSprite.gameObject.activeSelf)
				HOTween.To(m_mainContentSprite, _time, "color", new Color(1,1,1,0));
			if (m_newTag.gameObject.activeSelf)
				HOTween.To(m_newTag, _time, "color", new Color(1,1,1,0));
			if (m_bgSprite.gameObject.activeSelf)
				HOTween.To(m_bgSprite,_time, "color", new Color (1, 1, 1, 0));
		}
	}
}
