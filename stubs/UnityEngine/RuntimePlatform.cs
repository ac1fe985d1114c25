// Stand-in for the Unity engine's RuntimePlatform: the platforms the game tells apart (the stand-in is LinuxPlayer).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}
}
