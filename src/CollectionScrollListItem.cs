/*
 * Builds one zone's fish card grid inside a scrollable area. Init merges the zone's fish list with
 * saved kill data into FishAssetData and sorts it. It spawns one CollectionListItem per fish,
 * three to a row, and adds an ultimate reward panel for every map except JOURNEY. It then sizes
 * the scroll collider and content length, and each card's claim callback lowers the zone badge
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CollectionScrollListItem : CollectionScrollListBase
{
    const int CARD_PER_ROW = 3;
    const float CARD_INTERVAL_WIDTH = 6;
    const float CARD_INTERVAL_HEIGHT = 9;
    const float ULTIMATE_REWARD_HEIGHT = 4;

    public tk2dCamera m_uiCamera;
    public GameObject m_topUIBg;
    public Transform m_itemParent;
    public GameObject m_ultimateReward;
    public GlobalDefination.GameMap m_gameMapCollection;
    public tk2dUIScrollableArea m_scrollableArea;
    public BoxCollider m_scrollableAreaCollider;
    public CollectionZoneBadgeManager m_badgeManager;
    protected int m_badgeCount;

    void Awake()
    {
        // Visible height is the camera's screen height adjusted by the top background offset, a
        // 1.3 margin and the screen adjustment.
        m_scrollableArea.VisibleAreaLength = Mathf.Abs(m_uiCamera.ScreenExtents.height) + m_topUIBg.transform.localPosition.y + 1.3f - GameSystem.Instance.adjustment;
        m_scrollableArea.scrollBar.scrollBarLength = Mathf.Abs(m_uiCamera.ScreenExtents.height) + m_topUIBg.transform.localPosition.y - m_scrollableArea.scrollBar.thumbLength - 1.3f - GameSystem.Instance.adjustment;
    }

    public override IEnumerator StartGame()
    {
        yield return StartCoroutine(Init());
    }

    protected IEnumerator Init()
    {
        // Waits one frame before building.
        yield return null;

        m_badgeCount = FishManager.Instance.getZoneFishRewardCount(m_gameMapCollection);
        m_badgeManager.setRewardCount(m_badgeCount);
        List<FishAssetData> fishAssetData = new List<FishAssetData>();
        //setup data list
        //update fish collection data list depends on gamemap, data must be ordered
        Dictionary<string, FishCollection> fishDataList = GameDataManager.getFishKillDataFromMap(m_gameMapCollection);
        //get fish assets by game map
        Dictionary<string, FishData> _fishDatas = FishManager.Instance.getZoneFishData(m_gameMapCollection);
        foreach (KeyValuePair<string, FishData> fish in _fishDatas)
        {
            FishAssetData _fish = new FishAssetData();
            _fish.name = Language.Get(fish.Value.sprite_name, "fish_name");
            _fish.spriteName = fish.Value.sprite_name;
            _fish.type = (int)fish.Value.type;
            _fish.map = m_gameMapCollection;
            // Fish with no saved kill entry are locked and keep kill and star counts of zero.
            if (fishDataList.ContainsKey(_fish.spriteName))
            {
                _fish.locked = false;
                _fish.numKill = fishDataList[_fish.spriteName].Kill;
                _fish.starCount = fishDataList[_fish.spriteName].Star;
            }
            else
            {
                _fish.locked = true;
            }
            fishAssetData.Add(_fish);
        }
        // The second OrderBy is the primary key and OrderBy is stable, so unlocked fish come
        // first, each group sorted by rarity type.
        fishAssetData = fishAssetData.OrderBy(x => x.type).OrderBy(x => x.locked).ToList();

        //setup cards by order
        int numOfFish = _fishDatas.Count;
        int _rowNum = 0;
        int _columnNum = 0;
        CollectionListItem _itemScript = null;
        tk2dSpriteCollectionData _spriteData = GameSystem.Instance.getFishSpriteCollectionByMap(m_gameMapCollection);
        for (int j = 0; j < numOfFish; j++)
        {
            GameObject _item = Instantiate(MonoSingleton<CollectionManager>.Instance.m_collectionItemPrefab) as GameObject;
            _rowNum = j / CARD_PER_ROW;
            _columnNum = j % CARD_PER_ROW;
            Transform _itemTransform = _item.transform;
            _itemTransform.parent = m_itemParent;
            // Columns sit at x -6, 0 and 6; fish 4 lands in row 1, column 1, at (0, -9).
            _itemTransform.localPosition = new Vector3((_columnNum - 1) * CARD_INTERVAL_WIDTH, (-CARD_INTERVAL_HEIGHT * _rowNum), 0);
            _itemScript = _item.GetComponent<CollectionListItem>();
            _itemScript.updateData(fishAssetData[j], _spriteData);
            _itemScript.m_onRewardClaimed += onRewardDeductedOne;
        }
        //get item total height after adding all
        float _sizeY = CARD_INTERVAL_HEIGHT * (_rowNum + 1);
        if (m_gameMapCollection != GlobalDefination.GameMap.JOURNEY)
        {
            GameObject _ultimateReward = Instantiate(MonoSingleton<CollectionManager>.Instance.m_collectionUltimateRewardPrefab) as GameObject;
            _ultimateReward.GetComponent<CollectionFinalReward>().setMapId(m_gameMapCollection);
            _ultimateReward.transform.parent = m_itemParent;
            // Placed 2 units below the last row, adding 4 to the height.
            _ultimateReward.transform.localPosition = new Vector3(0, -_sizeY - 2, 0);
            _sizeY += ULTIMATE_REWARD_HEIGHT;
            _ultimateReward.gameObject.SetActive(true);
        }
        //add padding height
        _sizeY += CARD_INTERVAL_HEIGHT;
        m_scrollableAreaCollider.size = new Vector3(20f, _sizeY, 0.2f);
        // The collider is centred below the origin, over the content minus the padding row.
        m_scrollableAreaCollider.center = new Vector3(0, (_sizeY - CARD_INTERVAL_HEIGHT) / -2, 0.1f);
        m_scrollableArea.ContentLength = _sizeY - 2;
        // Deactivates itself once built; CollectionManager activates the selected tab.
        gameObject.SetActive(false);
    }

    void onRewardDeductedOne()
    {
        // Called once per claim that leaves nothing more to claim on that card.
        m_badgeCount--;
        m_badgeManager.setRewardCount(m_badgeCount);
    }
}
