using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's settings asset (Resources/IcarusProjectSettings.asset): the screen size the game
/// is laid out for, every trigger name, and the inventory items, clues, diary entries and
/// chapters the scripts may name.
/// </summary>
public class IcarusProjectSettings : ScriptableObject
{
	public int ScreenWidth;
	public int ScreenHeight;

	public List<string> Triggers = new List<string>();
	public List<InventoryItem> InventoryItems = new List<InventoryItem>();
	public List<Clue> Clues = new List<Clue>();
	public List<DiaryEntry> DiaryEntries = new List<DiaryEntry>();
	public List<Chapter> Chapters = new List<Chapter>();

	protected static IcarusProjectSettings _instance;

	public static IcarusProjectSettings Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Resources.Load("IcarusProjectSettings") as IcarusProjectSettings;
				if (_instance == null)
				{
					Debug.LogError("Can't load IcarusProjectSettings!");
				}
			}
			return _instance;
		}
	}

	#region Lookups

	/// <summary>
	/// The item's data as the settings hold it (not a copy), or null for an unknown ID.
	/// </summary>
	public static InventoryItem GetInventoryData(string id)
	{
		foreach (InventoryItem item in Instance.InventoryItems)
		{
			if (item.ID == id)
			{
				return item;
			}
		}
		return null;
	}

	public static Clue GetClueData(string id)
	{
		foreach (Clue clue in Instance.Clues)
		{
			if (clue.ID == id)
			{
				return clue;
			}
		}
		return null;
	}

	public static DiaryEntry GetDiaryEntry(string id)
	{
		foreach (DiaryEntry entry in Instance.DiaryEntries)
		{
			if (entry.ID == id)
			{
				return entry;
			}
		}
		return null;
	}

	protected static Chapter GetChapter(string id)
	{
		foreach (Chapter chapter in Instance.Chapters)
		{
			if (chapter.ID == id)
			{
				return chapter;
			}
		}
		return null;
	}

	/// <summary>
	/// The chapter's clue-board scene ("none" for a chapter without one), or null for an unknown
	/// chapter.
	/// </summary>
	public static string GetChapterClueboardScene(string chapterID)
	{
		Chapter chapter = GetChapter(chapterID);
		if (chapter == null)
		{
			return null;
		}
		return chapter.ClueBoardScene;
	}

	/// <summary>
	/// The chapter ID of the clue, or null for an unknown clue.
	/// </summary>
	public static string GetClueChapter(string clueID)
	{
		Clue clue = GetClueData(clueID);
		if (clue == null)
		{
			return null;
		}
		return clue.Chapter;
	}

	#endregion

	#region ID lists

	public static string[] GetAllValidItems()
	{
		List<string> ids = new List<string>();
		foreach (InventoryItem item in Instance.InventoryItems)
		{
			ids.Add(item.ID);
		}
		return ids.ToArray();
	}

	public static string[] GetAllValidClues()
	{
		List<string> ids = new List<string>();
		foreach (Clue clue in Instance.Clues)
		{
			ids.Add(clue.ID);
		}
		return ids.ToArray();
	}

	public static string[] GetAllDiaries()
	{
		List<string> ids = new List<string>();
		foreach (DiaryEntry entry in Instance.DiaryEntries)
		{
			ids.Add(entry.ID);
		}
		return ids.ToArray();
	}

	public static string[] GetChapterIDs()
	{
		List<string> ids = new List<string>();
		foreach (Chapter chapter in Instance.Chapters)
		{
			ids.Add(chapter.ID);
		}
		return ids.ToArray();
	}

	public static string[] GetAllTriggers()
	{
		return Instance.Triggers.ToArray();
	}

	#endregion

	#region Checks

	public static bool IsValidInventoryItem(string id)
	{
		return GetInventoryData(id) != null;
	}

	public static bool IsStackableItem(string id)
	{
		InventoryItem item = GetInventoryData(id);
		return item != null && item.Stackable;
	}

	public static bool IsValidClue(string id)
	{
		return GetClueData(id) != null;
	}

	public static bool IsValidDiaryEntry(string id)
	{
		return GetDiaryEntry(id) != null;
	}

	public static bool IsValidChapter(string id)
	{
		return GetChapter(id) != null;
	}

	public static bool IsTrigger(string id)
	{
		return Instance.Triggers.Contains(id);
	}

	#endregion
}
