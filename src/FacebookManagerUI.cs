/*
 * Shows and hides two fading panels, a login/logout progress notice and a save-sync conflict
 * prompt, under one shared uiRoot. Each show or hide enables its own tween, disables the opposite
 * one and starts from the panel's current alpha. Each show counts one open window, and each
 * finished hide tween counts one closed. uiRoot stays active while the count is above zero.
 */
using UnityEngine;

public class FacebookManagerUI : MonoBehaviour {

	public GameObject uiRoot;
    public UIPanel syncPanel;
	public TweenAlpha showSyncWarningTween;
	public TweenAlpha hideSyncWarningTween;

    public  UIPanel loggingPanel;
    public TweenAlpha showLoggingPanelTween;
    public TweenAlpha hideLoggingPanelTween;
    public UILabel fbLogLabel;
    private readonly string fbLogInText = "Logging in, wait a moment";
    private readonly string fbLogOutText = "Logging out, wait a moment";

    /// <summary>
    /// Counts windows shown and not yet finished hiding. For example, logging shown gives 1, then
    /// sync shown gives 2; the logging hide finishing gives 1 and the root stays on; the sync hide
    /// finishing gives 0 and the root turns off.
    /// </summary>
    private int windowsOpen = 0;

    public ISaveService saveService;

    void Awake()
    {
        // Starts hidden, matching a windowsOpen of zero.
        uiRoot.SetActive(false);
    }

    public void showLoggingUI(LoggingType lt)
    {
        // A show that cuts a running hide short keeps the window that hide would have closed.
        if (!hideLoggingPanelTween.enabled)
        {
            OnWindowOpened();
        }

        fbLogLabel.text = (lt == LoggingType.LogIn) ? fbLogInText : fbLogOutText;
        hideLoggingPanelTween.enabled = false;   
        showLoggingPanelTween.enabled = true;
        // Starting from the current alpha lets a show that interrupts a hide carry on from where
        // the fade is, instead of jumping.
        showLoggingPanelTween.from = loggingPanel.alpha;
        showLoggingPanelTween.Play(true);
    }

    public void hideLoggingUI()
    {
        showLoggingPanelTween.enabled = false;
        hideLoggingPanelTween.enabled = true;
        hideLoggingPanelTween.from = loggingPanel.alpha;
        hideLoggingPanelTween.Play(true);
    }

    public void OnHideLoggingUITweenFinished()
    {
        OnWindowClosed();
    }

    public void showSyncUI()
    {
        if (!hideSyncWarningTween.enabled)
        {
            OnWindowOpened();
        }
        hideSyncWarningTween.enabled=false;
		showSyncWarningTween.enabled=true;
        showSyncWarningTween.from = syncPanel.alpha;
        showSyncWarningTween.Play(true);
    }

    public void hideSyncUI()
    {
        showSyncWarningTween.enabled=false;
        hideSyncWarningTween.enabled=true;
        hideSyncWarningTween.from = syncPanel.alpha;
        hideSyncWarningTween.Play(true);
    }

    public void SyncConflictWindowYesClicked()
    {
		FacebookManager fbManager = Singleton<FacebookManager>.Instance;

        // If no cloud save is held, a fresh one from saveService is loaded and written back
        // instead.
        if(fbManager.cloudSave==null)
        {
            fbManager.cloudSave = saveService.GetNew();
        }
        Singleton<GameStateManager>.Instance.Load(fbManager.cloudSave);
        fbManager.SaveGameToCloud(fbManager.CloudSavingFailedAtSyncing, false);
        fbManager.saveGameSynced = true;
        hideSyncUI();
    }

    public void SyncConflictWindowNoClicked()
    {
        Singleton<FacebookManager>.Instance.Logout();
        hideSyncUI();
    }

    public void OnHideSyncUITweenFinished()
    {
        OnWindowClosed();
    }

    public void setActive(bool active)
    {
        uiRoot.SetActive(active);
    }

    /// <summary>
    /// Every open must be paired with exactly one finished hide tween, or uiRoot will never be
    /// hidden again; a show during a running hide therefore opens nothing.
    /// </summary>
    private void OnWindowOpened()
    {
        setActive(true);
        windowsOpen++;
    }

    private void OnWindowClosed()
    {
        // Runs once per finished hide tween; the root is deactivated only when the last open
        // window closes.
        windowsOpen--;
        if (windowsOpen == 0)
        {
            setActive(false);
        }
    }
}
