/*
 * Loads and spawns the prefabs for one battle map index. Create builds up to three paths (map,
 * light, flare) in one folder, registers each with AssetBundleManager_Local and reads the render
 * settings. IsLoaded reports when every registered load has a prefab, and CreateMap then
 * instantiates them. m_LoadID is null until Create runs, so the other two methods need Create
 * first.
 */
using UnityEngine;
using System.Text.RegularExpressions;

// マップへのアクセス
public class BattleMap : MonoBehaviour {
    // マッププレハブ名
    public string[] MapPrefabName = new string[10];

    // マップのライト名
    public string[] LightPrefabName = new string[10];

    // マップのライトフレア名
    public string[] LightFlarePrefabName = new string[10];

    // ロードデータのID（0:マップ、1:ライト、2:フレア）
    private int[] m_LoadID = null;

	// 生成
	public void Create(int No)
	{
        // The whole name is replaced by a folder built from the last two digits that are followed
        // by an underscore, so "stage03_day" gives "mp03/". A name without that pattern is left
        // unchanged.
        string PathName = Regex.Replace(MapPrefabName[No], "^.*(\\d\\d)_.*", "mp$1/");
        
        // ライトの設定
        string LightPath = null;
        if(LightPrefabName[No] != null && LightPrefabName[No] != string.Empty)
        {
            LightPath = PathName + LightPrefabName[No];
        }

        // フレアの設定
        string LightFlarePath = null;
        if(LightFlarePrefabName[No] != null && LightFlarePrefabName[No] != string.Empty)
        {
            LightFlarePath = PathName + LightFlarePrefabName[No];
        }

        string[] Paths =
        {
            PathName + MapPrefabName[No],
            LightPath,
            LightFlarePath
        };

        // One slot per path, in the order map, light, flare. -1 marks a missing light or flare so
        // that IsLoaded and CreateMap skip it.
        m_LoadID = new int[Paths.Length];

        // アセットバンドルにロードを登録
        for(int i=0;i<Paths.Length;i++)
        {
            string NowPath = Paths[i];

            if(NowPath == null)
            {
                // パス無ければロードしない
                m_LoadID[i] = -1;
            }
            else
            {
                // ローカルロード
                string FullPath = AssetBundleManager_Local.ConvertMapPath(NowPath);
                m_LoadID[i] = AssetBundleManager_Local.instance.AddLoadData(FullPath, true);
            }
        }
        
        // 描写関係の設定
        StageRenderSettings.ReadSettings(StageDefine.Type.Battle, No+1, 1, string.Empty);        
	}

    // ロードが終了しているかのチェック
    public bool IsLoaded()
    {
        bool Check = true;
        for(int i=0;i<m_LoadID.Length;i++)
        {
            if(m_LoadID[i] < 0)
            {
                // ロードしてない
                continue;
            }

            // A load counts as finished once GetPrefab returns an object, and the first unfinished
            // one ends the scan.
            if(AssetBundleManager_Local.instance.GetPrefab(m_LoadID[i]) == null)
            {
                // ロード中
                Check = false;
                break;
            }
        }

        return Check;
    }


    // プレハブから実体生成する
    public void CreateMap()
    {
        for(int i=0;i<m_LoadID.Length;i++)
        {
            // 無いidは処理しない
            if(m_LoadID[i] < 0)
                continue;

            // アセットバンドルから生成用のプレハブを取得
            GameObject Obj = AssetBundleManager_Local.instance.GetPrefab(m_LoadID[i]);

            // 生成
            Object.Instantiate(Obj);
        }
    }
}
