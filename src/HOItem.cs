/*
 * A clickable hidden-object scene item that uses its type and the master screen's current tool
 * state to decide whether a click takes it, picks it up to carry around, or counts as a bad use.
 * OnMouseClick checks Taken, Blocker and the master's CanBeTaken, then IsCorrectState routes the
 * click to Take or PickItem. Take fills assembly slots first and marks the item taken only once
 * none remain, then reports to HOScreen.HOMaster, whose answer chooses between flying to the
 * inventory and fading out. The flight runs in Update as a chain: scale pulse, straight flight to
 * the HUD slot, a second pulse, then ReportPickingFinished and fade-out. Blood and fingerprint
 * items are taken in Update instead, when a button is pressed over their detector sprite under the
 * matching tool. The taken flag is saved and loaded as an XML node.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HOItem : ScreenObject
{
    public enum HOItemType
    {
        Standard,
        Blocker,
        Usable,
        Blood,
        Fingerprint,
        Darkness,
        UsableInScreen,
        Enabler,
        VisualOnly
    }

    /// <summary>
    /// Speed in world units per second; flight time is distance divided by this, so a 500-unit trip
    /// lasts 0.5 seconds.
    /// </summary>
    private const float flySpeed = 1000;

    public AudioClip CustomSound;
    public HOItemType ItemType = HOItemType.Standard;
    public bool IsLastObject = false;

    public HOItem RequiredTakenItem;

    public HOIcon Icon; // The icon of this item - used for the inventory
    public HOItem Blocker; // If this is set, then this item cannot be taken unless the blocker is taken first
    public HOItem RequiredItem; // If this is set, the required item must be used on this to take it.
    /// <summary>
    /// AssemblyItems and AssemblyScreenItems are parallel arrays: slot i accepts the icon of
    /// AssemblyItems[i] and enables AssemblyScreenItems[i] once filled, so both need the same
    /// length.
    /// </summary>
    public HOItem[] AssemblyItems;
    public ScreenObject[] AssemblyScreenItems;
    public HOItem EnablesItem;

    protected Sprite FoundSprite; // Used for blood/fingerprint objects - sprite will apear when item is picked
    public bool Taken;
    /// <summary>
    /// True while a UsableInScreen item follows the mouse after PickItem.
    /// </summary>
    protected bool Picked = false;
    protected GameObject PickEffect;
    /// <summary>
    /// Sprites that were clickable when the item was picked, made clickable again by
    /// ReturnPickedItem.
    /// </summary>
    protected List<Sprite> CurrentColliders = new List<Sprite>();


    private bool flying = false;
    private Vector3 flyVector;
    private float flyTimer = 0;
    protected Sprite MouseDetector;
    public GameObject NonPickableArt;
    public bool NoRecenterOnStartup;

    protected int resetCount;

    /// <summary>
    /// scaleEffect is the pulse before the flight and scaleEffect2 the pulse after landing;
    /// scaleTimer counts seconds into the current pulse.
    /// </summary>
    private bool scaleEffect;
    private bool scaleEffect2;
    private float scaleTimer;
    protected Vector3 SavedPosition;

    public HOScreen HOMaster
    {
        get
        {
            return HOScreen.HOMaster;
        }
    }

    /// <summary>
    /// Returns the first slot whose item icon matches the held icon and whose screen object is not
    /// yet enabled, so a repeated icon fills the next empty slot; -1 if no match or all matches are
    /// filled.
    /// </summary>
    private int AssemblyItemIndex(HOIcon it)
    {
        for (int i = 0; i < AssemblyItems.Length; i++)
        {
            if (it != AssemblyItems[i].Icon)
            {
                continue;
            }
            if (AssemblyScreenItems[i].IsEnabled)
            {
                continue;
            }
            return i;
        }
        return -1;
    }

    /// <summary>
    /// Counts unfilled slots; zero when there are no assembly items.
    /// </summary>
    private int RemainingItems
    {
        get
        {
            int retVal = 0;
            for (int i = 0; i < AssemblyItems.Length; i++)
            {
                if (AssemblyScreenItems[i].IsEnabled)
                {
                    continue;
                }
                retVal++;
            }
            return retVal;
        }
    }

    /// <summary>
    /// With two assembly slots, the first correct drop fills slot 0 and returns because
    /// RemainingItems is 1; the second brings it to 0 and the item is then taken as a whole.
    /// </summary>
    public void Take(bool playSound = true)
    {
        if (playSound && CustomSound != null)
        {
            SoundManager.PlaySound(CustomSound);
        }
        if (AssemblyItems.Length > 0)
        {
            int itIndex = AssemblyItemIndex(HOMaster.HeldItem);
            if (itIndex == -1)
            {
                return;
            }
            // The slot is filled before the report, so the master sees it no longer waiting.
            AssemblyScreenItems[itIndex].IsEnabled = true;
            HOMaster.ReportItemTaken(this, AssemblyItems[itIndex]);
            if (RemainingItems > 0)
            {
                return;
            }
        }
        // Set before reporting so any later click stops at the Taken check in OnMouseClick.
        Taken = true;
        if (EnablesItem != null)
        {
            EnablesItem.FadeIn();
        }
        if (NonPickableArt != null)
        {
            NonPickableArt.SetActive(false);
        }
        
        // Reporting with null means the whole item; a true result leads to the inventory flight,
        // false to a plain fade-out. The default sound plays only on the true path and only when
        // no custom sound already played above.
        if (HOMaster.ReportItemTaken(this, null))
        {
            if (playSound && CustomSound == null)
            {
                SoundManager.PlaySound(GameMaster.Instance.HOItemSound);
            }
            
            // An OnCustomHOTake handler replaces the built-in flight or fade and returns early, so
            // OnHOTake is not fired on that path.
            if(CustomScript != null && CustomScript.HasEvent("OnCustomHOTake"))
            {
            	CustomScript.FireEvent("OnCustomHOTake");
            	return;
            }
            else
            {
            	TakeToInventory();
            }
        }
        else
        {
            if (CustomScript != null && CustomScript.HasEvent("OnCustomHOTake"))
            {
                CustomScript.FireEvent("OnCustomHOTake");
                return;
            }
            else
            {
                FadeOut();                
            }
        }
        if (CustomScript != null)
        {
            CustomScript.FireEvent("OnHOTake");
        }        
    }

    /// <summary>
    /// Called from Update when the first scale pulse ends; the position is stored so OnFadeOutEnd
    /// can put the item back, and the pick effect is attached at the item's local origin on the HUD
    /// layer.
    /// </summary>
    protected void StartFly()
    {
        SavedPosition = myTrans.position;
        
        var emitter = Instantiate(HOScreen.PickEffectPrefab, myTrans.position, Quaternion.identity) as GameObject;
        emitter.transform.parent = gameObject.transform;
        emitter.transform.localPosition = new Vector3(0, 0, 0);
        PickEffect = emitter;
        
        emitter.SetLayerRecursively(LayerMask.NameToLayer("HUD"));
        flying = true;
    }

    /// <summary>
    /// Makes the item unclickable, works out the unit direction and travel time to its inventory
    /// slot and starts the first scale pulse; Update moves it only after that pulse. Without a slot
    /// it just fades out.
    /// </summary>
    public void TakeToInventory()
    {
        // Clear up all colliders
        foreach (Sprite it in AllSprites)
        {
            if (it.IsClickable)
            {
                it.IsClickable = false;
            }
        }
        
        HOItemSlot slot = HOMaster.HUD.GetByIcon(Icon);
        if (slot == null)
        {
            Debug.LogError("No slot for me in the inventory!!!");
            FadeOut();
            return;
        }
        Vector3 targetCenter = slot.Center;
        Vector3 flyPoint = Center;

        flyVector = targetCenter - flyPoint;
        float dist = flyVector.magnitude;
        flyVector /= dist;

        // A slot 800 units away gives a flight of 0.8 seconds.
        flyTimer = dist / flySpeed;


        scaleTimer = 0;
        scaleEffect = true;

        // Moved to the HUD layer and lifted out of any zoom view to its parent, so the zoom
        // rechecks its sprites without this item.
        gameObject.SetLayerRecursively(LayerMask.NameToLayer("HUD"));
        ZoomView zv = AssignedZoom;
        if (zv != null)
        {
            transform.parent = zv.transform.parent;
            zv.RecheckSprites();
        }

    }

    protected void FailClick()
    {
        if (CustomScript != null)
        {
            CustomScript.FireEvent("OnFailClick");
        }
    }

    protected void WrongItem()
    {
        Debug.Log("Wrong item", this);
        if (CustomScript != null && CustomScript.HasEvent("OnWrongItem"))
        {
            CustomScript.FireEvent("OnWrongItem");
        }
        else
        {
            GameMaster.ShowBlackBar(TextBase.GetText("WRONGITEM"));
        }
    }

    /// <summary>
    /// Clears a tool state the item does not accept; a wrong held item shows the wrong-item
    /// message, and an empty hand fires OnFailClick.
    /// </summary>
    protected void BadUse()
    {
        Debug.Log("bad use on item " + name + " master state is " + HOMaster.State.ToString(), this);
        switch (HOMaster.State)
        {
            case HOScreen.HOState.Finger:
            case HOScreen.HOState.Blood:
                // If you're using fingerprint / bloody hand over something, you can reset to none, at the same time
                HOMaster.State = HOScreen.HOState.Empty;
                break;

            case HOScreen.HOState.Flashlight:
                // Clear back to none
                GameMaster.ShowBlackBar(TextBase.GetText("HOSCREEN_02_G"));
                HOMaster.State = HOScreen.HOState.Empty;
                break;

            case HOScreen.HOState.Magnifier:
                // Clear back to none silently
                HOMaster.State = HOScreen.HOState.Empty;
                break;

            case HOScreen.HOState.Item:
                // Not the correct item
                WrongItem();
                break;

            case HOScreen.HOState.Empty:
                // Nothing chosen - fail click
                FailClick();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps each type to the tool state it needs. For standard-like types an assembly wins over
    /// RequiredItem, which wins over needing an empty hand; VisualOnly falls through to false.
    /// </summary>
    protected bool IsCorrectState()
    {
        switch (ItemType)
        {
            case HOItemType.Darkness:
                return (HOMaster.State == HOScreen.HOState.Flashlight);

            case HOItemType.Blood:
                return (HOMaster.State == HOScreen.HOState.Blood);

            case HOItemType.Fingerprint:
                return (HOMaster.State == HOScreen.HOState.Finger);

            case HOItemType.UsableInScreen:
                return (HOMaster.State == HOScreen.HOState.Empty);
                
            case HOItemType.Standard:
            case HOItemType.Blocker:
            case HOItemType.Usable:
            case HOItemType.Enabler:
                if (AssemblyItems.Length > 0)
                {
                    if (HOMaster.State != HOScreen.HOState.Item)
                    {
                        return false;
                    }
                    int idx = AssemblyItemIndex(HOMaster.HeldItem);
                    if (idx == -1)
                    {
                        Debug.Log("Wrong index");
                        return false;
                    }
                    return true;
                }
                if (RequiredItem != null)
                {
                    if (HOMaster.State != HOScreen.HOState.Item)
                    {
                        return false;
                    }
                    return (HOMaster.HeldItem == RequiredItem.Icon);
                }
                return (HOMaster.State == HOScreen.HOState.Empty);

        }
        return false;
    }

    /// <summary>
    /// Checks run in order: already taken, blocker not yet taken, then CanBeTaken, which is skipped
    /// for items without an icon and for UsableInScreen. VisualOnly reaches the default case and
    /// counts as a bad use.
    /// </summary>
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (Taken)
        {
            Debug.Log("Already taken!!!!");
            return;
        }
        if (Blocker != null && !Blocker.Taken)
        {
            if (CustomScript != null)
            {
                CustomScript.FireEvent("OnBlockerClick");
            }
            Debug.Log("blocker");
            return;
        }
        if ((Icon != null) && (ItemType != HOItemType.UsableInScreen) && (!HOMaster.CanBeTaken(this)))
        {
            Debug.Log("no ho master");
            return;
        }

        switch (ItemType)
        {
            case HOItemType.Standard:
            case HOItemType.Blocker:
            case HOItemType.Usable:
            case HOItemType.Blood:
            case HOItemType.Fingerprint:
            case HOItemType.Darkness:
            case HOItemType.Enabler:
                if (IsCorrectState())
                {
                    Take(true);
                }
                else
                {
                    Debug.Log("Incorrect state");
                    BadUse();
                }
                break;

            case HOItemType.UsableInScreen:
                if (IsCorrectState())
                {
                    PickItem();
                }
                else
                {
                    Debug.Log("Incorrect state 2");
                    BadUse();
                }
                break;
            default:
                Debug.Log("Unhandled");
                BadUse();
                break;
        }
    }

    /// <summary>
    /// AutoCreateCollider must be set before base.Awake to take effect; blood, fingerprint and
    /// VisualOnly items get none, blood and fingerprint being hit-tested through MouseDetector in
    /// Update. Only Blocker and UsableInScreen show the sparkle.
    /// </summary>
    protected override void Awake()
    {
        if ((ItemType != HOItemType.Blood) && (ItemType != HOItemType.Fingerprint) && (ItemType != HOItemType.VisualOnly))
        {
            AutoCreateCollider = true;
        }
        base.Awake();
        switch (ItemType)
        {
            case HOItemType.Standard:
                DontShowSparkle = true;
                break;
            case HOItemType.Blocker:
            case HOItemType.UsableInScreen:
                DontShowSparkle = false;
                break;
            default:
                DontShowSparkle = true;
                break;
        }
        if ((ItemType == HOItemType.Blood) || (ItemType == HOItemType.Fingerprint))
        {
            // The found sprite is looked up by "_detect$", then by "finger", and stays hidden
            // until the item is taken.
            FoundSprite = GetSprite("_detect$", true);
            if (FoundSprite == null)
            {
                FoundSprite = GetSprite("finger", true);
            }
            if (FoundSprite == null)
            {
                Debug.Log("Can't find found sprite for " + name, this);
            }
            else
            {
                FoundSprite.Hidden = true;
            }
            MouseDetector = GetSprite("MouseDetect", false);
            if (MouseDetector == null)
            {
                Debug.Log("Can't find detector sprite for " + name, this);
            }
        }
        // Recentering happens before the position is saved, so SavedPosition is the recentered
        // one.
        if ((ItemType != HOItemType.UsableInScreen) && (!NoRecenterOnStartup))
        {
            Recenter();
        }

        SavedPosition = myTrans.position;
    }

    /// <summary>
    /// Taken is true only when a Taken node exists; the item it enables stays disabled until this
    /// one is taken.
    /// </summary>
    public override void OnCustomLoad(XMLNode objectNode)
    {
        Taken = (objectNode.FindNode("Taken") != null);

        if ((EnablesItem != null) && (!Taken))
        {
            EnablesItem.IsEnabled = false;
        }
    }

    public override void OnCustomSave(XMLNode objectNode)
    {
        // Deleting first keeps a single Taken node and leaves none for an untaken item.
        objectNode.DeleteNode("Taken");
        if (Taken)
        {
            objectNode.AddNode("Taken");
        }
        if (AssemblyItems.Length > 0)
        {
            objectNode.FindOrCreateNode("AssemblyNode");
        }
    }

    /// <summary>
    /// Disables the enabled item and every assembly slot; Taken itself is not cleared here.
    /// </summary>
    public override void OnCustomScreenReset()
    {
        if (EnablesItem != null)
        {
            EnablesItem.IsEnabled = false;
        }
        foreach (ScreenObject so in AssemblyScreenItems)
        {
            so.IsEnabled = false;
        }
    }

    /// <summary>
    /// True during any stage of the inventory animation.
    /// </summary>
    public bool IsBeingPicked()
    {
        return scaleEffect || scaleEffect2 || flying;
    }

    /// <summary>
    /// Runs after the updates so the hand-picked cursor wins each frame while the item is carried.
    /// </summary>
    private void LateUpdate()
    {
        if (Picked)
        {
            MouseCursor.Instance.CurrentType = MouseCursor.MouseCursorType.HandPicked;
        }
    }

    /// <summary>
    /// Puts the faded item back where it started, undoing the flight.
    /// </summary>
    protected override void OnFadeOutEnd()
    {
        base.OnFadeOutEnd();
        
        myTrans.position = SavedPosition;
    }

    /// <summary>
    /// While picked, the item follows the mouse at z -5 and nothing else runs that frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Picked)
        {
            float xCoord = InputManager.Instance.MouseX;
            float yCoord = InputManager.Instance.MouseY;
            SceneCamera.Instance.FromScreenSpace(ref xCoord, ref yCoord);
            myTrans.position = new Vector3(xCoord, yCoord, -5);

            return;
        }
        else
        {
            if (scaleEffect || scaleEffect2)
            {
                scaleTimer += Time.deltaTime;
                // After one second the scale returns to 1; the first pulse then starts the flight,
                // the second reports picking finished, removes the effect and fades out.
                if (scaleTimer > 1)
                {
                    myTrans.localScale = new Vector3(1, 1, 1);
                    if (scaleEffect)
                    {
                        StartFly();
                    }
                    else
                    {
                        HOMaster.ReportPickingFinished(this);
                        if (PickEffect != null)
                        {
                            Destroy(PickEffect);
                        }
                        FadeOut();
                    }
                    scaleEffect = false;
                    scaleEffect2 = false;
                }
                else
                {
                    // s = 1.2 + 0.5·sin(2πt): at t 0.25 it is 1.7, at 0.75 it is 0.7. The first
                    // pulse runs from t 0, the second starts at 0.5 and so only shrinks to 0.7 and
                    // returns to 1.2.
                    float s = 1.2f + 0.5f * Mathf.Sin(scaleTimer * Mathf.PI * 2);
                    myTrans.localScale = new Vector3(s, s, 1);
                }

                return;
            }
            if (flying)
            {
                Vector3 pos = myTrans.position;
                pos += flyVector * Time.deltaTime * flySpeed;
                // The flight stays at z 0 whatever the start depth.
                pos.z = 0;
                myTrans.position = pos;
                flyTimer -= Time.deltaTime;
                // Once the travel time runs out the second pulse starts half-way through its
                // cycle.
                if (flyTimer < 0)
                {
                    flying = false;

                    scaleEffect2 = true;
                    scaleTimer = 0.5f;
                }

                return;
            }

            // Blood and fingerprint items are taken when a button is pressed over the detector
            // sprite while the matching tool is active, revealing the found sprite first.
            if (InputManager.Instance.AnyButton && !Taken)
            {
                if (((ItemType == HOItemType.Blood) && (HOMaster.State == HOScreen.HOState.Blood)) ||
                    ((ItemType == HOItemType.Fingerprint) && (HOMaster.State == HOScreen.HOState.Finger)))
                {
                    float xCoord = InputManager.Instance.MouseX;
                    float yCoord = InputManager.Instance.MouseY;
                    SceneCamera.Instance.FromScreenSpace(ref xCoord, ref yCoord);
                    if (MouseDetector.PointAreaTest(xCoord, yCoord))
                    {
                        if (FoundSprite != null)
                        {
                            FoundSprite.Hidden = false;
                        }
                        Take();
                    }
                }
            }
        }
    }

    // Pick an item but stay in the scene (for example, wrench)
    protected void PickItem()
    {
        // Halves the cursor, tells the master, and disables every clickable sprite while
        // remembering them so ReturnPickedItem can restore exactly those.
        MouseCursor.Instance.SetScale(0.5f);
        
        HOMaster.ReportScreenUsablePicked(this);
        SavedPosition = myTrans.position;
        Picked = true;
        CurrentColliders.Clear();
        foreach (Sprite it in AllSprites)
        {
            if (it.IsClickable)
            {
                CurrentColliders.Add(it);
                it.IsClickable = false;
            }
        }
    }

    // Place the picked item back
    protected void ReturnPickedItem()
    {
        // Restores cursor scale, position and the remembered colliders.
        MouseCursor.Instance.SetScale(1f);
        
        myTrans.position = SavedPosition;
        Picked = false;
        foreach (Sprite it in CurrentColliders)
        {
            it.IsClickable = true;
        }
    }

    // This is when UI button is pressed - reset to original state.
    public void SetToEmptyState()
    {
        if (Picked)
        {
            ReturnPickedItem();
        }
    }

    /// <summary>
    /// Moves the pivot to the smallest z among the item's sprites; with no sprites minKid stays
    /// MaxValue and the pivot is left alone.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        float minKid = Single.MaxValue;
        foreach(Sprite sprite in AllSprites) {
            float newKid = sprite.transform.position.z;
            if(newKid < minKid)
                minKid = newKid;
        }

        if(minKid != Single.MaxValue) {
            Vector3 pos = transform.position;
            pos.z = minKid;
            Utils.SetPivot(transform, pos);
        }
    }
}
