// Stand-in for the Unity engine: the SerializeField attribute (no effect here).
using System;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}
}
