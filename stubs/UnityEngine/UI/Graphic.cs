// Stand-in for the Unity engine: UnityEngine.UI.Graphic (colour and material of a UI element; draws nothing).
namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		static Material defaultMaterial;
		Material _material;

		public virtual Color color { get; set; } = Color.white;

		public virtual Material material
		{
			get
			{
				if (_material != null) return _material;
				if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("UI/Default"));
				return defaultMaterial;
			}
			set { _material = value; }
		}

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}
}
