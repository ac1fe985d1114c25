using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's text table: text IDs to shown texts, read from Resources/Texts/English.txt, one
/// "ID<tab>text" a line; empty lines and lines starting with "//" are skipped.
/// </summary>
public class TextBase
{
	protected const string TableResource = "Texts/English";

	protected static TextBase _instance;

	protected Dictionary<string, string> texts = new Dictionary<string, string>();

	public static TextBase Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TextBase();
				_instance.Load(TableResource);
			}
			return _instance;
		}
	}

	protected void Load(string resource)
	{
		TextAsset table = Resources.Load(resource, typeof(TextAsset)) as TextAsset;
		if (table == null)
		{
			Debug.LogError("Can't load the text table " + resource);
			return;
		}
		foreach (string rawLine in table.text.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			if (line.Length == 0 || line.StartsWith("//"))
			{
				continue;
			}
			int tab = line.IndexOf('\t');
			if (tab < 0)
			{
				Debug.LogWarning("Text table line without a tab: " + line);
				continue;
			}
			texts[line.Substring(0, tab).Trim()] = line.Substring(tab + 1);
		}
	}

	/// <summary>
	/// The text of the ID, or null when the ID is null or not in the table.
	/// </summary>
	public static string GetRawText(string id)
	{
		if (id == null)
		{
			return null;
		}
		string text;
		if (Instance.texts.TryGetValue(id, out text))
		{
			return text;
		}
		return null;
	}

	/// <summary>
	/// The text of the ID; an unknown ID shows as "!ID!" so that the gap is seen.
	/// </summary>
	public static string GetText(string id)
	{
		string text = GetRawText(id);
		if (text == null)
		{
			return "!" + id + "!";
		}
		return text;
	}
}
