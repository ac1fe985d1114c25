// Stand-in for the Unity engine's Animator: animates nothing; the game only switches it on and off.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
	}
}
