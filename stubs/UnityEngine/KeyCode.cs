// Stand-in for the Unity engine: KeyCode (Unity's values for the keys the game and the player use).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		RightBracket = 93,
		A = 97,
		D = 100,
		R = 114, S, T,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304
	}
}
