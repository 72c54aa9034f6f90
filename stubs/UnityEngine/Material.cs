// Stand-in for the Unity engine: Material (a bag of named shader properties; draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) { this.shader = shader; name = ""; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color v; return colors.TryGetValue(name, out v) ? v : new Color(0f, 0f, 0f, 0f); }
		/// <summary>
		/// Textures and offsets are dropped here, whereas a Unity material keeps them and
		/// GetTexture returns them.
		/// </summary>
		public void SetTexture(string name, Texture value) { }
		public void SetTextureOffset(string name, Vector2 value) { }
	}
}
