// Stand-in for the Unity engine: WaitForSeconds (a coroutine waits this many seconds of scaled time).
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
