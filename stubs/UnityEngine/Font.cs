// Stand-in for the Unity engine: Font (a blank font known by its name).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font() { name = ""; }
		public Font(string name) { this.name = name; }

		public bool dynamic { get { return true; } }
	}
}
