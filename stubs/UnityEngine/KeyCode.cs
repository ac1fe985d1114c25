// Stand-in for the Unity engine's KeyCode: the keys the game asks for (the engine's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		BackQuote = 96,
		C = 99
	}
}
