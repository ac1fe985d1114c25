/*
 * Runs a hidden-object screen. Awake builds the HUD from the "HOHUD" resource, hides every HOIcon
 * and collects every HOItem in the scene. OnCustomLoad or OnCustomScreenReset then seeds
 * RemainingItems, and UpdateInventory moves those items into HUD slots while the HUD accepts them.
 * Items call back through ReportItemTaken, ReportScreenUsablePicked and ReportPickingFinished,
 * which update the taken and used name lists that OnCustomSave writes and the end-of-scene check
 * reads. The same state drives tool modes, the rapid-click penalty, hint selection and leaving the
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class HOScreen : ScreenObject
{
    /// <summary>
    /// Blood and Finger show a blocker sprite and close the zoom. Flashlight makes background
    /// clicks show a message. The other values are only stored.
    /// </summary>
    public enum HOState
    {
        Empty=0,
        Flashlight=1,
        Finger=2,
        Blood=3,
        Magnifier=4,
        Item=5,
    };

    public Sprite ToolBlockerSprite;
    public Sprite BloodToolBlockerSprite;

    public bool NoToolkit = false;

    /// <summary>
    /// Cached by HOMaster. It stays null until the first lookup finds an HOScreen.
    /// </summary>
    protected static HOScreen _instance;

    protected HOState _state;
    protected HOIcon _heldItem;
    public int OriginalScreenWidth;

    /// <summary>
    /// Resolved through HOMaster, so any object can reach the pick effect without holding a
    /// reference.
    /// </summary>
    public static GameObject PickEffectPrefab
    {
        get { return HOScreen.HOMaster.HUD.PickEffect; }
    }

    public static HOScreen HOMaster
    {
        get
        {
            
            // The scene search repeats on each access for as long as no HOScreen exists.
            if (_instance == null) 
            {
                _instance = (HOScreen)GameObject.FindObjectOfType(typeof(HOScreen));
            }

            return _instance;
        }
    }

    public HOHud HUD;
    /// <summary>
    /// The setter first clears with SetToEmptyState(false), so it never re-enters itself. Blood and
    /// Finger then unhide the blocker sprite that the clear has just hidden.
    /// </summary>
    public HOState State
    {
        get { return _state; }
        set
        {
            SetToEmptyState(false);
            _state = value;
            switch (value)
            {
                case HOState.Blood:

                    if (BloodToolBlockerSprite != null)
                    {
                        BloodToolBlockerSprite.Hidden = false;
                    }
                    GameMaster.CloseZoom();
                    break;
                case HOState.Finger:
                    if (ToolBlockerSprite != null)
                    {
                        ToolBlockerSprite.Hidden = false;
                    }
                    GameMaster.CloseZoom();
                    break;
            }
        }
    }
    public HOIcon HeldItem
    {
        get { return _heldItem; }
        set { _heldItem = value; }
    }

    public string PreviousLocation;
    /// <summary>
    /// True only while the item's icon is in the HUD inventory. An item with no icon logs an error
    /// and is allowed.
    /// </summary>
    public bool CanBeTaken(HOItem item)
    {
        if (item.Icon == null)
        {
            Debug.LogError("item "+item.name+" doesn't have icon set!",item);
            return true;
        }
      return  HUD.ItemInInventory(item.Icon);

    }

    
    /// <summary>
    /// Resets the HUD, releases the in-screen held item and hides both blocker sprites. With true
    /// it also assigns State = Empty, whose setter calls back here with false. The clearing
    /// therefore runs twice, but the recursion stops after one level.
    /// </summary>
    private void SetToEmptyState(bool setinteralstate = true)
    {
        HUD.SetEmptyState();
        if (ScreenHeldItem != null)
        {
            ScreenHeldItem.SetToEmptyState();
        }
        this.ScreenHeldItem = null;
        if(setinteralstate)
        State = HOState.Empty;

        if (ToolBlockerSprite != null)
        {
            ToolBlockerSprite.Hidden = true;
        }

        if (BloodToolBlockerSprite != null)
        {
            BloodToolBlockerSprite.Hidden = true;
        }
    }

    /// <summary>
    /// Opening a zoom resets the rapid-click count and drops any held tool or item.
    /// </summary>
    public void ReportZoomOpened()
    {
        this.misClickCount = 0;
        SetToEmptyState(true);
    }

    private HOItem ScreenHeldItem;

    /// <summary>
    /// State is set before ScreenHeldItem because the setter's clear nulls ScreenHeldItem. In the
    /// reverse order the picked item would be lost at once.
    /// </summary>
    public void ReportScreenUsablePicked(HOItem item)
    {

       
        this.misClickCount = 0;
        State = HOState.Item;
        HeldItem = item.Icon;
        if (HeldItem == null)
        {
            Debug.LogError("Picked item without fake icon!!!");
        }
        ScreenHeldItem = item;
    }

    /// <summary>
    /// Runs only once no untaken item still needs this usable. The usable is recorded as used and
    /// consumed: in-screen usables through Take(false), all others through the HUD and
    /// RemainingItems. The held state is then cleared.
    /// </summary>
    protected void CheckRequiredItem(HOItem item)
    {

        if (!UsesLeft(item))
        {


            UsedItems.Add(item.name);
            if (item.ItemType == HOItem.HOItemType.UsableInScreen)
            {

                item.Take(false);
            }
            else
            {
                RemoveItem(item);
            }
            SetToEmptyState(true);



        }
    }

    /// <summary>
    /// Returns whether the taken item's tool should be enabled. Assembly targets return false
    /// early, without being recorded or triggering the finish check.
    /// </summary>
    public bool ReportItemTaken(HOItem item, HOItem usedItem=null)
    {
        
        this.misClickCount = 0;
        bool enableTool = false;
        // Finger and Blood modes survive a take. In other modes only an item with no RequiredItem
        // clears here, because CheckRequiredItem clears for the rest.
        switch (State)
        {
            case HOState.Finger:
            case HOState.Blood:
                break;
            default:

                if (item.RequiredItem == null)
                {
                    SetToEmptyState(true);
                }
                break;
        }

        
        if (item.RequiredItem != null)
        {

            CheckRequiredItem(item.RequiredItem);
        }

        // usedItem is the piece just placed into an assembly slot. It is consumed once no open
        // slot or requirement still needs it.
        if (item.AssemblyScreenItems.Length > 0)
        {
            CheckRequiredItem(usedItem);
            return false;
        }

        // Only names from AllItems are recorded, and only recorded names are saved.
        if (AllItems.Contains(item))
        {
            TakenItems.Add(item.name);
        }


        // Usable items always enable their tool. Other items enable it only while their icon sits
        // in the inventory.
        if (item.ItemType == HOItem.HOItemType.Usable)
        {
            enableTool = true;
        }
        else
        {
            
            if (item.Icon != null)
            {
                
                enableTool = HUD.ItemInInventory(item.Icon);
            }
        }

        // The scene finishes once every inventory item has been dealt into the HUD and the HUD is
        // empty again.
        if(RemainingItems.Count==0&&HUD.IsEmpty)
        {
            FinishScene();
        }

        UpdateInventory();
        return enableTool;
        
    }

   
    /// <summary>
    /// Called after the pick animation. A Usable becomes active in the HUD; any other item leaves
    /// both the HUD and RemainingItems.
    /// </summary>
    public void ReportPickingFinished(HOItem item)
    {
        if (item.ItemType == HOItem.HOItemType.Usable)
        {
            HUD.EnableUsableObject(item.Icon);
        }
        else
        {
            RemoveItem(item);
        }
        
        if (RemainingItems.Count == 0 && HUD.IsEmpty)
        {
            FinishScene();
        }
        

    }

    /// <summary>
    /// Names of taken AllItems entries, saved as a ';'-joined list.
    /// </summary>
    protected List<string> TakenItems=new List<string>(); 


    /// <summary>
    /// Returns the HUD's removal result, or false for an item with no icon. The inventory refills
    /// only when the removal freed a slot.
    /// </summary>
    protected bool RemoveItem(HOItem item)
    {
        bool result = false;
        if (item.Icon != null)
        {
           result= HUD.RemoveItem(item.Icon.name);
        }


        RemainingItems.Remove(item);
        if (HUD.HasEmptySlot)
        {
            UpdateInventory();
        }

        return result;
    }

    /// <summary>
    /// Names of usables that have been consumed, saved alongside TakenItems.
    /// </summary>
    protected List<string> UsedItems=new List<string>();  

    /// <summary>
    /// True while some item that is neither taken nor in TakenItems still names usableItem as its
    /// RequiredItem or has an open assembly slot for it.
    /// </summary>
    protected bool UsesLeft(HOItem usableItem)
    {
        // Scans every HOItem found in Awake, not only AllItems. Items in TakenItems or already
        // Taken no longer hold a claim.
        foreach (HOItem item in AllItemsInScene)
        {
            if (TakenItems.Contains(item.name))
            {

                continue;
            }

            if (item.Taken) continue;
            if (item.RequiredItem == usableItem)
            {
                return true;
            }

            // An assembly slot that still waits for this item keeps it too.
            for(int i=0;i<item.AssemblyItems.Length;i++)
            {
                var assemblyItem = item.AssemblyItems[i];
                // AssemblyScreenItems is indexed in step with AssemblyItems. An enabled screen
                // item marks its slot as filled.
                if (assemblyItem == usableItem&&!item.AssemblyScreenItems[i].IsEnabled)
                {
                    return true;
                }
            }

        }
        return false;
    }

    /// <summary>
    /// Hides the blockers, shifts the screen for width, spawns the HUD and registers icons and
    /// items. base.Awake runs last.
    /// </summary>
    protected override void Awake()
    {

       

        if (ToolBlockerSprite != null)
        {
            ToolBlockerSprite.Hidden = true;
        }


        if (BloodToolBlockerSprite != null)
        {
            BloodToolBlockerSprite.Hidden = true;
        }

        // Centres a screen authored for another width. For example, an OriginalScreenWidth of 1024
        // with a project width of 1366 gives an x offset of 0.5 × 342 = 171.
        if (this.OriginalScreenWidth != 0)
        {
            var actual = IcarusProjectSettings.Instance.ScreenWidth;
            var offset = 0.5f*(actual - OriginalScreenWidth);
            this.transform.position = new Vector3(offset, 0 , 0);
        }

        UnityEngine.Object hudPrefab = Resources.Load("HOHUD");
        GameObject hudCopy = UnityEngine.Object.Instantiate(hudPrefab) as GameObject;
        HUD = hudCopy.GetComponent<HOHud>();
        HUD.LeftFrame.gameObject.SetActive(!NoToolkit);
        // Keyed by GameObject name. Dictionary.Add throws if two icons share a name.
        AllIcons = new Dictionary<string, HOIcon>();
        HOIcon[] allIcons = GameObject.FindObjectsOfType<HOIcon>();
        foreach (HOIcon icon in allIcons)
        {
            AllIcons.Add(icon.name, icon);
            icon.gameObject.SetActive(false);

        }


        HOItem[] allItems = GameObject.FindObjectsOfType<HOItem>();

        AllItemsInScene = new List<HOItem>(allItems);

       base.Awake();
    }


    protected Dictionary<string, HOIcon> AllIcons;

    public List<HOItem> AllItems;

    protected bool IsFinished;

    /// <summary>
    /// Sets the flag that OnCustomSave writes as "Finished", then fires OnFinish on the custom
    /// script when there is one.
    /// </summary>
    protected void FinishScene()
    {
        IsFinished = true;
        if (this.CustomScript != null)
        {
            this.CustomScript.FireEvent("OnFinish");
        }
    }
    /// <summary>
    /// Without forced, an open zoom is only closed, and the call returns while any item is being
    /// picked or the pick animation plays. forced still closes the zoom but skips these waits. A
    /// PreviousLocation is always required.
    /// </summary>
    public void QuitHOScene(bool forced=false)
    {
        if (GameMaster.CurrentZoom != null)
        {
            GameMaster.CloseZoom();
            if (!forced)
            {
                return;
            }
        }

        if (!forced)
        {


            foreach (HOItem item in AllItemsInScene)
            {
                if (item.IsBeingPicked())
                {
                    return;
                }
            }

            if (PickedItemAnimation.IsPlaying)
            {
                return;
            }
        }

        if (String.IsNullOrEmpty(this.PreviousLocation))
        {
            Debug.LogError("no previous location set!!!");
            return;
        }
        GameMaster.LoadScene(PreviousLocation, true);
    }

    public float lastTimeClick;
    /// <summary>
    /// Counts clicks that come within a second of the previous click. Picks and zoom openings reset
    /// it; slow clicks do not.
    /// </summary>
    private int misClickCount;

    /// <summary>
    /// Turning it on plays the misclick sound. Both directions set the global input blocker and the
    /// HUD's dark overlay.
    /// </summary>
    private bool isMisClick
    {
        get
        {
            return _ismisClick;
        }
        set
        {
            if (value)
            {
                SoundManager.PlaySound(HUD.MisClickSound);
            }

            _ismisClick = value;
            GameMaster.Instance.CustomInputBlocker = value;
            HUD.BlackEffectEnabled = value;
        }

    }

    private bool _ismisClick;
    /// <summary>
    /// Seconds left of the penalty, counted down in Update.
    /// </summary>
    private float misClickTimer;

   
    /// <summary>
    /// Handles a background click. Blood and Finger ignore it, Flashlight only shows a message, and
    /// every other state drops the held item before the rapid-click counting.
    /// </summary>
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        switch (this.State)
        {
            case HOState.Blood:
            case HOState.Finger:
                return;
            case HOState.Flashlight:
                GameMaster.ShowBlackBar(TextBase.GetText("HOSCREEN_02_G"));
                return;
            default:
                SetToEmptyState(true);
                break;
        }

        if (Time.realtimeSinceStartup - lastTimeClick < 1.0f)
        {
          misClickCount++;
        }
        

        lastTimeClick = Time.realtimeSinceStartup;

        // Any difficulty other than Normal or Expert keeps int.MaxValue, so the penalty never
        // fires. On Expert, the sixth quick click since the last reset pushes the count to 6 > 5
        // and triggers it.
        int counterTreshold = int.MaxValue;
        switch (GameSettings.Difficulty)
        {
            case GameSettings.DifficultyType.Normal:
                counterTreshold = 10;
                break;
            case GameSettings.DifficultyType.Expert:
                counterTreshold = 5;
                break;

        }
        // The penalty lasts as long as the misclick sound. During that time input is blocked and
        // the cursor wanders randomly.
        if (misClickCount > counterTreshold)
        {
            misClickCount = 0;
            this.lastTimeClick = 0;
            isMisClick = true;
            misClickTimer = HUD.MisClickSound.length;
            MouseCursor.Instance.StartRandomMovement(misClickTimer);
        }
       

    }

    public Transform LeftEdgeTransform;

    /// <summary>
    /// Every HOItem present at Awake. The public AllItems is the inventory list that seeds
    /// RemainingItems.
    /// </summary>
    protected List<HOItem> AllItemsInScene;

    /// <summary>
    /// RemainingItems is rebuilt on every load. With no HOSaves node the screen starts fresh, and a
    /// Finished save leaves the scene straight away.
    /// </summary>
    public override void OnCustomLoad(XMLNode objectNode)
    {
        RemainingItems = new List<HOItem>(AllItems);
        XMLNode saveNode = objectNode.FindNode("HOSaves");
        if (saveNode == null) return;
        if (saveNode.FindNode("Finished") != null)
        {
            IsFinished = true;
            Debug.LogWarning("Loading finished screen, this shouldn't happen!");
            QuitHOScene(false);
            return;
        }


        TakenItems = new List<string>();
        UsedItems = new List<string>();

        XMLNode usedNode = saveNode.FindNode("Used");
        if (usedNode != null)
        {

            string usedString = usedNode.Content;
            // Saved lists end with ';', so "a;b;" splits into "a", "b" and an empty entry that is
            // skipped.
            string[] usedIDs = usedString.Split(';');
            foreach (string id in usedIDs)
            {
                if (String.IsNullOrEmpty(id)) continue;
                UsedItems.Add(id);
            }
        }



        XMLNode takenNode = saveNode.FindNode("Taken");
        if (takenNode != null)
        {



            string takenString = takenNode.Content;
            string[] takenIDs = takenString.Split(';');
            foreach (string id in takenIDs)
            {
                if (String.IsNullOrEmpty(id)) continue; 
                TakenItems.Add(id);
                
                // FindItemById only searches RemainingItems, so a name listed twice finds nothing
                // the second time and is logged.
                var item = FindItemById(id);
                if (item == null)
                {
                    Debug.LogError("Unknown taken item " + id);
                    continue;
                }

                RemoveFromRemaining(id);
                // A taken usable that is not yet used goes back into the HUD enabled. Used usables
                // and all other items are only removed from the HUD.
                if (item.ItemType == HOItem.HOItemType.Usable)
                {
                    if (!UsedItems.Contains(id))
                    {
                        bool success = HUD.AddItem(item.Icon);
                        if (!success)
                        {
                            Debug.LogError("Can't add usable item from the save!");
                        }
                        HUD.EnableUsableObject(item.Icon);
                    }
                    continue;
                }
                HUD.RemoveItem(GetIconName(id));

            }

        }

        // The inventory refill is deferred to the next Update.
        this.performInventoryUpdate = true;
       



    }

    /// <summary>
    /// Looks up the item by name in AllItems. Returns null, with a log, when the item is missing or
    /// has no icon.
    /// </summary>
    private string GetIconName(string itemName)
    {
        foreach (HOItem item in AllItems)
        {
            if(item.name==itemName)
            {
                if(item.Icon==null)
                {
                    Debug.LogError("null icon "+itemName);
                    return null;

                }
                return item.Icon.name;
            }
        }
        Debug.LogWarning("icon name not found!"); return null;
    }

    public bool performInventoryUpdate;

    /// <summary>
    /// Each frame it runs the deferred refill, drops the held state on right click, counts down the
    /// penalty and re-lays out the screen after a resolution change.
    /// </summary>
    protected override void Update()
    {
        if (performInventoryUpdate)
        {
            performInventoryUpdate = false;
            this.UpdateInventory();
        }
        base.Update();

        if (State != HOState.Empty)
        {
            if (InputManager.Instance.RightButtonPressed)
            {
                SetToEmptyState();
            }
        }

        if (isMisClick)
        {
            misClickTimer -= Time.deltaTime;
            if (misClickTimer < 0)
            {
                isMisClick = false;
            }

        }

        // LastScreenWidth starts at 0, so this also runs on the first frame. The screen is moved
        // so its design right edge meets the right edge of the window.
        if (Screen.width != LastScreenWidth || Screen.height != LastScreenHeight)
        {

            LastScreenHeight = Screen.height;
            LastScreenWidth = Screen.width;

            if(LeftEdgeTransform!=null)
            {
                float xPos = Screen.width;
                var yPos = 0.0f;
                SceneCamera.Instance.FromScreenSpace(ref xPos, ref yPos);
                var deltaWidth = xPos - IcarusProjectSettings.Instance.ScreenWidth;
                myTrans.position = new Vector3(deltaWidth, 0, 0);

                // If LeftEdgeTransform has moved left of the window, the screen shifts right by
                // the overshoot so the edge sits at screen x = 0.
                if (SceneCamera.Instance.ToScreenSpace(LeftEdgeTransform.position).x <0)
                {
                    xPos = 0.0f;
                    SceneCamera.Instance.FromScreenSpace(ref xPos, ref yPos);
                    myTrans.position -= new Vector3(LeftEdgeTransform.position.x - xPos, 0, 0); 
                }
            }
        }

    }

    protected int LastScreenWidth;
    protected int LastScreenHeight;

    private void UpdateInventory()
    {
        int i = 0;
        // i only advances on skipped items, because RemoveAt shifts the next item into slot i. A
        // refusal by the HUD, or an item with no icon, ends the pass.
        while (RemainingItems.Count>0&&i<RemainingItems.Count)
        {
            var item = RemainingItems[i];
            if (item.Icon == null)
            {
                Debug.LogError("Item " + item.name + " doesnt have icon set!", item);
                return;
            }

            // Items gated on another item wait until that item is taken. IsLastObject items wait
            // until the HUD is empty.
            if (item.RequiredTakenItem != null&&!item.RequiredTakenItem.Taken)
            {
                i++;
                continue;
            }

            if (item.IsLastObject)
            {
                if (HUD.IsEmpty == false)
                {
                    i++;
                    continue;
                }

            }


            if (HUD.AddItem(item.Icon))
            {
                RemainingItems.RemoveAt(i);

            }
            else
            {
                return ;
            }
        }
    }

    private HOItem FindItemById(string id)
    {
        foreach (HOItem item in this.RemainingItems)
        {
            if (item.name == id) return item;
        }
        return null;
    }

    /// <summary>
    /// Removal goes through FindItemById, so only items still in RemainingItems can be found.
    /// </summary>
    protected void RemoveFromRemaining(string id)
    {
        HOItem item= this.FindItemById(id);
        if (item == null)
        {
            Debug.LogError("Can't find item " + id);
            return;
        }
        RemainingItems.Remove(item);
    }

    protected List<HOItem> RemainingItems;


    /// <summary>
    /// Replaces any earlier HOSaves node. A finished screen writes only the Finished marker.
    /// </summary>
    public override void OnCustomSave(XMLNode objectNode)
    {
        objectNode.DeleteNode("HOSaves", true);
        XMLNode saveNode = objectNode.AddNode("HOSaves");
        if (IsFinished)
        {
            saveNode.AddNode("Finished");
            return;
        }


        XMLNode takenNode = saveNode.AddNode("Taken");
        string takenString = string.Empty;
        foreach (string id in TakenItems)
        {
            // Each name gets a trailing ';'; for example, ["a","b"] becomes "a;b;", which the
            // loader's empty-entry skip expects.
            takenString += id + ";";
        }

        takenNode.Content = takenString;



        XMLNode usedNode = saveNode.AddNode("Used");
        string usedString = string.Empty;
        foreach (string id in UsedItems)
        {
            usedString += id + ";";
        }

        usedNode.Content = usedString;

    }

    /// <summary>
    /// Refills RemainingItems from AllItems and deals items into the HUD. TakenItems and UsedItems
    /// are left as they are.
    /// </summary>
    public override void OnCustomScreenReset()
    {


        this.RemainingItems = new List<HOItem>(AllItems);
        this.UpdateInventory();
    }

    /// <summary>
    /// Decides whether an item can be hinted now. With checkBlocker true, items without icons are
    /// allowed, which is how blockers are tested.
    /// </summary>
    protected bool CheckHint(HOItem item, bool checkBlocker = false)
    {
        if (item.Taken) return false;


        if (item.Icon == null&&!checkBlocker) return false;


        // An item with an icon must already be in the inventory, unless it is UsableInScreen.
        if (item.Icon != null && !HUD.ItemInInventory(item.Icon) && item.ItemType != HOItem.HOItemType.UsableInScreen)
        {
            return false;
        }

        // An item behind a Blocker, Darkness or Enabler is hintable when that blocker itself is.
        // Any other kind of blocker makes it unhintable.
        if (item.Blocker != null && !item.Blocker.Taken)
        {
            //process darkness
            if (item.Blocker.ItemType == HOItem.HOItemType.Blocker ||
                item.Blocker.ItemType == HOItem.HOItemType.Darkness ||
                item.Blocker.ItemType==HOItem.HOItemType.Enabler)
            {
                if(!CheckHint(item.Blocker,true))
                {
                    return false;
                }
                //dont continue as the other item isn't really usable, returns true as truth
                return true;
            }
            return false;
        }


        // A requirement counts when it is usable in the HUD, or when it is UsableInScreen and
        // itself hintable.
        if (item.RequiredItem != null)
        {
            if (HUD.HasUsableItem(item.RequiredItem.Icon))
            {
                return true;
            }
            else
            {
                if (item.RequiredItem.ItemType == HOItem.HOItemType.UsableInScreen)
                {
                    return this.CheckHint(item.RequiredItem,false);
                }
                return false;
            }
        }

        // Hintable when the piece for any open assembly slot is usable in the HUD.
        if (item.AssemblyScreenItems.Length > 0)
        {
            for (int i = 0; i < item.AssemblyItems.Length; i++)
            {
                var assemblyItem = item.AssemblyItems[i];

                if (item.AssemblyScreenItems[i].IsEnabled) continue;
                if (HUD.HasUsableItem(assemblyItem.Icon))
                {
                    return true;
                }
            }
            return false;

        }

        return true;
    }

    /// <summary>
    /// Picks one or two objects to highlight. An item outside the open zoom points at its blocker
    /// or its zoom trigger, and that hint does not reset the hint timer.
    /// </summary>
    protected bool GetHint(HOItem item,out ScreenObject ob1,out ScreenObject ob2)
    {
        if (item.AssignedZoom != GameMaster.CurrentZoom)
        {
            if (item.Blocker != null&&!item.Blocker.Taken)
            {
                return GetHint(item.Blocker, out ob1, out ob2);
            }
            
            //open zoom
            HOZoom zoom = item.AssignedZoom.GetComponent<HOZoom>();
            ScreenObject zoomTrigger = zoom.ZoomTrigger;

            Debug.Log("Showing zoom for item " + item.name,item);
            ob1 = zoomTrigger;
            ob2 = null;
            GameMaster.ResetHintTimerOnUse = false;
            return true;

        }

        if (item.Blocker != null && !item.Blocker.Taken)
        {
            return GetHint(item.Blocker, out ob1, out ob2);
        }

        // Tool items pair the item with the HUD tool of the matching kind.
        switch (item.ItemType)
        {
            case HOItem.HOItemType.Blood:
                ob1 = item;
                ob2 = HUD.GetTool(HOTool.HOToolType.Blood);
                return true;
            case HOItem.HOItemType.Darkness:
                ob1 = item;
                ob2 = HUD.GetTool(HOTool.HOToolType.Flashlight);
                return true;
            case HOItem.HOItemType.Fingerprint:
                ob1 = item;
                ob2 = HUD.GetTool(HOTool.HOToolType.Fingerprint);
                return true;
            default:
                if (item.RequiredItem != null)
                {
                    if (item.RequiredItem.ItemType == HOItem.HOItemType.UsableInScreen)
                    {
                        ob1 = item;
                        ob2 = item.RequiredItem;
                        return true;
                    }

                    // An inventory requirement pairs the item with the HUD slot holding its icon.
                    // The slot may be null, which is only logged.
                    HOItemSlot slot = HUD.GetByIcon(item.RequiredItem.Icon);
                    if (slot == null)
                    {
                        Debug.LogError("FATAL - no icon for required item!");
                    }
                    ob1 = item;
                    ob2 = slot;
                    return true;


                }

                if (item.AssemblyScreenItems.Length > 0)
                {



                    for (int i = 0; i < item.AssemblyItems.Length; i++)
                    {
                        var assemblyItem = item.AssemblyItems[i];
                        if (item.AssemblyScreenItems[i].IsEnabled) continue;
                        
                        if (HUD.HasUsableItem(assemblyItem.Icon))
                        {
                            ob1 = item;
                            ob2 = HUD.GetByIcon(assemblyItem.Icon);
                            return true;
                        }

                    }


                }

                    // Falls back to the item alone.
                    ob1 = item;
                    ob2 = null;
                    return true;
        }



    }


    public bool GetHint(out ScreenObject ob1,out ScreenObject ob2)
    {
        // Inside a zoom, the first hintable zoom item wins. If none is found, the zoom closes and
        // the search repeats.
        if (GameMaster.CurrentZoom != null)
        {
            HOZoom z = GameMaster.CurrentZoom.GetComponent<HOZoom>();
            HOItem[] items = z.ZoomItems;
            foreach (HOItem item in items)
            {
                if(CheckHint(item))
                {
                    return GetHint(item,out ob1,out ob2);
                }
            }
            GameMaster.CloseZoom();
            return GetHint(out ob1, out ob2);
        }
        else
        {

            // Outside a zoom, AllItems is searched in list order.
            foreach (HOItem item in AllItems)
            {
                if (CheckHint(item))
                {
                    return GetHint(item, out ob1, out ob2);
                }
            }
        }


        ob1 = null;
        ob2 = null;



      
        // No hint while an item is mid-pick sets WaitingForHint; otherwise the failure is logged.
        // Both cases return false with null outputs.
        foreach (HOItem item in AllItemsInScene)
        {
            if (item.IsBeingPicked())
            {
                GameMaster.WaitingForHint = true;
                return false;
            }
        }
        Debug.LogError("NO HINT FOUND!!!!");
        return false;
    }

    /// <summary>
    /// Pulses every HOZoomTrigger found and returns how many there were.
    /// </summary>
    public int ShowZoomLocations()
    {
        HOZoomTrigger[] zoomLocations= GameObject.FindObjectsOfType<HOZoomTrigger>();
        int result = 0;
        foreach (HOZoomTrigger trigger in zoomLocations)
        {
            result++;
            trigger.MarkPosition();
        }
        return result;

    }
}
