// Stand-in for the Unity engine: ParticleSystem (a playing flag and a particle count; draws nothing).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }

		public void Play() { isPlaying = true; }
		public void Emit(int count) { particleCount += count; }
	}
}
