//==============================================
// バトル用のデバッグ設定クラス
//==============================================
using UnityEngine;
using LitJson;

public class BattleDebugData
{
	public bool EnemyCanDead = true;		//!< バトル用 敵を殺すか
	public bool CalcCooltime = true;		//!< バトル用 クールタイム計算するか
	public bool EnemyCanMove = true;		//!< バトル用 エネミーが移動しているか
	public bool[] EnemyCanAttack;			//!< バトル用 攻撃パターンの使用可か
	public int MapMotifID;					//!< バトル用 バトルマップ番号
	public bool EnemyIsQuestBoss;			//!< クエストボスに設定するかどうか
	public int QuestBossIndex;				//!< クエストのボス用のステータス
	public QuestBossData DebugQuestBossData;//!< クエストステータスを
	/// <summary>
	/// Kept as an int and cast to eBattleCalc by LoadDebugData.
	/// </summary>
	public int BattleCalcVer = 3;	//!< バトル用 戦闘計算バージョン（3がデフォルト）
	public int BattleType;
	public int[] BtlPassiveSkill;
	public int[] BtlPassiveSkillLV;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleDebugData()
	{
		// Defaults: all three attack patterns are allowed, and the six passive skill slots get ID
		// -1 and level 1.
		EnemyCanAttack = new bool[3];
		for(int i=0; i<EnemyCanAttack.Length; i++)
		{
			EnemyCanAttack[i] = true;
		}
		BtlPassiveSkill = new int[6];
		BtlPassiveSkillLV = new int[6];
		for(int i=0; i<6; ++i)
		{
			BtlPassiveSkill[i] = -1;
			BtlPassiveSkillLV[i] = 1;
		}
	}
}

//======================================================================
// バトル用のキャラクターデータ
//======================================================================
public class BattleCharaData
{
	public int 		m_MonsterID;
	public int 		m_Level;
	public int[]	m_EquipItemID;
	public int		m_OwnID = -1;
	public string	m_OwnerName;
	public int 		m_HeadOPName = -1;
	public int 		m_TailOPName = -1;
	public string	m_FusionOPName = string.Empty;

	public BattleCharaData()
	{
		m_OwnerName = string.Empty;
		m_OwnID = -1;
		m_Level = 1;
		m_MonsterID = 1;
		// Seven equipment slots, all -1; BattleChara.CreateEquips hands every entry to
		// CreateEquip.
		m_EquipItemID = new int[7];
		for(int i=0; i<7; i++)
		{
			m_EquipItemID[i] = -1;
		}
	}
}

public class BattleSetting
{
	/// <summary>
	/// Starts true so that the first data access tries the PlayerPrefs debug data; InitData turns
	/// it off only if it allocates the character data first.
	/// </summary>
	static private bool						s_IsDebugData = true;

	/// <summary>
	/// Six slots: index 1 is the enemy, and indices 0 and 2 to 5 hold player monsters as mapped in
	/// SetPlayerData.
	/// </summary>
	static private BattleCharaData[]		s_BattleCharaData = null;

	static private EventBattleSettingData	s_EventBattleSettingData = null;

	static private int  s_MapMotifID = 0;						//バトルマップ番号

	static private MonsterInfo[] s_PlayerMonsterInfo = null;		//PCの生成用データ
	static private QuestUserStatus	s_PlayerNowStatus = null;		//PCの初期状態

	static private bool s_DebugEnemyIsQuestBoss=false;		//デバッグ用クエストボスとして戦闘するかどうか
	/// <summary>
	/// Returned by enemyCanAttack outside debug mode; every call hands out this same array.
	/// </summary>
	static private bool[] s_DefaultEnemyCanAttack = new bool[]{true,true,true};
	static private bool[] s_EnemyCanAttack;
	static private bool s_EnemyCanDead = true;					//敵が倒せるかどうか
	static private bool s_CalcCooltime = true;					//クールタイムを計算するかどうか
	static private bool s_EnemyCanMove = true;					//敵が移動するかどうか
	static private float	s_EnemyDmgUpRate = 1.0f;			//バトル中の敵の攻撃力の倍率
	static private QuestBossData s_DebugQuestBossData;			//デバッグ用のクエストのボスのステータス
	static private eBattleCalc s_BattleCalcVer = eBattleCalc.Ver1_3;		//戦闘計算バージョン
	static private eBattleType s_BattleType = eBattleType.NormalBattle;	//バトルの種類
	static private int[]	s_DebugPassiveBtlSkillID;
	static private int[]	s_DebugPassiveBtlSkillLV;

	static public eBattleCalc battleCalcVer
	{
		get{ return s_BattleCalcVer; }
		set{ s_BattleCalcVer=value; }
	}

	static public eBattleType battleType
	{
		get
		{
			// Outside the BattleMain scene, the stored type is ignored.
			if(BMApplication.GetLoadedLevelName()!="BattleMain"){return eBattleType.NormalBattle;}
			return s_BattleType;
		}
		set{ s_BattleType=value; }
	}
	static public bool isTutorialBattle
	{
		get
		{
			// Only inside the BattleMain scene does any stored type other than NormalBattle count
			// as a tutorial battle.
			if(BMApplication.GetLoadedLevelName()!="BattleMain"){return false;}
			if(s_BattleType == eBattleType.NormalBattle) return false;
			return true;
		}
	}

	//===================================================================
	// バトル用のキャラクターデータへのアクセサ
	//===================================================================
	static public bool isDegugData { get { LoadDebugData(); return s_IsDebugData; } }		//!< デバッグデータか？

	static public int  mapMotifID     { get {return s_MapMotifID;}      set{s_MapMotifID = value;} }		//!< バトルマップ番号
	static public EventBattleSettingData eventBattleSettingData { get {return s_EventBattleSettingData;} }	//!< イベントバトルの情報

	//===================================================================
	// 通常のクエストか否かのフラグ
	//===================================================================
	static public bool  isEventBattle { get { LoadDebugData(); return MonsterTbl.Instance.GetData(s_BattleCharaData[1].m_MonsterID).IsBoss; } }

	//===================================================================
	// バトル中の敵の倍率
	//===================================================================
	static public float enemyDmgUpRate{get {return s_EnemyDmgUpRate;}}

	/// <summary>
	/// 「全力フラグ」を使っている
	/// </summary>
	static public bool isFullPowerBattle
	{
		// True only for a rate above 1.0: 1.5 counts, 1.0 does not.
		get { return s_EnemyDmgUpRate > 1.0f; }
	}

	//===================================================================
	// 敵が移動するかどうか
	//===================================================================
	static public bool enemyCanMove
	{
		// Like the other enemy flags below, the stored value applies only in debug mode; otherwise
		// movement, defeat and cooldowns stay enabled.
		get{ if(s_IsDebugData){return s_EnemyCanMove;} return true;}
		set{ s_EnemyCanMove=value;}
	}
	//===================================================================
	// 敵が倒せるかどうかのフラグ
	//===================================================================
	static public bool enemyCanDead
	{
		get{ if(s_IsDebugData){return s_EnemyCanDead;} return true;}
		set{ s_EnemyCanDead=value;}
	}

	//===================================================================
	// 敵のAI思考されるかどうかのフラグ
	//===================================================================
	static public bool[] enemyCanAttack
	{
		get{ if(s_IsDebugData){return s_EnemyCanAttack;} return s_DefaultEnemyCanAttack;}
	}

	//===================================================================
	// クールタイムを計算するかどうフラグ
	//===================================================================
	static public bool calcCooltime
	{
		get{ if(s_IsDebugData){return s_CalcCooltime;} return true;}
		set{ s_CalcCooltime=value;}
	}

	//===================================================================
	// クエストボスのステータスを使うかどうかフラグ
	//===================================================================
	static public bool debugEnemyIsQuestBoss
	{
		// Outside debug mode the enemy never uses the debug quest boss status.
		get{ if(s_IsDebugData){return s_DebugEnemyIsQuestBoss;} return false;}
	}

	//===================================================================
	// デバッグ用のクエストボスステータス
	//===================================================================
	static public QuestBossData debugQuestBossData
	{
		get{ if(s_IsDebugData){return s_DebugQuestBossData;} return null;}
	}

	//===================================================================
	// 開始時のクエストプレイヤーステータス
	//===================================================================
	static public QuestUserStatus playerNowStatus { get { return s_PlayerNowStatus; } }

	//===================================================================
	//	デバッグ用スキル格納
	//===================================================================
	static public int[] debugBtlPassiveSkillID
	{
		get{ return s_DebugPassiveBtlSkillID; }
	}
	static public int[] debugBtlPassiveSkillLV
	{
		get{ return s_DebugPassiveBtlSkillLV; }
	} 

	static public void InitData()
	{
		// Existing data is kept, whether it came from here or from LoadDebugData, and so is the
		// debug flag.
		if(s_BattleCharaData != null)
		{
			return;
		}

		// Turning debug mode off first means later accessors skip PlayerPrefs and fall back to the
		// defaults.
		s_IsDebugData = false;
		BattleCharaData[] Data = new BattleCharaData[6];
		for(int i=0; i<6; i++)
		{
			Data[i] = new BattleCharaData();
		}
		s_BattleCharaData = Data;
	}
	static public void CrearBattleCharaData()
	{
		// Only the data is dropped and s_IsDebugData keeps its value, so the next InitData
		// rebuilds defaults, or LoadDebugData reloads from PlayerPrefs if debug mode is still on.
		s_BattleCharaData = null;
	}
	static private void LoadDebugData()
	{
		// Runs only in debug mode and only while no character data exists, so PlayerPrefs is read
		// once for each data lifetime.
		if(!s_IsDebugData)
		{
			return;
		}

		if(s_BattleCharaData != null)
		{
			return;
		}

		// 旧タイプ用 キャラデータの状態データ（6個存在する）
		string JsonString = PlayerPrefs.GetString("BattleDebugPlayer");
		BattleCharaData[] LoadData = JsonMapper.ToObject<BattleCharaData[]>(JsonString);
		BattleCharaData[] Datas;
		// A null list, or one with fewer than six entries, is padded with defaults: three stored
		// entries fill slots 0 to 2, and slots 3 to 5 get new BattleCharaData. A list of six or
		// more is used as is.
		if(LoadData == null || LoadData.Length<6)
		{
			Datas = new BattleCharaData[6];
			Datas[0] = new BattleCharaData();
			Datas[1] = new BattleCharaData();
			Datas[2] = new BattleCharaData();
			Datas[3] = new BattleCharaData();
			Datas[4] = new BattleCharaData();
			Datas[5] = new BattleCharaData();
			if(LoadData != null)
			{
				for(int i=0;i<LoadData.Length;++i)
				{
					Datas[i] = LoadData[i];
				}
			}
		}
		else
		{
			Datas = LoadData;
		}
		s_BattleCharaData = Datas;

		JsonString = PlayerPrefs.GetString("BattleDebugSetting");
		// Requires more than two characters, so an empty string or an empty object such as {}
		// keeps the current settings.
		if(2<JsonString.Length)
		{
			BattleDebugData LoadDBData = JsonMapper.ToObject<BattleDebugData>(JsonString);
			s_DebugEnemyIsQuestBoss	= LoadDBData.EnemyIsQuestBoss;
			s_DebugQuestBossData	= LoadDBData.DebugQuestBossData;
			s_EnemyCanDead			= LoadDBData.EnemyCanDead;
			s_CalcCooltime			= LoadDBData.CalcCooltime;
			s_EnemyCanMove			= LoadDBData.EnemyCanMove;
			s_EnemyCanAttack		= LoadDBData.EnemyCanAttack;
			s_MapMotifID			= LoadDBData.MapMotifID;
			s_BattleCalcVer			=(eBattleCalc)LoadDBData.BattleCalcVer;
			s_BattleType			=(eBattleType)LoadDBData.BattleType;
			s_DebugPassiveBtlSkillID=LoadDBData.BtlPassiveSkill;
			s_DebugPassiveBtlSkillLV=LoadDBData.BtlPassiveSkillLV;
		}
		s_IsDebugData = true;
	}
	//===================================================================
	// 各陣営の情報の取得
	//===================================================================
	static public BattleCharaData GetBattleData(int Side)
	{
		LoadDebugData();
		// Side 0 is the player and side 1 the enemy, matching BattleChara.side.
		return s_BattleCharaData[Side];
	}
	//===================================================================
	// プレイヤーデータの取得
	//===================================================================
	static public MonsterInfo GetPlayerChara(int CharaNo)
	{
		// Null until SetPlayerData runs.
		return s_PlayerMonsterInfo[CharaNo];
	}
	static public MonsterInfo[] GetPlayerChara()
	{
		return s_PlayerMonsterInfo;
	}

	//===================================================================
	// データの保存
	//===================================================================
	static	public void SetPlayerData(AppWebBattle.BattleMonsterData PlayerMonster)
	{
		if(PlayerMonster==null)
		{
			return;
		}
		// Makes sure the six slots exist; slots that already exist are not reset.
		InitData ();
		s_PlayerMonsterInfo = PlayerMonster.Monster;
		s_PlayerNowStatus = PlayerMonster.NowState;
		s_StateCorrection = PlayerMonster.CorrectionData;
		for(int i=0; i<PlayerMonster.Monster.Length; i++)
		{
			// Monster i maps to slot i when i is 0 and to slot i + 1 otherwise, leaving slot 1 to
			// the enemy: monsters 0, 1 and 2 fill slots 0, 2 and 3.
			int No = i;
			// 1番は敵なので飛ばす
			if(i!=0)
			{
				No = No + 1;
			}
			s_BattleCharaData[No].m_OwnID = PlayerMonster.Monster[i].own_id;
			// A negative own_id stores only that ID; the slot's other fields keep their previous
			// values.
			if(s_BattleCharaData[No].m_OwnID < 0)
			{
				continue;
			}
			s_BattleCharaData[No].m_MonsterID 		= PlayerMonster.Monster[i].type;
			s_BattleCharaData[No].m_Level 			= PlayerMonster.Monster[i].level;
			s_BattleCharaData[No].m_EquipItemID		= PlayerMonster.Monster[i].equip.GetArray();
			s_BattleCharaData[No].m_HeadOPName 		= PlayerMonster.Monster[i].op_name_head;
			s_BattleCharaData[No].m_TailOPName 		= PlayerMonster.Monster[i].op_name_tail;
			s_BattleCharaData[No].m_OwnerName 		= PlayerMonster.Owner[i];
			s_BattleCharaData[No].m_FusionOPName 	= PlayerMonster.Monster[i].GetOpNameFusion();
		}
	}
	// 敵データの設定
	static	public void SetEnemyMonsterData( int MonsterID, int HeadOPName, int TailOPName, int Level, int[] Equips)
	{
		InitData ();
		// Writes the enemy slot only; a null Equips list leaves the enemy without equipment in
		// CreateEquips.
		s_BattleCharaData[1].m_MonsterID 	= MonsterID;
		s_BattleCharaData[1].m_Level 		= Level;
		s_BattleCharaData[1].m_EquipItemID	= Equips;
		s_BattleCharaData[1].m_HeadOPName 	= HeadOPName;
		s_BattleCharaData[1].m_TailOPName 	= TailOPName;
	}
	//===================================================================
	// イベントバトルの開始条件の設定
	//===================================================================
	static	public void SetEventBattleSettingData( EventBattleSettingData Data)
	{
		// Also sets the map, the enemy damage rate that isFullPowerBattle checks, and the boss as
		// the enemy with -1 for both name parts and no equipment.
		s_EventBattleSettingData=Data;
		s_MapMotifID = Data.MapMotife;
		s_EnemyDmgUpRate = Data.damgeUpRate;
		SetEnemyMonsterData(Data.BossID , -1 , -1 , Data.BossLV , null);
	}

	//===================================================================
	// 強化倍率格納
	//===================================================================
	static private AppWebBattle.StateCorrectionData s_StateCorrection = null;
	/// <summary>
	/// Null until SetPlayerData stores the correction data it receives.
	/// </summary>
	static public AppWebBattle.StateCorrectionData stateCorrection { get {return s_StateCorrection;}}
}
