/*
 * Builds a frozen 3D monster model far from the scene, points a child camera at it, and hands that
 * camera to a Render2DTex child so the image can appear on a sprite mesh or a positioned quad. One
 * of three entry points (Init with a parent sprite, Init with a position, or InitBattleCutIn)
 * instantiates the prefab for the monster's base type. A coroutine then creates the Monster, loads
 * its equipment one piece at a time, and waits until it is ready. LateUpdate places the camera
 * once relative to a bone. Update then tears down the camera, model and light over the next frames
 * and unloads unused assets. A static counter keeps models that are set up at the same time apart.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// DebugMonsterThumnail
/// デバッグ用サムネイル生成クラス
/// </summary>
public class DebugMonsterThumnail : MonoBehaviour
{
	/// <summary>
	/// Indexed by MonsterData.BaseType, so it needs an entry for every base type that can be
	/// requested.
	/// </summary>
	public GameObject[] MonsterPrefab;
	public GameObject LightPrefab;
	/// <summary>
	/// Camera offset from the tracked bone, also indexed by base type and rotated by the same -25
	/// degree yaw that is given to the camera.
	/// </summary>
	public Vector3[] Offset;
	/// <summary>
	/// Local scale for the texture object; only the position-based Init applies it.
	/// </summary>
	public Vector3 Scale = new Vector3( 0.2f, 0.2f, 1.0f );
	
	Camera m_Camera;
	Render2DTex m_Tex;
	private GameObject m_MonsterObj;
	private GameObject m_Light;
	/// <summary>
	/// Set after the first camera placement in LateUpdate, so the camera is positioned only once.
	/// </summary>
	private bool m_SetupCameraPos;
	/// <summary>
	/// Counts Update calls after loading ends; it drives the staged teardown and stops at 5.
	/// </summary>
	private int m_Frame;
	private int m_BaseType;
	private bool m_IsBattleCutIn;
	private Vector3	m_ObjPos;
	/// <summary>
	/// Shared by all instances; MakeMonsterObjPos increments it and Update decrements it when it
	/// destroys a model.
	/// </summary>
	static int	s_OffsetCnt	= 0;
	static Vector3	s_ObjPos	= new Vector3( 0.0f, 10.0f, 0 );
	/// <summary>
	/// True while the battle cut-in setup is loading; Update and LateUpdate do nothing meanwhile.
	/// </summary>
	private bool	m_IsBattleCutInLoadExec;
	/// <summary>
	/// Stays true until an Init path completes, which holds off Update and LateUpdate so the
	/// teardown count does not start early.
	/// </summary>
	private bool	m_TumMonsterLoad = true;

    // Shader置き換え用のCutoutシェーダーをここに並べておく
    static string[] s_ReplaceCutoutShaders = new string[] {
        "Transparent/Cutout/Diffuse",
    };
    // これだけはどうしても動的に解決できないので固定で持っておく
    static string s_ThumnailShaderName = "Melletia_Assets/MH_Fog0_TransCutout";    

    /// <summary>
    /// サムネイル生成終了判定
    /// </summary>
	public bool isThumnailGenOK { get { return (4 < m_Frame ); } }
	
	/// <summary>
	/// Assigned at the end of SetupMonster; the Init coroutines poll it to know that the model and
	/// its equipment are ready.
	/// </summary>
	Monster m_Monster;
	
    //=====================================================================
	/// <summary>
	/// 初期化
	/// </summary>
    public void Init( GameObject parent, MonsterInfo info )
    {
    	// A null info returns without starting anything, so m_TumMonsterLoad stays true.
    	if ( info == null ) return;
		StartCoroutine( Init( parent, info.type, info.equip.GetArray() ) );
	}
	/// <summary>
	/// 初期化(IEnumerator)
	/// </summary>
    public IEnumerator Init( GameObject parent, int type, int[] equip_array )
    {
    	m_Camera = gameObject.GetComponentInChildren<Camera>();
   		m_Tex = gameObject.GetComponentInChildren<Render2DTex>();
     	MonsterData data = MonsterTbl.Instance.GetData( type );
    	if ( data == null )
    	{
    		yield break;
    	}
    	
    	m_BaseType = data.BaseType;
    	// The prefab is spawned at this object's position with an extra 270/180 degree rotation on
    	// top of this object's rotation; it is moved to its own slot later.
    	m_MonsterObj = Instantiate( MonsterPrefab[ data.BaseType ], transform.position, transform.rotation * Quaternion.Euler( 270, 180, 0 ) ) as GameObject;
    	StartCoroutine( SetupMonster( type, equip_array ) );
    	// Waits until SetupMonster has finished creation, equipment loading and layer assignment.
    	while ( m_Monster == null )
    	{
    		yield return 0;
    	}
    	
    	CreateLight();
    	// If the camera, texture or model is missing, the coroutine stops with m_TumMonsterLoad
    	// still true, so no teardown runs.
    	if ( IsValid == false ) yield break;
    	
    	m_ObjPos = MakeMonsterObjPos();
		m_MonsterObj.transform.position = m_ObjPos;
		
		m_Tex.TargetCamera = m_Camera;
		//	共通モデル上にテクスチャを貼り付ける
		m_Tex.Initialize( GetParentMesh(parent) );
		m_MonsterObj.transform.parent = transform;

		// The camera is parked 100 units above the model until LateUpdate places it relative to a
		// bone.
		m_Camera.transform.position = m_ObjPos + new Vector3( 0, 100.0f, 0 );
		
		// Clearing this lets Update start counting frames and lets LateUpdate place the camera.
		m_TumMonsterLoad = false;
	}
	Mesh GetParentMesh( GameObject parent )
	{
		tk2dSprite tsp_com	= parent.GetComponent< tk2dSprite >();
		if ( null == tsp_com )
		{
			return	null;
		}
		
		Mesh	parent_mesh	= tsp_com.SpriteMesh;
		if ( null == parent_mesh )
		{
			return	null;
		}	

		gameObject.transform.position	= tsp_com.transform.position + new Vector3( 0, 0, 0.03f );
		//	親を設定しる
		gameObject.transform.parent	= tsp_com.transform;
		// Scaled to 95% on x and y, so the texture sits slightly inside the sprite's area.
		gameObject.transform.localScale	= new Vector3( 0.95f, 0.95f, 1.0f );
		
		//	親のMesh情報を返す
		return	parent_mesh;
		
	}	
    //=====================================================================
	/// <summary>
	/// 初期化
	/// </summary>
    public void Init( Vector3 pos, MonsterInfo info )
    {
		StartCoroutine( Init( pos, info.type, info.equip.GetArray() ) );
	}
	/// <summary>
	/// 初期化(IEnumerator)
	/// </summary>
    public IEnumerator Init( Vector3 pos, int type, int[] equip_array )
    {
    	m_Camera = gameObject.GetComponentInChildren<Camera>();
    	m_Tex = gameObject.GetComponentInChildren<Render2DTex>();

		MonsterData data = MonsterTbl.Instance.GetData( type );
    	if ( data == null )
    	{
    		yield break;
    	}
    	
    	m_BaseType = data.BaseType;
    	m_MonsterObj = Instantiate( MonsterPrefab[ data.BaseType ], transform.position, transform.rotation * Quaternion.Euler( 270, 180, 0 ) ) as GameObject;    	
    	// In this path the model is parented right away, before the light and position setup.
    	m_MonsterObj.transform.parent = transform;
    	StartCoroutine( SetupMonster( type, equip_array ) );
    	while ( m_Monster == null )
    	{
    		yield return 0;
    	}
    	
    	CreateLight();
    	if ( IsValid == false ) yield break;
    	
    	m_ObjPos = MakeMonsterObjPos();
		m_MonsterObj.transform.position = m_ObjPos;
		// The texture object goes to the requested world position, and its scale is set from Scale
		// below.
		m_Tex.transform.position = pos;
		
		m_Tex.TargetCamera = m_Camera;
		m_Tex.Initialize();

		m_Tex.transform.localScale = Scale;
		m_Camera.transform.position = m_ObjPos + new Vector3( 0, 100.0f, 0 );
		
		m_TumMonsterLoad = false;
    }
    /// <summary>
    /// Optional: without LightPrefab no light is created, and the light teardown in Update has
    /// nothing to destroy.
    /// </summary>
    void CreateLight()
    {
    	if ( null == LightPrefab )
    	{
    		return;
    	}
    	
    	m_Light = Instantiate( LightPrefab ) as GameObject;
    	if ( (bool)m_Light )
    	{
    		m_Light.transform.parent = transform;
    	}
    }

    //=====================================================================
    /// <summary>
    /// モンスターの初期化
    /// </summary>
    IEnumerator SetupMonster( int type, int[] equip_array )
    {
		// Only the idle clip is requested, since the thumbnail shows a single still pose.
		string[] AnimList = new string[]{
			"an0000_xx_idle",
		};
		
		Monster ms = m_MonsterObj.GetComponent( "Monster" ) as Monster;
		ms.Create( type, null, AnimList );
		
		while ( ms.isCreate == false ) yield return 0;
		// Effects are disabled, so only the body and equipment are rendered.
		ms.DisableEffect( null );
		ms.PlayAnim( "an0000_xx_idle", true, false );
		// Sampling applies the idle pose immediately, and a speed of 0 holds it.
		ms.SampleAnim();
		ms.SetAnimationSpeed(0.0f);
		
		if ( equip_array != null )
		{
			for ( int i = 0; i < equip_array.Length; i ++ )
			{
				// Equipment loads one piece at a time; the next CreateEquip starts only after
				// isEquipLoadExec clears.
				ms.CreateEquip( equip_array[ i ] );
				while ( ms.isEquipLoadExec ) yield return 0;
			}
		}

		// The layer is set after equipment loading, so attached pieces land on the THUMNAIL layer
		// too.
		CommonFunc.SetLayerRecursively( ms.gameObject, LayerMask.NameToLayer("THUMNAIL") );
		
		// Assigned last, so the polling Init sees the monster only once it is fully set up.
		m_Monster = ms;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitBattleCutIn( Vector3 pos, int type, int[] equip_array, GameObject prefab )
    {
    	// Set first so Update and LateUpdate stay idle during loading; if the table has no entry,
    	// the method returns with this flag still set.
    	m_IsBattleCutInLoadExec = true;
    	
    	MonsterData data = MonsterTbl.Instance.GetData( type );
   		m_Camera = gameObject.GetComponentInChildren<Camera>();
   		m_Tex = gameObject.GetComponentInChildren<Render2DTex>();

    	if ( data == null )
    	{
    		return;
    	}
    	
    	m_BaseType = data.BaseType;
    	m_MonsterObj = Instantiate( MonsterPrefab[ data.BaseType ], transform.position, transform.rotation * Quaternion.Euler( 270, 180, 0 ) ) as GameObject;    	
    	m_MonsterObj.transform.parent = transform;
    	StartCoroutine( InitBattleCutInLoop( pos, type, equip_array, prefab ) );
    }
    /// <summary>
    /// BattleCutInを開始待ち
    /// </summary>
    IEnumerator InitBattleCutInLoop( Vector3 pos, int type, int[] equip_array, GameObject prefab )
    {
    	MonsterData data = MonsterTbl.Instance.GetData( type );
    	//	アニメーション対象
		string[]	AnimList = new string[ 0 ];
		// Base types 0, 3, 4 and 5 request the an0200 attack clip, and 1 and 2 request an0201; any
		// other type gets an empty list.
		switch( data.BaseType )
		{
		//	タイプＡ
		case 0:
		case 3:
		case 4:
		case 5:
			AnimList	= new string[]{ "an0200_xx_attack" };
			break;
		//	タイプＢ
		case 1:
		case 2:
			AnimList	= new string[]{ "an0201_xx_attack" };
			break;
		}

		Monster ms = m_MonsterObj.GetComponent( "Monster" ) as Monster;
		ms.Create( type, prefab, AnimList );
		
		while ( ms.isCreate == false ) yield return 0;
		
		if ( equip_array != null )
		{
			for ( int i = 0; i < equip_array.Length; i ++ )
			{
				ms.CreateEquip( equip_array[ i ] );
				while ( ms.isEquipLoadExec ) yield return 0;
			}
		}

		ms.ReplaceRendererShader(
			null,
			s_ReplaceCutoutShaders,
			Shader.Find( s_ThumnailShaderName )
			);
		ms.DisableEffect( null );
		// Each base type jumps to a fixed time in its attack clip; for example, type 1 shows
		// an0201 at time 1.1. A type with no case plays no clip.
		switch( data.BaseType )
		{
		//	flamberge
		case 0:
			ms.PlayAnim( "an0200_xx_attack", true, false );
			ms.SetAnimationTime( 0.73333333333f );	//	決めポーズの時間
			break;
		//	mace
		case 1:
			ms.PlayAnim( "an0201_xx_attack", true, false );
			ms.SetAnimationTime( 1.1f );
			break;
		//	rapier
		case 2:
			ms.PlayAnim( "an0201_xx_attack", true, false );
			ms.SetAnimationTime( 1.033333333f );
			break;
		//	crescent
		case 5:
			ms.PlayAnim( "an0200_xx_attack", true, false );
			ms.SetAnimationTime( 2.56666666f );	//	決めポーズの時間
			break;
		//	scythe
		case 4:
			ms.PlayAnim( "an0200_xx_attack", true, false );
			ms.SetAnimationTime( 0.5f );	//	決めポーズの時間			
			break;
		//	claymore
		case 3:
			ms.PlayAnim( "an0200_xx_attack", true, false );
			ms.SetAnimationTime( 0.9f );	//	決めポーズの時間				
			break;
		}
		
		// A speed of 0 holds the chosen pose.
		ms.SetAnimationSpeed(0.0f);

		CommonFunc.SetLayerRecursively( ms.gameObject, LayerMask.NameToLayer("THUMNAIL") );

    	// The same light creation as CreateLight, done inline.
    	if ( (bool)LightPrefab )
    	{
    		m_Light = Instantiate( LightPrefab ) as GameObject;
    		if ( (bool)m_Light )
    		{
    			m_Light.transform.parent = transform;
    		}
    	}    	
    	
    	// On failure only the loading flag is cleared; m_TumMonsterLoad stays true, so Update and
    	// LateUpdate still return early.
    	if ( IsValid == false )
    	{
    		m_IsBattleCutInLoadExec = false;
    		yield break;
    	}
    	
    	m_ObjPos = MakeMonsterObjPos();
		m_MonsterObj.transform.position = m_ObjPos;
		// The texture sits at the world origin at unit scale.
		m_Tex.transform.position = new Vector3( 0, 0, 0 );
		
		m_Tex.TargetCamera = m_Camera;
		m_Tex.Initialize();
		
		// The camera starts at the model's position; BattleCutInCameraSetting moves it during
		// LateUpdate.
		m_Camera.transform.position = m_ObjPos;
		m_Tex.transform.localScale = new Vector3( 1, 1, 1 );
		// Routes LateUpdate to BattleCutInCameraSetting instead of head-bone framing.
		m_IsBattleCutIn = true;
		m_IsBattleCutInLoadExec = false;
		m_TumMonsterLoad = false;
    }
    	
    /// <summary>
    /// テクスチャ転送が可能か判定する
    /// </summary>
    public bool IsValid
    {
    	get
    	{
    		// These checks use Unity's overloaded equality, so destroyed objects also count as
    		// missing.
    		return (
    			null != m_Camera &&
    			null != m_Tex &&
    			null != m_MonsterObj
    			);
    	}
    }
    private void Start()
    {
    	if( IsValid == false ) return;
    }

    private void OnDestroy()
    {
    	// Removes the model if the teardown in Update has not already destroyed it.
    	if( m_MonsterObj ) Destroy( m_MonsterObj );
    }

    private void Update()
    {
    	if (m_IsBattleCutInLoadExec) return;
    	if (m_TumMonsterLoad) return;
    	
		// Teardown by frame count: at 2 the camera and model are destroyed, at 3 the light, and at
		// 4 unused assets are unloaded. The count then stops at 5, which is when isThumnailGenOK
		// turns true.
		if( 2 <= m_Frame )
		{
			if( m_Camera ) Destroy( m_Camera.gameObject );
			// Once destroyed, the reference tests false on later frames, so the shared offset
			// count drops only once per model.
			if( m_MonsterObj )
			{
				Destroy( m_MonsterObj.gameObject );
				s_OffsetCnt --;
			}
		}

		if( 3 <= m_Frame )
		{
			if( m_Light ) Destroy( m_Light.gameObject );
		}
		if ( 5 == m_Frame )
		{
			return;
		}

		if ( 4 == m_Frame )
		{
			// Runs once, when the count is 4, after the model, camera and light have been
			// destroyed.
			Resources.UnloadUnusedAssets();
		}
		m_Frame ++;
    }
    
    private void LateUpdate()
    {
    	if (m_IsBattleCutInLoadExec) return;
    	if (m_TumMonsterLoad) return;
    	
    	if ( m_SetupCameraPos ) return;
    	if( IsValid == false ) return;
    	
    	if ( m_IsBattleCutIn )
    	{
    		BattleCutInCameraSetting ();
    		return;
    	}

    	// Fallback when no head bone is found: 3 units back along z from the model, with the
    	// camera rotation unchanged.
    	Vector3	objPos	= m_ObjPos + new Vector3( 0, 0, -3 );

    	GameObject atama = CommonFunc.SearchChild( m_MonsterObj, "atama" );
    	if ( atama )
    	{
    		// The camera is yawed -25 degrees, and the per-type offset is rotated by the same yaw
    		// so that it turns with the camera.
    		Quaternion	q	= Quaternion.Euler( 0, -25, 0 );
    		objPos	= atama.transform.position + q * Offset[ m_BaseType ];
    		m_Camera.transform.rotation = q;
    	}
    	// The model is put back on its slot position before the camera is set.
    	m_MonsterObj.transform.position = m_ObjPos;
		m_Camera.transform.position = objPos;

    	m_SetupCameraPos = true;
	}
    private void	BattleCutInCameraSetting ()
    {
    	// Fallback 20 units back along z from the model when no target bone exists.
    	Vector3	objPos	= m_ObjPos + new Vector3( 0, 0, -20 );
    	
    	GameObject target = CommonFunc.SearchChild( m_MonsterObj, "koshi" );
    	// Base type 5 frames the AM_mune bone instead of koshi.
    	if ( m_BaseType == 5 )
    	{
    		target = CommonFunc.SearchChild( m_MonsterObj, "AM_mune" );
    	}
    	
    	if ( target )
    	{
    		Quaternion	q	= Quaternion.Euler( 0, -25, 0 );
    		objPos	= target.transform.position + q * Offset[ m_BaseType ];
    		m_Camera.transform.rotation = q;
    	}
    	
    	m_MonsterObj.transform.position = m_ObjPos;
		m_Camera.transform.position = objPos;

    	m_SetupCameraPos = true;    	
    }
    private Vector3 MakeMonsterObjPos()
    {
    	Vector3	obj_pos	= s_ObjPos;
    	// The counter wraps to 0 after passing 1000; each count moves the returned position 100
    	// units along x from s_ObjPos, so models set up at the same time stay apart.
    	if ( 1000 < ++ s_OffsetCnt )
    	{
    		s_OffsetCnt	= 0;
    	}
    	// For example, the first call takes the count from 0 to 1 and returns (100, 10, 0); the
    	// call that would reach 1001 resets the count to 0 and returns (0, 10, 0).
    	obj_pos.x	+= s_OffsetCnt * 100.0f;
    	return	obj_pos;
    }
}
