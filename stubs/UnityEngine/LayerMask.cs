// Stand-in for the Unity engine: LayerMask (the project's fixed layer table).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "MGUI", "MGUIMask",
			"carUI", "skybox", "groundPlane", "road", "obstacles", "gibs", "harmless", "collectables"
		};

		public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }
	}
}
