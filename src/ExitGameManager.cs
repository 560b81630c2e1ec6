using System.Collections.Generic;
using UnityEngine;

[Prefab]
public class ExitGameManager : Singleton<ExitGameManager> {
    private const string title = "Exit game?";
    private const string description = "Your progress will be saved.";

    // Stuff related to window controls
    private List<EventDelegate> exitConfirmedDelegates_m;
    private List<EventDelegate> exitCanceledDelegates_m;

    // Pause state before exit window shows up
    private bool gameplayWasPaused_m;
    private bool exitWindowVisible_m;
    
    // Initialize singleton
    public override void PreInitialize()
	{
		
	}
	
    public override void Initialize()
    {
        // Delegates are built once and reused for every dialog shown.
        exitConfirmedDelegates_m = new List<EventDelegate> { new EventDelegate(OnExitConfirmed) };
        exitCanceledDelegates_m = new List<EventDelegate> { new EventDelegate(OnExitCanceled) };
    }

    // Update is called once per frame
    void Update ()
    {
        // On pressing escape
        if (Input.GetKeyDown(KeyCode.Escape) && !exitWindowVisible_m)
        {
            // Pause gameplay in background
            GameObject levelOverMgrGo_l =
                GameObject.Find("Level Over Manager");

            if (null != levelOverMgrGo_l)
            {
                LevelManager levelMgr_l = levelOverMgrGo_l.GetComponent<LevelManager>();

                if (null != levelMgr_l)
                {
                    // Remember whether play was already paused, so cancelling the dialog does not
                    // resume a game the player had paused before.
                    gameplayWasPaused_m = levelMgr_l.isGamePaused;
                    levelMgr_l.PauseGame();
                }
            }

            // Show confirmation window (yes/no)
            Singleton<UIWindowManager>.Instance.
                ShowConfirmationWindow(title, description, exitConfirmedDelegates_m, exitCanceledDelegates_m);

            // Set after showing the window; while true, further escape presses are ignored, so
            // only one dialog opens at a time.
            exitWindowVisible_m = true;
        }
    }

    // Called when exit is confirmed
    public void OnExitConfirmed()
    {
        Application.Quit();

        // Application.Quit does nothing in the editor, so the flag is cleared to let escape open
        // the dialog again.
        exitWindowVisible_m = false;

    }

    // Called when exit is aborted
    public void OnExitCanceled()
    {
        // Restore previous state
        // Recover gameplay if was active before showing confirmation
        GameObject levelOverMgrGo_l =
            GameObject.Find("Level Over Manager");

        if (null != levelOverMgrGo_l)
        {
            LevelManager levelMgr_l = levelOverMgrGo_l.GetComponent<LevelManager>();

            // Resume only if play was running when escape was pressed; if the level manager is
            // missing, nothing is resumed.
            if ((null != levelMgr_l) && (!gameplayWasPaused_m))
            {
                levelMgr_l.ContinueGame();
            }
        }

        exitWindowVisible_m = false;
    }
}
