// Stand-in for the Unity engine: PropertyAttribute (base of the inspector attributes).
using System;

namespace UnityEngine
{
	public abstract class PropertyAttribute : Attribute
	{
	}
}
