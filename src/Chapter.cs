/*
 * Serializable chapter record whose display name is looked up from its text ID.
 */
using UnityEngine;


[System.Serializable]
public class Chapter
{
	public string ID;
	public string NameID;
	public string ClueBoardScene;

	public string Name
	{
		get { return TextBase.GetText(NameID); }
	}

	public Chapter()
	{
	}
}
