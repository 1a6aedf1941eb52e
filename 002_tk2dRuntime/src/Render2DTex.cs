/*
 * Shows either a downloaded monster image or a live camera view on a quad built on this object.
 * Initialize must run first: it scales RenderSize to the screen and builds the mesh, material and
 * renderer. With MonsterID zero or above, Start downloads the thumbnail or cut-in through
 * TextureDownloader and puts it on the material. Otherwise Update renders TargetCamera into a
 * RenderTexture every frame and hands it to the material. OnDestroy releases that RenderTexture.
 */
using UnityEngine;
using System.Collections;

public class Render2DTex : MonoBehaviour
{
	public enum ShaderType
	{
		Texture,
		Transparent,       // モンスターのサムネイルなど
		TransparentCutout, // モンスター一覧の注目　レアリティの下地・カットイン横幅のアレ
	}

	public Vector2 RenderSize = new Vector2(560, 900);
	public float BaseHeight = 960;//基本解像
	public Camera TargetCamera;
	public ShaderType UseShader;

	public bool IsCutin;
	public int MonsterID = -1;
	private int m_LoadID = -1;

	private RenderTexture m_RenderTex;
	private Material m_MeshMat;
	private Vector2 m_RenderSize;

	private bool m_IsLoading;
	private Renderer m_Renderer;

	/// <summary>
	/// Indexed by (int)UseShader, so this order must match ShaderType.
	/// </summary>
	private static string[] s_ShaderName = new string[]
	{
		"Unlit/Texture",
		"MELLETIA/MonsterThumnailTex",
		"Unlit/TransparentCutout",
	};

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		Initialize( null );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(Mesh parent_mesh)
	{
		// Scales against a 1024-pixel-high screen: at 2048 pixels, scale 2 turns 560x900 into
		// 1120x1800.
		float scale = Screen.height / 1024f;
		m_RenderSize.y = RenderSize.y * scale;
		m_RenderSize.x = RenderSize.x * scale;

		if ( null == parent_mesh )
		{
			MeshInit();
		}
		else
		{
			MeshInit( parent_mesh );
		}
	}
	
	private void Start()
	{
		if ( 0 <= MonsterID )
		{
			m_IsLoading = true;
			StartCoroutine(TexLoad());
		}
	}

	private IEnumerator TexLoad()
	{
		// サムネイル・カットインはマスタ追加文で変更になるので、ダウンロードしておらず、存在しないファイルを見るということが無いように圧縮画像を見る。
		string FileName = Monster.GetThumnailPath(MonsterID);
		if( IsCutin )
		{
			FileName = Monster.GetCutinPath(MonsterID);
		}
		int Ver = TextureDownloader.GetVersion(FileName);
		this.m_LoadID = TextureDownloader.instance.AddLoadData(FileName, Ver, eServerType.DLServer);
		// Polls each frame until the download is ready; the texture is then written through
		// m_Renderer, which only Initialize sets.
		while (TextureDownloader.instance.GetTexture(m_LoadID) == null)
		{
			yield return 0;
		}
		m_Renderer.material.mainTexture = TextureDownloader.instance.GetTexture(m_LoadID,true);

		m_IsLoading = false;
	}
	
	private void Update()
	{
		// A set MonsterID means the downloaded texture is shown, so no camera capture runs.
		if ( 0 <= MonsterID )
		{
			return;
		}
		
		if (m_IsLoading)
		{
			return;
		}
		
		if ( null == TargetCamera )
		{
			return;
		}

		// Created once at the size fixed by Initialize; later screen size changes do not resize
		// it.
		if ( null == m_RenderTex )
		{
			//引数はピクセル数
			m_RenderTex = new RenderTexture(
				(int)m_RenderSize.x,
				(int)m_RenderSize.y,
				24, //深度バッファのビット数 (これ16か24にしないと透過がうまく出せない)
				RenderTextureFormat.ARGB32 );
		}

		// The camera draws into the texture only for this call, then is detached so its normal
		// rendering goes back to the screen.
		TargetCamera.targetTexture = m_RenderTex;
		TargetCamera.Render(); // ただちにカメラを描画
		RenderTexture.active = m_RenderTex;
		TargetCamera.targetTexture = null;

		// RenderTextureをテクスチャとして与える
		if ( m_RenderTex != null && m_Renderer != null )
		{
			m_Renderer.material.SetTexture( "_MainTex", m_RenderTex );
			m_Renderer.material.SetColor( "_Color", Color.black );
			RenderTexture.active = null;

		}
	}
	
	//メモリリーク解消のためにRenderTextureを解放する
	protected void OnDestroy()
	{
		if (m_RenderTex)
		{
			Destroy(m_RenderTex);
		}
	}

	/// <summary>
	/// メッシュ初期化
	/// </summary>
	private bool MeshInit()
	{
		Mesh mesh = new Mesh();
		if ( null == mesh )
		{
			Debug.Log( "mesh is null " );
			return false;
		}

		// シェーダ設定
		Shader shader = Shader.Find( s_ShaderName[(int)UseShader] );
		if (shader == null)
		{
			Debug.Log("Shader is not found.");
			return false;
		}

		m_MeshMat = new Material( shader );
		if ( null == m_MeshMat )
		{
			Debug.Log( "MeshMat is nul " );
			return false;
		}

        // カラーセット
        m_MeshMat.color = Color.white;
		
		if ( null == GetComponent<MeshFilter>() )
		{
			this.gameObject.AddComponent<MeshFilter>();
		}

        m_Renderer = (Renderer)this.gameObject.GetComponent<Renderer>();
        if (m_Renderer == null)
        {
            m_Renderer = this.gameObject.AddComponent<MeshRenderer>();
        }

		GetComponent<MeshFilter>().mesh = mesh;
		GetComponent<MeshRenderer>().material = m_MeshMat;
			
		// フレームバッファのサイズと、カメラに映る3dのブロックのサイズを同じにする
		float half_size_x = m_RenderSize.x / (float)Screen.height;
		float half_size_y = m_RenderSize.y / (float)Screen.height;
		float left_x = -half_size_x;
		float bottom_y = -half_size_y;

		mesh.Clear();
		mesh.vertices = new Vector3[]
		{
			new Vector3( left_x, bottom_y, 0 ),
			new Vector3( left_x, half_size_y, 0 ),
			new Vector3( half_size_x, half_size_y, 0 ),
			new Vector3( half_size_x, bottom_y, 0 ),
		};

		// UVs follow the vertex order bottom-left, top-left, top-right, bottom-right, so the
		// texture maps upright.
		mesh.uv = new Vector2[]
		{
			new Vector2( 0, 0 ),
			new Vector2( 0, 1 ),
			new Vector2( 1, 1 ),
			new Vector2( 1, 0 ),
		};

		mesh.triangles = new int[]
		{
			0, 1, 2,
			0, 2, 3,
		};

		return true;
	}

	/// <summary>
	/// メッシュ初期化
	/// </summary>
	private bool MeshInit( Mesh parent )
	{
		Mesh mesh = new Mesh();

		if ( null == mesh )
		{
			Debug.Log( "mesh is null" );
			return false;
		}

		// シェーダ設定
		Shader shader = Shader.Find( s_ShaderName[(int)UseShader] );
		if (shader == null)
		{
			Debug.Log("Shader is not found.");
			return false;
		}

		m_MeshMat = new Material( shader );

		if ( null == m_MeshMat )
		{
			Debug.Log( "MeshMat is null" );
			return false;
		}

        // カラーセット
        m_MeshMat.color = Color.white;
		
		if ( null == GetComponent<MeshFilter>() )
		{
			this.gameObject.AddComponent<MeshFilter>();
		}

		if ( null == GetComponent<MeshRenderer>())
		{
			this.gameObject.AddComponent<MeshRenderer>();
		}
		m_Renderer = GetComponent<MeshRenderer>();

		GetComponent<MeshFilter>().mesh = mesh;
		GetComponent<MeshRenderer>().material = m_MeshMat;
			
		mesh.Clear();
		// Takes the parent's vertices and triangles as they are; the four UVs below are assigned
		// in vertex order, so the parent needs exactly four vertices, since Unity requires one UV
		// per vertex.
		mesh.vertices = parent.vertices;

		mesh.uv = new Vector2[]
		{
			new Vector2( 0, 0 ),
			new Vector2( 1, 0 ),
			new Vector2( 0, 1 ),
			new Vector2( 1, 1 ),
		};

		mesh.triangles = parent.triangles;

		return true;
	}
}
