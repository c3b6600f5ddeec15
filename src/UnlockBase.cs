/*
 * Base behaviour for a queued popup window: it animates in, can close itself after a timer, and
 * animates out before destroying its object. UnlockSystem calls ReadyThePop to hide it, sets
 * m_popMethod, then calls OpenThePop when its turn comes. Closing runs CloseThePop, then
 * DestroyThePop, then TerminatePop when the out-tween ends, and TerminatePop asks UnlockSystem to
 * open the next pop. All tweens and the timer use real time, so popups still run while the game's
 * time scale is zero. Subclasses fill in content and override the sound hooks.
 */
using UnityEngine;
using Holoville.HOTween;

public class UnlockBase : MonoBehaviour {
    public GameObject       m_popBg                 = null;
    public tk2dBaseSprite   m_popBlackBg            = null;

    /// <summary>
    /// UnlockSystem.OpenPop sets this after ReadyThePop; only OpenThePop and DestroyThePop read it,
    /// to pick which tween to run.
    /// </summary>
    [HideInInspector]
    public UnlockSystem.UnlockPopupMethod m_popMethod = UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER;

    public GameObject       m_popMain               = null;
    protected bool          m_isAnimating           = false;
    /// <summary>
    /// When true, OpenThePop starts the countdown, so the pop closes itself m_stayTime seconds
    /// after opening.
    /// </summary>
    public bool             m_goForNext             = true;

    public GameObject       m_shineObj              = null;

    public float            m_stayTime              = 3.0f;
    protected float         m_timer                 = 0.0f;
    protected float         m_lastTime              = 0.0f;

    /// <summary>
    /// Per-frame callback run by Update; null means nothing runs, and GoForNext installs updateTime
    /// here.
    /// </summary>
    protected GlobalDefination.onVoidFunction m_update          = null;

    virtual protected void Start() {}
    virtual public void ReadyThePop() {
        m_update                = null;
        m_isAnimating           = false;

        gameObject.SetActive(false);
    }

    virtual protected void PlaySoundSfx() {}
    virtual protected void PlayCloseSoundSfx() {}

    /// <summary>
    /// HOTween.From animates from the given value to the current one, so the window grows from zero
    /// scale, or slides in from one screen height above or one screen width to the left of where it
    /// rests.
    /// </summary>
    virtual public void OpenThePop() {
        m_isAnimating = true;

        OnShowActivePop();
        PlaySoundSfx();

        if(m_popMethod == UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER)
            HOTween.From( m_popMain.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(OnAppearingDone).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1.0f));
        else if(m_popMethod == UnlockSystem.UnlockPopupMethod.TOP_TO_CENTER)
            HOTween.From( m_popMain.transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.up * ScreenManager.Instance.Height).Ease(EaseType.EaseOutBack).OnComplete(OnAppearingDone).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1.0f));
        else if(m_popMethod == UnlockSystem.UnlockPopupMethod.LEFT_TO_CENTER)
            HOTween.From( m_popMain.transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.left * ScreenManager.Instance.Width).Ease(EaseType.EaseOutBack).OnComplete(OnAppearingDone).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1.0f));

        // Fades the dark backdrop to black at 40% alpha over the same half second.
        HOTween.To( m_popBlackBg.GetComponent<tk2dBaseSprite>(), 0.5f, new TweenParms().Prop("color", new Color(0.0f, 0.0f, 0.0f, 0.4f)).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1.0f));

        if( m_goForNext )
            GoForNext();
    }

    void Update() {
        if (m_update != null)
            m_update();
    }

    /// <summary>
    /// Adds real time between frames instead of Time.deltaTime, so the countdown goes on at time
    /// scale zero. With m_stayTime 3, the first frame after more than 3 seconds closes the pop.
    /// m_update is cleared first so CloseThePop runs only once.
    /// </summary>
    void updateTime() {
        float delta = Time.realtimeSinceStartup - m_lastTime;
        m_timer += delta;

        m_lastTime = Time.realtimeSinceStartup;
        
        if (m_timer > m_stayTime) {
            m_update = null;
            CloseThePop();
        }
    }

    /// <summary>
    /// Resetting m_lastTime to now keeps time spent before opening out of the first delta.
    /// </summary>
    protected void GoForNext()
    {
        m_update = updateTime;
        m_timer = 0.0f;
        m_lastTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The pop leaves UnlockSystem's list before its close tween; TerminatePop removes it again
    /// later, which does nothing once it is gone.
    /// </summary>
    virtual public void CloseThePop() {
        Singleton<UnlockSystem>.Instance.RemovePopFromList(this);
        DestroyThePop();
    }

    virtual public void OnBackPressed()
    {
        CloseThePop();
    }

    /// <summary>
    /// Skips the close tween and sound, but TerminatePop still asks UnlockSystem to open the next
    /// pop.
    /// </summary>
    virtual public void CloseThePopImmediately()
    {
        Singleton<UnlockSystem>.Instance.RemovePopFromList(this);
        TerminatePop();
    }

    /// <summary>
    /// Mirrors the opening: the window shrinks to zero scale or slides back out with EaseInBack,
    /// the backdrop fades to transparent, and TerminatePop runs when the window tween ends.
    /// </summary>
    virtual public void DestroyThePop() {
        m_isAnimating = true;
        PlayCloseSoundSfx();

        if(m_popMethod == UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER)
            HOTween.To( m_popMain.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(TerminatePop).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1.0f));
        else if(m_popMethod == UnlockSystem.UnlockPopupMethod.TOP_TO_CENTER)
            HOTween.To( m_popMain.transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.up * ScreenManager.Instance.Height).Ease(EaseType.EaseInBack).OnComplete(TerminatePop).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1.0f));
        else if(m_popMethod == UnlockSystem.UnlockPopupMethod.LEFT_TO_CENTER)
            HOTween.To( m_popMain.transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.left * ScreenManager.Instance.Width).Ease(EaseType.EaseInBack).OnComplete(TerminatePop).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1.0f));

        HOTween.To( m_popBlackBg.GetComponent<tk2dBaseSprite>(), 0.5f, new TweenParms().Prop("color", new Color(0.0f, 0.0f, 0.0f, 0.0f)).UpdateType(UpdateType.TimeScaleIndependentUpdate).TimeScale(1.0f));
    }

    /// <summary>
    /// Hides the pop but keeps it in UnlockSystem's list, so CheckNextPop can open it again later.
    /// </summary>
    virtual public void HideThePop() {
        m_isAnimating = true;
        onHidePop();
    }

    /// <summary>
    /// The pop must leave the list before CheckNextPop runs, or CheckNextPop would reopen this same
    /// pop at the head; the object is destroyed last.
    /// </summary>
    virtual protected void TerminatePop() {
        Singleton<UnlockSystem>.Instance.RemovePopFromList(this);
        Singleton<UnlockSystem>.Instance.CheckNextPop();
        DestroyImmediate(gameObject);
    }
    
    virtual protected void OnShowActivePop()
    {
        gameObject.SetActive(true);
    }

    virtual protected void onHidePop()
    {
        m_isAnimating = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when the opening tween ends and clears the flag so close input is accepted.
    /// </summary>
    virtual protected void OnAppearingDone()
    {
        m_isAnimating = false;
    }
}
