// Stand-in for the Unity engine: TextAsset (a text file from Resources; ToString returns the text).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }

		public override string ToString() { return text; }
	}
}
