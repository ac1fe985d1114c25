// Stand-in for the Unity engine's AudioSource: plays nothing, but a played clip runs for its
// length (again and again if loop is set), and time advances with the frames. With playOnAwake
// the clip starts at the first frame the source sees, unless the code played, paused or stopped
// it before.
namespace UnityEngine
{
	public class AudioSource : Behaviour, IEngineTick
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;

		private bool started;
		private bool playing;
		private bool paused;
		private float position;

		public bool isPlaying
		{
			get { return playing; }
		}

		/// <summary>Playback position in seconds.</summary>
		public float time
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>Plays the clip from the start, or resumes it after Pause; does nothing without a clip.</summary>
		public void Play()
		{
			started = true;
			if (clip == null)
			{
				return;
			}
			if (!paused)
			{
				position = 0f;
			}
			paused = false;
			playing = true;
		}

		public void Pause()
		{
			started = true;
			if (playing)
			{
				playing = false;
				paused = true;
			}
		}

		public void Stop()
		{
			started = true;
			playing = false;
			paused = false;
			position = 0f;
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			if (!started)
			{
				started = true;
				if (playOnAwake)
				{
					Play();
				}
				return;
			}
			if (!playing)
			{
				return;
			}
			if (clip == null)
			{
				Stop();
				return;
			}
			position += deltaTime;
			if (position >= clip.length)
			{
				if (loop && clip.length > 0f)
				{
					position = position % clip.length;
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
