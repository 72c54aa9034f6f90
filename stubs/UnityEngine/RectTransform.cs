// Stand-in for the Unity engine: RectTransform (the Transform of UI objects; its layout values are held only).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition { get; set; }

		internal RectTransform() { }
	}
}
