/*
 * Loads the shop catalogue (weapons, utilities, premium items, maps and cards) from text assets,
 * builds a flat list of in-app purchase entries that point back into those lists, and drives the
 * store agent through setup, product query, purchase and restore. startLoadData runs the loading
 * coroutine, which fires the caller's callback and then starts the store agent or asks it for
 * products. A successful product query fills in prices and records purchases the store already
 * reports, which checkIAPProcessStart later grants if the game state does not show them yet.
 * Purchases, restores and those pending purchases all apply their effects through
 * processIAPResult. A limited-time offer state is also kept, with its timestamps stored as
 * DateTime binary values in strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Newtonsoft.Json;
using Parse;
/// <summary>
/// Single shop instance; init marks its game object DontDestroyOnLoad, so the loaded lists and
/// purchase state survive scene changes.
/// </summary>
public class ShopSystem : MonoSingleton<ShopSystem>
{
    /// <summary>
    /// Set true only at the end of loadData; checkIAPProcessStart does nothing until it is set.
    /// </summary>
    public bool m_isDataLoaded { get; private set; }
    /// <summary>
    /// Guards checkUserIdInserted so the store user id is set once, until clearUserId resets it.
    /// </summary>
    protected bool m_isUserIdFilled;
    /// <summary>
    /// One-shot callback: it is set to null right after it is invoked, both in startLoadData and in
    /// loadData.
    /// </summary>
    public GlobalDefination.onVoidFunction m_dataLoadedDone;

	protected List<ShopWeaponData> m_weaponList;
	protected List<ShopUtilityData> m_utilityList;
	protected List<ShopPremiumData> m_premiumList;
	protected List<ShopMapData> m_mapList;
	protected List<ShopCardData> m_cardList;

	/// <summary>
	/// Purchase entries in load order (weapons, utilities, premium, maps, cards); each holds a
	/// category and an index into that category's list, and lookups by identifier take the first
	/// match.
	/// </summary>
	protected List<IAP> m_iAPList;
	/// <summary>
	/// Callback for the purchase in progress; only one is held, so a second startIAPProcess
	/// replaces the first, and onIAPResultCallback clears it.
	/// </summary>
	protected GlobalDefination.onVoidFunction m_onIAPDone;

	protected LimitedOfferData m_limitedOfferData;
    /// <summary>
    /// Set by a successful product query and consumed by checkIAPProcessStart, so pending purchases
    /// are granted once per query.
    /// </summary>
    public bool m_needCheckIAP;
    /// <summary>
    /// Purchases reported by the product query; filterUnneccessaryIdentifiers removes entries from
    /// this list in place.
    /// </summary>
    public List<IAPVerifiedProduct> m_preOwnProducts;


    /// <summary>
    /// All lists are created before initLimitedTimeData and checkUserIdInserted run, and both
    /// callbacks start empty, so no stale callback fires after a fresh start.
    /// </summary>
    protected override void init()
    {
        DontDestroyOnLoad(gameObject);
        base.init();
        m_isDataLoaded = false;
        m_dataLoadedDone = null;
        m_onIAPDone = null;
		m_iAPList = new List<IAP>();
		m_weaponList = new List<ShopWeaponData>();
		m_utilityList = new List<ShopUtilityData>();
		m_premiumList = new List<ShopPremiumData>();
		m_mapList = new List<ShopMapData>();
		m_cardList = new List<ShopCardData>();
        initLimitedTimeData();
        m_needCheckIAP = false;
        m_isUserIdFilled = false;
        // Registers a user id now if one is available; when neither login source is ready, later
        // calls can fill it.
        checkUserIdInserted();
    }

    /// <summary>
    /// Prefers the Parse user's ObjectId when PFAgent reports a current user and falls back to the
    /// game account id only when there is none. If a Parse user exists but its ObjectId is empty,
    /// no id is set, because the fallback is an else branch of the outer test.
    /// </summary>
    public void checkUserIdInserted()
    {
        if (m_isUserIdFilled)
        {
            // Once an id is set, later calls return here until clearUserId resets the flag.
            return;
        }

        if (PFAgent.Instance.IsCurrentUserAvailable)
        {
            if (!string.IsNullOrEmpty(ParseUser.CurrentUser.ObjectId))
            {
                IAPAgent.Instance.setUserId(ParseUser.CurrentUser.ObjectId);
                m_isUserIdFilled = true;
            }
        }else if (GameAgent.Instance.isLogined())
        {
            IAPAgent.Instance.setUserId(GameAgent.Instance.getAccountId());
            m_isUserIdFilled = true;
        }

        if (IAPSetting.isLogging)
        {
            Debug.Log("checkUserIdInserted : " + m_isUserIdFilled);
        }
    }

    /// <summary>
    /// With the default force true the id is always cleared; with force false it is cleared only
    /// when no Parse user is available, so a signed-in Parse user keeps its id.
    /// </summary>
    public void clearUserId(bool force = true)
    {
        if ((force || !PFAgent.Instance.IsCurrentUserAvailable))
        {
            if (IAPSetting.isLogging)
            {
                Debug.Log("clearUserId.");
            }
            IAPAgent.Instance.clearUserId();
            m_isUserIdFilled = false;
        }
    }

	#region Method
	/// <summary>
	/// The new callback always replaces any earlier one. When loading has not run, loadData invokes
	/// the callback later; when it already has, the callback runs here immediately.
	/// </summary>
	public void startLoadData(GlobalDefination.onVoidFunction _loadedFunc = null)
	{
        // When data is already loaded, the callback fires at once; otherwise loadData fires it.
        m_dataLoadedDone = _loadedFunc;
        if (!m_isDataLoaded)
		{
			StartCoroutine(loadData());
		}
        else if (m_dataLoadedDone != null)
        {
            m_dataLoadedDone();
            m_dataLoadedDone = null;
        }
	}

    #endregion

    #region Cave Porket
    /// <summary>
    /// For each of the five assets, the records are parsed with Util.readData and appended, and
    /// every record with a non-empty identifier gets an IAP entry carrying its category and list
    /// position. Example: if the third weapon (index 2) has an identifier, its entry holds WEAPON
    /// and index 2, so processIAPResult later resolves m_weaponList[2]. All work happens before the
    /// only yield, so StartCoroutine runs it through in one go.
    /// </summary>
    private IEnumerator loadData()
    {
        // Weapons
        TextAsset _textAsset =  Resources.Load("GameData/Shop/WeaponData") as TextAsset;
        m_weaponList.AddRange(Util.readData<ShopWeaponData>(_textAsset.text));
        m_weaponList.AsReadOnly();
        for(int i=0; i<m_weaponList.Count; i++)
        {
            // Records with an empty identifier are not sold through the store and get no purchase
            // entry.
            if (m_weaponList[i].identifier != string.Empty)
            {
                m_iAPList.Add(new IAP()
                {
                    identifier = m_weaponList[i].identifier,
                    shopType = ShopType.WEAPON,
                    index = i,
                    consumable = false
                });
            }
        }

        // Utilitie
        _textAsset = Resources.Load("GameData/Shop/UtilityData") as TextAsset;
        m_utilityList.AddRange(Util.readData<ShopUtilityData>(_textAsset.text));
        m_utilityList.AsReadOnly();
        for (int i = 0; i < m_utilityList.Count; i++)
        {
            if (m_utilityList[i].identifier != string.Empty)
            {
                m_iAPList.Add(new IAP()
                {
                    identifier = m_utilityList[i].identifier,
                    shopType = ShopType.UTILITY,
                    index = i,
                    consumable = false
                });
            }
        }

        // Premium
        _textAsset = Resources.Load("GameData/Shop/PremiumData") as TextAsset;
        m_premiumList.AddRange(Util.readData<ShopPremiumData>(_textAsset.text));
        m_premiumList.AsReadOnly();
        for (int i = 0; i < m_premiumList.Count; i++)
        {
            if (m_premiumList[i].identifier != string.Empty)
            {
                // A premium item is consumable only when it grants a positive amount, such as a
                // currency pack. Ones with amount 0 (life cap, double coin, ghost, hunter pack)
                // are treated as one-time purchases.
                m_iAPList.Add(new IAP()
                {
                    identifier = m_premiumList[i].identifier,
                    shopType = ShopType.PREMIUM,
                    index = i,
                    consumable =  (m_premiumList[i].value.amount > 0)
                });
            }
        }

        // Map
        _textAsset = Resources.Load("GameData/Shop/MapData") as TextAsset;
        m_mapList.AddRange(Util.readData<ShopMapData>(_textAsset.text));
        m_mapList.AsReadOnly();
        for (int i = 0; i < m_mapList.Count; i++)
        {
            if (m_mapList[i].identifier != string.Empty)
            {
                m_iAPList.Add(new IAP()
                {
                    identifier = m_mapList[i].identifier,
                    shopType = ShopType.MAP,
                    index = i,
                    consumable = false
                });
            }
        }

        // Card
        _textAsset = Resources.Load("GameData/Shop/ShopCardData") as TextAsset;
        m_cardList.AddRange(Util.readData<ShopCardData>(_textAsset.text));
        m_cardList.AsReadOnly();
        for (int i = 0; i < m_cardList.Count; i++)
        {
            if (m_cardList[i].identifier != string.Empty)
            {
                // Cards are always consumable; weapons, utilities and maps never are.
                m_iAPList.Add(new IAP()
                {
                    identifier = m_cardList[i].identifier,
                    shopType = ShopType.CARD,
                    index = i,
                    consumable = true
                });
            }
        }

        // The flag is set and the callback fired before the store agent is contacted, so callers
        // can use the catalogue without waiting on the store.
        m_isDataLoaded = true;
        if (m_dataLoadedDone != null)
        {
            m_dataLoadedDone();
            m_dataLoadedDone = null;
        }

        // Both paths end in onQueryProductReturned: on the first path, onInit requests the
        // products after a successful start.
        if(IAPAgent.Instance.isShopInit == false)
        {
            IAPAgent.Instance.init(onInit);
        }
        else
        {
            IAPAgent.Instance.requestIAPProduct(onQueryProductReturned);
        }
        yield return null;
    }

    #endregion

    #region Product
    /// <summary>
    /// Each getter returns a new array built from the list, so resizing or reordering the array
    /// does not touch the catalogue, though the elements are the same objects.
    /// </summary>
    public ShopPremiumData[] PremiumShopItemDatas
	{
		get 
		{
			return m_premiumList.ToArray();
		}
	}

	public ShopUtilityData[] UtilityShopItemDatas
	{
		get 
		{
			return m_utilityList.ToArray();
		}
	}

	public ShopWeaponData[] WeaponShopItemDatas
	{
		get 
		{
			return m_weaponList.ToArray();
		}
	}

	public ShopMapData[] MapShopItemDatas
	{
		get
		{
			return m_mapList.ToArray();
		}
	}
	
	public ShopCardData[] CardShopItemDatas
	{
		get
		{
			return m_cardList.ToArray();
		}
	}

	/// <summary>
	/// Returns the first premium record of that type, or null when none matches; the four lookups
	/// below work the same way.
	/// </summary>
	public ShopPremiumData getPremiumDataFromType(ShopPremiumType _type)
	{
		int index = m_premiumList.FindIndex(ni=>ni.type == _type);
		if(index!=-1)
		{
			return m_premiumList[index];
		}
		return null;
	}

	public ShopWeaponData getWeaponDataFromType(GlobalDefination.PowerType _type)
	{
		int index = m_weaponList.FindIndex(ni=>ni.type == _type);
		if(index!=-1)
		{
			return m_weaponList[index];
		}
		return null;
	}

	public ShopUtilityData getUtilityDataFromType(GlobalDefination.ShopUtility _type)
	{
		int index = m_utilityList.FindIndex(ni=>ni.type == _type);
		if(index!=-1)
		{
			return m_utilityList[index];
		}
		return null;
	}

	public ShopMapData getMapDataFromType(GlobalDefination.GameMap _type)
	{
		int index = m_mapList.FindIndex(ni=>ni.type == _type);
		if(index!=-1)
		{
			return m_mapList[index];
		}
		return null;
	}

	public ShopCardData getCardDataFromType(ShopCardType _type)
	{
		int index = m_cardList.FindIndex(ni=>ni.type == _type);
		if(index!=-1)
		{
			return m_cardList[index];
		}
		return null;
	}

	/// <summary>
	/// True only when every weapon reports LEVEL_5; an empty weapon list also gives true.
	/// </summary>
	public bool isAllWeaponMax()
	{
		for(int i=0; i<m_weaponList.Count; i++)
		{
			if(GameSystem.Instance.CheckMineSpriteUnlock(m_weaponList[i].type) != GlobalDefination.PowerLevel.LEVEL_5)
			{
				return false;
			}
		}
		return true;
	}

    /// <summary>
    /// Each weapon and utility level is mapped to 0–5, or to -1 when locked. A locked item whose
    /// required level the player has reached counts as level 0, meaning new. _newCount counts
    /// level-0 items, and _page becomes the first category with a new item, weapons first, else the
    /// first with an affordable next level. Example: player level 10 and a locked weapon needing
    /// level 8 gives level 0, one new item, page WEAPON, and price[0] is checked for affordability.
    /// Returns whether any weapon or utility upgrade is affordable.
    /// </summary>
    public bool updateShopButton(out int _newCount, out GlobalDefination.ShopSelectionPage _page)
    {
        _newCount = 0;
        bool _weaponPossibleBuy = false;
        bool _utilityPossibleBuy = false;
        int _itemLevel = 0;
        int _playerLevel = GameDataManager.PlayerLevel;
        
        _page = GlobalDefination.ShopSelectionPage.NONE;

        for(int i = 0; i<m_weaponList.Count; ++i)
        {
            _itemLevel = getItemLevelFromPowerLevel(GameSystem.Instance.CheckMineSpriteUnlock(m_weaponList[i].type));

            if (_itemLevel == -1 && _playerLevel >= m_weaponList[i].level)
            {
                _itemLevel = 0;
            }
            if (_itemLevel == 0)
            {
                _newCount += 1;

                if(_page == GlobalDefination.ShopSelectionPage.NONE)
                {
                    _page = GlobalDefination.ShopSelectionPage.WEAPON;
                }
            }

            // price[_itemLevel] is the cost of the step above the current level, so price needs
            // entries 0–4; level-5 items are skipped by the _itemLevel < 5 test.
            if (_weaponPossibleBuy == false && _itemLevel > -1 && _itemLevel < 5 && GameSystem.isBankEnough(m_weaponList[i].price[_itemLevel].type , m_weaponList[i].price[_itemLevel].amount))
            {
                _weaponPossibleBuy = true;
            }
        }

        for(int j=0; j<m_utilityList.Count; ++j)
        {
            _itemLevel = getItemLevelFromPowerLevel(GameSystem.Instance.CheckShopUtlityUnlock(m_utilityList[j].type));

            if (_itemLevel == -1 && _playerLevel >= m_utilityList[j].level)
            {
                _itemLevel = 0;
            }
            if (_itemLevel == 0)
            {
                // The random box counts as new only once the REACH_LIMIT tutorial step is
                // unlocked, but it still selects the utility page either way.
                if (m_utilityList[j].type != GlobalDefination.ShopUtility.RANDOMBOX)
                {
                    _newCount += 1;
                }
                else if (!TutorialSystem.CheckTutorialStepIsLocked(TutorialSystem.TutorialStep.REACH_LIMIT))
                {
                    _newCount += 1;
                }

                if (_page == GlobalDefination.ShopSelectionPage.NONE)
                {
                    _page = GlobalDefination.ShopSelectionPage.UTILITY;
                }
            }

            if (_utilityPossibleBuy == false && _itemLevel > -1 && _itemLevel < 5 && GameSystem.isBankEnough(m_utilityList[j].price[_itemLevel].type, m_utilityList[j].price[_itemLevel].amount))
            {
                _utilityPossibleBuy = true;
            }
        }

        if(_page == GlobalDefination.ShopSelectionPage.NONE)
        {
            if(_weaponPossibleBuy)
            {
                _page = GlobalDefination.ShopSelectionPage.WEAPON;
            }else if(_utilityPossibleBuy)
            {
                _page = GlobalDefination.ShopSelectionPage.UTILITY;
            }
        }

        return (_weaponPossibleBuy || _utilityPossibleBuy);
    }
    /// <summary>
    /// NONE maps to 0 and LEVEL_n to n; any other value, such as LOCKED, gives -1, which the caller
    /// treats as not yet owned.
    /// </summary>
    protected int getItemLevelFromPowerLevel(GlobalDefination.PowerLevel _lvl)
    {
        switch(_lvl)
        {
            case GlobalDefination.PowerLevel.NONE:
                return 0;
            case GlobalDefination.PowerLevel.LEVEL_1:
                return 1;
            case GlobalDefination.PowerLevel.LEVEL_2:
                return 2;
            case GlobalDefination.PowerLevel.LEVEL_3:
                return 3;
            case GlobalDefination.PowerLevel.LEVEL_4:
                return 4;
            case GlobalDefination.PowerLevel.LEVEL_5:
                return 5;
            default:
                return -1;
        }
    }

    #endregion

    #region IAP
    /// <summary>
    /// Returns the formatted store price saved by onIAPSet during the product query. When the
    /// identifier has no entry or no price has arrived yet, it returns a localized fallback text.
    /// </summary>
    public string getPriceForIAP(ShopType _type, string _identifier)
	{
		int _index = getIAPIndexFromIdentifier(_identifier);
		if (_index != -1)
		{
			if (!string.IsNullOrEmpty(m_iAPList[_index].price))
			{
				return m_iAPList[_index].price;
			}
		}

		return Language.Get("UI_...");
	}

    /// <summary>
    /// Starts the store agent, or requests products when it is started but they are not loaded;
    /// does nothing once both are done.
    /// </summary>
    public void checkShopIAPStatus()
    {
        if(IAPAgent.Instance.isShopInit == false)
        {
            IAPAgent.Instance.init(onInit);
        }
        else if(IAPAgent.Instance.isShopLoaded == false)
        {
            IAPAgent.Instance.requestIAPProduct(onQueryProductReturned);
        }

    }

    /// <summary>
    /// On failure nothing is retried here; checkShopIAPStatus can be called to try again.
    /// </summary>
    private void onInit(IAPCode _result, string _error)
    {       
        if(_result == IAPCode.OK && !IAPAgent.Instance.isShopLoaded)
        {
            IAPAgent.Instance.requestIAPProduct(onQueryProductReturned);
        }
    }

	/// <summary>
	/// The blocking layer shown here is hidden by onIAPResultCallback on success and on failure.
	/// </summary>
	public void startIAPProcess(ShopType _type, string _identifier, GlobalDefination.onVoidFunction _onIAPDone)
	{
        m_onIAPDone = _onIAPDone;
		GameSystem.Instance.ShowUIBlockProcessingLayer(true);
        IAPAgent.Instance.purchaseItem(_identifier, onIAPResultCallback);
	}
	
	/// <summary>
	/// Every branch of onRestorePurchasesCallback hides the blocking layer shown here.
	/// </summary>
	public void startRestoreProcess()
	{
		GameSystem.Instance.ShowUIBlockProcessingLayer(true);
        IAPAgent.Instance.restorePurchases(onRestorePurchasesCallback);
	}

    /// <summary>
    /// On success with products, each one is applied without popups, its name is added to a
    /// summary, and the purchase is confirmed. The menus are then refreshed, the game is saved
    /// once, and one dialog lists everything. An OK result with an empty list shows a no-purchase
    /// message instead.
    /// </summary>
    private void onRestorePurchasesCallback(IAPCode _result, string _error, List<IAPVerifiedProduct> _products)
    {
        if (_result != IAPCode.OK)
        {
            showErrorMessage(_result);
            GameSystem.Instance.ShowUIBlockProcessingLayer(false);
        }
        else if (_products.Count > 0)
        {
            // The summary starts with a localized header and gets one " - name" line per restored
            // product; items that processIAPResult does not name add a bare dash.
            string _msg = Language.Get("POP_MSG_CARD_RECEIVE") + ":\n";
            for (int i = 0; i < _products.Count; ++i)
            {
                int _index = getIAPIndexFromIdentifier(_products[i].productId);
                _msg += " - " + processIAPResult(_index, false) + "\n";
                IAPAgent.Instance.confirmPurchase(_products[i].productId);
            }

            MonoSingleton<MainMenuControl>.Instance.m_bgController.updateZoneButtons();
            MonoSingleton<MainMenuControl>.Instance.m_weaponMenu.m_ringController.updateMineDataOnRestorePurchases();
            GameSystem.Instance.GameSave.SaveGame();
            GameSystem.Instance.ShowUIBlockProcessingLayer(false);
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);
            PluginAgent.Instance.callDialogBox(Language.Get("POP_MSG_RESTORE"), _msg, Language.Get("UI_OK"), null, true);
        }
        else
        {
            PluginAgent.Instance.callDialogBox(string.Empty, Language.Get("POP_MSG_NO_PURCHASE"), Language.Get("UI_OK"), null, true);
            GameSystem.Instance.ShowUIBlockProcessingLayer(false);
        }
    }

    /// <summary>
    /// On failure only a warning is logged. On success, each product's price and currency are
    /// copied into its entry, the premium tab is refreshed if the shop scene is up, and the
    /// reported purchases are stored for checkIAPProcessStart.
    /// </summary>
    private void onQueryProductReturned(IAPCode _result, string _error, List<IAPProduct> _listOfProduct, List<IAPVerifiedProduct> _listOfPurchases)
    {
        if(_result != IAPCode.OK)
        {
            Debug.LogWarning(_error);

        }else
        {
            int _index = -1;
            foreach(IAPProduct _product in _listOfProduct)
            {
                _index = getIAPIndexFromIdentifier(_product.m_id);
                // Stores the formatted price, currency code and amount that getPriceForIAP and the
                // ecommerce event read later.
                m_iAPList[_index].onIAPSet(_product.m_formattedPrice, _product.m_currencyCode, _product.m_currencyAmount); 
            }

            if (GameSystem.Instance.CurrentScene == GlobalDefination.GameScene.SHOP && MonoSingleton<ShopUIManager>.isInstanceReady)
            {
                MonoSingleton<ShopUIManager>.Instance.updatePriceOfPremiumTab();
            }

            m_preOwnProducts = _listOfPurchases;
            m_needCheckIAP = true;
            // Pending purchases are granted at once only on the main menu with no transition
            // showing; otherwise m_needCheckIAP stays set so a later checkIAPProcessStart call
            // handles them.
            if (GameSystem.SceneByApplicationLevel == GlobalDefination.GameScene.MAIN_MENU)
            {
                if (GameSystem.Instance.m_transition != null && !GameSystem.Instance.m_transition.m_transitionObject.activeSelf)
                {
                    checkIAPProcessStart();
                }
            }
        }
    }

    /// <summary>
    /// Needs both a completed product query and loaded data, and clears the flag first so it runs
    /// once per query. Reported purchases already reflected in the game state are dropped, and the
    /// rest are granted like a restore: applied without popups, confirmed, saved once, and
    /// summarised in one dialog.
    /// </summary>
    public void checkIAPProcessStart()
    {       
        if(!m_needCheckIAP || !m_isDataLoaded)
        {
            return;
        }

        m_needCheckIAP = false;
        filterUnneccessaryIdentifiers();
        // After filtering, m_preOwnProducts is never null, because the filter creates an empty
        // list when none was stored.
        if (m_preOwnProducts.Count > 0)
        {
            string _msg = Language.Get("POP_MSG_CARD_RECEIVE") + ":\n";
            {
                int _index;
                for (int i = 0; i < m_preOwnProducts.Count; ++i)
                {
                    _index = getIAPIndexFromIdentifier(m_preOwnProducts[i].productId);
                    _msg += " - " + processIAPResult(_index, false) + "\n";
                    IAPAgent.Instance.confirmPurchase(m_preOwnProducts[i].productId);
                }
            }

            // The main menu refresh is skipped when that menu is not loaded; the save and dialog
            // still run.
            if (MonoSingleton<MainMenuControl>.isInstanceReady)
            {
                MonoSingleton<MainMenuControl>.Instance.m_bgController.updateZoneButtons();
                MonoSingleton<MainMenuControl>.Instance.m_weaponMenu.m_ringController.updateMineDataOnRestorePurchases();
            }
            GameSystem.Instance.GameSave.SaveGame();
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);
            PluginAgent.Instance.callDialogBox(string.Empty, _msg, Language.Get("UI_OK"), null, true);
        }
    }

    /// <summary>
    /// Removes purchases that are already applied, in place. The index advances only when an item
    /// is kept, because a removal shifts later items down. Example: in [A, B, C] with A already
    /// applied, A is removed, i stays 0, and B is checked next.
    /// </summary>
    private void filterUnneccessaryIdentifiers()
    {
        if(m_preOwnProducts != null)
        {
            int _index;
            for(int i=0; i<m_preOwnProducts.Count;)
            {
                _index = getIAPIndexFromIdentifier(m_preOwnProducts[i].productId);
                if (!checkIsIAPNotYetProcess(_index))
                {
                    m_preOwnProducts.Remove(m_preOwnProducts[i]);
                }
                else
                {
                    ++i;
                }
            }
        }
        else
        {
            m_preOwnProducts = new List<IAPVerifiedProduct>();
        }
    }

    /// <summary>
    /// On success the purchase is applied with popups and its transaction id, so the ecommerce
    /// event is sent, then it is confirmed, saved and the caller's callback runs. On failure a
    /// message is shown. In both cases the blocking layer is hidden and the callback is cleared.
    /// </summary>
    private void onIAPResultCallback(IAPCode _result, string _msg, IAPVerifiedProduct _product)
    {
        if (_result == IAPCode.OK)
        {
            int _index = getIAPIndexFromIdentifier(_product.productId);
            processIAPResult(_index, true, _product.transactionId);
               IAPAgent.Instance.confirmPurchase(_product.productId);
            GameSystem.Instance.GameSave.SaveGame();
            if(m_onIAPDone != null)
            {
                m_onIAPDone();
            }
        }
        else
        {
            showErrorMessage(_result);
        }
        GameSystem.Instance.ShowUIBlockProcessingLayer(false);
        m_onIAPDone = null;
    }

    /// <summary>
    /// True means the purchase is not yet reflected in game state and should be granted. Weapons
    /// and maps count while still LOCKED. Energy cap counts while max life is 5, double coin while
    /// it is NONE, ghost while not owned. Utilities, cards and currency packs always count, so they
    /// are granted each time they are reported.
    /// </summary>
    private bool checkIsIAPNotYetProcess(int _index)
    {
        switch(m_iAPList[_index].shopType)
        {
            case ShopType.WEAPON:
                return (GameSystem.Instance.CheckMineSpriteUnlock(m_weaponList[m_iAPList[_index].index].type) == GlobalDefination.PowerLevel.LOCKED);
            case ShopType.PREMIUM:
                switch(m_premiumList[m_iAPList[_index].index].type)
                {
                    case ShopPremiumType.ENERGY_CAP:
                        return (GameDataManager.PlayerGameLife.MaxNumberOfLife == 5);
                    case ShopPremiumType.DOUBLE_COIN:
                        return (GameDataManager.PremiumDoubleCoin == GlobalDefination.PremiumRewardDoubleCoin.NONE);
                    case ShopPremiumType.GHOST:
                        return !GameDataManager.isGhost;
                    case ShopPremiumType.HUNTER_PACK:
                        // The hunter pack counts as unapplied when any one of its three parts is
                        // still missing.
                        return (GameDataManager.PlayerGameLife.MaxNumberOfLife == 5 || GameDataManager.PremiumDoubleCoin == GlobalDefination.PremiumRewardDoubleCoin.NONE || !GameDataManager.isGhost);
                    default:
                        return true;
                }
            case ShopType.MAP:
                return (GameDataManager.getMapLevel(m_mapList[m_iAPList[_index].index].type) == GlobalDefination.GameMapLevel.LOCKED);
            default:
                return true;
        }
    }

    /// <summary>
    /// Applies the purchase to game state and returns the localized item name for summaries. A
    /// weapon is unlocked at LEVEL_1 if locked and becomes the selected power type. A map is set to
    /// NEW if locked. Utilities and cards have no case here, so they apply nothing and leave both
    /// strings empty, and no event is sent for them.
    /// </summary>
    private string processIAPResult(int _index, bool _showPop, string _transactionId = null)
    {
        string _msg = string.Empty;
        string _product = string.Empty;

        switch(m_iAPList[_index].shopType)
        {
            case ShopType.WEAPON:
                ShopWeaponData _weaponData = m_weaponList[m_iAPList[_index].index];
                // Weapon and premium names come from the "shop" table; the map name below is
                // looked up without a table name.
                _msg = Language.Get(_weaponData.type.ToString(), "shop");
                _product = _weaponData.type.ToString();
                if (GameSystem.Instance.CheckMineSpriteUnlock(_weaponData.type) == GlobalDefination.PowerLevel.LOCKED)
                {
                    GameSystem.Instance.SetMineSpriteLevel(_weaponData.type, GlobalDefination.PowerLevel.LEVEL_1);
                }
                GameSystem.Instance.PowerType = _weaponData.type;
                if (_showPop)
                {
                    MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);
                }
                break;
            case ShopType.PREMIUM:
                ShopPremiumData _premiumData = m_premiumList[m_iAPList[_index].index];
                _msg = Language.Get(_premiumData.type.ToString(), "shop");
                _product = _premiumData.type.ToString();
                switch (_premiumData.type)
                {
                    case ShopPremiumType.ENERGY_CAP:
                        GameSystem.upgradeLifeCap();
                        if (_showPop)
                        {
                            UnlockIAP _popEC = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_ENERGYCAP, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
                            _popEC.setText(_msg);
                        }                        
                        break;
                    case ShopPremiumType.DOUBLE_COIN:
                        GameSystem.doubleCoinPurchased();
                        if (_showPop)
                        {
                            UnlockIAP _popDC = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_DOUBLECOIN, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
                            _popDC.setText(_msg);
                        }                        
                        break;
                    case ShopPremiumType.GHOST:
                        GameSystem.ghostPurchased();
                        if (_showPop)
                        {
                            UnlockIAP _popGhost = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_GHOST, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
                            _popGhost.setText(_msg);
                        }                        
                        break;
                    case ShopPremiumType.HUNTER_PACK:
                        // The hunter pack applies all three premium effects: life cap, ghost and
                        // double coin.
                        GameSystem.upgradeLifeCap();
                        GameSystem.ghostPurchased();
                        GameSystem.doubleCoinPurchased();

                        if (_showPop)
                        {
                            UnlockIAP popHP = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_HUNTER_PACK, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
                            popHP.setText(_msg);
                        }
                        break;
                    default:
                        // Any other premium type is a currency pack and adds its value amount of
                        // its value type to the bank.
                        GameSystem.AddToBank(_premiumData.value.type, _premiumData.value.amount);

                        if (_showPop)
                        {
                            UnlockIAP _popCoin = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_IAP_MONEY, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockIAP;
                            _popCoin.setMoney(_premiumData.value.type, _premiumData.value.amount);
                        }
                        break;
                }
                break;
            case ShopType.MAP:
                ShopMapData _mapData = m_mapList[m_iAPList[_index].index];
               _msg = Language.Get(_mapData.type.ToString());
                _product = _mapData.type.ToString();
                if (_showPop)
                {
                    MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);
                }
                if (GameDataManager.getMapLevel(_mapData.type) == GlobalDefination.GameMapLevel.LOCKED)
                {
                    GameDataManager.setGameMapLevel(_mapData.type, GlobalDefination.GameMapLevel.NEW);
                }
                break;
        }

        // Only a live purchase passes a transaction id, so restores and pending purchases send no
        // analytics event.
        if (!string.IsNullOrEmpty(_transactionId) && !string.IsNullOrEmpty(_product))
        {
            // Sends the category name and the currency code and amount from the product query,
            // with that amount passed again after two zero arguments.
            GAAgent.Instance.sendEcommerceEvent(_transactionId, _product, m_iAPList[_index].identifier, m_iAPList[_index].shopType.ToString(),
                m_iAPList[_index].currencyCode, m_iAPList[_index].currencyAmount,
                0,0,m_iAPList[_index].currencyAmount);
        }

        return _msg;
    }

	/// <summary>
	/// Returns -1 when no entry has this identifier, and otherwise the first match.
	/// </summary>
	private int getIAPIndexFromIdentifier(string _identifier)
	{
		return m_iAPList.FindIndex(ni=>ni.identifier == _identifier);
	}
	#endregion

	#region Limited Time
    /// <summary>
    /// A timer of "0" converts to DateTime.MinValue, so the inactive branch of
    /// updateLimitedTimeOffer sees far more than a day elapsed and can start an offer right away.
    /// </summary>
    public void initLimitedTimeData()
    {
        m_limitedOfferData = new LimitedOfferData();
        m_limitedOfferData.time1 = false;
        m_limitedOfferData.time2 = false;
        m_limitedOfferData.time3 = false;
        m_limitedOfferData.time4 = false;
        m_limitedOfferData.offer = false;
        m_limitedOfferData.timer = "0";
    }

    /// <summary>
    /// Replaces the state with loaded data and re-evaluates it at once, which may end an expired
    /// offer or start a new one.
    /// </summary>
    public void setLimitedTimeData(LimitedOfferData _data)
    {
        m_limitedOfferData = _data;
        updateLimitedTimeOffer();
    }

    /// <summary>
    /// Levels 3, 15, 25 and 35 map to time1–time4, and reaching a tier also marks every lower tier.
    /// The offer starts only if this tier was unset; any other level leaves alreadySet false, so it
    /// starts an offer without marking a tier. Example: 15 with time2 unset sets time1 and time2,
    /// turns the offer on and stamps now; calling 15 again changes nothing.
    /// </summary>
    public void startLimitedTimeOffer(int level)
    {
        bool alreadySet = false;
        switch (level)
        {
            case 3:
                alreadySet = m_limitedOfferData.time1;
                m_limitedOfferData.time1 = true;
                break;
            case 15:
                alreadySet = m_limitedOfferData.time2;
                m_limitedOfferData.time1 = true;
                m_limitedOfferData.time2 = true;
                break;
            case 25:
                alreadySet = m_limitedOfferData.time3;
                m_limitedOfferData.time1 = true;
                m_limitedOfferData.time2 = true;
                m_limitedOfferData.time3 = true;
                break;
            case 35:
                alreadySet = m_limitedOfferData.time4;
                m_limitedOfferData.time1 = true;
                m_limitedOfferData.time2 = true;
                m_limitedOfferData.time3 = true;
                m_limitedOfferData.time4 = true;
                break;
        }

        if (!alreadySet)
        {
            m_limitedOfferData.offer = true;
            // The timestamp is stored as the ToBinary long in text, and is read back with
            // Convert.ToInt64 and DateTime.FromBinary.
            m_limitedOfferData.timer = DateTime.UtcNow.ToBinary().ToString();
        }
    }

    /// <summary>
    /// Skipped when the player owns ghost, double coin or a max life of 10 or more. Otherwise it
    /// picks the tier from the level bands [3,15), [15,25), [25,35) and 35 up; below 3 nothing
    /// starts.
    /// </summary>
    public void updateLimitedTimeOfferFromOldPlayer()
    {
        if (GameDataManager.isGhost || GameDataManager.PremiumDoubleCoin == GlobalDefination.PremiumRewardDoubleCoin.DOUBLE || GameDataManager.PlayerGameLife.MaxNumberOfLife >= 10)
        {
            return;
        }

        if (GameDataManager.PlayerLevel >= 3 && GameDataManager.PlayerLevel < 15)
        {
            startLimitedTimeOffer(3);
        }
        else if (GameDataManager.PlayerLevel >= 15 && GameDataManager.PlayerLevel < 25)
        {
            startLimitedTimeOffer(15);
        }
        else if (GameDataManager.PlayerLevel >= 25 && GameDataManager.PlayerLevel < 35)
        {
            startLimitedTimeOffer(25);
        }
        else if (GameDataManager.PlayerLevel >= 35)
        {
            startLimitedTimeOffer(35);
        }
    }

    /// <summary>
    /// Owning ghost, double coin or a max life of 10 or more switches the offer off. While on, the
    /// offer ends 2 days after its start time and the timer then holds the end time; before that,
    /// the current band's tier is marked. While off, a new offer for the current band may start
    /// once more than a day has passed since the timer, but startLimitedTimeOffer skips tiers
    /// already marked.
    /// </summary>
    public void updateLimitedTimeOffer()
    {
        if (GameDataManager.isGhost || GameDataManager.PremiumDoubleCoin == GlobalDefination.PremiumRewardDoubleCoin.DOUBLE || GameDataManager.PlayerGameLife.MaxNumberOfLife >= 10)
        {
            m_limitedOfferData.offer = false;
            return;
        }

        try
        {
            if (m_limitedOfferData.offer)
            {
                if (string.IsNullOrEmpty(m_limitedOfferData.timer))
                {
                    m_limitedOfferData.timer = DateTime.UtcNow.ToBinary().ToString();
                }
                DateTime thetime = DateTime.FromBinary(Convert.ToInt64(m_limitedOfferData.timer));
                DateTime currenttime = DateTime.UtcNow;
                // 2 * 24 * 60 * 60 is 172800 seconds, so an offer lasts two days.
                if (currenttime.Subtract(thetime).TotalSeconds >= (2 * 24 * 60 * 60))
                {
                    m_limitedOfferData.offer = false;
                    m_limitedOfferData.timer = currenttime.ToBinary().ToString();
                }
                else if (GameDataManager.PlayerLevel >= 3 && GameDataManager.PlayerLevel < 15 && !m_limitedOfferData.time1)
                {
                    m_limitedOfferData.time1 = true;
                }
                else if (GameDataManager.PlayerLevel >= 15 && GameDataManager.PlayerLevel < 25 && !m_limitedOfferData.time2)
                {
                    m_limitedOfferData.time2 = true;
                }
                else if (GameDataManager.PlayerLevel >= 25 && GameDataManager.PlayerLevel < 35 && !m_limitedOfferData.time3)
                {
                    m_limitedOfferData.time3 = true;
                }
                else if (GameDataManager.PlayerLevel >= 35 && !m_limitedOfferData.time4)
                {
                    m_limitedOfferData.time4 = true;
                }
            }
            else
            {
                DateTime thetime = DateTime.FromBinary(Convert.ToInt64(m_limitedOfferData.timer));
                // 24 * 60 * 60 is 86400 seconds, the wait after an offer ends or is stopped before
                // the next one may start.
                if (DateTime.UtcNow.Subtract(thetime).TotalSeconds > (24 * 60 * 60))
                {
                    if (GameDataManager.PlayerLevel >= 3 && GameDataManager.PlayerLevel < 15)
                    {
                        startLimitedTimeOffer(3);
                    }
                    else if (GameDataManager.PlayerLevel >= 15 && GameDataManager.PlayerLevel < 25)
                    {
                        startLimitedTimeOffer(15);
                    }
                    else if (GameDataManager.PlayerLevel >= 25 && GameDataManager.PlayerLevel < 35)
                    {
                        startLimitedTimeOffer(25);
                    }
                    else if (GameDataManager.PlayerLevel >= 35)
                    {
                        startLimitedTimeOffer(35);
                    }
                }
            }
        }
        catch
        {
            // A timer text that is not a valid number lands here; the state stays as far as the
            // method got.
            Debug.LogWarning("updateLimitedTimeOffer try catch error!");
        }
    }

    public bool isLimitedTimeOfferNow { get { return m_limitedOfferData.offer; } }
    /// <summary>
    /// Gives the start time while an offer runs and the end time otherwise; a timer that cannot be
    /// parsed gives a default DateTime.
    /// </summary>
    public DateTime LimitedOfferTime
    {
        get
        {
            try
            {
                return DateTime.FromBinary(Convert.ToInt64(m_limitedOfferData.timer));
            }
            catch
            {
                return new DateTime();
            }
        }
    }

    /// <summary>
    /// Returns the live state object, so changes made by a caller alter this shop's offer state.
    /// </summary>
    public LimitedOfferData OfferData { get { return m_limitedOfferData; } }

    /// <summary>
    /// Stamps the stop time so the one-day wait in updateLimitedTimeOffer counts from now.
    /// </summary>
    public void StopLimitedTimeOffer()
    {
        m_limitedOfferData.offer = false;
        m_limitedOfferData.timer = DateTime.UtcNow.ToBinary().ToString();
    }

    #endregion

    #region Report
    /// <summary>
    /// Only the codes listed here show a dialog; any other failure code leaves the message empty
    /// and shows nothing.
    /// </summary>
    private void showErrorMessage(IAPCode _result)
    {
        string _msg = string.Empty;
        switch(_result)
        {
            case IAPCode.ITEM_ALREADY_PURCHASED:
                _msg = Language.Get("POP_MSG_ALREADY_PURCHASED", "in_game");
            break;
            case IAPCode.DEVELOPER_PAYLOAD_NOTMACH:
                _msg = Language.Get("POP_MSG_PAYLOAD_NOTMATCH", "in_game");
            break;
            case IAPCode.IAP_NOT_ENABLE:
                _msg = Language.Get("POP_MSG_IAP_DISABLE", "in_game");
            break;
            case IAPCode.INITIALIZATION_INCOMPLETE:
                _msg = Language.Get("POP_MSG_INIT_INCOMPLETE", "in_game");
                break;
            case IAPCode.INTERNET_CONNECTION:
                _msg = Language.Get("POP_MSG_INTERNET_DOWN", "in_game");
            break;
            case IAPCode.PRODUCTS_ALREDY_LOADED:
                _msg = Language.Get("POP_MSG_IAP_LOADED", "in_game");
            break;
            case IAPCode.PRODUCTS_NOTYET_LOADED:
                _msg = Language.Get("POP_MSG_IAP_NOT_LOADED", "in_game");
            break;
        }

        if(!string.IsNullOrEmpty(_msg))
        {
            PluginAgent.Instance.callDialogBox(Language.Get("UI_ERROR"), _msg, Language.Get("UI_OK"), null, true);
        }
    }
    #endregion
}
