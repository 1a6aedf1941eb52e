/*
 * Builds a monster model as a child of this object and plays animations on it by index. Each
 * Create overload picks a list of animation names, either the full base list or entries chosen by
 * index, and starts the CreateMain coroutine. That coroutine instantiates the prefab chosen by
 * base type and asks its Monster component to build itself. Once Monster reports isCreate it sets
 * up the deform eyes, copies the root renderer's texture to every descendant and finds the food
 * attach node. PlayAnim, IsAnimEnd and GetMonster read m_Monster, which is set only after
 * instantiation succeeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeformMonster : MonoBehaviour 
{
	/// <summary>
	/// Indexed by the DefMonsterType value that ConvMonsterType returns, so the array order must
	/// follow that enum.
	/// </summary>
	public GameObject[] MonsterPrefab;
	public GameObject[] EyeL;
	public GameObject[] EyeR;

	/// <summary>
	/// Holds the converted base type, not the monster number passed to Create.
	/// </summary>
	private int m_Type = 0;
	private GameObject m_MonsterObj = null;
	private Monster m_Monster = null;
	private Transform m_FoodNull = null;
	
	// モンスターが出来たか
	public bool isCreate
	{
		get{ return m_Create; }
	}
	
	// 表示専用モードか
	public bool viewer_mode
	{
		get{ return m_Viewer;}
		set{ m_Viewer = value;}
	}

	private int m_AnimNo = 0;
	private bool m_Create = false;
	private bool m_Viewer = false;
	
	public int type{ get{return m_Type;} }

	/// <summary>
	/// Callers refer to these names by position: PlayAnim and the int[] Create overloads take
	/// indices 0..16, so reordering changes which clip each index plays.
	/// </summary>
	private string[] DeformMonsterBaseAnimList = 
	{
		"an0000_xx_idle",
		"an0200_xx_eat",
		"an0201_xx_hate",
		"an0201_1x_hate",
		"an0300_xx_happy",
		"an0100_xx_move",
		"an0004_0x_sleep",
		"an0004_1x_sleep",
		"an0004_2x_sleep",
		"an0202_xx_smell",
		"an0203_xx_mazui",
		"an0301_xx_happyL",
		"an0001_xx_idleG",
		"an0003_xx_hungry",
		"an0002_xx_idleV",
		"an0400_xx_hate",
		"an0401_xx_angry",
	};

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	/// <summary>
	/// 描画オブジェクトを作成する
	/// </summary>
	/// <param name='MonsterType'>
	/// モンスター番号
	/// </param>
	public void Create(int MonsterType)
	{
		// モンスターを生成
		StartCoroutine(CreateMain(MonsterType, DeformMonsterBaseAnimList));
	}

	/// <summary>
	/// 描画オブジェクトを作成する
	/// </summary>
	/// <param name='MonsterType'>
	/// モンスター番号
	/// </param>
	/// <param name='UseAnimList'>
	/// 使用アニメーション
	/// </param>
	public void Create(int MonsterType, int[] UseAnimList)
	{
		// Each UseAnimList entry is an index into the base list; for example {0, 4} yields the
		// idle and happy names. An index outside 0..16 throws IndexOutOfRangeException before any
		// creation starts.
		string[] method_arg = new string[UseAnimList.Length];
		for(int i = 0;i < UseAnimList.Length;i++)
		{
			method_arg[i] = DeformMonsterBaseAnimList[UseAnimList[i]];
		}

		// モンスターを生成
		StartCoroutine(CreateMain(MonsterType, method_arg));
	}
	
	/// <summary>
	/// 描画オブジェクトを作成する
	/// </summary>
	/// <param name='prefab'>
	/// 抽出プレファブ
	/// </param>
	/// <param name='MonsterType'>
	/// 抽出モンスター番号　
	/// </param>
	public void Create (int MonsterType, GameObject prefab)
	{
		// モンスターを生成　
		if( viewer_mode)
		{
			// Only in viewer mode is the prefab passed on; otherwise it is not used.
			StartCoroutine(CreateMain(MonsterType, DeformMonsterBaseAnimList, prefab));
		}
		else
		{
			StartCoroutine(CreateMain(MonsterType, DeformMonsterBaseAnimList));
		}
	}
	
	/// <summary>
	/// 描画オブジェクトを作成する
	/// </summary>
	/// <param name='prefab'>
	/// 抽出プレファブ
	/// </param>
	/// <param name='MonsterType'>
	/// 抽出モンスター番号　
	/// </param>
	/// <param name='UseAnimList'>
	/// 使用アニメーション
	/// </param>
	public void Create (int MonsterType, GameObject prefab, int[] UseAnimList)
	{
		string[] method_arg = new string[UseAnimList.Length];
		for(int i = 0;i < UseAnimList.Length;i++)
		{
			method_arg[i] = DeformMonsterBaseAnimList[UseAnimList[i]];
		}
		
		// モンスターを生成
		StartCoroutine(CreateMain(MonsterType, method_arg));
	}
	
	/// <summary>
	/// モンスターオブジェクトの生成・セットアップ
	/// </summary>
	/// <param name="MonsterType">モンスターの種類</param>
	/// <param name="UseAnimList">使用アニメーション</param>
	/// <param name="prefab">表示専用モードで使うプレファブ</param>
	/// <returns></returns>
	private IEnumerator CreateMain (int MonsterType, string[] UseAnimList, GameObject prefab = null)
	{
		// モンスターのモデルを作る
		m_Type = (int)ConvMonsterType(MonsterType);
		
		//90度回転する必要があるっぽい
		Quaternion rot = Quaternion.Euler(270, 0, 0);
		// Applying the fixed 270° X tilt after this object's rotation keeps the model tilted
		// relative to the parent's facing.
		rot = transform.rotation * rot;
		
		m_MonsterObj = Instantiate(MonsterPrefab[type], transform.position, rot) as GameObject;
		if( null == m_MonsterObj)
		{ 
			// Returning here leaves m_Create false, so isCreate never becomes true for this
			// object.
			yield break;
		}
		
		m_MonsterObj.transform.parent = transform;
	
		m_Monster = m_MonsterObj.GetComponent<Monster>();
		if( null == m_Monster)
		{
			yield break;
		}
		
		// モンスター作成
		if( viewer_mode && null != prefab)
		{
			m_Monster.CreateForViewer( MonsterType, prefab, UseAnimList);
		}
		else
		{
			m_Monster.Create( MonsterType, UseAnimList);
		}
		// Monster builds over several frames, so the eye, texture and node steps below wait one
		// frame at a time until it reports done.
		while( !m_Monster.isCreate)
		{
			yield return 0;
		}
		
		//------------
		// Deform目用
		// プレファブをコピー
		DeformEye	eye = m_Monster.GetDeformEye();
		if( eye)
		{
			eye.Create();
		}
		
		//--------------------------
		// テクスチャをスクリプトから読み込んで差し替え
		ChangeTexture(m_MonsterObj.GetComponent<MeshRenderer>(), m_Monster);
		
		// MappedNull拾い
		m_FoodNull = FindNodeByName(m_Monster.transform, "AT_esa");
		
		// Set last, so isCreate is true only after the eyes, textures and food node have been
		// handled.
		m_Create = true;
	}
	
	//------------
	// モンスター
	// サムネ表示以外
	// プレファブをコピー
	private void CreateMain(int MonsterType, GameObject prefab, string[] UseAnimList)
	{
		m_Type = (int)ConvMonsterType(MonsterType);
		
		//90度回転する必要があるっぽい
		Quaternion rot = Quaternion.Euler(270, 0, 0);
		rot = transform.rotation * rot;
		
		m_MonsterObj = Instantiate(MonsterPrefab[type], transform.position, rot) as GameObject;
		if( null == m_MonsterObj)
		{ 
			return;
		}
		
		m_MonsterObj.transform.parent = transform;
	
		m_Monster = m_MonsterObj.GetComponent<Monster>();
		if( null == m_Monster)
		{
			return;
		}
		
		m_Monster.Create(MonsterType, prefab, UseAnimList);

		//------------
		// Deform目用
		// プレファブをコピー
		DeformEye	eye = m_Monster.GetDeformEye();
		if( eye)
		{
			eye.Create();
		}
		
		
		//--------------------------
		// テクスチャをスクリプトから読み込んで差し替え
		ChangeTexture(m_MonsterObj.GetComponent<MeshRenderer>(), m_Monster);
		
		// MappedNull拾い
		m_FoodNull = FindNodeByName(m_Monster.transform, "AT_esa");
	}
	
	// エサをひっつける位置
	public Transform GetFoodNull()
	{
		return m_FoodNull;
	}
	
	/// <summary>
	/// Looks up the monster number in MonsterTbl and maps its base type onto DefMonsterType; any
	/// value without its own case falls into default and becomes WV, the same as WV itself.
	/// </summary>
	private DefMonsterType ConvMonsterType(int monster_type)
	{
		eMonsterBaseType BaseType = (eMonsterBaseType)MonsterTbl.Instance.GetData(monster_type).BaseType;
		DefMonsterType Type = DefMonsterType.WO;
		switch( BaseType)
		{
		case eMonsterBaseType.WV:
		default: Type = DefMonsterType.WV; break;
		case eMonsterBaseType.WO: Type = DefMonsterType.WO; break;
		case eMonsterBaseType.HR: Type = DefMonsterType.HR; break;
		case eMonsterBaseType.BD: Type = DefMonsterType.BD; break;
		case eMonsterBaseType.BF: Type = DefMonsterType.BF; break;
		case eMonsterBaseType.DR: Type = DefMonsterType.DR; break;
		}
		
		return Type;
	}
	
	/// <summary>
	/// モンスターのRendererに複合化したテクスチャを貼る
	/// </summary>
	/// <param name="rend">モンスターのRenderer</param>
	/// <param name="monster">モンスター</param>
	private void ChangeTexture (Renderer rend, Monster monster)
	{
		// If the monster, the renderer, its material or its main texture is missing, it returns
		// without changing any textures.
		if(null == monster)
		{
			return;
		}
		if( null == rend)
		{
			return;
		}
		// Reading Renderer.material makes Unity create a per-renderer material instance.
		if( null == rend.material ||
			null == rend.material.mainTexture)
		{
			return;
		}
		// 子供にも反映
		ChangeTexture(monster.gameObject.transform, rend.material.mainTexture);
	}
	
	/// <summary>
	/// リング状になってるので、子供に再帰呼び出ししていく
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="tex"></param>
	private void ChangeTexture (Transform obj, Texture tex)
	{
		if(null == obj)
		{
			return;
		}
		
		MeshRenderer mr = obj.GetComponent<MeshRenderer>();
		if( mr && mr.material)
		{
			mr.material.mainTexture = tex;
		}
		// Recurses depth-first, so the node itself and every descendant with a MeshRenderer get
		// the texture.
		foreach (Transform o in obj.transform)
		{
			ChangeTexture(o, tex);
		}
	}
	
	/// <summary>
	/// 指定オブジェクトの名前をもつノードを探す
	/// </summary>
	/// <param name="trs">指定オブジェクト</param>
	/// <param name="name">検索ノードの名前</param>
	/// <returns></returns>
	private Transform FindNodeByName(Transform trs, string name)
	{
		// Matches by prefix, checking the node itself before its children; the first match in
		// depth-first order wins, so "AT_esa" also matches a node named "AT_esa2".
		if (trs.name.StartsWith(name))
		{
			return trs;
		}
		foreach (Transform t in trs)
		{
			Transform ret = FindNodeByName(t, name);
			if (ret)
			{
				return ret;
			}
		}
		return null;
	}
	
	public void PlayAnim(int AnimNo, bool Loop)
	{
		// Cross-fading defaults to on.
		PlayAnim(AnimNo, Loop, true);
	}
	public void PlayAnim(int AnimNo, bool Loop, bool CrossFade)
	{
		// An index outside the name list is ignored, and m_AnimNo keeps its previous value.
		if(DeformMonsterBaseAnimList.Length <= AnimNo || AnimNo < 0)
		{
			return;
		}
		m_AnimNo = AnimNo;
		m_Monster.PlayAnim(DeformMonsterBaseAnimList[AnimNo], Loop, CrossFade);
	}
	
	public bool IsAnimEnd()
	{
		// Reports the end as soon as Monster says nothing is playing.
		return !m_Monster.IsAnimPlaying();
	}
	
	public int GetAnimNo()
	{ 
		return m_AnimNo;
	}
	
	public Monster GetMonster()
	{
		return m_Monster;
	}

	public void LateUpdate()
	{
	}

	//-------------
	// 目情報
	// ここからDeform目用

	// 位置一致
	public void UpdateEyeTrans(GameObject eyeObj, Transform eyeNull)
	{
		if( null != eyeNull && null != eyeObj)
		{
			eyeObj.transform.position = eyeNull.position;
			eyeObj.transform.rotation = eyeNull.rotation;
			
			// Only position and rotation come from the null; the scale is always reset to one.
			eyeObj.transform.localScale = Vector3.one;
		}
	}
}
