// Stand-in for the Magic.Wand link-out helper: hands the address to Application.OpenURL.
using UnityEngine;

namespace Magic
{
	public static class Wand
	{
		public static void OpenGmg(string url)
		{
			Application.OpenURL(url);
		}
	}
}
