// Stand-in for the Unity engine: RenderTexture (size only).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
	}
}
