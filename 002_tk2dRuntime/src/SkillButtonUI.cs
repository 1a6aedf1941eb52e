/*
 * A tk2d sprite component that draws its sprite as a fan of up to eight triangles around the
 * centre. Only the part given by the charge, from 0 to 1, is filled, like a radial gauge.
 * CreateMesh makes a new Mesh with fixed fan indices. UpdateMesh clamps the charge, places rim
 * vertices and UVs through SetPositions and fills colours through SetColors. Update rebuilds the
 * fan only when the charge differs from the last value seen, so SetCharge takes effect on the next
 * Update. The base class's geometry, colour and vertex hooks are routed to these routines.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu("2D Toolkit/SkillButton")]
[RequireComponent( typeof(MeshFilter) )]
[RequireComponent( typeof(MeshRenderer) )]
public class SkillButtonUI : tk2dBaseSprite
{
	#region メンバ
	/// <summary>
	/// Kept within [0, 1] on each rebuild; each full 0.125 fills one triangle.
	/// </summary>
	[SerializeField]	float m_Charge = 0.01f;
	float	   					m_ChargeOld;
	Mesh						mesh;
	Vector3[]					meshVertices;
	Color[]						meshColors;
	Vector2[]					meshUV;
	int[]						Triangles;
	#endregion

	#region プロパティ
	/// <summary>
	/// Eight fan triangles need ten vertices: the centre and nine rim points, where the last rim
	/// point repeats the first to close the loop.
	/// </summary>
	private static int MaxTriangleCount = 8;
	private static int MaxVertexCount = 10;
#endregion
	#region Mono
	void Awake()
	{
		m_ChargeOld = m_Charge;
		if (Collection) 
		{
			// An out-of-range sprite id is reset to 0 before building, because every routine below
			// indexes spriteDefinitions with it.
			if (_spriteId < 0 || _spriteId >= Collection.Count)
				_spriteId = 0;

			Build();
		}
	}

    void Update()
    {
		if (m_Charge != m_ChargeOld) {
			m_ChargeOld = m_Charge;
			if (Collection) {
				UpdateMesh();
			}
		}
    }	

    public void SetCharge(float Charge)
    {
        this.m_Charge = Charge;
    }
	#endregion
	
	#region 基本API
	protected void OnDestroy()
	{
		if (mesh) 
		{
			Destroy(mesh);
		}
	}
	
	public override void Build()
	{
        CreateMesh();
        UpdateMaterial();
        CreateCollider();
	}
	
	protected override void UpdateGeometry()
	{
		UpdateGeometryImpl();
    }
	
    protected override void UpdateColors() 
	{
        UpdateColorsImpl();
    }

    protected override void UpdateVertices()
	{
		UpdateVerticesImpl();
	}
	#endregion
	
	#region 処理
	protected override void UpdateMaterial()
	{
			// Compared with sharedMaterial, so a renderer that already uses the definition's
			// material is left untouched.
			if (GetComponent<Renderer>().sharedMaterial != Collection.spriteDefinitions[spriteId].material)
				GetComponent<Renderer>().material = Collection.spriteDefinitions[spriteId].material;
    }


	
	/// <summary>
    /// Updates the colors of the sprite.
    /// </summary>
    protected void UpdateColorsImpl()
    {
		SetColors(meshColors, meshColors.Length);
		mesh.colors = meshColors;
	}	
	
    /// <summary>
    /// Updates the vertices of the sprite.
    /// </summary>
    protected void UpdateVerticesImpl()
	{
		// Builds a whole new mesh rather than moving the existing vertices.
		CreateMesh();
		mesh.bounds = GetBounds();
	}
	
    /// <summary>
    /// Updates the geometry of the sprite.
    /// </summary>
    protected void UpdateGeometryImpl()
    {
		if (mesh == null) {
			// this is bad, we've received a callback in between Destroy and the next Update cycle
			return;
		}
		
        tk2dSpriteDefinition def = Collection.spriteDefinitions[spriteId];
		if (mesh.vertexCount > def.positions.Length)
		{
			mesh.triangles = def.indices;

			meshVertices = new Vector3[def.positions.Length];
			meshColors = new Color[def.positions.Length];
			SetPositions(meshVertices, new Vector3[0], new Vector4[0]);
			SetColors(meshColors, meshColors.Length);
			mesh.vertices = meshVertices;
			mesh.colors = meshColors;
			
			mesh.uv = def.uvs;
			mesh.bounds = GetBounds();
		}
		else
		{
			meshVertices = new Vector3[def.positions.Length];
			meshColors = new Color[def.positions.Length];
			SetPositions(meshVertices, new Vector3[0], new Vector4[0]);
			SetColors(meshColors, meshColors.Length);
			mesh.vertices = meshVertices;
			mesh.colors = meshColors;
			
			mesh.uv = def.uvs;
			mesh.triangles = def.indices;
			mesh.bounds = GetBounds();
		}
		// Whatever sprite geometry was written above, the arrays return to MaxVertexCount and
		// UpdateMesh replaces it with the fan, which needs meshUV from an earlier CreateMesh.
		meshVertices = new Vector3[MaxVertexCount];
		meshColors = new Color[MaxVertexCount];
		UpdateMesh();
	}

	/// <summary>
    /// 表示の頂点の数を返す
    /// </summary>
	protected override int GetCurrentVertexCount() 
	{
    	// Zero until CreateMesh has allocated the arrays.
    	if (meshVertices == null) {
        	return 0;
    	}
    	return meshVertices.Length;
	}

    /// <summary>
    /// Creates a mesh representing a sprite.
    /// </summary>
    protected void CreateMesh()
    {
		if (1.0f < m_Charge)
		{
			m_Charge = 1.0f;
		}
		if (m_Charge <= 0.0f)
		{
			m_Charge = 0.0f;
		}
		
		Triangles = new int[MaxTriangleCount * 3];
		meshVertices = new Vector3[MaxVertexCount];
		meshColors = new Color[MaxVertexCount];
		meshUV = new Vector2[MaxVertexCount];
		for (int i = 0; i < MaxTriangleCount; i++)
		{
			// Triangle i is (0, i+1, i+2), e.g. i = 0 gives 0,1,2 and i = 7 gives 0,8,9.
			Triangles[i * 3]    = 0;
			Triangles[i * 3 + 1] = i + 1;
			Triangles[i * 3 + 2] = i + 2;
		}
		
		Mesh m = new Mesh();
		// Reading sharedMesh back gives the mesh just assigned, which OnDestroy later destroys.
		GetComponent<MeshFilter>().mesh = m;
		mesh = GetComponent<MeshFilter>().sharedMesh;
		
		UpdateMesh();
	}
	
	protected void UpdateMesh()
	{
		// 添字が時計回りであることを注意
		if (1.0f < m_Charge)
		{
			m_Charge = 1.0f;
		}
		// At zero or below, the charge is held at zero and every triangle collapses onto the centre.
		if (m_Charge <= 0.0f)
		{
			m_Charge = 0.0f;
		}
		
		// e.g. a charge of 0.3 gives ceil(2.4) = 3 triangles and 5 vertices. The remainder is
		// 0.05, so RatioUp is 0.4 and vertex 4 sits 40% of the way from vertex 3 toward its own
		// rim point. A charge of 1.0 gives 8 triangles, 10 vertices and no interpolation.
		int TriangleCount = (int)Mathf.Ceil(m_Charge / 0.125f);
		int Vertex_count = 2 + TriangleCount;
		
		SetPositions(meshVertices, meshUV, Vertex_count);
		SetColors(meshColors, Vertex_count);
		if (0 != m_Charge % 0.125f)
		{
			int OldIndex = Vertex_count - 2;
			int Index = Vertex_count - 1;
			float RatioUp = (m_Charge % 0.125f) / 0.125f;
			float RatioDown = 1.0f - RatioUp;
			meshVertices[Index] = meshVertices[Index] * RatioUp + meshVertices[OldIndex] * RatioDown;
			meshUV[Index] = meshUV[Index] * RatioUp + meshUV[OldIndex] * RatioDown;
		}

		mesh.vertices = meshVertices;
		mesh.colors = meshColors;
		mesh.uv = meshUV;
		mesh.triangles = Triangles;
	}

	protected void SetPositions(Vector3[] dest, Vector2[] UV, int VertexCount)
	{
		tk2dSpriteDefinition def = Collection.spriteDefinitions[spriteId];
		// Corners are scaled by _scale. The switch reads corners 0 to 3 and UVs 0 to 3, so the
		// sprite definition needs at least four of each.
		Vector3[] scaledPositions = new Vector3[GetNumVertices()];
		for (int i = 0; i < GetNumVertices(); ++i)
		{
			scaledPositions[i].x = def.positions[i].x * _scale.x;
			scaledPositions[i].y = def.positions[i].y * _scale.y;
			scaledPositions[i].z = def.positions[i].z * _scale.z;
		}
		
		Vector2[] UVs = def.uvs;
        for (int i = 0; i < VertexCount; i++)
		{
			// The rim runs: midpoint of corners 2-3, corner 2, midpoint 0-2, corner 0, midpoint
			// 0-1, corner 1, midpoint 1-3, corner 3, and midpoint 2-3 again.
			switch(i)
			{
			case 0:
				dest[i] = (scaledPositions[0] + scaledPositions[1] + scaledPositions[2] + scaledPositions[3]) / 4;
				UV[i]   = (UVs[0] + UVs[1] + UVs[2] + UVs[3]) / 4;
				break;
				
			case 1:
			case 9:
				dest[i] = (scaledPositions[2] + scaledPositions[3]) / 2;
				UV[i]   = (UVs[2] + UVs[3]) / 2;
				break;

			case 8:
				dest[i] = scaledPositions[3];
				UV[i]   = UVs[3];
				break;
				
			case 7:
				dest[i] = (scaledPositions[3] + scaledPositions[1]) / 2;;
				UV[i]   = (UVs[3] + UVs[1]) / 2;;
				break;

			case 6:
				dest[i] = scaledPositions[1];
				UV[i]   = UVs[1];
				break;
				
			case 5:
				dest[i] = (scaledPositions[1] + scaledPositions[0]) / 2;
				UV[i]   = (UVs[1] + UVs[0]) / 2;
				break;

			case 4:
				dest[i] = scaledPositions[0];
				UV[i]   = UVs[0];
				break;
				
			case 3:
				dest[i] = (scaledPositions[0] + scaledPositions[2]) / 2;
				UV[i]   = (UVs[0] + UVs[2]) / 2;
				break;

			case 2:
				dest[i] = scaledPositions[2];
				UV[i]   = UVs[2];
				break;
			}
		}
		// Unused vertices collapse onto the centre, so the triangles past the charge have no area.
		for (int i = VertexCount; i < MaxVertexCount; i++)
		{
			dest[i]	= dest[0];
			UV[i]	= UV[0];
		}
	}
	
	protected void SetColors(Color[] dest, int VertexCount)
	{
        // With premultiplied alpha, RGB is scaled by alpha, e.g. (1, 0.5, 0, 0.5) becomes (0.5,
        // 0.25, 0, 0.5). Only the first VertexCount entries are written.
        Color col = color;
    	if (Collection.premultipliedAlpha)
		{
        	col.r *= col.a;
        	col.g *= col.a;
        	col.b *= col.a;
		}
		
        for (int i = 0; i < VertexCount; ++i) 
            dest[i] = col;
	}
	#endregion
}
