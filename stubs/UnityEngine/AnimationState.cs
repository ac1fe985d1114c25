// Stand-in for the Unity engine's AnimationState: the playback of one clip of an Animation.
// An enabled state plays: its time advances until the clip's length, then it stops.
namespace UnityEngine
{
	public class AnimationState
	{
		public bool enabled;
		public float weight;
		/// <summary>Playback position in seconds.</summary>
		public float time;
		private AnimationClip clip;

		internal AnimationState(AnimationClip clip)
		{
			this.clip = clip;
		}

		public string name
		{
			get { return clip.name; }
		}

		public float length
		{
			get { return clip.length; }
		}

		/// <summary>Playback position as a share of the clip's length.</summary>
		public float normalizedTime
		{
			get { return clip.length > 0f ? time / clip.length : 0f; }
			set { time = value * clip.length; }
		}
	}
}
