// Stand-in for the Unity engine (UnityEngine.dll): the geometry value types Rect, Bounds, Ray, RaycastHit and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		float m_X, m_Y, m_Width, m_Height;

		public Rect(float left, float top, float width, float height) { m_X = left; m_Y = top; m_Width = width; m_Height = height; }

		public float x { get { return m_X; } set { m_X = value; } }
		public float y { get { return m_Y; } set { m_Y = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public float xMin { get { return m_X; } }
		public float yMin { get { return m_Y; } }
		public float xMax { get { return m_X + m_Width; } }
		public float yMax { get { return m_Y + m_Height; } }
		public Vector2 center { get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); } }

		public void Set(float left, float top, float width, float height) { m_X = left; m_Y = top; m_Width = width; m_Height = height; }
		// Min edges inclusive, max edges exclusive.
		public bool Contains(Vector3 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height); }
	}

	public struct Bounds
	{
		Vector3 m_Center, m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } }
		public Vector3 size { get { return m_Extents * 2f; } }
		public Vector3 extents { get { return m_Extents; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		internal Vector3 max { get { return m_Center + m_Extents; } }

		void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
		internal void Encapsulate(Vector3 point)
		{
			Vector3 a = min, b = max;
			SetMinMax(new Vector3(System.Math.Min(a.x, point.x), System.Math.Min(a.y, point.y), System.Math.Min(a.z, point.z)),
				new Vector3(System.Math.Max(b.x, point.x), System.Math.Max(b.y, point.y), System.Math.Max(b.z, point.z)));
		}
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }

		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", m_Center, m_Extents); }
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }

		public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction); }
	}

	public struct RaycastHit
	{
		Collider m_Collider;
		public Collider collider { get { return m_Collider; } }
		/// <summary>
		/// This is always the collider's transform here, whereas Unity returns the attached
		/// Rigidbody's transform when there is one.
		/// </summary>
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct LayerMask
	{
		// The engine's built-in layers; other names are the project's own layers (the editor's tag manager is
		// not here), each given the next free user layer (8..31) the first time it is asked for.
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 },
		};
		static int s_NextUserLayer = 8;

		public static int NameToLayer(string layerName)
		{
			if (layerName == null) return -1;
			lock (s_Layers)
			{
				int layer;
				if (s_Layers.TryGetValue(layerName, out layer)) return layer;
				if (s_NextUserLayer > 31) return -1;
				// Unity gives -1 for a name the project doesn't define. Here an unknown name takes
				// the next free user layer instead, so only 24 such names fit (8..31), and after
				// that the result is -1.
				s_Layers[layerName] = s_NextUserLayer;
				return s_NextUserLayer++;
			}
		}
	}
}
