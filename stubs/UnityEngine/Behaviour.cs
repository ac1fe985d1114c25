// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled;
// switching it on an active object calls OnEnable / OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool enabledFlag = true;
		/// <summary>OnEnable has been called and OnDisable not since: it takes part in the frames.</summary>
		internal bool live;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				World.SyncBehaviour(this);
			}
		}
	}
}
