// Stand-in for the Unity engine's Animation: moves nothing, but a played clip runs for its
// length. The clips are listed on the component in the file form, the first being the default:
//   <Component type="Animation"><clips name="Intro" length="2.5"/></Component>
// With playAutomatically the default clip starts at the first frame the component sees, unless
// the code played or stopped it before.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEngineTick
	{
		public bool playAutomatically = true;
		[SerializeField]
		private List<AnimationClip> clips = new List<AnimationClip>();

		private List<AnimationState> states;
		private bool started;

		private List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					for (int i = 0; i < clips.Count; i++)
					{
						states.Add(new AnimationState(clips[i]));
					}
				}
				return states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				for (int i = 0; i < States.Count; i++)
				{
					if (States[i].name == name)
					{
						return States[i];
					}
				}
				return null;
			}
		}

		public AnimationClip GetClip(string name)
		{
			for (int i = 0; i < clips.Count; i++)
			{
				if (clips[i].name == name)
				{
					return clips[i];
				}
			}
			return null;
		}

		/// <summary>True while any clip plays.</summary>
		public bool isPlaying
		{
			get
			{
				for (int i = 0; i < States.Count; i++)
				{
					if (States[i].enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		/// <summary>Plays the default (first) clip.</summary>
		public bool Play()
		{
			started = true;
			if (States.Count == 0)
			{
				return false;
			}
			return Play(States[0].name);
		}

		/// <summary>Plays the named clip and stops the others; a clip already playing goes on from where it is.</summary>
		public bool Play(string name)
		{
			started = true;
			AnimationState state = this[name];
			if (state == null)
			{
				return false;
			}
			for (int i = 0; i < States.Count; i++)
			{
				if (States[i] != state)
				{
					States[i].enabled = false;
					States[i].time = 0f;
				}
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		/// <summary>Stops every clip and rewinds it.</summary>
		public void Stop()
		{
			started = true;
			for (int i = 0; i < States.Count; i++)
			{
				States[i].enabled = false;
				States[i].time = 0f;
			}
		}

		/// <summary>Poses the object at the states' times; there is nothing to pose.</summary>
		public void Sample()
		{
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			if (!started)
			{
				started = true;
				if (playAutomatically)
				{
					Play();
				}
				return;
			}
			for (int i = 0; i < States.Count; i++)
			{
				AnimationState state = States[i];
				if (!state.enabled)
				{
					continue;
				}
				state.time += deltaTime;
				if (state.time >= state.length)
				{
					state.enabled = false;
					state.time = 0f;
				}
			}
		}
	}
}
