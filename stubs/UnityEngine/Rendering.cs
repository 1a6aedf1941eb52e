// Stand-in for the Unity engine (UnityEngine.dll): cameras (real projection math from the transform and the
// screen size), renderers, meshes, lights, projectors, render settings and GUIText/GUITexture as plain value
// holders. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> s_Cameras = new List<Camera>();

		public Camera() { lock (s_Cameras) s_Cameras.Add(this); }

		// Enabled cameras on active objects, in the order they were made; destroyed ones are dropped.
		static List<Camera> Live()
		{
			List<Camera> live = new List<Camera>();
			lock (s_Cameras)
			{
				s_Cameras.RemoveAll(c => c == null);
				foreach (Camera c in s_Cameras)
					if (c.gameObject != null && c.enabled && c.gameObject.activeInHierarchy) live.Add(c);
			}
			return live;
		}

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Live()) if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera[] allCameras { get { return Live().ToArray(); } }

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		float m_Aspect;
		bool m_AspectSet;
		Matrix4x4 m_Projection;
		bool m_ProjectionSet;

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				float x0 = Mathf.Clamp01(rect.xMin), y0 = Mathf.Clamp01(rect.yMin), x1 = Mathf.Clamp01(rect.xMax), y1 = Mathf.Clamp01(rect.yMax);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}

		// Width over height of the pixel rect unless set.
		public float aspect
		{
			get
			{
				if (m_AspectSet) return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_Aspect = value; m_AspectSet = true; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_ProjectionSet) return m_Projection;
				float a = aspect;
				return orthographic
					? Matrix4x4.Ortho(-orthographicSize * a, orthographicSize * a, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
					: Matrix4x4.Perspective(fieldOfView, a, nearClipPlane, farClipPlane);
			}
			set { m_Projection = value; m_ProjectionSet = true; }
		}

		// Camera space looks down -z: the transform's frame (without scale) with z flipped.
		public Matrix4x4 cameraToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
				m[0, 2] = -m[0, 2]; m[1, 2] = -m[1, 2]; m[2, 2] = -m[2, 2];
				return m;
			}
		}
		Matrix4x4 WorldToCamera() { return cameraToWorldMatrix.Inverse(); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = WorldToCamera().MultiplyPoint(position);
			Vector4 clip = projectionMatrix.Mul(new Vector4(c.x, c.y, c.z, 1f));
			float w = clip.w != 0f ? clip.w : 1E-07f;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -c.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}

		// From the near plane through the point, away from the camera.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Matrix4x4 inv = Matrix4x4.Mul(projectionMatrix, WorldToCamera()).Inverse();
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
			Vector3 near = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
			Vector3 far = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect p = pixelRect;
			float vx = p.width != 0f ? (position.x - p.x) / p.width : 0f;
			float vy = p.height != 0f ? (position.y - p.y) / p.height : 0f;
			return ViewportPointToRay(new Vector3(vx, vy, position.z));
		}

		// Copies the other camera's settings, its transform's position and rotation, and its layer.
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
			orthographicSize = other.orthographicSize; orthographic = other.orthographic; depth = other.depth;
			cullingMask = other.cullingMask; clearFlags = other.clearFlags; rect = other.rect; targetTexture = other.targetTexture;
			m_Aspect = other.m_Aspect; m_AspectSet = other.m_AspectSet;
			m_Projection = other.m_Projection; m_ProjectionSet = other.m_ProjectionSet;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		// Nothing is drawn.
		public void Render() { }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		// The id of the renderer that made the current materials its own copies (a clone made by
		// Instantiate is not it, so it makes its own copies in turn).
		int m_InstancedBy;
		bool m_Instanced { get { return m_InstancedBy == m_InstanceID; } set { m_InstancedBy = value ? m_InstanceID : 0; } }

		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); m_Instanced = false; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
		}

		// Reading gives this renderer its own copies of the shared materials (once); with none, a new material.
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) { m_Materials = new Material[] { new Material((Shader)null) }; m_Instanced = true; }
				Instance();
				return m_Materials[0];
			}
			set { SetFirst(value); m_Instanced = true; }
		}
		// A new array each read.
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = true; }
		}

		void SetFirst(Material m)
		{
			if (m_Materials.Length == 0) m_Materials = new Material[1];
			m_Materials[0] = m;
		}
		void Instance()
		{
			if (m_Instanced) return;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
			m_Instanced = true;
		}

		// The world-space box around the object's mesh; a point at the object's position when it has none.
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh mesh = f != null ? f.sharedMesh : null;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = mesh.bounds;
				Vector3 c = b.center, e = b.extents;
				Bounds w = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					w.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return w;
			}
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class SkinnedMeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		// The id of the filter that made the current mesh its own copy (see Renderer).
		int m_InstancedBy;
		bool m_Instanced { get { return m_InstancedBy == m_InstanceID; } set { m_InstancedBy = value ? m_InstanceID : 0; } }

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; m_Instanced = false; }
		}
		// Reading gives this filter its own copy of the shared mesh (once); with none, a new mesh.
		public Mesh mesh
		{
			get
			{
				if (!m_Instanced)
				{
					m_Mesh = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		Bounds m_Bounds;

		// The arrays are copied in and out, as in the engine.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}
		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}
		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; }
		}
		// Setting the triangles recalculates the bounds from the vertices.
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; RecalculateBounds(); }
		}
		public int vertexCount { get { return m_Vertices.Length; } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Uv = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0];
			m_Bounds = new Bounds();
		}
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
			m_Bounds = b;
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Uv = m_Uv, m_Colors = m_Colors, m_Triangles = m_Triangles, m_Bounds = m_Bounds };
		}
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public int cullingMask = -1;
	}

	public sealed class Projector : Behaviour
	{
		public float orthographicSize = 10f;
	}

	public sealed class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public sealed class Graphics
	{
		// Nothing is drawn.
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
	}

	public sealed class GUIText : Behaviour
	{
		Material m_Material;
		public string text = "";
		// The font's material; a new one when none was given.
		public Material material
		{
			get { return m_Material ?? (m_Material = new Material((Shader)null)); }
			set { m_Material = value; }
		}
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture;
	}
}
