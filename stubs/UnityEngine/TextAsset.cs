// Stand-in for the Unity engine: TextAsset (a text file from Resources; ToString returns the text).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }

		public override string ToString() { return text; }
	}
}
