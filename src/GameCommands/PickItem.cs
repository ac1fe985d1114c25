/*
 * Turns one script line into an inventory, clue, diary, collectible or task action for GameMaster.
 * Compile reads the keyword into Type, Remove, QuietPick and CenterScreen, then reads the ID, an
 * optional count and an optional sound path from the later words. Execute uses those fields to
 * choose a single GameMaster call. The fields are set once in Compile and only read in Execute, so
 * a compiled command runs the same way every time.
 */
using System;
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("PickItem")]
    [CommandCompilerData("PickItemQuiet")]
    [CommandCompilerData("RemoveItem")]
    [CommandCompilerData("AddClue")]
    [CommandCompilerData("PlaceClue")]
    [CommandCompilerData("AddCollectible")]
    [CommandCompilerData("AddDiary")]
    [CommandCompilerData("AddDiaryCenterScreen")]
    [CommandCompilerData("FinishTask")]
    [CommandCompilerData("AddTask")]
    public class PickItem : GameCommand
    {
        /// <summary>
        /// Removal works only for Item and Task; every other type logs an error when Remove is set.
        /// </summary>
        public enum ItemType
        {
            Item,
            Clue,
            Collectible,
            Diary,
            Task,
            PlaceClue
        }

        public bool CenterScreen;
        public bool QuietPick;

        /// <summary>
        /// Defaults to 1; the word "all" sets it to int.MaxValue.
        /// </summary>
        public int Count = 1;
        public string ItemID;
        public bool Remove;
        public ItemType Type;
        /// <summary>
        /// Loaded in Compile from the fourth word; it stays null when that word is missing or is
        /// "null", or when the clip can't be found.
        /// </summary>
        private AudioClip CustomSound;

        public override bool Execute()
        {
            // RemoveItem reaches the Item case and FinishTask the Task case; both set Remove in
            // Compile.
            if (Remove)
                switch (Type)
                {
                    case ItemType.Item:
                        GameMaster.RemoveItem(ItemID, Count);
                        break;
                    case ItemType.Task:
                        GameMaster.FinishTask(ItemID);
                        break;
                    default:
                        Debug.LogError("Wrong item type to remove!");
                        break;
                }
            else
                switch (Type)
                {
                    case ItemType.Clue:
                        // With CenterScreen set, null goes in place of the last clicked sprite, so
                        // nothing ties the clue to a clicked object.
                        GameMaster.AddClue(ItemID, true, CenterScreen ? null : GameMaster.Instance.LastClickedSprite, CustomSound, false);
                        break;
                    case ItemType.PlaceClue:
                        GameMaster.PlaceClue(ItemID);
                        break;
                    case ItemType.Collectible:
                        GameMaster.AddCollectible();
                        break;
                    case ItemType.Diary:
                        GameMaster.AddDiaryEntry(ItemID, CenterScreen ? null : GameMaster.Instance.LastClickedSprite);
                        break;
                    case ItemType.Item:
                        if (QuietPick)
                            GameMaster.PickItemQuiet(ItemID, Count);
                        else
                            GameMaster.PickItem(ItemID, CenterScreen ? null : GameMaster.Instance.LastClickedSprite, Count, CustomSound, false);
                        break;
                    case ItemType.Task:
                        GameMaster.AddTask(ItemID);
                        break;
                }
            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            // "PickItem" has no case here, so Type keeps its default Item and Remove stays false,
            // which gives a normal pickup.
            switch (words[0])
            {
                case "PickItemQuiet":
                    Remove = false;
                    Type = ItemType.Item;
                    QuietPick = true;
                    break;
                case "RemoveItem":
                    Remove = true;
                    Type = ItemType.Item;
                    break;
                case "AddClue":
                    Type = ItemType.Clue;
                    break;
                case "PlaceClue":
                    Type = ItemType.PlaceClue;
                    break;
                case "AddCollectible":
                    Type = ItemType.Collectible;
                    break;
                case "AddDiary":
                case "AddDiaryCenterScreen":
                    Type = ItemType.Diary;
                    break;
                case "FinishTask":
                    Remove = true;
                    Type = ItemType.Task;
                    break;
                case "AddTask":
                    Type = ItemType.Task;
                    break;
            }

            // Only AddDiaryCenterScreen sets the flag; every other keyword clears it.
            switch (words[0])
            {
                case "AddDiaryCenterScreen":
                    CenterScreen = true;
                    break;
                default:
                    CenterScreen = false;
                    break;
            }

            if (Type == ItemType.Collectible)
                return; // No additional words

            // Second command words
            ItemID = words[1];
            // Clue, PlaceClue and Diary return after validation, so only Item and Task go on to
            // read a count and a sound. Task has no validation here.
            switch (Type)
            {
                case ItemType.Clue:
                case ItemType.PlaceClue:
                    if (!IcarusProjectSettings.IsValidClue(ItemID))
                        Debug.LogError("Script contains invalid clue " + ItemID);
                    return;
                case ItemType.Diary:
                    if (!IcarusProjectSettings.IsValidDiaryEntry(ItemID))
                        Debug.LogError("Script contains invalid diary " + ItemID);
                    return;
                case ItemType.Item:
                    if (!IcarusProjectSettings.IsValidInventoryItem(ItemID))
                        Debug.LogError("Script contains invalid inventory item " + ItemID);
                    break;
            }

            if (words.Length <= 2) return;

            // For example, "RemoveItem key 3" gives Count 3 and "PickItem key all" gives
            // int.MaxValue.
            if (words[2] == "all")
                Count = int.MaxValue;
            else if (!int.TryParse(words[2], out Count))
            {
                // A failed int.TryParse leaves Count at 0, and the sound word is not read.
                Debug.LogError("Script contains invalid number for inventory item " + ItemID);
                return;
            }

            // Logged as a plain message, not an error, so compilation carries on with the given
            // count.
            if (Type == ItemType.Item && Count != 1 && !IcarusProjectSettings.IsStackableItem(ItemID))
                Debug.Log("Script contains multiple item pickup for nonstackable item " + ItemID);

            if (words.Length <= 3) return;

            var soundPath = words[3];
            if (soundPath == "null") return;
            // A bare name such as "door" becomes "Sounds/Objects/door"; a path already under
            // "Sounds/" is used unchanged.
            if (!soundPath.StartsWith("Sounds/"))
                soundPath = "Sounds/Objects/" + soundPath;

            var cs = Resources.Load(soundPath, typeof (AudioClip)) as AudioClip;
            if (cs == null) Debug.LogError("Can't find audio file " + soundPath);
            CustomSound = cs;
        }
    }
}
