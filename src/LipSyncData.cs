using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed mouth shapes parsed from text lines "start;end;phoneme", with times in milliseconds.
/// </summary>
public class LipSyncData
{
	public enum LipState
	{
		Rest,
		A,
		AE,
		E,
		MBP,
		Gap,
		O,
	}
	protected struct LipSyncFrame
	{
		public float StartTime;
		public float EndTime;
		public LipState Lip;
		
		public LipSyncFrame(float time, float end, LipState lip)
		{
			StartTime = time;
			EndTime = end;
			Lip = lip;
		}
	}

	protected List<LipSyncFrame> AllFrames = new List<LipSyncFrame>();
	protected float _length;

	/// <summary>
	/// Holds the last matched frame, so playback moving forward usually finds its frame in one
	/// step.
	/// </summary>
	protected int currentFrame; // optimization, to move the index to currently tested frame which mostly is next in line

	protected LipSyncData()
	{}

	public float Length
	{
		get { return _length; }
	}

	// method to get the lip state for given time
	public LipState EvalTime(float time)
	{
		// poor-men optimization - since we return always the last frame if the sample time is beyond (which is also lip-rest state), we can do sampling faster this way.
		if (time < 0 || time > _length)
		{
			return LipState.Rest;
		}

		// we have to go through the data to find the right position, we have times for them
		for(int i = 0; i < AllFrames.Count; i++) // avoids infinite cycling
		{
			LipSyncFrame cur = AllFrames[currentFrame];
			if (time > cur.EndTime) // move forward!
			{
				currentFrame++;
				if (currentFrame >= AllFrames.Count)
				{
					currentFrame = 0;
				}
			}
			else if (time < cur.StartTime)
			{
				// move backward!
				currentFrame--;
				if (currentFrame < 0)
				{
					currentFrame = AllFrames.Count - 1;
				}
			}
			else // yeah, we are in good position, return the lip
			{
				return cur.Lip;
			}
		}

		Debug.LogWarning("Sanity check in lipsync, probably damaged data!"); // this should be unreachable code!
		return LipState.Rest;
	}

	// method to parse given string
	protected bool Parse(string source)
	{
		if (string.IsNullOrEmpty(source))
			return false;
		
		// enfoce unix file format, if not true - it's possibly not needed!
		source = source.Replace("\r\n", "\n");

		char[] seps = new char[1];
		seps[0] = '\n';
		string[] lines = source.Split(seps); // string by line
		AllFrames.Clear();

		foreach(string line in lines)
		{
			string cleanedLine = line.Trim();
			if (string.IsNullOrEmpty(cleanedLine))
				continue; // not a single char

			char[] itemSeps = new char[1];
			itemSeps[0] = ';';
			// The untrimmed line is split; numbers with surrounding spaces fail TryParse, while
			// the phoneme is trimmed below.
			string[] items = line.Split(itemSeps); // string by line
			if (items.Length != 3)
			{
				Debug.LogWarning("possibly damaged lipsync data line " + line);
				continue;
			}
			// parse ints
			int start;
			if (!int.TryParse(items[0], out start))
			{
				Debug.LogWarning("possibly damaged lipsync data line (start time value) " + line);
				continue;
			}
			int end;
			if (!int.TryParse(items[1], out end))
			{
				Debug.LogWarning("possibly damaged lipsync data line (end time value) " + line);
				continue;
			}
			// this one has to be string based matching
			LipState lip = LipState.Rest;
			items[2] = items[2].Trim();
			switch(items[2])
			{
			case "rest":
				lip = LipState.Rest;
				break;
			case "a":
				lip = LipState.A;
				break;
			case "ae":
				lip = LipState.AE;
				break;
			case "e":
				lip = LipState.E;
				break;
			case "gap":
				lip = LipState.Gap;
				break;
			case "o":
				lip = LipState.O;
				break;
			case "mbp":
				lip = LipState.MBP;
				break;
			// An unknown phoneme still adds a frame, with the mouth at rest.
			default:
				{
					Debug.LogWarning("possibly damaged lipsync data line (unknown phoneme) " + line);
				}
				break;
			}

			// Milliseconds to seconds, e.g. "120;340;a" covers 0.12 to 0.34 seconds.
			LipSyncFrame frame = new LipSyncFrame( start / 1000f, end / 1000f, lip );

			// security - we should also make sure the times are set properly
			if (AllFrames.Count > 0)
			{
				float lastEnd = AllFrames[AllFrames.Count - 1].EndTime;
				// Overlapping frames are only warned about and still kept.
				if (frame.StartTime < lastEnd)
					Debug.LogWarning("Possibly damaged lipsync data, next frame lower start time then end time, line " + line);
			}

			AllFrames.Add(frame);
		}

		if (AllFrames.Count == 0)
			return false;

		// Length is taken from the last line's end, so lines must be in time order.
		_length = AllFrames[AllFrames.Count - 1].EndTime;
		return true;
	}

	// method to load from resources
	public static LipSyncData FromResource(string filename)
	{
		// try to load the resource first
		TextAsset ts = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
		if (ts == null)
		{
			Debug.LogWarning("Can't load resource lipsync file " + filename);
			return null; // nothing to play then
		}
		// Null when the text is empty or has no valid line.
		return LipSyncData.FromString(ts.text);
	}

	public static LipSyncData FromString(string sourceSync)
	{
		LipSyncData data = new LipSyncData();
		if (data.Parse(sourceSync))
		{
			return data;
		}
		else
			Debug.LogError("Lip sync parsing failed for string: " + sourceSync);

		return null;
	}
}
