// Stand-in for the Unity engine: Shader (Find returns one named shader per name; globals are held).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static Dictionary<string, float> globalFloats = new Dictionary<string, float>();

		Shader(string name) { this.name = name; }

		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null)
			{
				s = new Shader(name);
				found[name] = s;
			}
			return s;
		}

		public static void SetGlobalFloat(string name, float value) { globalFloats[name] = value; }
	}
}
