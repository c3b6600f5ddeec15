/*
 * Runs the collection screen as a MonoSingleton with a row of tab buttons. Each tab is tied by
 * index to a content panel, an optional navigation bar, an optional ButtonMap and optional scroll
 * content. StartGame initialises every scroll list in turn, then selects the first tab through
 * SimulateClick. Later clicks go to HandleOnClickUIItem, which slides the old panel out and the
 * new one in and carries the ButtonMap selection across tabs. Cards call setFlyCoinAnimation and
 * setNeedToSave during claims, and Home saves only if a claim happened.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using MobfishHunter;

public class CollectionManager : MonoSingleton<CollectionManager>
{
    public GameObject m_collectionItemPrefab;
    public GameObject m_collectionUltimateRewardPrefab;
    public GameObject m_missionFishCollectionPrefab;
    public GameObject m_flyCoinPrefab;
    public Transform m_coinTransform;
    public float m_navigationYPos;

    public PlayerLevelToolkit m_levelToolkit;
    /// <summary>
    /// The arrays below are indexed like m_btns; entries of m_navigations, m_buttonMaps and
    /// m_collectionScrollContents may be null, while the others are used unchecked.
    /// </summary>
    public System.Collections.Generic.List<tk2dUIItem> m_btns;
    public tk2dToggleButton[] m_btnToggles;
    public tk2dToggleUI[] m_btnToggleUIs;
    public GameObject[] m_contents;
    public GameObject[] m_navigations;
    public ButtonMap[] m_buttonMaps;
    public CollectionScrollContent[] m_collectionScrollContents;
    public CollectionScrollListBase[] m_scrollListBases;
    public tk2dCameraAnchor m_topBarAnchor;
    /// <summary>
    /// Index of the selected tab, or -1 before any selection.
    /// </summary>
    int m_prevClick;
    /// <summary>
    /// Last ButtonMap selection read from a tab being left and reapplied to the next tab's map; it
    /// keeps its old value when the left tab has no map.
    /// </summary>
    int m_prevContentClick;
    protected bool m_needToSave;
    private tk2dUIItem m_prevBtnClicked;

    void Start()
    {
        m_needToSave = false;
        for (int i = 0; i < m_btns.Count; i++)
        {
            // Start reads m_collectionScrollContents at every button index, so that array must be
            // at least as long as m_btns.
            m_btns[i].OnClickUIItem += HandleOnClickUIItem;
            if (m_collectionScrollContents[i] != null)
            {
                m_collectionScrollContents[i].ResetScrollPosition();
            }
        }
        m_prevClick = -1;
        m_prevContentClick = -1;
    }

    public IEnumerator StartGame()
    {
        if (GameSystem.Instance.isWeirdScreenRatio)
        {
            // Pushes the top bar down by the screen adjustment on unusual aspect ratios.
            m_topBarAnchor.AnchorOffsetPixels -= new Vector2(0.0f, GameSystem.Instance.adjustment);
        }
        m_levelToolkit.Init();

        for (int i = 0; i < m_scrollListBases.Length; i++)
        {
            // Lists are set up one after another, each finishing before the next starts.
            yield return StartCoroutine(m_scrollListBases[i].StartGame());
        }

        // The first tab appears without animation or sound.
        SimulateClick(m_btns[0]);
        if (m_buttonMaps[0] != null)
        {
            m_buttonMaps[0].StartGame();
        }

        GameSystem.UpdateToolkit();
    }

    void HandleOnClickUIItem(tk2dUIItem obj)
    {
        int currentIndex = m_btns.IndexOf(obj);
        // Clicking the current tab does nothing.
        if (m_prevClick == currentIndex)
        {
            return;
        }

        float _animTime = 0.3f;
        float _showDelayTime = 0.3f;
        float _extraHeight = 60f;

        //disable previous tab
        if (m_prevClick != -1)
        {
            if (m_navigations[m_prevClick] != null)
            {
                // Completing a running tween first makes the relative slide below start from its
                // end point rather than adding to a moving position.
                if (HOTween.IsTweening(m_navigations[m_prevClick].transform))
                {
                    HOTween.Complete(m_navigations[m_prevClick].transform);
                }
                HOTween.To(m_navigations[m_prevClick].transform, _animTime, new TweenParms().Prop("localPosition", new Vector3(0, 5, 2), true));
            }

            if (HOTween.IsTweening(m_contents[m_prevClick].transform))
            {
                HOTween.Complete(m_contents[m_prevClick].transform);
            }
            // A relative slide 60 units down; onContentComplete deactivates the panel when it
            // arrives.
            HOTween.To(m_contents[m_prevClick].transform, _animTime, new TweenParms().Prop("localPosition", new Vector3(0, -_extraHeight, 6), true).OnComplete(onContentComplete, m_contents[m_prevClick]));
            m_btnToggles[m_prevClick].ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
            m_btnToggleUIs[m_prevClick].ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
            if (m_buttonMaps[m_prevClick] != null)
            {
                m_prevContentClick = m_buttonMaps[m_prevClick].PrevClick;
            }
            if (m_collectionScrollContents[m_prevClick] != null)
            {
                m_collectionScrollContents[m_prevClick].ResetScrollPosition();
            }
        }

        // Reapplies the sub-selection from the previous tab's ButtonMap to the new tab's map.
        if (m_prevContentClick != -1)
        {
            if (m_buttonMaps[currentIndex] != null)
            {
                m_buttonMaps[currentIndex].SimulateClickOnIndex(m_prevContentClick, false);
            }
        }

        //enable current tab
        m_btnToggles[currentIndex].ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
        m_btnToggleUIs[currentIndex].ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
        if (HOTween.IsTweening(m_contents[currentIndex].transform))
        {
            // A slide-out still running from a quick switch away would hide this content when it
            // completes, so it completes first.
            HOTween.Complete(m_contents[currentIndex].transform);
        }
        // The panel starts 60 units below and, after a 0.3 s delay matching the outgoing slide,
        // rises to m_navigationYPos.
        m_contents[currentIndex].transform.SetLocalY(-_extraHeight);
        m_contents[currentIndex].SetActive(true);
        HOTween.To(m_contents[currentIndex].transform, _animTime, new TweenParms().Prop("localPosition", new Vector3(0, m_navigationYPos, 6), false).Delay(_showDelayTime));
        if (m_navigations[currentIndex] != null)
        {
            m_navigations[currentIndex].transform.SetLocalY(5);
            HOTween.To(m_navigations[currentIndex].transform, _animTime, new TweenParms().Prop("localPosition", new Vector3(0, m_navigationYPos, 2), false));
        }
        m_prevClick = currentIndex;

        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
    }

    /// <summary>
    /// Receives the panel that was passed to OnComplete as its first parameter.
    /// </summary>
    void onContentComplete(TweenEvent e)
    {
        ((GameObject)e.parms[0]).SetActive(false);
    }

    /// <summary>
    /// Performs the same tab switch as HandleOnClickUIItem but instantly and silently: positions
    /// are set directly and the old panel is deactivated at once.
    /// </summary>
    void SimulateClick(tk2dUIItem obj)
    {
        int currentIndex = m_btns.IndexOf(obj);
        if (m_prevClick == currentIndex)
        {
            return;
        }

        float _extraHeight = 40f;

        //disable previous tab
        if (m_prevClick != -1)
        {
            if (m_navigations[m_prevClick] != null)
            {
                m_navigations[m_prevClick].transform.SetLocalY(5);
            }

            m_contents[m_prevClick].transform.SetLocalY(-_extraHeight);
            m_contents[m_prevClick].SetActive(false);
            m_btnToggles[m_prevClick].ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
            m_btnToggleUIs[m_prevClick].ChangeButtonStateTo(tk2dToggleButton.ButtonState.OFF);
            if (m_buttonMaps[m_prevClick] != null)
            {
                m_prevContentClick = m_buttonMaps[m_prevClick].PrevClick;
            }
            if (m_collectionScrollContents[m_prevClick] != null)
            {
                m_collectionScrollContents[m_prevClick].ResetScrollPosition();
            }
        }

        if (m_prevContentClick != -1)
        {
            if (m_buttonMaps[currentIndex] != null)
            {
                m_buttonMaps[currentIndex].SimulateClickOnIndex(m_prevContentClick, false);
            }
        }

        //enable current tab
        m_btnToggles[currentIndex].ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
        m_btnToggleUIs[currentIndex].ChangeButtonStateTo(tk2dToggleButton.ButtonState.ON);
        m_contents[currentIndex].transform.SetLocalY(m_navigationYPos);
        m_contents[currentIndex].SetActive(true);
        if (m_navigations[currentIndex] != null)
        {
            m_navigations[currentIndex].transform.SetLocalY(m_navigationYPos);
        }
        m_prevClick = currentIndex;
    }

    public void Home()
    {
        // Saving is triggered only when a claim happened during this visit.
        if (m_needToSave)
        {
            SceneManager.m_saveGameHere = true;
            FishManager.Instance.initOnceDataLoaded();
        }
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
        GameSystem.Instance.MenuState = MainMenuState.MAP;
        GameSystem.Instance.LoadScene(GlobalDefination.GameScene.MAIN_MENU, true);
    }

    public float setFlyCoinAnimation(Vector3 _fromPos)
    {
        GameObject _coin = CFX_SpawnSystem.GetNextObject(m_flyCoinPrefab, false);
        // Flight time grows with distance plus 0.2 s; a distance of 10 gives 0.5 + 0.2 = 0.7 s.
        float _time = Mathf.Abs(Vector3.Distance(_fromPos, m_coinTransform.position)) * 0.05f;
        //add more time to make it slower
        _time += 0.2f;
        _coin.transform.position = _fromPos;
        _coin.transform.SetZ(-48);
        HOTween.To(_coin.transform, _time, "position", m_coinTransform.position);
        // The coin's auto-deactivation uses the same duration, so it disappears on arrival.
        _coin.GetComponent<ParticleAnimatorAutoDeactivateDuration>().m_time = _time;
        _coin.SetActive(true);
        // Returned so the claiming card can wait for the coin to land.
        return _time;
    }

    public void setNeedToSave()
    {
        m_needToSave = true;
    }
}
