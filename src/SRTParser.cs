using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Subtitles of a video from the .srt file beside it (same name, ".srt" extension). In this game
/// the subtitle lines are text IDs: the table gives the shown text and the voice-over.
/// </summary>
public class SRTParser
{
	protected List<float> starts = new List<float>();
	protected List<float> ends = new List<float>();
	protected List<string> texts = new List<string>();

	/// <summary>
	/// Takes the video's path or URL ("file://" is dropped); false when there is no subtitle file.
	/// </summary>
	public bool OpenSubtitles(string path)
	{
		if (path.StartsWith("file://"))
		{
			path = path.Substring(7);
		}
		path = Path.ChangeExtension(path, ".srt");
		if (!File.Exists(path))
		{
			return false;
		}

		starts.Clear();
		ends.Clear();
		texts.Clear();

		// Blocks are an index line, a "00:00:01,000 --> 00:00:04,000" line and the text lines,
		// ended by an empty line.
		string[] lines = File.ReadAllText(path).Replace("\r", string.Empty).Split('\n');
		int i = 0;
		while (i < lines.Length)
		{
			int arrow = lines[i].IndexOf("-->");
			if (arrow < 0)
			{
				i++;
				continue;
			}
			float start = ParseTime(lines[i].Substring(0, arrow));
			float end = ParseTime(lines[i].Substring(arrow + 3));
			i++;
			string text = string.Empty;
			while (i < lines.Length && lines[i].Trim().Length > 0)
			{
				text += (text.Length > 0 ? "\n" : string.Empty) + lines[i].Trim();
				i++;
			}
			starts.Add(start);
			ends.Add(end);
			texts.Add(text);
		}
		return true;
	}

	/// <summary>
	/// The subtitle shown at that time in seconds, or null between subtitles.
	/// </summary>
	public string GetSubtitleText(float time)
	{
		for (int i = 0; i < texts.Count; i++)
		{
			if (time >= starts[i] && time < ends[i])
			{
				return texts[i];
			}
		}
		return null;
	}

	/// <summary>
	/// "hh:mm:ss,mmm" in seconds.
	/// </summary>
	protected static float ParseTime(string text)
	{
		string[] parts = text.Trim().Replace(',', '.').Split(':');
		float seconds = 0f;
		for (int i = 0; i < parts.Length; i++)
		{
			seconds = seconds * 60f + float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return seconds;
	}
}
