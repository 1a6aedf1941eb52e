// Stand-in for 2D Toolkit (tk2d): a sprite. Its mesh (SpriteMesh) holds the current sprite's vertices, uvs,
// triangles and colour; nothing is drawn.
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : tk2dBaseSprite
{
	[System.NonSerialized] Mesh mesh;

	/// <summary>
	/// The sprite's mesh, built on first use; null while the sprite has no valid sprite to show.
	/// </summary>
	public Mesh SpriteMesh
	{
		get
		{
			if (mesh == null)
				Build();
			return mesh;
		}
	}

	public override void Build()
	{
		if (CurrentDefinition() == null)
			return;
		if (mesh == null)
		{
			mesh = new Mesh();
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null)
				filter.mesh = mesh;
		}
		UpdateGeometry();
		UpdateMaterial();
	}

	protected override void UpdateGeometry()
	{
		tk2dSpriteDefinition def = CurrentDefinition();
		if (mesh == null || def == null)
			return;
		mesh.Clear();
		mesh.vertices = MeshPositions();
		mesh.colors = MeshColors();
		if (def.uvs != null)
			mesh.uv = def.uvs;
		if (def.indices != null)
			mesh.triangles = def.indices;
		mesh.bounds = GetBounds();
	}

	protected override void UpdateColors()
	{
		if (mesh == null || CurrentDefinition() == null)
			return;
		mesh.colors = MeshColors();
	}

	protected override void UpdateVertices()
	{
		if (mesh == null || CurrentDefinition() == null)
			return;
		mesh.vertices = MeshPositions();
		mesh.bounds = GetBounds();
	}

	protected override void UpdateMaterial()
	{
		tk2dSpriteDefinition def = CurrentDefinition();
		Renderer r = GetComponent<Renderer>();
		if (def == null || def.material == null || r == null)
			return;
		if (r.sharedMaterial != def.material)
			r.material = def.material;
	}

	protected override int GetCurrentVertexCount()
	{
		return mesh == null ? 0 : mesh.vertexCount;
	}

	Vector3[] MeshPositions()
	{
		Vector3[] pos = new Vector3[GetNumVertices()];
		SetPositions(pos, new Vector3[0], new Vector4[0]);
		return pos;
	}

	Color[] MeshColors()
	{
		Color col = _color;
		if (collection.premultipliedAlpha)
		{
			col.r *= col.a;
			col.g *= col.a;
			col.b *= col.a;
		}
		Color[] colors = new Color[GetNumVertices()];
		for (int i = 0; i < colors.Length; ++i)
			colors[i] = col;
		return colors;
	}
}
