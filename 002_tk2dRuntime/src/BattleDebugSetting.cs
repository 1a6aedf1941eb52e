/*
 * Draws an immediate-mode GUI for setting up a debug battle, and on "Start Battle" saves the
 * choices as JSON in PlayerPrefs and loads the BattleMain scene. Start runs InitConnection, which
 * may first log in and fetch quest boss data from the server; it then builds the equipment lists,
 * restores the saved slots and settings, builds the boss lookup table and loads slot 0. OnGUI
 * draws nothing while m_NetworkProcess is set. Mode 0 shows global settings and a party stat
 * total. Mode 1 pages through six character slots with m_MonsterNo, and SetSelectData copies the
 * stored slot into the GUI selection fields each time the slot changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class BattleDebugSetting : MonoBehaviour {
	/// <summary>
	/// Static, so it outlives this component; only CallbackSuccess fills it, from the server's JSON
	/// array.
	/// </summary>
	private static QuestBossData[] s_QuestBossData;
	/// <summary>
	/// The index here is the slot number used by m_DebugData, m_MonsterNo and the per-slot passive
	/// skill arrays; slot 1 is the enemy, and slots 4 and 5 count at half in the party total.
	/// </summary>
	private static string[] s_TypeName = new string[]{ "Player", "Enemy", "Sub0", "Sub1", "Friend0", "Friend1" };

	//アイテム素材選択
	private int m_MonsterIndex;
	/// <summary>
	/// m_EquipIndex[k] holds item-list indices for equipment type k; m_EquipSelect[k] is its slider
	/// value, where 0 means none and n picks m_EquipIndex[k][n-1].
	/// </summary>
	private ItemList m_ItemList;
	private int[][] m_EquipIndex;
	private int[] m_EquipSelect;

	/// <summary>
	/// True from the start of InitConnection until it finishes; if that coroutine ends early, it
	/// stays true and the screen stays blank.
	/// </summary>
	private bool m_NetworkProcess;
	/// <summary>
	/// Six slot records, saved under "BattleDebugPlayer".
	/// </summary>
	private BattleCharaData[] m_DebugData;
	private BattleDebugData m_DebugSetting;
	
	/// <summary>
	/// 0 draws BaseSetting; 1 draws the per-slot picker.
	/// </summary>
	private int m_Mode;
	private int m_SelectLevel = 1;
	private int m_MonsterNo;
	private string m_IDStr;
	private string m_SkillIDStr = string.Empty;
	
	private int m_QuestMonsterIndex;
	/// <summary>
	/// The boss picker works in two steps: choose a base type from 0 to 5, then a position in
	/// m_QuestBossIndexTbl[type], which holds indices into s_QuestBossData.
	/// </summary>
	private int m_QuestBossBaseType;
	private int m_QuestBossBaseTypeTblIndex;
	private int[][] m_QuestBossIndexTbl;

	void Start () {
		BattleSetting.CrearBattleCharaData();
		StartCoroutine( InitConnection() );
		m_Mode = 0;
		m_MonsterNo = 0;
	}
	
	//画面比率から矩形を作る
	private Rect GetRect( float x, float y, float w, float h )
	{
		// Arguments are fractions of the screen; on 1280x720, (0.05, 0.9, 0.9, 0.075) gives x=64,
		// y=648, w=1152, h=54.
		return new Rect( x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height );
	}
	
	void OnGUI()
	{
		
		if( m_NetworkProcess ) return;
		
		switch( m_Mode ){
		 case 0:
			BaseSetting();
			break;
		 case 1:
			// When EnemyIsQuestBoss is set, only the Enemy slot uses the boss picker; every other
			// slot uses the equipment picker.
			if( m_DebugSetting.EnemyIsQuestBoss && ( m_MonsterNo == 1 ) ) {
				SelectEnemyGUI();
			} else {
				SelectEquipGUI();
			}
			break;
		}
		
		//バトル開始処理
		if( GUI.Button( GetRect( 0.05f, 0.9f, 0.9f, 0.075f ), "Start Battle")){
			//バトルデバッグパス
			SaveBattleDebugData();
			// The save comes first so that PlayerPrefs holds the current choices before the scene
			// changes.
			BMApplication.LoadLevel("BattleMain");
		}
		
		//進むとか戻るとか
		if(( 0 < m_Mode ) && GUI.Button( GetRect( 0.05f, 0.8f, 0.45f, 0.075f ), "<<")){
			// "<<" shows only in mode 1. From slot 0 it returns to mode 0 without reloading a
			// slot; otherwise it steps back one slot and reloads the GUI state from it.
			if( m_MonsterNo <= 0 )	
				m_Mode--;
			else {
				m_MonsterNo--;
				SetSelectData( m_MonsterNo );
			}
		}
		// ">>" is hidden on the last slot (5). From mode 0 it enters mode 1 at slot 0.
		if(( m_MonsterNo < (s_TypeName.Length-1) ) && GUI.Button( GetRect( 0.5f, 0.8f, 0.45f, 0.075f ), ">>")){
			if( m_Mode <= 0 ){	
				m_Mode++;
				m_MonsterNo =  0;
			} else 
				m_MonsterNo++;
			
			SetSelectData( m_MonsterNo );
		}
	}

	//--------------------------- 初期入力 -------------------------------
	private void BaseSetting()
	{
		string[]	strMapMotifID = { "草原", "ナパリコースト", "雪山", "砂漠", "火山", "城" };
		string[]	strBattleVer = { "Ver1.0","Ver1.1","Ver1.2","Ver1.3" };
		string[]	strBattleVerInfo = { 
			"初期バージョン",
			"巨獣戦でのダメージ方向補正のオフ",
			"スキルCD/クリティカル発生の補正",
			"毒/麻痺耐性のCPU側のキャップをなしに"
		};
		string[]	strBattleType = { "NormalBattle","TutorialBattle_01","TutorialBattle_02" };
		
		// Slider values are truncated to int and then used as array indices, so each slider's
		// maximum must stay within its label array.
		m_DebugSetting.MapMotifID	= (int)GUI.HorizontalSlider(GetRect( 0.4f, 0.05f, 0.5f, 0.05f ),m_DebugSetting.MapMotifID,0.0f,4.0f);
		GUI.Label( GetRect( 0.05f, 0.05f, 0.5f, 0.05f ),strMapMotifID[m_DebugSetting.MapMotifID]);
		
		m_DebugSetting.EnemyCanDead = GUI.Toggle( GetRect( 0.05f, 0.1f, 0.3f, 0.05f ) ,m_DebugSetting.EnemyCanDead,"CanDead");
		m_DebugSetting.CalcCooltime = GUI.Toggle( GetRect( 0.35f, 0.1f, 0.3f, 0.05f ) ,m_DebugSetting.CalcCooltime,"CalcCooltime");
		m_DebugSetting.EnemyCanMove = GUI.Toggle( GetRect( 0.65f, 0.1f, 0.3f, 0.05f ) ,m_DebugSetting.EnemyCanMove,"CanEnemyMove");
		m_DebugSetting.EnemyCanAttack[0] = GUI.Toggle( GetRect( 0.05f, 0.15f, 0.3f, 0.05f ) ,m_DebugSetting.EnemyCanAttack[0],"Skill0");
		m_DebugSetting.EnemyCanAttack[1] = GUI.Toggle( GetRect( 0.35f, 0.15f, 0.3f, 0.05f ) ,m_DebugSetting.EnemyCanAttack[1],"Skill1");
		m_DebugSetting.EnemyCanAttack[2] = GUI.Toggle( GetRect( 0.65f, 0.15f, 0.3f, 0.05f ) ,m_DebugSetting.EnemyCanAttack[2],"Skill2");
		m_DebugSetting.EnemyIsQuestBoss = GUI.Toggle( GetRect( 0.05f, 0.2f, 0.6f, 0.05f ) ,m_DebugSetting.EnemyIsQuestBoss,"EnemyIsQuestBoss");
		m_DebugSetting.BattleCalcVer = (int)GUI.HorizontalSlider(GetRect( 0.4f, 0.25f, 0.5f, 0.05f ),m_DebugSetting.BattleCalcVer,0.0f,3.0f);
		GUI.Label( GetRect( 0.05f, 0.25f, 0.5f, 0.05f ),"BattleCalc:"+strBattleVer[m_DebugSetting.BattleCalcVer]);
		GUI.Label( GetRect( 0.075f, 0.3f, 1.0f, 0.05f ),"※"+strBattleVerInfo[m_DebugSetting.BattleCalcVer]);
		m_DebugSetting.BattleType = (int)GUI.HorizontalSlider(GetRect( 0.4f, 0.35f, 0.5f, 0.05f ),m_DebugSetting.BattleType,0.0f,2.0f);
		GUI.Label( GetRect( 0.05f, 0.35f, 0.5f, 0.05f ),"BattleType:"+strBattleType[m_DebugSetting.BattleType]);
		
		MonsterBaseState plyState = new MonsterBaseState();
		// Sums base stats plus equipment bonuses for every filled slot except the enemy. Slots 0,
		// 2 and 3 count in full and Friend slots 4 and 5 at half, truncated: a friend's Critical
		// of 7 adds (int)(7/2f) = 3.
		for( int i = 0; i < s_TypeName.Length; i++ ){
			if( i == 1 ) continue;
			
			BattleCharaData chrData = m_DebugData[ i ];
			// A negative monster ID marks an empty slot.
			if( chrData.m_MonsterID < 0 ) continue;
			
			//基準値を読んでそこからアイテム分加減算
			MonsterBaseState stateBase = MonsterTbl.Instance.GetBaseStateData( chrData.m_MonsterID, chrData.m_Level );
			for( int j = 0; j  < chrData.m_EquipItemID.Length; j++ ){
				ItemData equipData = ItemTbl.GetData(chrData.m_EquipItemID[j]);
				// Equipment IDs with no item data, such as the -1 used for none, add nothing.
				if(equipData == null)continue;
				stateBase.HP += equipData.Equip.Base.HP;
				stateBase.Critical += equipData.Equip.Base.Critical;
				stateBase.Speed += equipData.Equip.Base.Speed;
				stateBase.AtkBase += equipData.Equip.Base.Attack;
				stateBase.GrdBase += equipData.Equip.Base.Guard;
			}
			
			if( i < 4 )
			{
				plyState.HP += stateBase.HP;
				plyState.Critical += stateBase.Critical;
				plyState.Speed += stateBase.Speed;
				plyState.AtkBase += stateBase.AtkBase;
				plyState.GrdBase += stateBase.GrdBase;
			}
			else
			{
				plyState.HP += stateBase.HP/2;
				plyState.Critical += (int)(stateBase.Critical/2f);
				plyState.Speed += (int)(stateBase.Speed/2f);
				plyState.AtkBase += (int)(stateBase.AtkBase/2f);
				plyState.GrdBase += (int)(stateBase.GrdBase/2f);
			}
		}
		
		
		GUI.Label( GetRect( 0.05f, 0.45f, 0.9f, 0.05f ),"Status(※スキル影響を除く)");
		GUI.Label( GetRect( 0.05f, 0.5f, 0.9f, 0.05f ),"HP:"+plyState.HP.ToString()+" Atk:"+ plyState.AtkBase.ToString()+" Grd:"+ plyState.GrdBase.ToString());
		GUI.Label( GetRect( 0.05f, 0.55f, 0.9f, 0.05f ),"Spd:"+plyState.Speed.ToString()+" Cri:"+ plyState.Critical.ToString());
		
		
	}

	/// <summary>
	/// Puts each boss index into a bucket for its monster's BaseType, keeping ascending order;
	/// bosses 0 and 2 with base type 3 give m_QuestBossIndexTbl[3] = {0, 2}. A BaseType outside 0
	/// to 5 would throw IndexOutOfRangeException.
	/// </summary>
	private void CreateQuestBossIndexTbl()
	{
		m_QuestBossIndexTbl = new int[ 6 ][];
		ArrayList[] listTable = new ArrayList[6];
		for( int i = 0; i < 6; i++ ){
			listTable[i] = new ArrayList();
		}
		for( int i = 0; i < s_QuestBossData.Length; i++ ){
			QuestBossData boss = s_QuestBossData[ i ];
			MonsterData monster = MonsterTbl.Instance.GetData( boss.MonsterID );
			listTable[ monster.BaseType ].Add( i );
		}
		for( int i = 0; i < 6; i++ ){
			m_QuestBossIndexTbl[ i ] = (int[])listTable[ i ].ToArray( typeof( int ) );
		}
	}

	/// <summary>
	/// Reverse of SelectIndexToQuestBossIndex: it finds the base type and the bucket position of
	/// the saved QuestBossIndex. The table is built from the same data, so the boss is always found
	/// in its bucket.
	/// </summary>
	private void QuestBossIndexToSelectIndex()
	{
		QuestBossData boss = s_QuestBossData[ m_DebugSetting.QuestBossIndex ];
		MonsterData monster = MonsterTbl.Instance.GetData( boss.MonsterID );
		
		m_QuestBossBaseType = monster.BaseType;
		for( int i = 0; i < m_QuestBossIndexTbl[ monster.BaseType ].Length; i++ ){
			if( m_QuestBossIndexTbl[ monster.BaseType ][ i ] == m_DebugSetting.QuestBossIndex ){
				m_QuestBossBaseTypeTblIndex = i;
			}
		}
	}
	
	private void SelectIndexToQuestBossIndex()
	{
		m_DebugSetting.QuestBossIndex = m_QuestBossIndexTbl[ m_QuestBossBaseType ][ m_QuestBossBaseTypeTblIndex ];
	}

	
	//--------------------------- クエストボス選択 -------------------------------
	private void SelectEnemyGUI()
	{
		GUI.Label( GetRect( 0.05f, 0.05f, 0.9f, 0.05f ),s_TypeName[m_MonsterNo]);
		
	    // A new base type resets the position to 0, so the index stays inside the new, possibly
	    // shorter bucket.
	    int baseType = m_QuestBossBaseType;
		m_QuestBossBaseType = (int)GUI.HorizontalSlider(GetRect( 0.2f, 0.1f, 0.75f, 0.05f ),m_QuestBossBaseType,0.0f,5.0f);
		if( baseType != m_QuestBossBaseType ){
			m_QuestBossBaseTypeTblIndex = 0;
		}
		
		string[] strBossMonsterType = { "飛龍", "犬", "馬", "鳥", "牛", "蛇龍" };
		GUI.Label( GetRect( 0.05f, 0.1f, 0.9f, 0.05f ), strBossMonsterType[ m_QuestBossBaseType ] );
		m_QuestBossBaseTypeTblIndex = (int)GUI.HorizontalSlider(GetRect( 0.05f, 0.15f, 0.9f, 0.05f ),
			(float)m_QuestBossBaseTypeTblIndex,0.0f,(float)(m_QuestBossIndexTbl[ m_QuestBossBaseType ].Length - 1));
		
		// Turns the two slider values back into a boss index every frame, so the boss below always
		// matches the sliders.
		SelectIndexToQuestBossIndex();
		
		QuestBossData questBossData = s_QuestBossData[ m_DebugSetting.QuestBossIndex ];
		
		GUI.Label( GetRect( 0.05f, 0.2f, 0.9f, 0.05f ), questBossData.Name );
		GUI.Label( GetRect( 0.05f, 0.25f, 0.9f, 0.05f ), "BaseMonster:" + MonsterTbl.Instance.GetMonsterName( questBossData.MonsterID, -1, -1 ) );
		GUI.Label( GetRect( 0.05f, 0.3f, 0.9f, 0.05f ), "HP:" + questBossData.HP );
		
		GUI.Label( GetRect( 0.05f, 0.35f, 0.9f, 0.05f ), "Atk:" + questBossData.Attack );
		GUI.Label( GetRect( 0.05f, 0.4f, 0.9f, 0.05f ), "Grd:" + questBossData.Defense );
		
		GUI.Label( GetRect( 0.05f, 0.45f, 0.9f, 0.05f ), "Spd:" + questBossData.Spd );
		GUI.Label( GetRect( 0.05f, 0.5f, 0.9f, 0.05f ), "Cri:" + questBossData.Critical );
		
		// If a skill ID is not found, SkillTbl.GetData returns its default entry, whose name is
		// the empty-item text.
		GUI.Label( GetRect( 0.05f, 0.55f, 0.9f, 0.05f ), "Skill0:" + SkillTbl.Instance.GetData( questBossData.Skill[0] ).Name );
		GUI.Label( GetRect( 0.05f, 0.6f, 0.9f, 0.05f ), "Skill1:" + SkillTbl.Instance.GetData( questBossData.Skill[1] ).Name );
		GUI.Label( GetRect( 0.05f, 0.65f, 0.9f, 0.05f ), "Skill2:" + SkillTbl.Instance.GetData( questBossData.Skill[2] ).Name );
		
		// Stores the whole boss record in the settings; SaveBattleDebugData strips its skill data
		// before serializing.
		m_DebugSetting.DebugQuestBossData = questBossData;
		
		// Copies the boss into the enemy slot so the saved slot data matches it: boss level and
		// monster, both part values set to -1 and all seven equipment entries set to none.
		m_DebugData[m_MonsterNo].m_Level = questBossData.Lv;
		m_DebugData[m_MonsterNo].m_MonsterID = questBossData.MonsterID;
		m_DebugData[m_MonsterNo].m_HeadOPName = -1;
		m_DebugData[m_MonsterNo].m_TailOPName = -1;
		m_DebugData[m_MonsterNo].m_EquipItemID = new int[]{ -1, -1, -1, -1, -1, -1, -1 };
	}

	//--------------------------- 装備品選択GUI -------------------------------
	private void SelectEquipGUI()
	{
		GUI.Label( GetRect( 0.05f, 0.05f, 0.9f, 0.05f ),s_TypeName[m_MonsterNo]);
		BattleCharaData chrData = m_DebugData[m_MonsterNo];
		// Slots 0 and 1 always hold a monster, so the slider value equals the table index. Slots 2
		// to 5 shift by one so that 0 can mean None.
		if( m_MonsterNo < 2 ){//自分で操作するPlayer
			//自分の場合は0～
			
			//直接指定
			if( GUI.Button( GetRect( 0.18f, 0.1f, 0.05f, 0.05f ),"変"))
			{
				// int.Parse throws FormatException if the text is not a number. The linear search
				// keeps the last match and leaves the index unchanged when nothing matches.
				int target = int.Parse( m_IDStr );
				
				//とにかく検索
				for( int i= 0; i < MonsterTbl.Count; i++ )
				{
					if( MonsterTbl.Instance.GetDataFormIndex( i ).ID == target )
					{
						m_MonsterIndex = i;
					}
				}
			}
			
			//キャラ選択
			m_MonsterIndex = (int)GUI.HorizontalSlider(GetRect( 0.45f, 0.1f, 0.5f, 0.05f ),m_MonsterIndex,0.0f,(float)(MonsterTbl.Count-1));
			MonsterData mstData = MonsterTbl.Instance.GetDataFormIndex( m_MonsterIndex );

			//素材が変わったら表示ID更新
			if( chrData.m_MonsterID != mstData.ID )
			{
				m_IDStr = mstData.ID.ToString();
			}

			//ID指定
			m_IDStr = GUI.TextField(GetRect( 0.05f, 0.1f, 0.13f, 0.05f ), m_IDStr );
			
			GUI.Label( GetRect( 0.25f, 0.1f, 0.45f, 0.05f ),MonsterTbl.Instance.GetMonsterNameFromIndex(m_MonsterIndex, -1, -1));
			chrData.m_MonsterID = MonsterTbl.Instance.GetDataFormIndex(m_MonsterIndex).ID;

		}else{//なにもしないキャラはNoneを0番に
			//直接指定
			if( GUI.Button( GetRect( 0.18f, 0.1f, 0.05f, 0.05f ),"変"))
			{
				int target = int.Parse( m_IDStr );
				
				//とにかく検索
				for( int i= 0; i < MonsterTbl.Count; i++ )
				{
					if( MonsterTbl.Instance.GetDataFormIndex( i ).ID == target )
					{
						// Shifted by one for the None entry: a monster at table index 4 gets
						// slider value 5.
						m_MonsterIndex = i + 1;
					}
				}
			}
			
			//キャラ選択
			m_MonsterIndex = (int)GUI.HorizontalSlider(GetRect( 0.45f, 0.1f, 0.5f, 0.05f ),m_MonsterIndex,0.0f,(float)MonsterTbl.Count);
			if( m_MonsterIndex == 0 ){
				GUI.Label( GetRect( 0.25f, 0.1f, 0.3f, 0.05f ),"None");
				chrData.m_MonsterID = -1;
			} else {
				MonsterData mstData = MonsterTbl.Instance.GetDataFormIndex( m_MonsterIndex - 1 );
				
				//素材が変わったら表示ID更新
				if( chrData.m_MonsterID != mstData.ID )
				{
					m_IDStr = mstData.ID.ToString();
				}
				
				GUI.Label( GetRect( 0.25f, 0.1f, 0.3f, 0.05f ),MonsterTbl.Instance.GetMonsterNameFromIndex(m_MonsterIndex-1, -1, -1));
				chrData.m_MonsterID = mstData.ID;
			}
			m_IDStr = GUI.TextField(GetRect( 0.05f, 0.1f, 0.13f, 0.05f ), m_IDStr );
		}
		
		if( 0 <= chrData.m_MonsterID )//キャラデータある場合
		{
			MonsterData mstData = MonsterTbl.Instance.GetData(chrData.m_MonsterID);

			// The level slider allows 1 to 200 whatever MaxLV is; MaxLV is only shown beside it.
			m_SelectLevel = (int)GUI.HorizontalSlider(GetRect( 0.45f, 0.15f, 0.5f, 0.05f ),m_SelectLevel,1.0f,200);
			GUI.Label( GetRect( 0.05f, 0.15f, 0.3f, 0.05f ),"LV:" + m_SelectLevel.ToString() + " MaxLV:" + mstData.MaxLV.ToString());
			chrData.m_Level = m_SelectLevel;

			//アイテムリスト（素材だけ表示）
			GUI.Label( GetRect( 0.05f, 0.2f, 0.3f, 0.05f ),"Equip");
			// Only the first five of the seven equipment types get sliders. A null list returns
			// from the whole method, so the passive skill and status rows are skipped for that
			// frame.
			for( int i = 0; i < 5; i++ ){
				if( m_EquipIndex[i] == null ) return;//itemのindex0は無しが入ってるのでそれがないのはアウ

				int amount = m_EquipIndex[i].Length;
				// Range 0 to amount: 0 is none and n reads m_EquipIndex[i][n-1], so with amount 3
				// a value of 2 reads m_EquipIndex[i][1].
				m_EquipSelect[i] = (int)GUI.HorizontalSlider(GetRect( 0.45f, 0.25f + 0.05f*i, 0.5f, 0.05f ),m_EquipSelect[i],0.0f,amount);
				if( m_EquipSelect[i] == 0 ){
					GUI.Label( GetRect( 0.05f, 0.25f + 0.05f*i, 0.3f, 0.05f ),"None");
					chrData.m_EquipItemID[ i ] = -1;
				} else {
					ItemData selectEquip = m_ItemList.GetItemData(m_EquipIndex[i][ m_EquipSelect[i]-1 ]);
					chrData.m_EquipItemID[ i ] = selectEquip.Base.ItemID;
					GUI.Label( GetRect( 0.05f, 0.25f + 0.05f*i, 0.3f, 0.05f ),selectEquip.Base.Name);
				}
			}
			
			
			//基準値を読んでそこからアイテム分加減算
			MonsterBaseState stateBase = MonsterTbl.Instance.GetBaseStateData( chrData.m_MonsterID, chrData.m_Level );
			// These totals hold only the equipment bonus for the "(+n)" display, while stateBase
			// holds base plus bonus.
			int HP = 0;
			float Critical = 0;
			float Speed = 0;
			float Atk = 0;
			float Grd = 0;
			
			for( int i = 0; i  < chrData.m_EquipItemID.Length; i++ ){
				ItemData equipData = ItemTbl.GetData(chrData.m_EquipItemID[i]);
				if(equipData == null)continue;
				
				stateBase.HP += equipData.Equip.Base.HP;
				HP += equipData.Equip.Base.HP;
				
				stateBase.Critical += equipData.Equip.Base.Critical;
				Critical += equipData.Equip.Base.Critical;
				
				stateBase.Speed += equipData.Equip.Base.Speed;
				Speed += equipData.Equip.Base.Speed;
				
				stateBase.AtkBase += equipData.Equip.Base.Attack;
				Atk += equipData.Equip.Base.Attack;
				
				stateBase.GrdBase += equipData.Equip.Base.Guard;
				Grd += equipData.Equip.Base.Guard;
			}
			
			//パッシブ
			m_SkillIDStr = GUI.TextField(GetRect( 0.45f, 0.5f, 0.5f, 0.04f ), m_SkillIDStr );

			int skillID = -1;
			// Empty or non-numeric text gives -1. A null lookup result shows None and stores -1;
			// the level slider (1 to 10) appears only when a skill is found.
			if( int.TryParse( m_SkillIDStr,out skillID ) == false )
				skillID = -1;
			
			PassiveBtlSkillData skillData = PassiveBtlTbl.GetData( skillID );
			if( skillData == null ){
				GUI.Label( GetRect( 0.05f, 0.5f, 0.3f, 0.05f ),"PassiveSkill:None");
				m_DebugSetting.BtlPassiveSkill[m_MonsterNo] = -1;
				
			}else{
				m_DebugSetting.BtlPassiveSkill[m_MonsterNo] = skillData.BtlSkillID;
				m_DebugSetting.BtlPassiveSkillLV[m_MonsterNo] = (int)GUI.HorizontalSlider(GetRect( 0.45f, 0.55f, 0.5f, 0.05f ),m_DebugSetting.BtlPassiveSkillLV[m_MonsterNo],1.0f,10);
				GUI.Label( GetRect( 0.05f, 0.5f, 0.3f, 0.05f ),skillData.Name + "Lv." + m_DebugSetting.BtlPassiveSkillLV[m_MonsterNo].ToString());
			}
			
			GUI.Label( GetRect( 0.05f, 0.6f, 0.9f, 0.05f ),"Status(※スキル影響を除く)");
			GUI.Label( GetRect( 0.05f, 0.65f, 0.9f, 0.05f ),"HP:"+stateBase.HP.ToString()+"(+"+HP+") Atk:"+stateBase.AtkBase.ToString()+"(+"+Atk+") Grd:"+ stateBase.GrdBase.ToString()+"(+"+Grd+")" );
			GUI.Label( GetRect( 0.05f, 0.7f, 0.9f, 0.05f ),"Spd:"+stateBase.Speed.ToString()+"(+"+Speed+") Cri:"+ stateBase.Critical.ToString()+"(+"+Critical+")");
		}
	}


	//初期処理
	private IEnumerator InitConnection()
	{
		m_NetworkProcess = true;
		// Login and the boss fetch happen only when no user ID is set; otherwise s_QuestBossData
		// keeps whatever it already holds.
		if( UserStatus.systemInfo.UserID < 0 ){

			// With no saved login ID the coroutine ends here, so the setup below never runs.
			int user_id = PlayerPrefs.GetInt("LastLoginID", -1);
			//ログインしてない
			if(0 > user_id){
				//ログインしてない場合タイトルからやり直し
				yield break;
			}
			// The login component is polled once per frame until IsDone and then removed before
			// the fetch starts.
			AppWebLogin login_web = gameObject.AddComponent<AppWebLogin>();
			if(login_web){
				login_web.Request(user_id, String.Empty, -1);
			}
			while( true ){
				if(login_web.IsDone()){
					break;
				}
				yield return null;
			}
			Component.Destroy( login_web );
			
			AppWeb app_web = gameObject.AddComponent<AppWeb>();
			app_web.CodePath = "Debug/DebugGetQuestBossData.php";
			WWWForm wwwform = new WWWForm();
			wwwform.AddField( "Dummy",0);
			app_web.SetWWWForm( wwwform );
			// On success CallbackSuccess parses the response into s_QuestBossData; the loop waits
			// until the request is no longer running.
			app_web.ExecRequest( CallbackSuccess, CallbackError, true );

			while( app_web.IsExecRequest() ){
				yield return null;
			}
		}
		
		// The order matters. SetSelectData reads m_EquipIndex, m_ItemList, m_DebugData and
		// m_DebugSetting, which CreateEquipList sets up, and it may read m_QuestBossIndexTbl.
		CreateEquipList();
		
		CreateQuestBossIndexTbl();
		
		//一番上のデータをとる
		SetSelectData( 0 );
		
		m_NetworkProcess = false;
	}

	//通信成功時のCallback
	public void CallbackSuccess( string text )
	{
		Util.Log( text );
		s_QuestBossData = JsonMapper.ToObject<QuestBossData[]>( text );
	}

	//通信失敗時のCallback
	public void CallbackError( int error_no )
	{
		// Only logs the error, so s_QuestBossData keeps its previous value.
		Util.Log( error_no );
	}
	
	//アイテムリスト作成
	private void CreateEquipList()
	{
		//アイテムリスト作成
		m_ItemList = gameObject.AddComponent<ItemList>();
		m_ItemList.SetList();

		// Seven equipment types, matching the seven entries of m_EquipItemID.
		m_EquipIndex = new int[7][];
		m_EquipSelect = new int[7];
		
		for( int i = 0; i < 7; i++ ){
			m_EquipIndex[i] = m_ItemList.GetEquipBaseIndexArray( i );
		}

		//保存してたデータ引き上げ
		string plyLastStr = PlayerPrefs.GetString("BattleDebugPlayer");
		BattleCharaData[] plyData = JsonMapper.ToObject<BattleCharaData[]>(plyLastStr);
		if( plyData != null ){
			//空なら作る
			BattleCharaData[] Data;
			// A saved array shorter than six is padded with fresh records: four saved slots leave
			// slots 4 and 5 new. A longer array is kept as it is.
			if( plyData.Length < 6 ){
				Data = new BattleCharaData[6];
				Data[0] = new BattleCharaData();
				Data[1] = new BattleCharaData();
				Data[2] = new BattleCharaData();
				Data[3] = new BattleCharaData();
				Data[4] = new BattleCharaData();
				Data[5] = new BattleCharaData();
				for( int i = 0; i < plyData.Length; i++ ){
					Data[i] = plyData[i];
				}
			}
			else Data = plyData;
			m_DebugData = Data;
		}else{
			m_DebugData = new BattleCharaData[6];
			for( int i = 0; i < 6; i++ ){
				m_DebugData[i]  = new BattleCharaData();
			}
		}
		

				
		string DebugStr = PlayerPrefs.GetString("BattleDebugSetting");
				
		// A string of two characters or fewer is treated as nothing saved, and default settings
		// are used.
		if( 2 < DebugStr.Length )
			m_DebugSetting = JsonMapper.ToObject<BattleDebugData>(DebugStr);
		else 
			m_DebugSetting = new BattleDebugData();

	}
	
	//素材データから参照
	private void SetSelectData( int MonsterNo )
	{		
		m_MonsterNo = MonsterNo;
		// Moves the stored slot into the GUI fields: level, monster slider index (shifted by one
		// for slots 2 to 5), ID text and equipment slider positions.
		BattleCharaData chrData = m_DebugData[m_MonsterNo];
		
		m_IDStr = string.Empty;
		
		m_SelectLevel = chrData.m_Level;
		if( MonsterNo < 2 ){
			m_MonsterIndex = MonsterTbl.Instance.GetIndex( chrData.m_MonsterID );
			m_IDStr = chrData.m_MonsterID.ToString();
			
			// For slots 0 and 1, the boss sliders are also re-synced from the saved
			// QuestBossIndex.
			if( m_DebugSetting.EnemyIsQuestBoss ){
				QuestBossIndexToSelectIndex();
			}
		}else{
			if( 0 <= chrData.m_MonsterID ){
				m_MonsterIndex = MonsterTbl.Instance.GetIndex( chrData.m_MonsterID ) + 1;
				m_IDStr = chrData.m_MonsterID.ToString();
			}else{
				m_MonsterIndex = 0;
			}
		}
		
		// Each equipment slider becomes the 1-based position of the saved item ID in its list, or
		// 0 when the ID is not in the list or the list is null.
		for( int i = 0; i < 7; i++ ){

			m_EquipSelect[i] = 0;
			if( m_EquipIndex[i] == null ){
				m_EquipSelect[i] = 0;
			}else{
				for( int  j =0 ; j < m_EquipIndex[i].Length;j++ ){
					if( m_ItemList.GetItemData(m_EquipIndex[i][j]).Base.ItemID == chrData.m_EquipItemID[i] ){
						m_EquipSelect[i] = j +1;
					}
				}
			}
		}

	}
	
	//選んださきを保存
	private void SaveBattleDebugData()
	{
		//プレイヤーのデータを保存
		string plyLastStr = JsonMapper.ToJson( m_DebugData );
		PlayerPrefs.SetString("BattleDebugPlayer",plyLastStr);
		
		//クエストボスデータは文字が長すぎるので削除する
		if( m_DebugSetting != null && 
				m_DebugSetting.DebugQuestBossData != null ){
			// DebugQuestBossData is compared with null, so it is a reference type. When it was
			// picked in SelectEnemyGUI it is the same object as the s_QuestBossData entry, and
			// that entry loses these fields too.
			m_DebugSetting.DebugQuestBossData.PassiveSkillData = null;
			m_DebugSetting.DebugQuestBossData.SkillData = null;
		}

		string settingStr = JsonMapper.ToJson( m_DebugSetting );
		PlayerPrefs.SetString("BattleDebugSetting",settingStr);
	}

}
