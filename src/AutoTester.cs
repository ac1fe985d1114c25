/*
 * Drives the game automatically while active. On each tick of a coroutine it first clears anything
 * in the way (a playing movie, a tutorial window) and waits until input is enabled. It then acts
 * on the current screen type. On location, hidden-object and clueboard screens it dismisses
 * chapter text, skips a running puzzle, advances or answers dialogue, or else clicks what the
 * game's hint query returns. TesterStartup sets IsActive and starts the routine; a key press in
 * Update or a failure clears IsActive, and the loop exits when it next wakes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class AutoTester : MonoBehaviour
{

    /// <summary>
    /// Selects which hint query StandardTest uses once no dialogue is active: HintBased calls
    /// GetHint with its defaults, RandomHintBased passes the extra arguments false and true.
    /// </summary>
    public enum TestTypeEnum
    {
        HintBased,
        RandomHintBased,
    }

    public TestTypeEnum TestType;

    /// <summary>
    /// Seconds waited after each DoTest call; it is read again on every loop pass, so a change
    /// applies from the next wait.
    /// </summary>
    public float TestSpeed = .5f;

    // Counts the starts, so a routine of a stopped run ends when it wakes after a new start.
    private int runCount;

    public bool IsActive
    {
        get;
        set;
    }

    /// <summary>
    /// Ignored while already active, so a second call changes neither TestType nor starts a second
    /// routine. Example: start (runCount 1), stop, then start again within one wait; the old
    /// routine holds 1 while runCount is 2, so it exits when it wakes.
    /// </summary>
    public void TesterStartup(TestTypeEnum type)
    {
        if (IsActive)
        {
            return;
        }

        TestType = type;
        IsActive = true;
        StartCoroutine(TesterRoutine(++runCount));
    }

    /// <summary>
    /// Runs one step at once, then one per TestSpeed seconds, until IsActive is false or a newer
    /// start has raised runCount.
    /// </summary>
    IEnumerator TesterRoutine(int run)
    {
        while (IsActive && run == runCount)
        {
            DoTest();
            yield return new WaitForSeconds(TestSpeed);
        }
    }

    /// <summary>
    /// Logs an error and ends the run; the routine finishes its current wait and then exits.
    /// </summary>
    void FailTest(string error)
    {
        Debug.LogError("TESTER FAILURE! " + error);
        IsActive = false;
    }

    void ReportTest(string str, Object obj = null)
    {
        Debug.Log("Tester:" + str, obj);
    }

    /// <summary>
    /// Hidden-object and clueboard screens use the same step as a normal location.
    /// </summary>
    void HOTester()
    {
        StandardTest();
    }

    void ClueBoardTester()
    {
        StandardTest();
    }

    /// <summary>
    /// Each call performs at most one action, in priority order: chapter text, puzzle, dialogue,
    /// then a hint click. Returning after an early action gives the game a full TestSpeed wait to
    /// react before the next check.
    /// </summary>
    void StandardTest()
    {
        // if there's an in-game hint button highlighted, disable it
        if (GameMaster.Instance.AdventureHUD.ChapterText.IsEnabled)
        {
            GameMaster.Instance.AdventureHUD.ChapterText.IsEnabled = false;
            ReportTest("Clearing case text");
            return;
        }

        if (GameMaster.PuzzleActive)
        {
            ReportTest("Puzzle active - skipping");
            // Boing! Puzzle running!
            GameMaster.PuzzleSkip();
            return;
        }

        // we should probably do convo logic first, work our way down
        if (DialogueManager.Instance != null && DialogueManager.IsActive)
        {

            // Visible text in the black bar or a held item means a line is showing, so a click
            // advances it.
            if (!string.IsNullOrEmpty(Blackbar.VisibleText) || !string.IsNullOrEmpty(GameMaster.HeldItemID))
            {
                // we have a dialog going on
                ReportTest("Skip talk");
                DialogueManager.Instance.OnMouseClick(null, 0, 0);
            }
            else if (DialogueManager.ResponseCount != 0)
            {
                // With no visible line but responses on offer, one is picked at random.
                ReportTest("Random response");
                DialogueManager.RandomResponse();
            }
            else
            {
                // stop that NPC from talking
                var npc = DialogueManager.CurrentNPC;
                // With neither text nor responses, the dialogue is ended through its NPC; a null
                // NPC is only logged, and the next tick meets the same state.
                if (npc != null)
                {
                    ReportTest("Stopping dialogue");
                    npc.StopDialogue(false);
                }
                else
                {
                    Debug.LogError("No npc?!");
                }
            }
        }
        else
        {
            // Only reached when no dialogue is active; a TestType not listed does nothing.
            switch (TestType)
            {
                case TestTypeEnum.HintBased:
                    HintClick();
                    break;

                case TestTypeEnum.RandomHintBased:
                    RandomHintClick();
                    break;
            }
        }
    }

    /// <summary>
    /// The secondary object is clicked before the primary; a null primary ends the run even if the
    /// secondary was already clicked. With no hint returned, WaitingForHint separates a pending
    /// hint (logged, retried next tick) from no hint at all (run fails).
    /// </summary>
    void HintClick()
    {
        ScreenObject scObj, targObj;

        // Note that the default states here don't check for active puzzle states,
        // so the generic puzzle state tester above will be used.
        if (GameMaster.GetHint(out scObj, out targObj))
        {
            if (targObj != null)
            {
                ReportTest("Secondary item " + targObj.name, targObj);
                targObj.OnMouseClick(null, 0, 0);
            }
            if (scObj != null)
            {
                ReportTest("Clicking " + scObj.name, scObj);
                scObj.OnMouseClick(null, 0, 0);
            }
            else
            {
                FailTest("Primary object returned is null!");
            }
        }
        else
        {
            if (GameMaster.WaitingForHint)
            {
                Debug.Log("Waiting for HO hint to become active...");
            }
            else
            {
                FailTest("No hints were found!!!");
            }
        }
    }

    void RandomHintClick()
    {
        ScreenObject scObj, targObj;
        // Same flow as HintClick; only the two extra GetHint arguments differ.
        if (GameMaster.GetHint(out scObj, out targObj, false, true))
        {
            if (targObj != null)
            {
                ReportTest("Secondary item " + targObj.name, targObj);
                targObj.OnMouseClick(null, 0, 0);
            }
            if (scObj != null)
            {
                ReportTest("Clicking " + scObj.name, scObj);
                scObj.OnMouseClick(null, 0, 0);
            }
            else
            {
                FailTest("Primary object returned is null!");
            }
        }
        else
        {
            if (GameMaster.WaitingForHint)
            {
                Debug.Log("Waiting for HO hint to become active...");
            }
            else
            {
                FailTest("No hints were found!!!");
            }
        }
    }

    void DoTest()
    {
        // The step ends after stopping a movie, so the screen behind it is handled on the next
        // tick.
        if (FSMoviePlayer.IsPlaying)
        {
			FSMoviePlayer.StopVideo();
			ReportTest("stopping video");
			return;
        }
        // Closing the tutorial does not return, so this tick goes on to the input check.
        if (TutorialWindow.IsActive)
        {
            TutorialWindow.Close(true);
        }

        // don't do anything until we get back our input
        if (!GameMaster.Instance.InputActive)
            return;

        // MainMenu and NotInitialized end the run; Map returns to the previous location to be
        // tested next tick; any other screen type does nothing.
        switch (GameMaster.Instance.CurrentScreenType)
        {
            case GameMaster.GameScreenType.NormalLocation:
                StandardTest();
                break;

            case GameMaster.GameScreenType.HOScreen:
                HOTester();
                break;

            case GameMaster.GameScreenType.Clueboard:
                ClueBoardTester();
                break;

            case GameMaster.GameScreenType.MainMenu:
                FailTest("Can't test main menu!");
                break;

            case GameMaster.GameScreenType.Map:
                ReportTest("Returning from the map");
                // map screen shouldn't be active
                GameMaster.ReturnToPreviousLocation();
                break;

            case GameMaster.GameScreenType.NotInitialized:
                FailTest("Current screen not initialized!");
                break;
        }
    }

    /// <summary>
    /// Any key clears IsActive, but the routine ends only at its next wake.
    /// </summary>
    void Update()
    {
        if (!IsActive)
        {
            return;
        }

        if (Input.anyKeyDown)
        {
            // disable tester
            Debug.Log("Deactivating tester...");
            IsActive = false;
        }
    }

    void OnGUI()
    {
        if (IsActive)
        {
            GUI.Label(new Rect(0, 50, 200, 30), "TESTING ACTIVE, PRESS ANY KEY TO STOP!");
        }
    }
}
