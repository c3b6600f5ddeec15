/*
 * Drives one fish card in the collection grid. updateData fills the card from a FishAssetData and
 * shows one of four states: a locked silhouette, a kill-progress bar, a claim button, or the
 * finished five-star kill total. Claiming a star pays gold, records the star through
 * GameDataManager and flags CollectionManager to save. StartAnimateClaimStar then plays the star
 * pop, the coin flight and the bar refill before it shows the next stage. m_isAnimating is true
 * from the click until that coroutine ends, and OnDisable uses it to jump straight to the final
 * layout when the card is hidden mid-animation.
 */
using System.Collections;
using UnityEngine;

public class CollectionListItem : MonoBehaviour
{
    /// <summary>
    /// Card data; the claim flow increments its starCount in place, so every later read sees the
    /// new star.
    /// </summary>
    protected FishAssetData m_data;

    public tk2dSprite m_mainFish;
    public tk2dTextMesh m_totalKill;
    public tk2dTextMesh m_mainFishTitle;
    public tk2dClippedSprite m_galleryCounterSprite;
    public tk2dTextMesh m_galleryCounterText;
    public tk2dSprite m_claimTexture;
    public tk2dTextMesh m_claimRewardText;
    public GameObject m_claimPart;
    public GameObject m_counterPart;
    public GameObject m_identifyFishObj;
    public Transform m_coinPos;
    public tk2dSprite m_tagging;
    public tk2dTextMesh m_taggingText;
    public tk2dBaseSprite m_bg;
    public tk2dBaseSprite m_nameBg;
    /// <summary>
    /// Five star slots indexed 0 to 4, where slot i shows the (i+1)th earned star.
    /// </summary>
    public tk2dBaseSprite[] m_stars;
    public BoxCollider m_claimCollider;

    protected bool m_isAnimating;

    /// <summary>
    /// Raised when a claim finishes and either all five stars are earned or the next star is not
    /// yet claimable; CollectionScrollListItem hooks it to lower the zone badge.
    /// </summary>
    public GlobalDefination.onVoidFunction m_onRewardClaimed;

    private void UpdateSpriteRatio()
    {
        float _requireWidth = 2.5f;
        // Scales the fish down so its bounds width fits 2.5 units, never up: width 5 gives ratio
        // 0.5 and half scale, while width 2 gives 1.25 and the scale stays one.
        float _ratio = _requireWidth / m_mainFish.GetBounds().size.x;
        if (_ratio < 1)
        {
            m_mainFish.scale = new Vector3(_ratio, _ratio, 1);
        }
        else
        {
            m_mainFish.scale = Vector3.one;
        }
    }

    public void SetTotalKill(int totalKill)
    {
        m_totalKill.gameObject.SetActive(true);
        // N0 adds group separators, so 12345 shows as 12,345 in an English culture inside the
        // localized template.
        m_totalKill.text = string.Format(Language.Get("COLLECT_FISH_KILL"), totalKill.ToString("N0"));
    }

    public void SetMainFishSprite(string spriteName)
    {
        m_mainFish.SetSprite(spriteName);
        // Rescales after every sprite change because sprites differ in width.
        UpdateSpriteRatio();
    }

    public void SetMainFishSprite(tk2dSpriteCollectionData data, string spriteName)
    {
        m_mainFish.SetSprite(data, spriteName);
        UpdateSpriteRatio();
    }

    public void SetMainFishTitle(string title)
    {
        m_mainFishTitle.text = title;
    }

    /// <summary>
    /// Locked look: black silhouette, unknown title, hidden identify object and a background
    /// dropped to alpha 160 of 255 with its tint kept.
    /// </summary>
    public void SetUnidentityFish()
    {
        m_mainFish.gameObject.SetActive(true);
        m_mainFish.color = Color.black;
        m_mainFishTitle.text = Language.Get("UI_UNKNOWN");
        m_identifyFishObj.SetActive(false);

        var c = m_bg.color;
        c.a = 160f / 255f;
        m_bg.color = c;
        m_nameBg.color = Color.white;
    }

    public void SetMainFishIdentity(GlobalDefination.FishRarity id)
    {
        // Sets title colour, tag sprite and tag label per rarity; any other value leaves all three
        // as they were.
        switch (id)
        {
            case GlobalDefination.FishRarity.COMMON:
                m_mainFishTitle.color = MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.COMMON_FISH_TAG);
                m_tagging.SetSprite("ui_tag_01");
                Util.Settk2dTextMesh(m_taggingText, Language.Get("UI_TAG_COMMON"));
                break;
            case GlobalDefination.FishRarity.RARE:
                m_mainFishTitle.color = MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.RARE_FISH_TAG);
                m_tagging.SetSprite("ui_tag_03");
                Util.Settk2dTextMesh(m_taggingText, Language.Get("UI_TAG_RARE"));
                break;
            case GlobalDefination.FishRarity.UNIQUE:
                m_mainFishTitle.color = MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.UNIQUE_FISH_TAG);
                m_tagging.SetSprite("ui_tag_04");
                Util.Settk2dTextMesh(m_taggingText, Language.Get("UI_TAG_UNIQUE"));
                break;
            case GlobalDefination.FishRarity.SPECIAL:
                m_mainFishTitle.color = MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.SPECIAL_FISH_TAG);
                m_tagging.SetSprite("ui_tag_02");
                Util.Settk2dTextMesh(m_taggingText, Language.Get("UI_TAG_SPECIAL"));
                break;
        }
    }

    public void updateData(FishAssetData _fish, tk2dSpriteCollectionData _fishData)
    {
        m_isAnimating = false;
        m_data = _fish;
        // Sprite and rarity tag are set before the locked check, so locked cards still show their
        // outline shape and tag.
        SetMainFishSprite(_fishData, m_data.spriteName);
        SetMainFishIdentity((GlobalDefination.FishRarity)m_data.type);
        if (m_data.locked)
        {
            // Locked cards skip updateRewardDetails, leaving stars and counter parts as the prefab
            // set them.
            SetUnidentityFish();
        }
        else
        {
            SetMainFishTitle(m_data.name);
            updateRewardDetails();
        }
    }

    private void updateRewardDetails()
    {
        // The index is shared: the first loop lights earned stars, the second hides the rest up to
        // five. With starCount 2, stars 0 and 1 show and 2 to 4 hide.
        int i = 0;
        for (; i < m_data.starCount; i++)
        {
            m_stars[i].gameObject.SetActive(true);
        }
        for (; i < 5; i++)
        {
            m_stars[i].gameObject.SetActive(false);
        }
        // With all five stars no target remains, so only the total kill count shows.
        if (m_data.starCount >= 5)
        {
            m_counterPart.SetActive(false);
            m_claimPart.SetActive(false);
            SetTotalKill(m_data.numKill);
        }
        else
        {
            // Target and reward depend on rarity and current star count, i.e. the star about to be
            // earned.
            int _targetCount = FishManager.Instance.getCollectionKillTarget((GlobalDefination.FishRarity)m_data.type, m_data.starCount);
            if (m_data.numKill >= _targetCount)
            {
                m_counterPart.SetActive(false);
                m_claimPart.SetActive(true);
                int _reward = FishManager.Instance.getCollectionReward((GlobalDefination.FishRarity)m_data.type, m_data.starCount);
                m_claimRewardText.text = _reward.ToString("N0");
            }
            else
            {
                m_counterPart.SetActive(true);
                m_claimPart.SetActive(false);
                m_galleryCounterText.text = string.Format("{0}/{1}", m_data.numKill.ToString("N0"), _targetCount.ToString("N0"));
                // Kills are below target in this branch, so the fraction stays under 1; 30 of 100
                // shows 30/100 and sets the clip width to 0.3.
                float _percent = (float)m_data.numKill / (float)_targetCount;
                m_galleryCounterSprite.ClipRect = new Rect(0, 0, _percent, 1);
            }
        }
    }

    private void onClickedClaimed()
    {
        // Blocks repeat clicks until the animation re-enables it, so one claim cannot pay twice.
        m_claimCollider.enabled = false;
        m_isAnimating = true;
        // Uses starCount before the coroutine increments it, matching the reward the card
        // displayed.
        int _reward = FishManager.Instance.getCollectionReward((GlobalDefination.FishRarity)m_data.type, m_data.starCount);
        GameSystem.AddGoldToGoldBank(_reward);
        GameDataManager.AddFishStarCount(m_data.map, m_data.spriteName);
        // The analytics label carries the pre-claim star count.
        GAAgent.Instance.sendEvent("FishStar", m_data.spriteName, "STAR_" + m_data.starCount.ToString());
        MonoSingleton<CollectionManager>.Instance.setNeedToSave();
        StartCoroutine(StartAnimateClaimStar());
    }

    /// <summary>
    /// Deactivating the object stops this MonoBehaviour's coroutines, so a claim cut short here is
    /// finished without tweens. It reaches the same end layout as StartAnimateClaimStar with the
    /// bar set directly. starCount was already incremented before the coroutine's first yield.
    /// </summary>
    private void OnDisable()
    {
        if (m_isAnimating)
        {
            GameSystem.UpdateToolkit();
            if (m_data.starCount == 5)
            {
                m_counterPart.SetActive(false);
                m_claimPart.SetActive(false);
                SetTotalKill(m_data.numKill);
                if (m_onRewardClaimed != null)
                {
                    m_onRewardClaimed();
                }
            }
            else
            {
                int _targetCount = FishManager.Instance.getCollectionKillTarget((GlobalDefination.FishRarity)m_data.type, m_data.starCount);
                m_galleryCounterSprite.ClipRect = new Rect(0, 0, 0, 1);
                m_counterPart.SetActive(true);
                m_claimPart.SetActive(false);
                m_claimCollider.enabled = true;
                m_claimTexture.gameObject.SetActive(true);
                m_galleryCounterText.text = string.Format("{0}/{1}", m_data.numKill.ToString("N0"), _targetCount.ToString("N0"));
                float _percent = (float)m_data.numKill / (float)_targetCount;
                // Kills can exceed the next target: 250 kills against 200 gives 1.25, clamped to a
                // full bar, and the claim part then replaces it.
                if (_percent > 1)
                {
                    _percent = 1;
                }
                m_galleryCounterSprite.ClipRect = new Rect(0, 0, _percent, 1);
                if (m_data.numKill >= _targetCount)
                {
                    m_counterPart.SetActive(false);
                    m_claimPart.SetActive(true);
                    int _reward = FishManager.Instance.getCollectionReward((GlobalDefination.FishRarity)m_data.type, m_data.starCount);
                    m_claimRewardText.text = _reward.ToString("N0");
                }
                else
                {
                    // The callback fires only when no further star is claimable, so a chained
                    // claim leaves the badge count alone.
                    if (m_onRewardClaimed != null)
                    {
                        m_onRewardClaimed();
                    }
                }
            }
            m_isAnimating = false;
        }
    }

    private IEnumerator StartAnimateClaimStar()
    {
        // Pops the newly earned star (index starCount before the increment) in from triple scale
        // and full transparency over 0.2 s.
        Holoville.HOTween.HOTween.From(m_stars[m_data.starCount],
                                        0.2f,
                                        new Holoville.HOTween.TweenParms().Prop("scale", Vector3.one * 3f).Prop("color", new Color(1, 1, 1, 0)).Ease(Holoville.HOTween.EaseType.EaseOutExpo));
        m_stars[m_data.starCount].gameObject.SetActive(true);
        // Incremented before the first yield, so OnDisable sees the new count even if the
        // coroutine stops early.
        m_data.starCount++;
        m_claimTexture.gameObject.SetActive(false);
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_STAR_1);

        yield return new WaitForSeconds(0.2f);

        // Waits as long as CollectionManager reports the coin needs to reach the counter.
        float _time = MonoSingleton<CollectionManager>.Instance.setFlyCoinAnimation(m_coinPos.position);

        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_COIN_FLY);

        yield return new WaitForSeconds(_time);

        GameSystem.UpdateToolkit();

        if (m_data.starCount == 5)
        {
            m_counterPart.SetActive(false);
            m_claimPart.SetActive(false);
            SetTotalKill(m_data.numKill);
            if (m_onRewardClaimed != null)
            {
                m_onRewardClaimed();
            }
        }
        else
        {
            int _targetCount = FishManager.Instance.getCollectionKillTarget((GlobalDefination.FishRarity)m_data.type, m_data.starCount);
            // The bar restarts empty for the new star's target before it refills.
            m_galleryCounterSprite.ClipRect = new Rect(0, 0, 0, 1);
            m_counterPart.SetActive(true);
            m_claimPart.SetActive(false);
            m_claimCollider.enabled = true;
            m_claimTexture.gameObject.SetActive(true);
            m_galleryCounterText.text = string.Format("{0}/{1}", m_data.numKill.ToString("N0"), _targetCount.ToString("N0"));
            float _percent = (float)m_data.numKill / (float)_targetCount;
            if (_percent > 1)
            {
                _percent = 1;
            }
            // Refill duration in seconds equals the fill fraction, so 0.6 fills in 0.6 s.
            _time = _percent;
            Holoville.HOTween.HOTween.To(m_galleryCounterSprite, _time, "ClipRect", new Rect(0, 0, _percent, 1));
            yield return new WaitForSeconds(_time);
            if (m_data.numKill >= _targetCount)
            {
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_COUNTDOWN);
                m_counterPart.SetActive(false);
                m_claimPart.SetActive(true);
                int _reward = FishManager.Instance.getCollectionReward((GlobalDefination.FishRarity)m_data.type, m_data.starCount);
                m_claimRewardText.text = _reward.ToString("N0");
            }
            else
            {
                if (m_onRewardClaimed != null)
                {
                    m_onRewardClaimed();
                }
            }
        }
        m_isAnimating = false;
    }
}
