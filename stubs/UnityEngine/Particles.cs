// Stand-in for the Unity engine (UnityEngine.dll): the particle components (Shuriken ParticleSystem and the legacy
// emitter/animator/renderer) as value holders. No particles are made, so a system is never alive.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool loop = true;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float gravityModifier;

		public bool IsAlive() { return false; }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		public float maxParticleSize = 0.5f;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float emitterVelocityScale = 0.05f;
	}

	public sealed class ParticleAnimator : Component
	{
		public Vector3 force;
		public float sizeGrow;
	}

	public sealed class ParticleRenderer : Renderer
	{
		public float lengthScale = 2f;
		public float velocityScale;
		public float maxParticleSize = 0.25f;
	}
}
