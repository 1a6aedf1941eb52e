/////////////////////////////////////////////////////////////////////////////
/// ResidentManager.cs
/// 1 レベル常駐するアセットバンドルアイテムを管理
/////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps prefabs for the home monsters, and optionally their equipment, loaded and cached across
/// scenes. The static Setup methods set the two flags and create, rebuild or destroy the single
/// instance held in sInstance. Start fills the URL list, and Update then loads the URLs one by one.
/// GetPrefab serves the cached prefabs.
/// </summary>
public class ResidentManager : MonoBehaviour
{
    // -----------------------------------------------
//  内部クラス
    // -----------------------------------------------
    private class ResidentItem
    {
        /// <summary>
        /// This is the lookup key. AddItem and Reload compare it with string equality, so each URL
        /// appears at most once in the list.
        /// </summary>
        public string URL;					// WEB上のURL
        /// <summary>
        /// Stays null until Update receives the loaded prefab. Update treats a null OBJ as still to
        /// load, and getPrefab returns null for it.
        /// </summary>
        public GameObject OBJ;				// WEB上のURLに対応したゲームオブジェクト
        /// <summary>
        /// Update creates this copy from OBJ, parents it under the manager and deactivates it
        /// recursively. OnDestroy and Reload destroy it.
        /// </summary>
        public GameObject INST;				// OBJを非表示で配置し影響の出ないようにする
    }
    /// <summary>
    /// PlayerPrefs key that holds 1 when residency is on. GetSaveSetting reads any other stored
    /// value, including the default 0, as off.
    /// </summary>
    private static string sSaveKey = "SaveResidentSetting";



    // -----------------------------------------------
//  静的メンバ
    // -----------------------------------------------
    private static ResidentManager sInstance = null;				// シングルトン的に処理するため
    /// <summary>
    /// Set by Setup(bool,bool). Load and Reload read these flags to choose which URLs to list, and
    /// GetInstance creates the manager only when one of them is true.
    /// </summary>
    private static bool	sIsEnableMonster = false;					// モンスターの常駐を有効にしているか
    private static bool	sIsEnableEquip = false;						// 装備の常駐を有効にしているか

    // -----------------------------------------------
//  メンバ
    // -----------------------------------------------
    private ArrayList m_ResidentList;
    /// <summary>
    /// True while some item may still need loading. Update clears it once every item has an OBJ,
    /// and Load and Reload set it again after the list is rebuilt.
    /// </summary>
    private bool m_LoadRequest = true;
    /// <summary>
    /// Loader ID and list index of the one load in flight. When either is -1, Update looks for the
    /// next item to request.
    /// </summary>
    private int m_LoadID = -1;
    private int m_LoadIdx = -1;
	
    // -----------------------------------------------
//  オーバライド
    // -----------------------------------------------
    void Start() {
        // GetInstance assigns m_ResidentList right after AddComponent, and Unity runs Start later,
        // so the list exists when Load fills it.
        Load();
    }

    void OnDestroy() {
        // Only the inactive copies are destroyed here; the OBJ prefab references are just dropped.
        int cnt = m_ResidentList.Count;
        for( int i = 0; i < cnt; i++ ) {
            ResidentItem ri = (ResidentItem)m_ResidentList[i];
            GameObject.Destroy( ri.INST );

            ri.URL = null;
            ri.OBJ = null;
            ri.INST = null;
        }
        m_ResidentList.Clear();
        m_ResidentList = null;
    }
		
    // -----------------------------------------------
//  ユーザメソッド
    // -----------------------------------------------
    private int Load() {
        // モンスター情報取得
        MonsterInfo[] mis = HomeUtil.GetHomeMonsterInfo();
        // Lists every home monster's model URL when monster residency is on, and each of its
        // equipment prefab URLs when equip residency is on.
        for( int i = 0; i < mis.Length; i++ ) {
            MonsterInfo mi = mis[i];

            MonsterData md = MonsterTbl.Instance.GetData( mi.type );

            if( sIsEnableMonster == true ) {
                // モンスター本体をアイテム化
                AddItem( Monster.GetAssetPath( null, md.BaseType, md.ModelNo ) );
            }

            if( sIsEnableEquip == true ) {
                // モンスターの装備を取得
                int[] equip_list = mi.equip.GetArray();
                for( int j = 0; j < equip_list.Length; j++ ) {
                    int id = equip_list[j];
                    // A negative ID marks an empty equipment slot and adds nothing.
                    if( id < 0 ) {
                        continue;
                    }

                    // 装備情報取得
                    MonsterEquipData med = MonsterEquipData.CreateData( id, md.BaseType );
                    if( med == null ) {
                        continue;
                    }

                    // 装備をアイテム化
                    for( int k = 0; k < med.prefabMax; k++ ) {
                        // A prefab slot without a name produces no URL.
                        if( med.PrefabName[k] == null || string.Empty == med.PrefabName[k] ) {
                            continue;
                        }

                        AddItem( med.GetAssetPath( k ) );
                    }
                }
            }
        }
        // Tells Update to start requesting the listed URLs one at a time.
        m_LoadRequest = true;
        return m_ResidentList.Count;
    }

    /// <summary>
    /// Rebuilds the list for the current flags but keeps loads already done. The old list is set
    /// aside and the new one is filled as in Load. Each old item whose URL is still listed hands
    /// over its OBJ and INST, and the other old items have their copies destroyed. Example: old
    /// list [A loaded, B loaded], equip turned off, new list [A]; A keeps its prefab and B's copy
    /// is destroyed.
    /// </summary>
    private int Reload() {
        // 新規リスト作成
        ArrayList add_list = m_ResidentList;
        // Saves the URL of the item being loaded so that its new index can be found after the
        // rebuild.
        string load_url = ( m_LoadIdx != -1 ) ? ((ResidentItem)add_list[m_LoadIdx]).URL : null;
        m_ResidentList = new ArrayList();

        MonsterInfo[] mis = HomeUtil.GetHomeMonsterInfo();
        for( int i = 0; i < mis.Length; i++ ) {
            MonsterInfo mi = mis[i];
            MonsterData md = MonsterTbl.Instance.GetData( mi.type );

            if( sIsEnableMonster == true ) {
                AddItem( Monster.GetAssetPath( null, md.BaseType, md.ModelNo ) );
            }

            if( sIsEnableEquip == true ) {
                int[] equip_list = mi.equip.GetArray();
                for( int j = 0; j < equip_list.Length; j++ ) {
                    int id = equip_list[j];
                    if( id < 0 ) {
                        continue;
                    }

                    MonsterEquipData med = MonsterEquipData.CreateData( id, md.BaseType );
                    if( med == null ) {
                        continue;
                    }

                    for( int k = 0; k < med.prefabMax; k++ ) {
                        if( med.PrefabName[k] == null || string.Empty == med.PrefabName[k] ) {
                            continue;
                        }

                        AddItem( med.GetAssetPath( k ) );
                    }
                }
            }
        }

        // 旧リストから引き継ぎ
        if( add_list != null ) {
            int oln = add_list.Count;
            for( int i = 0; i < oln; i++ ) {
                ResidentItem ori = (ResidentItem)add_list[i];

                // リストにすでにうっていないか
                bool same_url = false;
                int nln = m_ResidentList.Count;
                for( int j = 0; j < nln; j++ ) {
                    ResidentItem nri = (ResidentItem)m_ResidentList[j];

                    // Carrying OBJ over along with INST stops Update from loading this URL again.
                    if( ori.URL == nri.URL ) {
                        same_url = true;
                        nri.OBJ = ori.OBJ;
                        nri.INST = ori.INST;
                        break;
                    }
                }

                // もしリストにないなら
                if( same_url == false ) {
                    Destroy( ori.INST );

                    ori.URL = null;
                    ori.OBJ = null;
                    ori.INST = null;
                }
            }
            add_list.Clear();
            add_list = null;
        }
        // If the in-flight URL is still listed, its index is remapped. If it was dropped, m_LoadID
        // is reset, so Update does not write the finished prefab into another item's slot.
        if( load_url != null ) {
            m_LoadIdx = GetItemIdx( load_url );
            if( m_LoadIdx == -1 ) {
                m_LoadID = -1;
            }
        }
        m_LoadRequest = true;
        return m_ResidentList.Count;
    }

    /// <summary>
    /// Loads at most one URL at a time. While a load is in flight, each frame checks whether the
    /// prefab is ready, then stores it and makes an inactive copy. Otherwise it requests the first
    /// item that has no OBJ. Example with three unloaded items: items 0, 1 and 2 are requested and
    /// finished in turn, and on the next frame no item lacks an OBJ, so m_LoadRequest turns false.
    /// </summary>
    void Update() {
        if( m_LoadRequest == true ) {
            // ロード中
            if( m_LoadID != -1 && m_LoadIdx != -1 ) {
                // ロード完了されたか
                if( null != AssetBundleManager_Local.instance.GetPrefab( m_LoadID ) ) {
                    ResidentItem now = (ResidentItem)m_ResidentList[m_LoadIdx];
                    // The first GetPrefab call only checks readiness; this second call passes true
                    // when taking the result.
                    now.OBJ = AssetBundleManager_Local.instance.GetPrefab( m_LoadID, true );
                    now.INST = (GameObject)GameObject.Instantiate( now.OBJ, Vector3.zero, Quaternion.identity );
                    now.INST.transform.parent = this.transform;
                    // The copy sits under the manager, whose object survives scene loads, and is
                    // disabled so it has no effect in the scene.
                    CommonFunc.SetActiveRecursively( now.INST, false );

                    m_LoadIdx = -1;
                    m_LoadID = -1;
                }
            }
            // ロード中ではない
            else {
                int cnt = m_ResidentList.Count;
                for( int i = 0; i < cnt; i++ ) {
                    ResidentItem now = (ResidentItem)m_ResidentList[i];

                    if( null == now.OBJ ) {
                        m_LoadID = AssetBundleManager_Local.instance.AddLoadData( now.URL, false );
                        m_LoadIdx = i;
                        // Returning here keeps only one request outstanding.
                        return;
                    }
                }

                // 読み込みが要求なしになった
                    m_LoadRequest = false;
            }
        }
    }

    // -----------------------------------------------
//  インターフェース
    // -----------------------------------------------
    private GameObject getPrefab( string url ) {
        // Returns null both for unknown URLs and for listed URLs that are still loading.
        ResidentItem ri = GetItem( url );
        if( ri == null ) {
            return null;
        }

        if( null == ri.OBJ ) {
            return null;
        }
		
        return ri.OBJ;
    }

    // -----------------------------------------------
//  プライベートメソッド
    // -----------------------------------------------
    private ResidentItem GetItem( string url ) {
        int cnt = m_ResidentList.Count;
        for( int i = 0; i < cnt; i++ ) {
            ResidentItem ri = (ResidentItem)m_ResidentList[i];
            if( url == ri.URL ) {
                return ri;
            }
        }
        return null;
    }

    private int GetItemIdx( string url ) {
        int cnt = m_ResidentList.Count;
        for( int i = 0; i < cnt; i++ ) {
            ResidentItem ri = (ResidentItem)m_ResidentList[i];
            if( url == ri.URL ) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the existing item for a duplicate URL instead of adding a second one.
    /// </summary>
    private ResidentItem AddItem( string url ) {
        ResidentItem ri = GetItem( url );
        if( ri == null ) {
            ri = new ResidentItem();
            ri.URL = url;
            ri.OBJ = null;
            ri.INST = null;
            m_ResidentList.Add( ri );
        }
        return ri;
    }



    // -----------------------------------------------
//  静的メソッド
    // -----------------------------------------------
    // セットアップ
    public static void Setup() {
        // The single saved flag drives both monster and equip residency.
        bool on = GetSaveSetting();

        Setup( on, on );
    }

    public static void Setup( bool is_on ) {
        // 設定が変わっていればセーブを更新
        if( is_on != GetSaveSetting() ) {
            // PlayerPrefs is written only when the value differs from the stored one.
            SetSaveSetting( is_on );
        }

        Setup( is_on, is_on );
    }

    // プレハブの取得処理
    public static GameObject GetPrefab( string URL ) {
        // GetInstance may create the manager here when residency is enabled; in that case the
        // prefab is still null on this call.
        ResidentManager rm = GetInstance();
        if( null != rm ) {
            return rm.getPrefab( URL );
        }

        return null;
    }

    /// <summary>
    /// True while a manager instance exists, whether or not its items have loaded.
    /// </summary>
    public static bool CheckEnable() {
        return( null != sInstance );
    }

    private static ResidentManager GetInstance() {
        // インスタンス化されてない場合
        if( null == sInstance ) {
            // モンスターか装備有効なら
            if( sIsEnableMonster == true || sIsEnableEquip == true ) {
                // Creates the manager lazily, and only when a flag is on; otherwise sInstance
                // stays null and callers get null.
                GameObject pobj = new GameObject();
                if( null == pobj ) {
                    return null;
                }

                pobj.name = "ResidentManager";
                // The object survives scene loads, so the resident prefabs stay cached across
                // levels.
                GameObject.DontDestroyOnLoad( pobj );

                sInstance = pobj.AddComponent<ResidentManager>();
                sInstance.m_ResidentList = new ArrayList();
            }
            //それ以外は生成しない。
        }
        return sInstance;
    }

    private static bool GetSaveSetting() {
        int pref_val = PlayerPrefs.GetInt( sSaveKey, 0 );
        return(  1 == pref_val );
    }

    private static void SetSaveSetting( bool is_on ) {
        PlayerPrefs.SetInt( sSaveKey, is_on ? 1 : 0 );
        PlayerPrefs.Save();
    }
    
    // 常駐リスト作成
    public static void Setup( bool monster, bool equip ) {
        // 常駐設定
        sIsEnableMonster = monster;
        sIsEnableEquip = equip;

        // With no manager, one is created only if a flag is on, and its Start then runs Load. With
        // an existing manager, the list is rebuilt for the new flags.
        if( null == sInstance ) {
            // インスタンスが無く、必要とするなら
            if( true == sIsEnableMonster || true == sIsEnableEquip ) {
                GetInstance();
            }
        }
        else {
            // すでにリソースを生成済みなら再計算処理をする
            if( sInstance.Reload() == 0 ) {
                // An empty rebuilt list, for example after turning both flags off, removes the
                // manager and clears the reference so that a later Setup can create a new one.
                Destroy( sInstance.gameObject );
                sInstance = null;
            }
        }
    }
}
