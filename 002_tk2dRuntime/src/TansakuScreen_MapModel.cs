/*
 * Chooses the map assets for the exploration screen from static path tables and shows them. Table
 * rows are picked by the current quest's motif id; normal and fly tables have nine columns, three
 * per time zone in Noon, Evening, Night order, while rare tables have one entry per motif.
 * LoadNext works out the column from the time zone and a per-zone map index and hands the four
 * paths to a TansakuScreen_MapData component, IsLoadMapDone is polled, and UseMap swaps in the new
 * map object and applies matching render settings. The time zone changes only through
 * UpdateTimeZone.
 */
using UnityEngine;
using System.Collections.Generic;

public class TansakuScreen_MapModel : MonoBehaviour{
    /// <summary>
    /// Num is the count of zones and is used for array sizes and wrap-around.
    /// </summary>
    public enum eTimeZone{
        Noon = 0,
        Evening,
        Night,
        Num,
    }

    enum eDataType {
        Model = 0,
        Light,
        Flare,
        PLight,
        Num,
    }

    /// <summary>
    /// Maps per time zone; their sum of 9 is the column count of the normal and fly tables, and
    /// each zone's block starts at the sum of the counts before it.
    /// </summary>
    int[] MapNum = new int[(int)eTimeZone.Num]{ 3, 3, 3 };
    /// <summary>
    /// Indexed by the integer value of the map type in SetRenderSetting and passed on as the render
    /// settings suffix, so its order has to follow eMapType.
    /// </summary>
    string[] AdditionalPrefixTable = new string[] {
        string.Empty,
        "_fly",
        "_rare"
    };


    /// <summary>
    /// Model paths, one row per motif id (six rows, so motif ids 0 to 5 are valid) and nine columns
    /// indexed by m_DispIdx. The last row repeats one path in every column.
    /// </summary>
    public static string[][] MapModelTable = new string[][]{
        new string[9]{
			//場所01 昼 
			"mp01/fm01_01",	//パコ農園
			"mp01/fm01_02",	//ジト沼地
			"mp01/fm01_03",	//ムレ水辺

			//場所01 夕
			"mp01/fm01_04",	//パコ農園
			"mp01/fm01_05",	//ジト沼地
			"mp01/fm01_06",	//ムレ水辺

			//場所01 夜
			"mp01/fm01_07",	//パコ農園
			"mp01/fm01_08",	//ジト沼地
			"mp01/fm01_09",	//ムレ水辺
		},
        new string[9]{
			//場所02 昼 
			"mp02/fm02_01",	//フワ草原
			"mp02/fm02_02",	//ヌラ森
			"mp02/fm02_03",	//ゴロ高原

			//場所02 夕
			"mp02/fm02_04",	//フワ草原
			"mp02/fm02_05",	//ヌラ森
			"mp02/fm02_06",	//ゴロ高原

			//場所02 夜
			"mp02/fm02_07",	//フワ草原
			"mp02/fm02_08",	//ヌラ森
			"mp02/fm02_09",	//ゴロ高原
		},
        new string[9]{
			//場所03 昼 
			"mp03/fm03_01",	//モフ雪原
			"mp03/fm03_02",	//ガチ雪山
			"mp03/fm03_03",	//トロ氷田

			//場所03 夕
			"mp03/fm03_04",	//モフ雪原
			"mp03/fm03_05",	//ガチ雪山
			"mp03/fm03_06",	//トロ氷田

			//場所03 夜
			"mp03/fm03_07",	//モフ雪原
			"mp03/fm03_08",	//ガチ雪山
			"mp03/fm03_09",	//トロ氷田
		},
        new string[9]{
			//場所04 昼 
			"mp04/fm04_01",	//バキ廃坑
			"mp04/fm04_02",	//グザ焼土
			"mp04/fm04_03",	//ギュゲ火山

			//場所04 夕
			"mp04/fm04_04",	//バキ廃坑
			"mp04/fm04_05",	//グザ焼土
			"mp04/fm04_06",	//ギュゲ火山

			//場所04 夜
			"mp04/fm04_07",	//バキ廃坑
			"mp04/fm04_08",	//グザ焼土
			"mp04/fm04_09",	//ギュゲ火山
		},
        new string[9]{
			//場所05 昼 
			"mp05/fm05_01",	//メモ荒原
			"mp05/fm05_02",	//グロ陥没地
			"mp05/fm05_03",	//パサ腐食地

			//場所05 夕
			"mp05/fm05_04",	//メモ荒原
			"mp05/fm05_05",	//グロ陥没地
			"mp05/fm05_06",	//パサ腐食地

			//場所05 夜
			"mp05/fm05_07",	//メモ荒原
			"mp05/fm05_08",	//グロ陥没地
			"mp05/fm05_09",	//パサ腐食地
		},
        new string[9]{
			//場所06 昼 
			"mp06/fm06_01",
			"mp06/fm06_01",
			"mp06/fm06_01",

			//場所06 夕
			"mp06/fm06_01",
			"mp06/fm06_01",
			"mp06/fm06_01",

			//場所06 夜
			"mp06/fm06_01",
			"mp06/fm06_01",
			"mp06/fm06_01",
		},
    };

    /// <summary>
    /// Directional light paths with the same layout; several columns share one light.
    /// </summary>
    public static string[][] MapLightTable = new string[][]{
        new string[9]{
			//場所01 昼 
			"mp01/fm01_01_Dlight",
			"mp01/fm01_01_Dlight",
			"mp01/fm01_01_Dlight",

			//場所01 夕
			"mp01/fm01_04_Dlight",
			"mp01/fm01_05_Dlight",
			"mp01/fm01_05_Dlight",

			//場所01 夜
			"mp01/fm01_07_Dlight",
			"mp01/fm01_07_Dlight",
			"mp01/fm01_07_Dlight",
		},
        new string[9]{
			//場所02 昼 
			"mp02/fm02_01_Dlight",
			"mp02/fm02_01_Dlight",
			"mp02/fm02_03_Dlight",

			//場所02 夕
			"mp02/fm02_04_Dlight",
			"mp02/fm02_05_Dlight",
			"mp02/fm02_06_Dlight",

			//場所02 夜
			"mp02/fm02_07_Dlight",
			"mp02/fm02_08_Dlight",
			"mp02/fm02_09_Dlight",
		},
        new string[9]{
			//場所03 昼 
			"mp03/fm03_01_Dlight",
			"mp03/fm03_01_Dlight",
			"mp03/fm03_01_Dlight",

			//場所03 夕
			"mp03/fm03_04_Dlight",
			"mp03/fm03_04_Dlight",
			"mp03/fm03_04_Dlight",

			//場所03 夜
			"mp03/fm03_07_Dlight",
			"mp03/fm03_07_Dlight",
			"mp03/fm03_07_Dlight",
		},
        new string[9]{
			//場所04 昼 
			"mp04/fm04_01_Dlight",
			"mp04/fm04_01_Dlight",
			"mp04/fm04_01_Dlight",

			//場所04 夕
			"mp04/fm04_04_Dlight",
			"mp04/fm04_05_Dlight",
			"mp04/fm04_04_Dlight",

			//場所04 夜
			"mp04/fm04_07_Dlight",
			"mp04/fm04_07_Dlight",
			"mp04/fm04_07_Dlight",
		},
        new string[9]{
			//場所05 昼 
			"mp05/fm05_01_Dlight",
			"mp05/fm05_01_Dlight",
			"mp05/fm05_01_Dlight",

			//場所05 夕
			"mp05/fm05_04_Dlight",
			"mp05/fm05_04_Dlight",
			"mp05/fm05_04_Dlight",

			//場所05 夜
			"mp05/fm05_07_Dlight",
			"mp05/fm05_07_Dlight",
			"mp05/fm05_07_Dlight",
		},
        new string[9]{
			//場所06 昼 
			"mp06/fm06_01_Dlight",
			"mp06/fm06_01_Dlight",
			"mp06/fm06_01_Dlight",

			//場所06 夕
			"mp06/fm06_01_Dlight",
			"mp06/fm06_01_Dlight",
			"mp06/fm06_01_Dlight",

			//場所06 夜
			"mp06/fm06_01_Dlight",
			"mp06/fm06_01_Dlight",
			"mp06/fm06_01_Dlight",
		},
    };

    /// <summary>
    /// Flare paths; null entries, including the four all-null rows, make TansakuScreen_MapData
    /// leave the flare slot empty.
    /// </summary>
    public static string[][] MapFlareTable = new string[][]{
        new string[9]{
			//場所01 昼 
			"mp01/bm01_01_Flare",
			null,
			null,

			//場所01 夕
			"mp01/fm01_04_Flare",
			"mp01/fm01_05_Flare",
			"mp01/fm01_05_Flare",

			//場所01 夜
			null,
			null,
			null,
		},
        new string[9]{
			//場所02 昼 
			null,
			null,
			null,

			//場所02 夕
			"mp02/fm02_04_Flare",
			"mp02/fm02_05_Flare",
			"mp02/fm02_05_Flare",

			//場所02 夜
			null,
			null,
			null,
		},
        new string[9],
        new string[9],
        new string[9],
        new string[9],
    };

    /// <summary>
    /// Point light paths with the same layout; null means the map has no point light.
    /// </summary>
    public static string[][] MapPLightTable = new string[][]{
        new string[9]{
			//場所01 昼 
			null,
			null,
			null,

			//場所01 夕
			"mp01/fm01_04_Plight",
			null,
			null,

			//場所01 夜
			"mp01/fm01_07_Plight",
			"mp01/fm01_07_Plight",
			"mp01/fm01_07_Plight",
		},
        new string[9]{
			//場所02 昼 
			null,
			null,
			null,

			//場所02 夕
			null,
			null,
			null,

			//場所02 夜
			null,
			"mp02/fm02_08_Plight",
			"mp02/fm02_09_Plight",
		},
        new string[9],
        new string[9],
        new string[9],
        new string[9],
    };

    /// <summary>
    /// Fly-mode model paths. Night columns are empty strings, so no model is loaded at night;
    /// SetRenderSetting also matches these exact strings to choose the sky number, so renaming one
    /// changes the sky as well.
    /// </summary>
    public static string[][] FlyMapModelTable = new string[][]{
        new string[]{
			//場所01 昼 
			"mpfly/hiko_04",
			"mpfly/hiko_04",
			"mpfly/hiko_04",

			//場所01 夕
			"mpfly/hiko_01",
			"mpfly/hiko_01",
			"mpfly/hiko_01",

			//場所01 夜
			string.Empty,
			string.Empty,
			string.Empty,
        },
        new string[]{
			//場所02 昼 
			"mpfly/hiko_04",
			"mpfly/hiko_04",
			"mpfly/hiko_04",

			//場所02 夕
			"mpfly/hiko_01",
			"mpfly/hiko_01",
			"mpfly/hiko_01",

			//場所02 夜
			string.Empty,
			string.Empty,
			string.Empty,
        },
        new string[]{
			//場所03 昼 
			"mpfly/hiko_03",
			"mpfly/hiko_03",
			"mpfly/hiko_03",

			//場所03 夕
			"mpfly/hiko_01",
			"mpfly/hiko_01",
			"mpfly/hiko_01",

			//場所03 夜
			string.Empty,
			string.Empty,
			string.Empty,
        },
        new string[]{
			//場所04 昼 
			"mpfly/hiko_03",
			"mpfly/hiko_03",
			"mpfly/hiko_03",

			//場所04 夕
			"mpfly/hiko_01",
			"mpfly/hiko_01",
			"mpfly/hiko_01",

			//場所04 夜
			string.Empty,
			string.Empty,
			string.Empty,
        },
        new string[]{
			//場所05 昼 
			"mpfly/hiko_02",
			"mpfly/hiko_02",
			"mpfly/hiko_02",

			//場所05 夕
			"mpfly/hiko_01",
			"mpfly/hiko_01",
			"mpfly/hiko_01",

			//場所05 夜
			string.Empty,
			string.Empty,
			string.Empty,
        },
        new string[]{
			//場所06 昼 
			"mpfly/hiko_04",
			"mpfly/hiko_04",
			"mpfly/hiko_04",

			//場所06 夕
			"mpfly/hiko_01",
			"mpfly/hiko_01",
			"mpfly/hiko_01",

			//場所06 夜
			string.Empty,
			string.Empty,
			string.Empty,
        },
    };

    /// <summary>
    /// Fly-mode light paths, null in the night columns.
    /// </summary>
    public static string[][] FlyMapLightTable = new string[][]{
        new string[9]{
			//場所01 昼 
			"mpfly/hiko04_Dlight",
			"mpfly/hiko04_Dlight",
			"mpfly/hiko04_Dlight",

			//場所01 夕
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",

			//場所01 夜
			null,
			null,
			null,
		},
        new string[9]{
			//場所02 昼 
			"mpfly/hiko04_Dlight",
			"mpfly/hiko04_Dlight",
			"mpfly/hiko04_Dlight",

			//場所02 夕
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",

			//場所02 夜
			null,
			null,
			null,
		},
        new string[9]{
			//場所03 昼 
			"mpfly/hiko03_Dlight",
			"mpfly/hiko03_Dlight",
			"mpfly/hiko03_Dlight",

			//場所03 夕
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",

			//場所03 夜
			null,
			null,
			null,
		},
        new string[9]{
			//場所04 昼 
			"mpfly/hiko03_Dlight",
			"mpfly/hiko03_Dlight",
			"mpfly/hiko03_Dlight",

			//場所04 夕
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",

			//場所04 夜
			null,
			null,
			null,
		},
        new string[9]{
			//場所05 昼 
			"mpfly/hiko02_Dlight",
			"mpfly/hiko02_Dlight",
			"mpfly/hiko02_Dlight",

			//場所05 夕
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",

			//場所05 夜
			null,
			null,
			null,
		},
        new string[9]{
			//場所06 昼 
			"mpfly/hiko04_Dlight",
			"mpfly/hiko04_Dlight",
			"mpfly/hiko04_Dlight",

			//場所06 夕
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",
			"mpfly/hiko01_Dlight",

			//場所06 夜
			null,
			null,
			null,
		},
    };

    /// <summary>
    /// Every entry is null, and the point light table below is the same, so fly maps never load a
    /// flare or point light.
    /// </summary>
    public static string[][] FlyMapFlareTable = new string[][]{
        new string[9],
        new string[9],
        new string[9],
        new string[9],
        new string[9],
        new string[9],
    };

    public static string[][] FlyMapPLightTable = new string[][]{
        new string[9],
        new string[9],
        new string[9],
        new string[9],
        new string[9],
        new string[9],
    };

    /// <summary>
    /// Rare tables have one entry per motif and ignore the time zone and m_DispIdx.
    /// </summary>
    public static string[] RareMapModelTable = new string[]{
        "mpsp/sp_01",
        "mpsp/sp_02",
        "mpsp/sp_03",
        "mpsp/sp_04",
        "mpsp/sp_05",
        "mpsp/sp_01",
    };

    public static string[] RareMapLightTable = new string[]{
        "mpsp/sp01_Dlight",
        "mpsp/sp02_Dlight",
        "mpsp/sp03_Dlight",
        "mpsp/sp04_Dlight",
        "mpsp/sp05_Dlight",
        "mpsp/sp01_Dlight",
    };

    /// <summary>
    /// Only motif 3 has a flare, and likewise a point light, in rare mode.
    /// </summary>
    public static string[] RareMapFlareTable = new string[]{
        null,
        null,
        null,
        "mpsp/sp04_Flare",
        null,
        null,
    };

    public static string[] RareMapPLightTable = new string[]{
        null,
        null,
        null,
        "mpsp/sp04_Plight",
        null,
        null,
    };

    /// <summary>
    /// Map index within each time zone, chosen at random in Awake and wrapped back to 0 in LoadNext
    /// when out of range.
    /// </summary>
    int[] m_MapIdx = new int[(int)eTimeZone.Num];

    TansakuScreen_MapData m_MapData;
    TansakuScreenManage.eMapType m_MapType;

    GameObject m_MapInstance;

    eTimeZone m_TimeZone;
    /// <summary>
    /// Column into the normal and fly tables: the sum of MapNum for earlier zones plus m_MapIdx for
    /// the chosen zone, ranging from 0 to 8.
    /// </summary>
    int m_DispIdx;
    static Dictionary<string, int> im;

	void Awake(){
        m_DispIdx = 0;
        // The data component lives on this same object and holds the load ids across every later
        // LoadNext.
        m_MapData = gameObject.AddComponent<TansakuScreen_MapData>();
        for (int i = 0; i < m_MapIdx.Length; ++i) {
            // Random.value can be 1.0, so 1e-5 is subtracted to keep the product below MapNum: 3 *
            // (1.0 - 0.00001) = 2.99997 truncates to 2, and 3 * (0 - 0.00001) truncates toward
            // zero to 0.
            m_MapIdx[i] = (int)(MapNum[i] * (Random.value - 1e-5f));
        }
        // The first load uses the default time zone Noon and reads QuestMapManage.QuestNo, which
        // therefore has to be set before this component wakes.
        LoadNext(TansakuScreenManage.eMapType.Normal, GetTimeZone());
    }

    /// <summary>
    /// Advances cyclically Noon, Evening, Night, Noon, then skips zones whose MapNum is zero. The
    /// break on wrap-around stops at Noon even if Noon has no maps, so the loop cannot spin
    /// forever; with every count at 3 the loop body never runs.
    /// </summary>
    public void UpdateTimeZone() {
        ++m_TimeZone;
        if ((int)eTimeZone.Num <= (int)m_TimeZone) {
            m_TimeZone = eTimeZone.Noon;
        }
        while (MapNum[(int)m_TimeZone] <= 0) {
            ++m_TimeZone;
            if ((int)eTimeZone.Num <= (int)m_TimeZone) {
                m_TimeZone = eTimeZone.Noon;
                break;
            }
        }
    }

    public eTimeZone GetTimeZone() { return m_TimeZone; }
    /// <summary>
    /// Wraps with modulo, so Night gives 3 % 3 = Noon; unlike UpdateTimeZone it does not skip zones
    /// without maps.
    /// </summary>
    public eTimeZone GetTimeZone_Next() {
        return (eTimeZone)(((int)m_TimeZone + 1) % (int)eTimeZone.Num);
    }
    public eTimeZone GetTimeZone_Prev() {
        // Adding Num before the modulo keeps the value non-negative: Noon gives (0 - 1 + 3) % 3 =
        // 2, Night.
        return (eTimeZone)(((int)m_TimeZone - 1 + (int)eTimeZone.Num)
                % (int)eTimeZone.Num);
    }

    public int GetDispIdx() { return m_DispIdx; }

    /// <summary>
    /// Starts loading a map; poll IsLoadMapDone until it returns true, then call UseMap to show it.
    /// Example for a normal map: Evening with m_MapIdx[1] = 2 gives m_DispIdx 3 + 2 = 5, the sixth
    /// column of the quest motif's row.
    /// </summary>
    public void LoadNext(
            TansakuScreenManage.eMapType mapType,
            eTimeZone in_TimeZone) {

        // Sends the stored index back to the zone's first map once it has reached that zone's
        // count.
        if (m_MapIdx[(int)in_TimeZone] >= MapNum[(int)in_TimeZone]) {
            m_MapIdx[(int)in_TimeZone] = 0;
        }

        m_DispIdx = 0;
        for (int i = 0; i < (int)in_TimeZone; ++i) {
            m_DispIdx += MapNum[i];
        }
        m_DispIdx += m_MapIdx[(int)in_TimeZone];

        m_MapType = mapType;

        // The current quest's motif id selects the table row and has to fall within the tables'
        // six rows.
        int motif_id = QuestDataTbl.Instance.GetMotifID( 
                QuestMapManage.QuestNo );

        int n = (int)TansakuScreen_MapData.eDataType.Num;
        string[] s = new string[n];

        switch (mapType) {
        case TansakuScreenManage.eMapType.Normal: {
            s[(int)TansakuScreen_MapData.eDataType.Model] =
                MapModelTable[motif_id][m_DispIdx];
            s[(int)TansakuScreen_MapData.eDataType.Light] =
                MapLightTable[motif_id][m_DispIdx];
            s[(int)TansakuScreen_MapData.eDataType.Flare] =
                MapFlareTable[motif_id][m_DispIdx];
            s[(int)TansakuScreen_MapData.eDataType.PLight] =
                MapPLightTable[motif_id][m_DispIdx];
            break;}
        case TansakuScreenManage.eMapType.Fly: {
            s[(int)TansakuScreen_MapData.eDataType.Model] =
                FlyMapModelTable[motif_id][m_DispIdx];
            s[(int)TansakuScreen_MapData.eDataType.Light] =
                FlyMapLightTable[motif_id][m_DispIdx];
            s[(int)TansakuScreen_MapData.eDataType.Flare] =
                FlyMapFlareTable[motif_id][m_DispIdx];
            s[(int)TansakuScreen_MapData.eDataType.PLight] =
                FlyMapPLightTable[motif_id][m_DispIdx];
            break;}
        // Rare mode ignores m_DispIdx and uses the motif id alone.
        case TansakuScreenManage.eMapType.Rare: {
            s[(int)TansakuScreen_MapData.eDataType.Model] =
                RareMapModelTable[motif_id];
            s[(int)TansakuScreen_MapData.eDataType.Light] =
                RareMapLightTable[motif_id];
            s[(int)TansakuScreen_MapData.eDataType.Flare] =
                RareMapFlareTable[motif_id];
            s[(int)TansakuScreen_MapData.eDataType.PLight] =
                RareMapPLightTable[motif_id];
            break;}
        }

        // Null or empty paths leave that part's slot empty; the previous ids are kept so that
        // UseMap releases only the bundles the new map does not share.
        m_MapData.Load(s);
    }

    public bool IsLoadMapDone() {
        return m_MapData.IsLoaded();
    }

    public void Unload() {
        m_MapData.Unload();
    }

    /// <summary>
    /// Destroys the previous map object first; CreateInstance then releases unshared old bundles
    /// before building the new one. Render settings use the map type from the last LoadNext and
    /// read the quest motif again, so the quest must stay the same between LoadNext and UseMap.
    /// </summary>
    public void UseMap() {
        if (m_MapInstance) {
            Destroy(m_MapInstance);
            m_MapInstance = null;
        }

        m_MapInstance = m_MapData.CreateInstance();

        SetRenderSetting(m_MapType);
        SetRareVisible(m_MapType);
    }

    public TansakuScreenManage.eMapType GetMapType() {
        return m_MapType;
    }

    /// <summary>
    /// World id is motif + 1 for normal and rare maps and 0 for fly maps; stage type is Rare only
    /// for rare maps and Field otherwise.
    /// </summary>
    void SetRenderSetting(TansakuScreenManage.eMapType mapType) {
        int motif_id = QuestDataTbl.Instance.GetMotifID(
                QuestMapManage.QuestNo );

        StageDefine.Type type = StageDefine.Type.Field;
        string extra_name = AdditionalPrefixTable[(int)mapType];
        int target_world_id = motif_id+1;

        switch (mapType) {
        case TansakuScreenManage.eMapType.Normal: {
            break;}
        case TansakuScreenManage.eMapType.Fly: {
            target_world_id = 0;
            break;}
        case TansakuScreenManage.eMapType.Rare: {
            type = StageDefine.Type.Rare;
            break;}
        }

        // Normal maps use the column plus one, for example m_DispIdx 4 gives sky 5. Fly maps take
        // the number from the model path, so "mpfly/hiko_03" gives 3; a night fly column has an
        // empty path that matches no case and keeps m_DispIdx + 1, which is 7 to 9. Rare maps use
        // 0.
        int target_sky_num = m_DispIdx+1;
        switch (mapType) {
        case TansakuScreenManage.eMapType.Normal: {
            break;}
        case TansakuScreenManage.eMapType.Fly: {
            switch (FlyMapModelTable[motif_id][m_DispIdx]) {
            case "mpfly/hiko_01": {
                target_sky_num = 1;
                break;}
            case "mpfly/hiko_02": {
                target_sky_num = 2;
                break;}
            case "mpfly/hiko_03": {
                target_sky_num = 3;
                break;}
            case "mpfly/hiko_04": {
                target_sky_num = 4;
                break;}
            }
            break;}
        case TansakuScreenManage.eMapType.Rare: {
            target_sky_num = 0;
            break;}
        }

        StageRenderSettings.ReadSettings(type, target_world_id,
                target_sky_num, extra_name);
    }

    /// <summary>
    /// Hides a named child of the new map, "f1_7_sky" for rare maps and "rare_gekko" otherwise, and
    /// skips it when absent; it must run after m_MapInstance has been created.
    /// </summary>
    void SetRareVisible(TansakuScreenManage.eMapType mapType) {
        if (mapType == TansakuScreenManage.eMapType.Rare) {
            GameObject obj;
            obj = CommonFunc.SearchChild(m_MapInstance, "f1_7_sky");
            if (obj != null) {
                CommonFunc.SetActive(obj, false);
            }
        } else {
            GameObject obj;
            obj = CommonFunc.SearchChild(m_MapInstance, "rare_gekko");
            if (obj != null) {
                CommonFunc.SetActive(obj, false);
            }
        }
    }

	private int GetRandomIdx(int len){
		int itr = 0;
		UnityEngine.Random.seed = ( int )UnityEngine.Time.time;
		float rndmidx = UnityEngine.Random.value * len;
		for( itr = 0; itr < len; itr++ ){
			if( rndmidx >= itr && rndmidx < ( itr + 1 ) ){
				break;
			}
		}

		return itr;
	}
}
