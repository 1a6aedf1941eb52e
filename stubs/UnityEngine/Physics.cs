// Stand-in for the Unity engine (UnityEngine.dll): colliders and Physics as value holders. There is no physics
// scene: a raycast hits nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
