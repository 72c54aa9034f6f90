// Stand-in for the Unity engine: RenderTexture (size only).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			name = "";
		}

		public int depth { get; set; }
	}
}
