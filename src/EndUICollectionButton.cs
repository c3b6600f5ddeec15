/*
 * Shows one map's collection progress as a counter and a clipped progress bar, counts it up to the
 * current kill-data count, and, when the map is unlocked, breaks the lock and queues an unlock
 * popup. The expected order is init, setInitialFishTypeCount, checkisUnlocked, then
 * addNewFishTypeCount. Its callback runs once: immediately when nothing was gained, otherwise
 * after the count-up or after the popup reports it has finished.
 */
using UnityEngine;
using System.Collections;

public class EndUICollectionButton : MonoBehaviour
{
	public BoxCollider	m_collider;
	public tk2dSpriteAnimator m_rewardItems;
	public tk2dSpriteAnimator m_lock;
	public tk2dTextMesh	m_textMesh;
	public tk2dClippedSprite	m_progressBar;
	
	protected GlobalDefination.GameMap m_mapId;
	protected GlobalDefination.onVoidFunction m_callback;

	protected int m_startNum;
	protected int m_totalNum;
	protected int m_endNum;
	protected bool m_isUnlocked;

	public void init(GlobalDefination.GameMap _mapId)
	{
		m_mapId = _mapId;

		PowerItemData _data = FishManager.Instance.getPowerItemDataFromMap(m_mapId);
		m_rewardItems.Play(_data.ani_name);

		setButtonEnabled(false);
	}

	public void checkisUnlocked()
	{
		m_isUnlocked = FishManager.Instance.checkOnceCompleteGame(m_mapId);
	}
	
	public void setInitialFishTypeCount(int _currentCount, int _currentTotal)
	{
		this.m_startNum = _currentCount;
		this.m_totalNum = _currentTotal;
		
		// A total of zero or less lands here, so the division below never sees a zero total; the
		// bar is left untouched in this branch.
		if(m_startNum >= m_totalNum)
		{
			m_textMesh.text = Language.Get("UI_ACHIEVE", "in_game");
			m_lock.gameObject.SetActive(false);
		}
		else
		{
			m_textMesh.text = string.Format("{0}/{1}", m_startNum, m_totalNum);
			m_progressBar.ClipRect = new Rect(0,0,(float)m_startNum/m_totalNum,1);
		}
	}
	
	public void addNewFishTypeCount(GlobalDefination.onVoidFunction _func)
	{
		m_callback = _func;
		this.m_endNum = GameDataManager.getFishKillDataFromMap(m_mapId).Count;
		if(m_endNum > m_startNum)
		{
			StartCoroutine(runNumber());
		}
		else
		{
			m_callback();
			m_callback = null;
		}
	}
	
	private IEnumerator runNumber()
	{
		// Steps start from the initial fraction, and each one waits _floatDividen seconds and
		// widens the bar by the same amount. With start 2, end 7 and total 10 the step is 5/10/5 =
		// 0.1, so five steps show 3 through 7.
		var _percent = new Rect(0,0,(float)m_startNum/m_totalNum,1);
		int _num = m_endNum - m_startNum;
		var _interval = 1f;

		float _floatDividen = (float)_num / (float)m_totalNum / (float)_num;
		// When a step would be 0.02 or less, it is clamped to 0.02 and the counter jumps _interval
		// per step instead. With start 10, end 30 and total 100, the step 0.01 becomes 0.02,
		// _interval becomes 2, and about 10 steps cover the 0.2 gain.
		if(_floatDividen <= 0.02f)
		{
			_floatDividen = 0.02f;
			
			_interval = (float)_num / (((float)_num / (float)m_totalNum) / _floatDividen);
			_num = (int)((float)_num/(float)m_totalNum/_floatDividen);
		}
		
		for(int i = 1; i <= _num; ++i)
		{
			yield return new WaitForSeconds(_floatDividen);
			m_textMesh.text = string.Format("{0}/{1}", m_startNum+(int)(i*_interval), m_totalNum);
			_percent.width += _floatDividen;
			m_progressBar.ClipRect = _percent;
		}
		// Snaps the bar to the exact final fraction, since the steps may fall short of it.
		_percent.width = (float)m_endNum/m_totalNum;
		m_progressBar.ClipRect = _percent;
		onPercentRun();
	}

	private void onPercentRun()
	{
		if(m_isUnlocked)
		{
			StartCoroutine(showUnlockEvent());
		}
		else
		{
			m_textMesh.text = string.Format("{0}/{1}", m_endNum, m_totalNum);
			m_callback();
			m_callback = null;
		}
	}
	
	private IEnumerator showUnlockEvent()
	{
		m_textMesh.text = Language.Get("UI_ACHIEVE", "in_game");
		AudioManager.Instance.PlaySoundEffect(Audio.UI_BOOST_UNLOCK);
		
		m_lock.Play();
		yield return new WaitForSeconds(0.6f);
		m_lock.gameObject.SetActive(false);
		var _popScript = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_ZONE_COMPLETE_COLLECTION, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockZoneComplete;
		_popScript.setZone(m_mapId);
		
		// Subscribed after the popup opens; the handler removes itself before invoking the
		// callback, so it runs once.
		Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent += onShownUnlockDone;
	}
	
	private void onShownUnlockDone()
	{		
		Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent -= onShownUnlockDone;
		if (m_callback != null)
		{
			m_callback();
			m_callback = null;
		}
	}
	
	public void setButtonEnabled(bool _onOff)
	{
		m_collider.enabled = _onOff;
	}

	protected void onFinalCollectionRewardClicked()
	{
		AudioManager.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		var _popScript = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_COLLECTION_INFO, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockFinalCollectionInfo;
		_popScript.setMapId(m_mapId);
	}
}
