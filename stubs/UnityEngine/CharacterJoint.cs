// Stand-in for the Unity engine: CharacterJoint.
namespace UnityEngine
{
	public class CharacterJoint : Joint
	{
	}
}
