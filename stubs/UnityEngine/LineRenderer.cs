// Stand-in for the Unity engine: LineRenderer (holds its points and widths; draws nothing).
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		Vector3[] _positions = new Vector3[0];

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public int positionCount
		{
			get { return _positions.Length; }
			set { System.Array.Resize(ref _positions, value); }
		}

		public void SetVertexCount(int count) { positionCount = count; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < _positions.Length) _positions[index] = position;
			else Debug.LogError("LineRenderer.SetPosition index out of bounds!");
		}
	}
}
