// Stand-in for the Unity engine: Texture2D (a blank texture of a given size).
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			name = "";
		}

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
}
