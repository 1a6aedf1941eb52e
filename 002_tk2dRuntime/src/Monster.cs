/*
 * Builds a monster character. It loads animation clips and a model asset bundle from paths built
 * from the monster table's BaseType and ModelNo, then attaches equipment prefabs to named nodes of
 * the model. Create and CreateForViewer start UseAnimSetting, which queues every clip, waits for
 * all of them and only then creates the model, so the methods that search the model return null
 * until m_Model is set. Equipment runs in its own coroutine and records its load IDs in
 * m_EquipLoadID. OnDestroy releases those IDs and the animation IDs before unloading the model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//==========================================================
// モンスター

public class Monster : AnimCharacter
{
	protected int m_MonsterType;
	public bool Deform = false;
	public string[] PrefabName;

	// 種族ディレクトリ名
	static string[] m_TypeDirName = { "WV", "WO", "HR", "BD", "BF", "DR",
																		"WV", "WO", "HR", "BD", "BF", "DR", };

	// AMふんわり回転
	Transform m_AMKata = null;

	//首スキー付け
	Transform m_Ago = null;

	public static string GetAssetPath(string[] prefab_name, int base_type, int model_no)
	{
		// base_type indexes a 12-entry table, so it must be 0 to 11. Entries 6 to 11 repeat
		// entries 0 to 5.
		string file_name = "Monster/" + m_TypeDirName[base_type] + "/";
		if(null != prefab_name && model_no < prefab_name.Length)
		{
			file_name += prefab_name[model_no];
		}
		else
		{
			// With no usable prefab name, model_no 3 gives the directory name followed by "03" and
			// then ".asb".
			file_name += m_TypeDirName[base_type] + string.Format("{0:00}", model_no);
		}
		file_name += ".asb";

		return file_name;
	}

	public static string GetCutinPath_Old(int monsterId)
	{
		return "Cutin/mct" + monsterId.ToString() + ".png";
	}

	public static string GetCutinPath(int monsterId)
	{
		MonsterData md = MonsterTbl.Instance.GetData(monsterId);
		// BaseType is padded to two digits and ModelNo to three, so BaseType 1 with ModelNo 7
		// gives "Cutin/mct01007". Unlike the _Old form, no extension is added.
		return "Cutin/mct" + string.Format("{0:00}", md.BaseType) + string.Format("{0:000}", md.ModelNo);
	}

	public static string GetThumnailPath_Old(int monsterId)
	{
		return "MonsterThumnail/mt" + monsterId.ToString() + ".png";
	}

	public static string GetThumnailPath(int monsterId)
	{
		MonsterData md = MonsterTbl.Instance.GetData(monsterId);
		return "MonsterThumnail/mt" + string.Format("{0:00}", md.BaseType) + string.Format("{0:000}", md.ModelNo);
	}

	public static string GetThumnailBGPath(int monsterId)
	{
		MonsterData md = MonsterTbl.Instance.GetData(monsterId);
		return "MonsterThumnail/mtb_" + md.Rarity.ToString();
	}
	
	public bool isEquipLoadExec { get { return this.m_IsEquipLoadExec; } }
	
	

	void OnDestroy()
	{
		// Each ID queued by UseAnimSetting and CreateEquipMain is passed back here. Equipment
		// entries of -1, which mark resident prefabs, are passed as well.
		if(null != m_AnimLoadID)
		{
			for(int i = 0; i < m_AnimLoadID.Length; ++i)
			{
				AssetBundleManager_Local.UseCheckAndDispose(m_AnimLoadID[i]);
			}
		}

		if(null != m_EquipLoadID)
		{
			for(int i = 0; i < m_EquipLoadID.Count; ++i)
			{
				AssetBundleManager_Local.UseCheckAndDispose((int)m_EquipLoadID[i]);
			}
		}
		
		UnloadModel();
	}

	//==================================
	// 作成
	//==================================
	public void Create(int Type, string[] AnimName)
	{
		m_MonsterType = Type;
		this.StartCoroutine(this.UseAnimSetting(Type, AnimName));
	}
	
	public void Create(int Type, GameObject prefab, string[] AnimName)
	{
		if(null == prefab)
		{
			// With no prefab, falls back to loading the animations and then the model from its
			// asset bundle.
			this.Create(Type, AnimName);
			return;
		}
		m_MonsterType = Type;

		// The model is built straight from the prefab, and no animation clips are loaded on this
		// path.
		this.CraeteModelFromPrefab(prefab);
	}
	
	public void CreateForViewer(int Type, GameObject prefab, string[] AnimName)
	{
		if(null == prefab)
		{
			this.Create(Type, AnimName);
			return;
		}
		m_MonsterType = Type;

		// Unlike Create with a prefab, this loads the animation clips first and then builds the
		// model from the prefab.
		this.StartCoroutine(this.UseAnimSetting(Type, AnimName, prefab));
	}
	
	int[] m_AnimLoadID = null;
	
	IEnumerator UseAnimSetting(int Type, string[] AnimName, GameObject prefab = null)
	{
		m_AnimLoadID = new int[AnimName.Length];
		
		MonsterData data = MonsterTbl.Instance.GetData(Type);

		AnimNameList = AnimName;

		// アニメリスト
		AnimList = new AnimationClip[AnimName.Length];

		string path = string.Empty;
		// All loads are queued before any wait, so the clips can load side by side.
		for(int i = 0; i < AnimNameList.Length; ++i)
		{
			path = "Motion/" + m_TypeDirName[data.BaseType] + "/"
					 					 + m_TypeDirName[data.BaseType] + "@" + AnimNameList[i];
			if(this.Deform)
			{
				// Deform keeps the same folder but adds a "df" prefix to the file name.
				path = "Motion/" + m_TypeDirName[data.BaseType] + "/"
   					 					 + "df" + m_TypeDirName[data.BaseType] + "@" + AnimNameList[i];
			}
			path += ".asb";
			
			m_AnimLoadID[i] = AssetBundleManager_Local.instance.AddLoadData(path, true);
		}
		
		for(int i = 0; i < AnimNameList.Length; ++i)
		{
			// The clips are taken in list order, so AnimList[i] always matches AnimNameList[i].
			while(null == AssetBundleManager_Local.instance.GetAnimationClip(m_AnimLoadID[i]))
			{
				yield return 0;
			}
			AnimList[i] = AssetBundleManager_Local.instance.GetAnimationClip(m_AnimLoadID[i], true);
		}

		// The model is created only after every clip is in AnimList.
		if(null != prefab)
		{
			this.CraeteModelFromPrefab(prefab);
		}
		else
		{
			this.StartCoroutine(this.CreateModelFromStreamingAsset(GetAssetPath(PrefabName, data.BaseType, data.ModelNo)));
		}
	}

	//-------------------------------------
	// アタッチポジション
	//-------------------------------------
	public Transform GetCharacterAttachTransform()
	{
		GameObject chObj = CommonFunc.SearchChild(m_Model,"AT_Null ");
		if(chObj != null){
			return chObj.transform;
		}
		return null;
	}

	//-------------------------------------
	// ヒットエフェクト用アタッチポジション
	//-------------------------------------
	public Transform GetHitEffectTransform()
	{
		// Three names are tried in order, and the first node found wins.
		var chObj = CommonFunc.SearchChild(m_Model, "atama " );
		if( chObj != null )
		{
			return chObj.transform;
		}
		chObj= CommonFunc.SearchChild(m_Model, "atama_A " );
		if( chObj != null )
		{
			return chObj.transform;
		}
		chObj= CommonFunc.SearchChild(m_Model, "atama_B " );
		if( chObj != null )
		{
			return chObj.transform;
		}
		
		return null;
	}
	
	//アゴスキー付け用
	public Transform GetAgoTransform()
	{
		// The first node found is cached in m_Ago, and later calls return it without searching
		// again.
		if(null != m_Ago)
		{
			return m_Ago;
		}
		
		var agoObj = CommonFunc.SearchChild(m_Model, "ago " );
		if( agoObj != null )
		{
			m_Ago = agoObj.transform;
			return agoObj.transform;
		}
		agoObj = CommonFunc.SearchChild(m_Model, "ago_A " );
		if( agoObj != null )
		{
			m_Ago = agoObj.transform;
			return agoObj.transform;
		}
		agoObj = CommonFunc.SearchChild(m_Model, "ago_B " );
		if( agoObj != null )
		{
			m_Ago = agoObj.transform;
			return agoObj.transform;
		}
		
		return null;
	}
	
	public Transform GetAMAtama()
	{
		var chObj = CommonFunc.SearchChild(m_Model, "AM_atama ");
		if(null != chObj)
		{
			return chObj.transform;
		}
		return null;
	}
	
	public Transform GetAMKata()
	{
		if(null != m_AMKata)
		{
			return m_AMKata;
		}
		
		var chObj = CommonFunc.SearchChild(m_Model, "AM_kata ");
		if(null != chObj)
		{
			m_AMKata = chObj.transform;
			
			return chObj.transform;
		}
		
		return null;
	}

	//-------------------------------------
	// 目コンポーネント
	//-------------------------------------
	public DeformEye	GetDeformEye()
	{
		// Returns null while the model has not been created yet.
		if(null == m_Model)	return null;

		return m_Model.GetComponentInChildren(typeof(DeformEye)) as DeformEye;
	}


	//=================================
	// アクセサリ
	//=================================

	public void CreateEquip(int ItemID)
	{
		// Nothing is attached when the equipment display option is off or the item ID is negative.
		if( !OptionSettings.IsAvailable(OptionSettings.EItem.DispEquip) )
		{
			return;
		}
		if( ItemID < 0 )
		{
			return;
		}
		// 装着データ生成

		MonsterEquipData datas = MonsterEquipData.CreateData(ItemID, MonsterTbl.Instance.GetData(m_MonsterType).BaseType);

		if(null == datas)
		{
			return;	// エラー
		}

		if(null == m_EquipLoadID)
		{
			m_EquipLoadID = new ArrayList();
		}
		StartCoroutine(this.CreateEquipMain(datas));
	}

	/// <summary>
	/// Holds one entry per successfully fetched equipment slot: either a load ID, or -1 for a
	/// resident prefab. OnDestroy releases them all.
	/// </summary>
	private ArrayList m_EquipLoadID = null;
	/// <summary>
	/// True while CreateEquipMain is fetching and attaching; read through isEquipLoadExec.
	/// </summary>
	private bool m_IsEquipLoadExec = false;
	
	private IEnumerator CreateEquipMain( MonsterEquipData Data )
	{
		if(Data.prefabMax <= 0)
		{
		    yield break;
		}
		
		var LoadID = new int[Data.prefabMax];
		for(int i = 0; i < Data.prefabMax; ++i)
		{
			// Slots with empty names are skipped here and again in the second pass, so their
			// LoadID stays 0 and is never used.
			if( null == Data.PrefabName[i] || Data.PrefabName[i] == string.Empty )
			{
				continue;
			}
			// Prefabs already held by ResidentManager are marked -1 and are not queued for
			// loading.
			if( null != ResidentManager.GetPrefab(Data.GetAssetPath(i)) )
			{
			    LoadID[i] = -1;
			}
			else
			{
			    LoadID[i] = AssetBundleManager_Local.instance.AddLoadData(Data.GetAssetPath(i), true);
			}
		}
		
		m_IsEquipLoadExec = true;

		for( int i = 0; i < Data.prefabMax; ++i)
		{
			if(null == Data.PrefabName[i] || Data.PrefabName[i] == string.Empty)
			{
				continue;
			}
			
			string[] AttachPrefab = new string[3];
			AttachPrefab[0] = null;
			AttachPrefab[1] = null;
			AttachPrefab[2] = null;
			
			MonsterData monsterData = MonsterTbl.Instance.GetData(m_MonsterType);
			// Each slot gives up to three node names. Area 0 adds _R and _L variants for base
			// types 1 and 5. Areas 3 and 4 add _2 and _3 for base type 5. For a name ending in
			// _All, "X_All" becomes X_R, X_L and X_C. Any other slot gives the single name, and
			// the unused entries stay null.
			if( Data.EquipArea == 0 )
			{
				AttachPrefab[0] = Data.PrefabName[i];
				if( monsterData.BaseType == 1 || monsterData.BaseType == 5 )
				{
					AttachPrefab[1] = Data.PrefabName[i] + "_R";
					AttachPrefab[2] = Data.PrefabName[i] + "_L";
				}
			}
			else if( Data.EquipArea == 3 ||  Data.EquipArea == 4 ) 
			{
				AttachPrefab[0] = Data.PrefabName[i];
				if( monsterData.BaseType == 5 )
				{
					AttachPrefab[1] = Data.PrefabName[i] + "_2";
					AttachPrefab[2] = Data.PrefabName[i] + "_3";
				}
			}
			else if(Data.PrefabName[i].EndsWith("_All")) 
			{
				AttachPrefab[0] = Data.PrefabName[i].Replace("_All","_R");
				AttachPrefab[1] = Data.PrefabName[i].Replace("_All","_L");
				AttachPrefab[2] = Data.PrefabName[i].Replace("_All","_C");
			}
			else 
			{
				AttachPrefab[0] = Data.PrefabName[i];
			}

			GameObject EquipPrefab = null;
			if(-1 == LoadID[i])
			{
			    EquipPrefab = ResidentManager.GetPrefab(Data.GetAssetPath(i)) as GameObject;
				this.m_EquipLoadID.Add(-1);	// Destroyで
			}
			else
			{
			    bool isError = false;
			    while(null == AssetBundleManager_Local.instance.GetPrefab(LoadID[i]))
			    {
			        if(AssetBundleManager_Local.instance.isError(LoadID[i]))
			        {
			            isError = true;
			            break;
			        }
			        yield return 0;
			    }
			    // A slot whose load fails is skipped, and its ID is not recorded in m_EquipLoadID.
			    if(isError)	{	continue;	}

			    EquipPrefab = AssetBundleManager_Local.instance.GetPrefab(LoadID[i], true);
			    this.m_EquipLoadID.Add(LoadID[i]);	// Destroyで
			}

			// All three entries are passed, and AttachEquipPrefab ignores the null ones.
			for(int j = 0; j < 3; ++ j)
			{
				this.AttachEquipPrefab( Data.EquipArea, EquipPrefab, AttachPrefab[j] );
			}
		}
		
		m_IsEquipLoadExec = false;
	}

	private void AttachEquipPrefab(int EquipArea, UnityEngine.Object EquipPrefab, string AttachPrefab)
	{
		if(EquipPrefab == null || AttachPrefab == null)
		{
			return;
		}
		string att = MonsterEquipData.GetAttachNullName(AttachPrefab);
		
		GameObject go = CommonFunc.SearchChild(m_Model, att);
		// If the node is not found, area 1 retries with "F" added to the name and area 2 with "B".
		// Other areas give up at once.
		if(null == go)
		{
			if(EquipArea == 1)		AttachPrefab += "F";
			else if(EquipArea == 2)	AttachPrefab += "B";

			att = MonsterEquipData.GetAttachNullName(AttachPrefab);
			go = CommonFunc.SearchChild(m_Model, att);
			if(null == go)
			{
				return;	// ない
			}
		}
		
		// The copy starts at the node's pose, and Rotate then adds the prefab's own rotation on
		// top of it.
		GameObject EquipModel = Instantiate(EquipPrefab, go.transform.position, go.transform.rotation) as GameObject;	// XMonster( Clone )RawData
		EquipModel.transform.Rotate(((GameObject)EquipPrefab).transform.rotation.eulerAngles);	// smf用付け焼き刃
		// It is parented before the local scale and position are set, so both are taken relative
		// to the node.
		EquipModel.transform.parent = go.transform;
		EquipModel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);	// なぜか1になるハズなのに変わっているので代入
		Vector3 p = ((GameObject)EquipPrefab).transform.position;
		EquipModel.transform.localPosition = p;
	}
	
	public void ReplaceRendererShader(Transform trs
			, string[] replace_shader_list, Shader dst_shader)
	{
		// A null trs starts the walk at the model root. Only children are visited, so the root's
		// own renderer is left unchanged.
		if(null == trs)
		{
			if(null == m_Model)	return;	// モデルがない場合戻る
			trs = m_Model.transform;
		}
		
		foreach(Transform child in trs)
		{
			ReplaceRendererShaderCore(child.GetComponent<Renderer>()
					, replace_shader_list, dst_shader);

      if(child.childCount != 0)
			{
				ReplaceRendererShader(child, replace_shader_list, dst_shader);
			}
		}
	}
	
	private void ReplaceRendererShaderCore(Renderer rd
			, string[] shader_list, Shader shader)
	{
	  if(null == rd)	return;
	    
		// Renderer.materials gives this renderer its own material copies, so swapping a shader
		// here does not affect other objects that share the material.
		foreach(var mt in rd.materials)
		{
			if(null == mt.shader)	continue;
			var mt_shader_name = mt.shader.name;
			foreach(var shader_name in shader_list)
			{
                if(shader_name.Equals(mt_shader_name))
				{
					mt.shader = shader;
				}
			}
		}
	}
	
	public void DisableEffect(Transform trs)
	{
		// A null trs starts at the model root. Every ParticleRenderer below the root is destroyed,
		// but any on the root itself is kept.
		if(null == trs)
		{
			if(null == m_Model)	return;	// モデルがない場合戻る
			trs = m_Model.transform;
		}
		
		foreach(Transform child in trs)
		{
			var pr = child.GetComponent<ParticleRenderer>();
			if(null != pr)
			{
				Destroy(pr);
			}
			
      if(child.childCount != 0)
			{
				DisableEffect(child);
			}
		}
	}

	/// <summary>
	/// Runs after the animation has posed the bones each frame, so the head rotation is applied on
	/// top of the animated pose.
	/// </summary>
	public void LateUpdate()
	{
		var trs = GetHead();
		if(null != trs)
		{
			HeadRotExec(trs);
		}
	}

	public Transform[] GetHead()
	{
		Transform[] head = null;

		if(null == m_Model)	
		{
			return null;	// モデルがない場合戻る
		}
	
		// Besides finding the bones, this sets m_HeadRotType for base types 2, 5 and 3. Types 0, 1
		// and 4 keep their current value. Types 6 and above match no case and return null, so
		// LateUpdate skips them.
		switch(MonsterTbl.Instance.GetData(m_MonsterType).BaseType)
		{
		  case 1:		// 獣神系
		  case 4:
	      head = new Transform[1];
				head[0] = m_Model.transform.Find("T/hara/mune/kubi");
			break;
		  case 0:		// 足軽系
				head = new Transform[2];
				head[0] = m_Model.transform.Find("T/mune/kubi_01");
				head[1] = m_Model.transform.Find("T/mune/kubi_01/kubi_02");
			break;
		  case 2:		// 哀泣系
				head = new Transform[3];
				head[0] = m_Model.transform.Find("T/koshi/mune/kubi_01");
				head[1] = m_Model.transform.Find("T/koshi/mune/kubi_01/kubi_02");
				head[2] = m_Model.transform.Find("T/koshi/mune/kubi_01/kubi_02/atama");
				m_HeadRotType = eHeadRotType.RotX;
			break;
		  case 5:		// 武炎系	※ RotMinusZに対応
				head = new Transform[2];
				head[0] = m_Model.transform.Find("T/mune_01/mune_02/kubi_01/kubi_02/kubi_03");
				head[1] = m_Model.transform.Find("T/mune_01/mune_02/kubi_01/kubi_02/kubi_03/atama");
				m_HeadRotType = eHeadRotType.RotMinusZ;
			break;
		  case 3:		// 武具系
				head = new Transform[3];
				head[0] = m_Model.transform.Find("T/mune/kubi_A_01/kubi_A_02");
				head[1] = m_Model.transform.Find("T/mune/kubi_A_01/kubi_A_02/kubi_A_03");
				head[2] = m_Model.transform.Find("T/mune/kubi_A_01/kubi_A_02/kubi_A_03/atama");
        // If the first neck chain is missing, the shorter kubi_B chain is used instead.
        if(head[0] == null)
        {
          head = new Transform[2];
          head[0] = m_Model.transform.Find("T/mune/kubi_B");
          head[1] = m_Model.transform.Find("T/mune/kubi_B/atama_B");
        }
				m_HeadRotType = eHeadRotType.RotMinusY;
			break;
		}
		
		return head;
	}
}
