/*
 * Serializable diary record that pairs an ID with a description text ID, which TextBase resolves
 * to the shown text.
 */
using UnityEngine;

[System.Serializable]
public class DiaryEntry
{
	public string ID;
	public string DescriptionID;
	public PackedTexture InventoryIcon;

	public string Description
	{
		get { return TextBase.GetText(DescriptionID); }
	}

	public DiaryEntry()
	{
	}

	public DiaryEntry(string id, string textID)
	{
		ID = id;
		DescriptionID = textID;
	}

	public DiaryEntry(DiaryEntry other)
	{
		CopyFrom(other);
	}

	/// <summary>
	/// Copies only ID and DescriptionID, so InventoryIcon keeps its current value and the copy
	/// constructor leaves it at its default.
	/// </summary>
	public void CopyFrom(DiaryEntry other)
	{
		ID = other.ID;
		DescriptionID = other.DescriptionID;
	}
}
