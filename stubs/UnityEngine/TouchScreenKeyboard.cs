// Stand-in for the Unity engine: TouchScreenKeyboard (the open keyboard is filled in by EngineHost.TypeText).
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true)
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard { text = text ?? "", active = true };
			EngineHost.keyboard = k;
			return k;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default
	}
}
