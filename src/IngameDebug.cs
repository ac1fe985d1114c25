/*
 * Draws a developer-only debug overlay and menu that cheat the game state through GameMaster and
 * HudMessage. Awake decides whether debugging is allowed and loads the item, trigger and clue
 * lists from IcarusProjectSettings. The backquote key then toggles the overlay. OnGUI runs on
 * every GUI event and draws an FPS label plus either a DBG button or the menu. DrawDebugMenu
 * redraws the page chosen by dbgState, which persists between frames, so buttons only change
 * dbgState and the next pass draws the new page. blockInput stays true while the menu is drawn and
 * is cleared only by CloseDebug.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameDebug : MonoBehaviour 
{
 	public GUISkin GUISKIN;
    /// <summary>
    /// Set only by the backquote key; while false, OnGUI draws nothing at all.
    /// </summary>
    private bool debugGUIEnabled;	
	private bool allowDebug;
	private AutoTester tester;

	/// <summary>
	/// When true, OnGUI draws the full menu in place of the small DBG button.
	/// </summary>
	private bool dbgMenuActive;
	/// <summary>
	/// Set to true on every pass that draws the menu and reset by CloseDebug, so it reflects
	/// whether the menu is open.
	/// </summary>
	public bool blockInput;

    public string[] AllValidItems;
    public string[] AllTriggers;
    /// <summary>
    /// Labels for the Triggers page, one per entry of AllTriggers with the same index, rebuilt on
    /// every pass of that page.
    /// </summary>
    public string[] TriggersTexts;
	
	/// <summary>
	/// The pages of the debug menu; Main is the first value, so an unset dbgState shows the main
	/// page.
	/// </summary>
	private enum debugMenuState
	{
		Main,
		ItemAdd,
		ItemRemove,
		Clues,
		Triggers,
		Chapter,
		Locations,
		ChapterSelect,
		AutoTester
	}

	private debugMenuState dbgState;
	
	/// <summary>
	/// Holds "All" at index 0 followed by the chapter IDs, so grid index i means chapter i-1; both
	/// the clue filter and the Chapters page index into it.
	/// </summary>
	private string[] DBGclueChapters;
	private string[] DBGallClues;
	
	/// <summary>
	/// Index into DBGclueChapters for the Clues page filter; 0 shows every clue.
	/// </summary>
	private int DBGselectedClueChapter;
	private int DBGselectedChapter;

	/// <summary>
	/// Kept in a field because the confirmation callback reads it when the dialog is answered, not
	/// when the jump is requested.
	/// </summary>
	private int chapterJumpIndex;
	
	/// <summary>
	/// Scroll position shared by the ItemAdd, ItemRemove and Clues pages.
	/// </summary>
	private Vector2 itemScroll = new Vector2();
	private Vector2 triggerScroll = new Vector2();
	
    private Vector2 locScroll = new Vector2();
    /// <summary>
    /// Scene names passed unchanged to GameMaster.LoadScene; their order is the order of the
    /// two-column teleport grid.
    /// </summary>
    protected string[] LocationNames = {"001_Platform","002_MailCart1","003_MailCart2", "004_Out_of_Train", "005_Compartments1", "006_Compartments2", "007_Compartments3", 
        "008_Compartments4", "009_RestCar1", "010_RestCar2", "011_Paris1", "012_Paris2", "013_Boulevard", "014_Reception", "015_Hallway", "016_HotelRoom", "017_Garden", 
        "018_SHack", "019_GalleryFront", "020_GalleryGatehouse", "021_GalleryRepository", "022_EntertainmentCar", "023_CloakRoom", "024_SleepingCar", "025_SleepingCar2",
    "026_OnTheRoof", "027_SleepingCarRoof", "028_MaintenanceShaft", "029_ObservationRoof", "030_ObservationPlatform", "031_ObservationCar", "032_Tunnel", "033_Hill",
    "034_DeerStand", "035_ReadingCar", "036_ApartmentCar", "037_ServiceRoom", "038_Apartment", "039_Bathroom", "040_SleepingCarCompartment", "041_Budapest", "042_BudapestStation",
    "043_SideStreet", "044_Hotel", "045_HotelCorridor", "046_Room101", "047_Room102", "048_IrishBar", "049_Kitchen", "050_Hole", "051_Tunnel", "052_Bank", "016_HotelRoomEpilogue",
    "053_DiningCar1", "054_DiningCar2", "055_ServiceCar", "055_ServiceCarZoom", "056_CoalWagon", "057_Locomotive"};


    /// <summary>
    /// Only the index of a chosen label is passed to GameMaster.Instance.DBG_ChapterLoad; the text
    /// is used for display and logging.
    /// </summary>
    private string[] ChapterSavePoints = {"Chap1 start", "Chap1 finish", "Chap2 start", "Chap2 end", "Chap3 start", "Chap3 end"};


	private void Awake () 
	{
		// Debugging is allowed by default only in development builds or the editor.
		allowDebug = Debug.isDebugBuild || Application.isEditor;
        try
        {
            string[] args = System.Environment.GetCommandLineArgs();
            // Element 0 of GetCommandLineArgs is the program itself, so "-dev" is recognised only
            // as the first real argument.
            if (args.Length > 1 && args[1] == "-dev")
            {
                Debug.Log("DEVELOPER MODE ACTIVATED!");
                allowDebug = true;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Command line arguments failed!" + ex.Message);
        }
		// Runs after the flags are set, so the lists are ready whether or not debugging is
		// allowed.
		DBG_Init();
	}

	private void Update()
	{
		if (allowDebug && Input.GetKeyDown(KeyCode.BackQuote))
		{
			debugGUIEnabled=!debugGUIEnabled;
			// Toggling also collapses the menu and unblocks input, so reopening the overlay shows
			// the DBG button again.
			CloseDebug();
		}
	}

	private void CloseDebug()
	{
		blockInput = false;
		dbgMenuActive = false;
	}


	
	private void DBG_Init()
	{
	    AllValidItems = IcarusProjectSettings.GetAllValidItems();					
        AllTriggers = IcarusProjectSettings.GetAllTriggers();					
        // Sized to match AllTriggers, so the Triggers page can fill it by index.
        TriggersTexts = new string[AllTriggers.Length];

        List<string> allItems = new List<string>(AllValidItems);
        // Items are sorted with the default string comparer so the add-item grid is alphabetical.
        allItems.Sort();
        AllValidItems = allItems.ToArray();


        string[] chapters = IcarusProjectSettings.GetChapterIDs();
        // One extra slot for "All"; for chapters {A, B} this gives {"All", "A", "B"}.
        DBGclueChapters = new string[chapters.Length+1];
        DBGclueChapters[0] = "All";
        for (int i = 0; i < chapters.Length; i++)
        {
            DBGclueChapters[i + 1] = chapters[i];
        }

        DBGallClues = IcarusProjectSettings.GetAllValidClues();		
	}


    /// <summary>
    /// Shows a YES/OKCANCEL confirmation and closes the menu at once; the chapter load runs only
    /// inside the callback, and only when the answer is YES.
    /// </summary>
    private void ChapterJump(int idx)
    {
        chapterJumpIndex = idx;
        HudMessage.ShowMessage("Debug", "Chapter jump to " + ChapterSavePoints[idx] + "?",
                  delegate(int mes, HudMessage.MessageType rval)
                  {
                      if (rval == HudMessage.MessageType.YES)
                      {
                          Debug.Log("Chapter jump to " + ChapterSavePoints[chapterJumpIndex]);
                            GameMaster.Instance.DBG_ChapterLoad(chapterJumpIndex);
                      }                      
                  }, 0, HudMessage.MessageType.OKCANCEL); //we can still use okcancel for debug menu...
        dbgState = debugMenuState.Main;

        CloseDebug();
    }

	/// <summary>
	/// Adds the AutoTester component on first use and reuses it afterwards; both buttons start a
	/// test with a different type, then return to Main and close the menu.
	/// </summary>
	private void DrawAutoTester()
	{
		if (GUILayout.Button("Hint tester"))
		{
			if (tester == null)
			{
				tester = gameObject.AddComponent<AutoTester>();
			}
			
			tester.TesterStartup(AutoTester.TestTypeEnum.HintBased);
			dbgState = debugMenuState.Main;
			CloseDebug();
		}

		if (GUILayout.Button("Random hint tester"))
		{
			if (tester == null)
			{
				tester = gameObject.AddComponent<AutoTester>();
			}
			
			tester.TesterStartup(AutoTester.TestTypeEnum.RandomHintBased);
			dbgState = debugMenuState.Main;
			CloseDebug();
		}

		if (GUILayout.Button("Back"))
		{
			dbgState = debugMenuState.Main;
		}
	}
	
	/// <summary>
	/// Called on every OnGUI pass while the menu is open; each GUILayout.Button returns true only
	/// on the pass that handles its click.
	/// </summary>
	private void DrawDebugMenu()
	{	
		blockInput = true;
        // Area starts a quarter in from the left and top, is half the screen wide and 70% high; at
        // 1920x1080 that is x 480, y 270, 960 by 756.
        GUILayout.BeginArea(new Rect(Screen.width*0.25f,Screen.height*0.25f, Screen.width*0.5f,Screen.height*0.7f), GUI.skin.box);
		GUILayout.Label("DEBUG MENU");	
		
		switch (dbgState)
		{
				
			case debugMenuState.AutoTester:
				DrawAutoTester();
				break;
				
			case debugMenuState.ChapterSelect:
                for (int i = 0; i < ChapterSavePoints.Length; i++)
                {
                    if (GUILayout.Button(ChapterSavePoints[i]))
                    {
                        ChapterJump(i);
                    }
                }               			
				
				if (GUILayout.Button("Back"))
				{
					dbgState = debugMenuState.Main;
				}
				break;
				
            case debugMenuState.Locations:
                locScroll = GUILayout.BeginScrollView(locScroll);                
                // Passing -1 as the selection highlights no cell, so the grid returns -1 until a
                // cell is clicked and then returns that cell's index.
                int loc = GUILayout.SelectionGrid(-1,LocationNames,2);
                if (loc != -1)
                {
                    Debug.Log("Teleporting to location " + LocationNames[loc]);
                    // The menu state is reset and the menu closed before the scene load starts.
                    dbgState = debugMenuState.Main;
                    CloseDebug();
                    GameMaster.LoadScene(LocationNames[loc],true);
                }
                GUILayout.EndScrollView();

                if (GUILayout.Button("Back"))
                {
                    dbgState = debugMenuState.Main;
                }
                break;
                								
			case debugMenuState.Main:
                if (GUILayout.Button("Force Save"))
				{
					GameMaster.UpdateSaveGame(true);
			  	}			  

                // The toggle reads and writes GameMaster.HintCheat directly on every pass.
                GameMaster.HintCheat = GUILayout.Toggle(GameMaster.HintCheat, "Hint cheat");

                if (GUILayout.Button("Reset location"))
                {
                    HudMessage.ShowMessage("Debug", "Do you want to reset the location?",
                   delegate(int mes, HudMessage.MessageType rval)
                   {
                       if (rval == HudMessage.MessageType.YES)
                       {
                           Debug.Log("Reset location!");
                           GameMaster.Instance.DBG_ResetLocation();
                       }                       
                   }, 0, HudMessage.MessageType.OKCANCEL);

                    // The menu closes as soon as the dialog is shown; the reset runs only from the
                    // callback on YES.
                    CloseDebug();
                }
                if (GUILayout.Button("Reset game"))
                {
                    HudMessage.ShowMessage("Debug", "Do you want to reset the game?",
                   delegate(int mes, HudMessage.MessageType rval)
                   {
                       if (rval == HudMessage.MessageType.YES)
                       {
                           Debug.Log("Reset game!");
                           GameMaster.Instance.DBG_ResetGame();
                       }                       
                   }, 0, HudMessage.MessageType.OKCANCEL);
                    CloseDebug();
                }

                if (GUILayout.Button("Chapter jump"))
					{
						dbgState = debugMenuState.ChapterSelect;
					}

                if (GUILayout.Button("Clear Inventory"))
                {
                    HudMessage.ShowMessage("Debug", "Do you want to clear the inventory?",
                  delegate(int mes, HudMessage.MessageType rval)
                  {
                      if (rval == HudMessage.MessageType.YES)
                      {
                          Debug.Log("Inventory clear!");
                          // Clearing the list alone is not enough: the inventory view and the held
                          // item are refreshed as well.
                          GameMaster.Instance.Inventory.Clear();
                          GameMaster.Instance.UpdateInventory(false);
                          GameMaster.Instance.ClearHeldItem(false);
                      }                      
                  }, 0, HudMessage.MessageType.OKCANCEL);

                    CloseDebug();
                }
                				
                if (GUILayout.Button("Add item"))
				{
					dbgState = debugMenuState.ItemAdd;
				}
				
			  	if (GUILayout.Button("Remove Item"))
			  	{
			  		dbgState = debugMenuState.ItemRemove;
			  		// Each of these pages starts from the top by resetting itemScroll.
			  		itemScroll = new Vector2();
			  	}
			  
			  	if (GUILayout.Button("Trigger"))
			  	{
			  		dbgState = debugMenuState.Triggers;
			  		itemScroll = new Vector2();
			  	}
			  	
			  	if (GUILayout.Button("Clues"))
			  	{
			  		dbgState = debugMenuState.Clues;
			  		itemScroll = new Vector2();
			  	}
			  	
			  	
			  	if (GUILayout.Button("Teleport"))
			  	{
			  		dbgState = debugMenuState.Locations;			  		
			  	}
			  	
			  	if (GUILayout.Button("Chapters"))
			  	{
			  		dbgState = debugMenuState.Chapter;
			  		
			  		// Preselects the grid cell that matches the current chapter; if none matches,
			  		// DBGselectedChapter keeps its previous value.
			  		for (int i =0; i < DBGclueChapters.Length;i++)
			  		{
			  			if (GameMaster.CurrentChapter == DBGclueChapters[i] )
			  			{
			  				DBGselectedChapter = i;
			  				break;
			  			}
			  		}
			  	}

                if (GUILayout.Button("Autotesters"))
                {
                    dbgState = debugMenuState.AutoTester;
                }

                if (GUILayout.Button("All diaries"))
                {
                    GameMaster.AddAllDiaries();
                }
				break;
				
			case debugMenuState.Chapter:
				GUILayout.Label("CHAPTERS");
                GUILayout.Label("Note: Only chapter setting changes here!");
				// SelectionGrid returns the current selection unless a cell is clicked, so
				// SetChapter runs only on an actual change.
				int startChapter = GUILayout.SelectionGrid(DBGselectedChapter,DBGclueChapters,4);
			
				 if (startChapter != DBGselectedChapter)
				{
					DBGselectedChapter = startChapter;
					GameMaster.SetChapter(DBGclueChapters[startChapter]);
				}
				
				if (GUILayout.Button("Back"))
				{
					dbgState=debugMenuState.Main;
				}
				break;		
				
			
			case debugMenuState.Clues:	
				GUILayout.Label("CLUES");
				GUILayout.Label("CHAPTER:");
				DBGselectedClueChapter = GUILayout.SelectionGrid(DBGselectedClueChapter,DBGclueChapters,4);
			
			  	itemScroll = GUILayout.BeginScrollView(itemScroll);
			  		
			  	foreach (string clue in DBGallClues)	
			  	{
			  		// Index 0 ("All") shows every clue; any other index shows only clues whose
			  		// chapter equals the selected entry.
			  		if (DBGselectedClueChapter != 0)
			  		{
				  		if (IcarusProjectSettings.GetClueChapter(clue) != DBGclueChapters[DBGselectedClueChapter])
				  		{
				  			continue;
				  		}
			  		}	
			  		
			  		bool has = GameMaster.HasClue(clue);
			  		bool hasnew = GUILayout.Toggle(has,clue);
			  		
			  		// The toggle is compared with the real state, so a clue is added or removed
			  		// only on the pass where the user flips it.
			  		if (hasnew == true && has == false)
			  		{
			  			GameMaster.AddClue(clue);
			  		}
			  		else if (hasnew == false && has == true)
			  		{
			  			GameMaster.RemoveClue(clue);
			  		}			  		
			  	}
			  		  
        		GUILayout.EndScrollView();
        		
				if (GUILayout.Button("Back"))
				{
					dbgState=debugMenuState.Main;
				}
				break;	
        			
        	
			
			case debugMenuState.Triggers:
				triggerScroll = GUILayout.BeginScrollView(triggerScroll);
			
			
				for (int i = 0; i < TriggersTexts.Length;i++)
				{					
					// Rebuilt from the trigger name every pass, so a trigger "T" that evaluates
					// true shows as "T(ON)" and the suffix never piles up.
					TriggersTexts[i] = AllTriggers[i];
					
					TriggersTexts[i] += (GameMaster.EvalTrigger(AllTriggers[i]) == true) ? "(ON)" : "(OFF)";
				}
			
				int itrg = GUILayout.SelectionGrid(-1,TriggersTexts,2);
				if ( itrg !=-1)
				{
                    // Clicking a cell flips the trigger to the opposite of its current value.
                    GameMaster.SetTrigger(AllTriggers[itrg], !GameMaster.EvalTrigger(AllTriggers[itrg]));
				}
			               
	  			GUILayout.EndScrollView();
        		if (GUILayout.Button("Back"))
				{
					dbgState=debugMenuState.Main;
				}
        		
			  	break;			  
			  	
			  	
			case debugMenuState.ItemAdd:
			  	GUILayout.Label("Choose item to add");
			  	
			  	itemScroll = GUILayout.BeginScrollView(itemScroll);
			  	
			  	// Adding an item goes through GameMaster.PickItem, then returns to Main and closes
			  	// the menu.
			  	int itemIndex = GUILayout.SelectionGrid(-1,AllValidItems,2);
			  	if (itemIndex != -1)
			  	{
			  		dbgState=debugMenuState.Main;
                    GameMaster.PickItem(AllValidItems[itemIndex]);
                    CloseDebug();
			  	}
			  	
			  	GUILayout.EndScrollView();
			  	
			  	if (GUILayout.Button("Back"))
				{
					dbgState=debugMenuState.Main;
				}

			  	break;			  
			  	
			case debugMenuState.ItemRemove:

			  	GUILayout.Label("Choose item to remove");
			  	itemScroll = GUILayout.BeginScrollView(itemScroll);
			  	
			  	for (int i = 0; i < GameMaster.Instance.Inventory.Items.Count; i++)
			  	{
			  		string item = GameMaster.Instance.Inventory.Items[i].ItemText;
			  	
			  		if (GUILayout.Button(item))
			  		{
			  			// int.MaxValue asks for every unit of that item ID to be removed, not one
			  			// from a stack.
			  			GameMaster.RemoveItem(GameMaster.Instance.Inventory.Items[i].Data.ID, int.MaxValue);
			  			dbgState = debugMenuState.Main;
			  			CloseDebug();
			  		}
			  	}
			  	
			  	GUILayout.EndScrollView();
			  	
			  	if (GUILayout.Button("Back"))
				{
					dbgState=debugMenuState.Main;
				}
			  	
			  	
			  	
			  	break;
		}	
			
		// Drawn under every page, so the menu can be closed from anywhere.
		if (GUILayout.Button("Close debug"))
		{
			CloseDebug();
		}
		
		GUILayout.EndArea();
	}

	/// <summary>
	/// Top-left 100 by 30 pixel box for the FPS readout.
	/// </summary>
	Rect FPSRect = new Rect(0, 0, 100, 30);
	private void OnGUI()
	{
        // The custom skin is applied on every pass before anything is drawn.
        GUI.skin = GUISKIN;
        if (debugGUIEnabled)
        {
            // The int cast truncates, so 59.9 FPS shows as 59.
            GUI.Label(FPSRect, "FPS: " + ((int)GameMaster.Instance.FPS));

            if (dbgMenuActive)
            {
                DrawDebugMenu();
            }
            else
            {
                // A 70 by 70 button in the top-right corner opens the menu.
                if (GUI.Button(new Rect(Screen.width - 70, 0, 70, 70), "DBG"))
                {
                    dbgMenuActive = true;
                }
            }

        }
	}
}
