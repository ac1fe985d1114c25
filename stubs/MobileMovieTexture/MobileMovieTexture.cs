// Stand-in for the movie-texture plug-in's MobileMovieTexture component: decodes and shows
// nothing. A played video runs for its length, read as seconds from the text file
// <streamingAssetsPath>/<Path>.length beside the video when present (e.g. "Intro.ogg.length"
// holding "12.5"), else DefaultLength.
using System.Globalization;
using System.IO;
using UnityEngine;

namespace OBDAVIA
{
	public class MobileMovieTexture : MonoBehaviour, IEngineTick
	{
		/// <summary>Length of a video without a length file, in seconds.</summary>
		public const float DefaultLength = 1f;

		/// <summary>The video's path under the streaming assets folder.</summary>
		public string Path;
		/// <summary>Kept only: the position is not taken from the audio source.</summary>
		public bool SyncToAudio;

		private bool playing;
		private double position;
		private double videoLength;

		public bool isPlaying
		{
			get { return playing; }
		}

		/// <summary>Playback position in seconds.</summary>
		public double playPosition
		{
			get { return position; }
		}

		public void Play()
		{
			videoLength = DefaultLength;
			string lengthFile = Application.streamingAssetsPath + "/" + Path + ".length";
			if (File.Exists(lengthFile))
			{
				videoLength = double.Parse(File.ReadAllText(lengthFile).Trim(), CultureInfo.InvariantCulture);
			}
			position = 0.0;
			playing = true;
		}

		public void Stop()
		{
			playing = false;
			position = 0.0;
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			if (!playing)
			{
				return;
			}
			position += deltaTime;
			if (position >= videoLength)
			{
				position = videoLength;
				playing = false;
			}
		}
	}
}
