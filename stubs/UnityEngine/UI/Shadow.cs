// Stand-in for the Unity engine: UnityEngine.UI.Shadow (holds its settings; draws nothing).
namespace UnityEngine.UI
{
	public class Shadow : Behaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
	}
}
