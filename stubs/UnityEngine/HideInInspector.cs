// Stand-in for the Unity engine: the HideInInspector attribute (no effect here).
using System;

namespace UnityEngine
{
	public class HideInInspector : Attribute
	{
	}
}
