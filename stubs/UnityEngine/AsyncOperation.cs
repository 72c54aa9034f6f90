// Stand-in for the Unity engine: AsyncOperation (returned by Resources.UnloadUnusedAssets; already done).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
	}
}
