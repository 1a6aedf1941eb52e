/*
 * Keeps the equipment-change state of one owned monster: seven equipment slots held as
 * EquipChangeData, the passive skills that the monster and those slots grant, and the stat totals
 * derived from them. AllDataDownload must run first. Its coroutine downloads the item list and the
 * owned-monster list, picks the monster, fills the slots and builds the passive-skill calculators
 * that GetSelectMonsterState later reads. SetEquipData and ReDoEquipData edit the slots locally
 * and rebuild the skills. ChangeEquip, RemoveEquip and RemoveAllEquip send slot data or a removal
 * to the server. m_State is a single busy flag: every request is refused unless it is Ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipChangeManager : MonoBehaviour
{
	// Field //

		// 进行状态 //
		private enum eState
		{
			/// <summary>
			/// Idle; the only state in which AllDataDownload, ChangeEquip, RemoveEquip or
			/// RemoveAllEquip will start a coroutine.
			/// </summary>
			Ready		   ,
			RequestOwnMonster,
			AllDataDownload  ,
			ChangeEquip		 ,
			RemoveEquip		 ,
		}
		/// <summary>
		/// Ready means idle; any other value means a request coroutine is running, which is what
		/// isExec reports and what blocks new requests.
		/// </summary>
		private eState m_State;

		// 所持モンスター情報ダウンロードコンポーネント //
		private AppWebUserOwnMonster m_AppWebOwnMonster;

		// 所持アイテム管理コンポーネント //
		private UserItemList         m_UserItemList;

		// 現在選択されている所持モンスターのID //
		private int                  m_SelectMonster = -1;

		// 現在選択している装備枠 //
		private int                  m_SelectEquipArea;

		// 装備アイテム管理情報 //
		private EquipChangeData[]    m_EquipData;

		// 戦闘用パッシブスキル情報 //
		BattlePassiveSkillCalc m_BtlPassiveSkill;

		// 冒険用パッシブスキル情報 //
		AdvPassiveSkillCalc    m_AdvPassiveSkill;

		// パッシブスキル表示用データ //
		SkillDispData[]        m_DispSkillData;

		// 特訓イントロ用 //
		eEquipChangeType m_Type;

	// プロパティ //

		// 実行中か //
		public bool isExec
		{
			// True while a download, change or remove coroutine runs; callers poll this to know
			// when a started request has finished.
			get{return(m_State != eState.Ready);}
		}

		// 管理情報のゲッター・セッター //
		public UserItemList    userItemList
		{
			get{return m_UserItemList;}
		}

		public int selectMonster
		{
			get{return m_SelectMonster;}
			set{m_SelectMonster = value;}
		}

		// 現在選択しているモンスターの取得 //
		public MonsterInfo selectMonsterInfo
		{
			// Looked up again on every access from the game's owned-monster list by
			// m_SelectMonster, so it is null until that list holds the ID. The methods below read
			// it several times per call.
			get{return UserStatus.gameInfo.GetOwnMonsterInfoByID(m_SelectMonster);}
		}

		public EquipChangeData[] equipData
		{
			get{return m_EquipData;}
		}

		public int selectEquipArea
		{
			get{return m_SelectEquipArea;}
			set{m_SelectEquipArea = value;}
		}

		public bool isChange
		{
			get
			{
				if(m_EquipData == null)
				{
					return false;
				}

				// Only the seven slots are checked; true as soon as one slot has been set through
				// SetEquipData since the slots were last filled or reset.
				for(int i = 0;i < 7;i++)
				{
					if(m_EquipData[i].IsChange)
					{
						return true;
					}
				}
				return false;
			}
		}
		
		public SkillDispData[] skillDispData
		{
			get{return m_DispSkillData;}
		}

		public bool isIntro
		{
			// Any type other than Normal counts as the intro flow.
			get{return (m_Type != eEquipChangeType.Normal);}
		}

		public eEquipChangeType type
		{
			get{return m_Type;}
			set{m_Type = value;}
		}

		private bool isHome
		{
			// Compares the loaded scene name. The request coroutines use it to decide whether to
			// copy the returned storage size and item count into the home menu.
			get{return (BMApplication.GetLoadedLevenName() == "HomeMain");}
		}

	// Method //
	
		//////////////////////////////
		// MonoBehaviour Command	//
		//////////////////////////////
		private void Awake()
		{
			// Starts idle and adds its own download components to the same GameObject, so each
			// manager owns one item list and one owned-monster requester.
			m_State = eState.Ready;

			m_AppWebOwnMonster = gameObject.AddComponent<AppWebUserOwnMonster>();
			m_UserItemList     = gameObject.AddComponent<UserItemList>();

			// Only the seven-slot array is allocated here. Its elements are created by the
			// download coroutine, so methods that read slots depend on AllDataDownload having
			// finished.
			m_EquipData = new EquipChangeData[7];
		}

		// 装備枠管理情報を現在の所持モンスター情報からリセット //
		public void ReDoEquipData()
		{
			// Discards local edits: every slot takes the monster's stored item ID again, loses its
			// owned-item ID (-1) and its change mark, and then the skills are rebuilt from those
			// IDs.
			int[] EquipID = selectMonsterInfo.equip.GetArray();

			for(int i = 0;i < 7;i++)
			{
				m_EquipData[i].ItemID = EquipID[i];
				m_EquipData[i].UserItemID = -1;
				m_EquipData[i].IsChange = false;
			}

			UpdatePassiveSkill();
		}

		// 装備枠管理情報の更新 //
		public void SetEquipData(int EquipArea,int ItemID,int UserItemID)
		{
			// Records a pending choice for one slot, where EquipArea is 0 to 6. ItemID drives the
			// skill and stat preview, UserItemID is what ChangeEquip later sends, and IsChange
			// makes isChange report true.
			m_EquipData[EquipArea].ItemID = ItemID;
			m_EquipData[EquipArea].UserItemID = UserItemID;
			m_EquipData[EquipArea].IsChange = true;

			UpdatePassiveSkill();
		}

		// 現在選択中のモンスターのパッシブスキルを最新にする //
		public void UpdatePassiveSkill()
		{
			// Cleared first so that when neither calculator returns display data the result is
			// null rather than an old list.
			m_DispSkillData = null;

			OpNameData HeadData = OpHeadNameTbl.GetData(selectMonsterInfo.op_name_head);
			OpNameData TailData = OpTailNameTbl.GetData(selectMonsterInfo.op_name_tail);

			// New calculators on each call, so skills from an earlier slot layout never pile up.
			// GetSelectMonsterState reads the battle calculator afterwards, so this must have run
			// before it.
			m_BtlPassiveSkill = new BattlePassiveSkillCalc();
			m_AdvPassiveSkill = new AdvPassiveSkillCalc();

			// 所持モンスター情報からパッシブスキルの初期値をセット //
			if(selectMonsterInfo.passive_btl != null)
			{
				for(int i = 0;i < selectMonsterInfo.passive_btl.Length;i++)
				{
					// The last argument is true for skills from the monster itself and from its
					// name parts, and false for skills from equipment.
					m_BtlPassiveSkill.AddSkill(selectMonsterInfo.passive_btl[i].SkillID,selectMonsterInfo.passive_btl[i].Level,true);
				}
			}

			if(selectMonsterInfo.passive_adv != null)
			{
				for(int i = 0;i < selectMonsterInfo.passive_adv.Length;i++)
				{
					m_AdvPassiveSkill.AddSkill(selectMonsterInfo.passive_adv[i].SkillID,selectMonsterInfo.passive_adv[i].Level,true);
				}
			}

			// 二つ名のスキルを関数に追加 //
			if(HeadData != null)
			{
				m_BtlPassiveSkill.AddSkill(HeadData.BtlSkillID,HeadData.BtlSkillLV,true);
				m_AdvPassiveSkill.AddSkill(HeadData.AdvSkillID,HeadData.AdvSkillLV,true);
			}
			
			if(TailData != null)
			{
				m_BtlPassiveSkill.AddSkill(TailData.BtlSkillID,TailData.BtlSkillLV,true);
				m_AdvPassiveSkill.AddSkill(TailData.AdvSkillID,TailData.AdvSkillLV,true);
			}

			// 装備枠ごとに //
			// スキル取得 //
			for(int i = 0;i < 7;i++)
			{
				// A negative item ID marks an empty slot, which contributes no skills.
				if(m_EquipData[i].ItemID < 0)
				{
					continue;
				}

				ItemData data = ItemTbl.GetData(m_EquipData[i].ItemID);

				// 戦闘スキルを関数に追加 //
				for(int j = 0;j < data.Equip.BtlSkill.Length;j++)
				{
					m_BtlPassiveSkill.AddSkill(data.Equip.BtlSkill[j].SkillID,data.Equip.BtlSkill[j].LV,false);
				}
			
				// 冒険スキルを関数に追加 //
				for(int j = 0;j < data.Equip.AdvSkill.Length;j++)
				{
					m_AdvPassiveSkill.AddSkill(data.Equip.AdvSkill[j].SkillID,data.Equip.AdvSkill[j].LV,false);
				}
			}

			// 表示用データを一つにまとめる //
			SkillDispData[] BtlDispData = m_BtlPassiveSkill.GetDispData();
			SkillDispData[] AdvDispData = m_AdvPassiveSkill.GetDispData();

			// Both display arrays are joined, battle first and then adventure. For example, 3
			// battle and 2 adventure entries give 5, with battle at 0 to 2 and adventure at 3 to
			// 4. If only one side has data, that array is used as it is.
			if(AdvDispData != null && BtlDispData != null)
			{
				m_DispSkillData = new SkillDispData[BtlDispData.Length + AdvDispData.Length];
				int index = 0;

				for(int i = 0;i < BtlDispData.Length;i++)
				{
					m_DispSkillData[index] = BtlDispData[i];
					index++;
				}
				for(int i = 0;i < AdvDispData.Length;i++)
				{
					m_DispSkillData[index] = AdvDispData[i];
					index++;
				}
			}
			else if(BtlDispData != null)
			{
				m_DispSkillData = BtlDispData;
			}
			else if(AdvDispData != null)
			{
				m_DispSkillData = AdvDispData;
			}
		}

		//パッシブスキルをResponse情報から算出//
		public static SkillDispData[] PassiveSkillCalc(MonsterInfo Info)
		{
			// Stateless variant of UpdatePassiveSkill. It works from any MonsterInfo's stored
			// equipment instead of the pending slots, and returns null when neither calculator
			// yields display data.
			SkillDispData[] DispSkillData = null;

			OpNameData HeadData = OpHeadNameTbl.GetData(Info.op_name_head);
			OpNameData TailData = OpTailNameTbl.GetData(Info.op_name_tail);

			BattlePassiveSkillCalc BtlPassiveSkill = new BattlePassiveSkillCalc();
			AdvPassiveSkillCalc    AdvPassiveSkill = new AdvPassiveSkillCalc();

			// モンスター本体の持つスキルを関数に追加 //
			if(Info.passive_btl != null)
			{
				for(int i = 0;i < Info.passive_btl.Length;i++)
				{
					BtlPassiveSkill.AddSkill(Info.passive_btl[i].SkillID,Info.passive_btl[i].Level,true);
				}
			}

			if(Info.passive_adv != null)
			{
				for(int i = 0;i < Info.passive_adv.Length;i++)
				{
					AdvPassiveSkill.AddSkill(Info.passive_adv[i].SkillID,Info.passive_adv[i].Level,true);
				}
			}
			
			// 二つ名のスキルを関数に追加 //
			if(HeadData != null)
			{
				BtlPassiveSkill.AddSkill(HeadData.BtlSkillID,HeadData.BtlSkillLV,true);
				AdvPassiveSkill.AddSkill(HeadData.AdvSkillID,HeadData.AdvSkillLV,true);
			}
			
			if(TailData != null)
			{
				BtlPassiveSkill.AddSkill(TailData.BtlSkillID,TailData.BtlSkillLV,true);
				AdvPassiveSkill.AddSkill(TailData.AdvSkillID,TailData.AdvSkillLV,true);
			}
			
			// 装備枠ごとに //
			int[] EquipItemID = Info.equip.GetArray();
			// Reads the first seven entries of the stored equip array; negative IDs are again
			// treated as empty slots.
			for(int i = 0;i < 7;i++)
			{
				if(EquipItemID[i]<0)
				{
					continue;
				}
				
				ItemData data = ItemTbl.GetData(EquipItemID[i]);
				
				// 戦闘スキルを関数に追加 //
				for(int j = 0;j < data.Equip.BtlSkill.Length;j++)
				{
					BtlPassiveSkill.AddSkill(data.Equip.BtlSkill[j].SkillID,data.Equip.BtlSkill[j].LV,false);
				}
				
				// 冒険スキルを関数に追加 //
				for(int j = 0;j < data.Equip.AdvSkill.Length;j++)
				{
					AdvPassiveSkill.AddSkill(data.Equip.AdvSkill[j].SkillID,data.Equip.AdvSkill[j].LV,false);
				}
			}
			
			// 表示用データを一つにまとめる //
			SkillDispData[] BtlDispData = BtlPassiveSkill.GetDispData();
			SkillDispData[] AdvDispData = AdvPassiveSkill.GetDispData();

			if(AdvDispData != null && BtlDispData != null)
			{
				DispSkillData = new SkillDispData[BtlDispData.Length + AdvDispData.Length];
				int index = 0;
				
				for(int i = 0;i < BtlDispData.Length;i++)
				{
					DispSkillData[index] = BtlDispData[i];
					index++;
				}
				for(int i = 0;i < AdvDispData.Length;i++)
				{
					DispSkillData[index] = AdvDispData[i];
					index++;
				}
			}
			else if(BtlDispData != null)
			{
				DispSkillData = BtlDispData;
			}
			else if(AdvDispData != null)
			{
				DispSkillData = AdvDispData;
			}

			return DispSkillData;
		}

		// 選択中のモンスターの補正後ステータスの算出 //
		public UserOwnMonsterState GetSelectMonsterState(bool isBase)
		{
			// 装備を含むステータス補正の計算 //
			UserOwnMonsterState Val = new UserOwnMonsterState(selectMonsterInfo.state_base);

			// 装備を含まない戦闘パッシブスキル補正の計算 //
			UserOwnMonsterState Base = new UserOwnMonsterState(selectMonsterInfo.state_base);

			// 基礎値を戻す //
			if(isBase)
			{return Base;}

			// まずは装備のステータス //
			for(int i = 0;i < 7; i++)
			{
				// Val and Base are both built from state_base, and isBase returns Base before any
				// bonus is applied. Otherwise each non-empty slot adds its item's flat HP, Attack,
				// Guard, Critical and Speed to Val.
				if(m_EquipData[i].ItemID < 0)
				{
					continue;
				}

				EquipBase EquipState = ItemTbl.GetData(m_EquipData[i].ItemID).Equip.Base;

				Val.HP      += EquipState.HP;
				Val.Attack  += EquipState.Attack;
				Val.Guard   += EquipState.Guard;
				Val.Critical+= EquipState.Critical;
				Val.Speed   += EquipState.Speed;
			}

			// 次にパッシブスキルのステータス //
			Val.HP       += m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.HpUP ,Base.HP);
			// Passive bonuses are computed from Base, not from the equipment-boosted Val, so
			// equipment stats are not scaled by skills. For example, with base Attack 100 and a
			// +20 item, Attack becomes 100 + 20 + whatever AtkUp yields for 100.
			Val.Attack   += m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.AtkUp,Base.Attack);
			Val.Guard    += m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.GrdUp,Base.Guard);
			Val.Speed    += m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.SpdUp,Base.Speed);
			Val.Critical += m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.CriUp,Base.Critical);

			// デクリアスキル処理 //
			Val.HP      -= m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.HpDown ,Base.HP);
			// Down effects are subtracted, also computed from the base values, after the Up
			// effects have been added.
			Val.Attack  -= m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.AtkDown,Base.Attack);
			Val.Guard   -= m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.GrdDown,Base.Guard);
			Val.Speed   -= m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.SpdDown,Base.Speed);
			Val.Critical-= m_BtlPassiveSkill.ChangeState(ePassiveBtlSkillEffect.CriDown,Base.Critical);

			return Val;
		}
	
// 全部ダウンロード //

		// 装備換装画面に入った時点での情報をダウンロードする //
		public bool AllDataDownload()
		{
			// Returns false while another request runs. Otherwise the state is marked busy before
			// the coroutine starts, so a second call in the same frame is rejected.
			if(m_State != eState.Ready)
			{
				return false;
			}

			m_State = eState.AllDataDownload;

			// In the EventBattleParty scene the default monster comes from the event party instead
			// of the quest main monster; apart from that the two coroutines run the same steps.
			if(BMApplication.GetLoadedLevenName() == "EventBattleParty")
			{
				StartCoroutine(ExecAllDataDownload_EVP());
			}
			else
			{
				StartCoroutine(ExecAllDataDownload());
			}
			
			return true;
		}

		private IEnumerator ExecAllDataDownload()
		{
			// The item list is fully awaited before the monster list is requested, so the two
			// requests never overlap.
			m_UserItemList.StartDownload();
			while(m_UserItemList.isExec)
			{yield return 0;}

			m_AppWebOwnMonster.RequestMonsterList(true);
			while(m_AppWebOwnMonster.isExecRequest)
			{yield return 0;}

			// エラーが返ってきた場合処理を抜ける //
			if(m_AppWebOwnMonster.lastRequestIsError)
			{
				// On a failed request, or below when the chosen monster is unknown, the coroutine
				// switches the scene to HomeMain without filling the slots.
				BMApplication.LoadLevel("HomeMain");
				yield break;
			}

			// 自分のモンスターリストのダウンロードが終わると今のモンスターのIDからインデックスを計算して装備を設定する //
			if(m_SelectMonster < 0)
			{
				// Runs only when no monster was chosen before the download; a selectMonster set by
				// the caller is kept.
				m_SelectMonster = QuestMonsterOwnID.Data.Main;
			}

			if(selectMonsterInfo == null)
			{
				BMApplication.LoadLevel("HomeMain");
				yield break;
			}

			// IDから現在の装備情報を取得 //
			int[] EquipArray = selectMonsterInfo.equip.GetArray();

			// Each slot gets a fresh EquipChangeData carrying only the stored item ID.
			for(int i = 0;i < m_EquipData.Length;i++)
			{
				m_EquipData[i] = new EquipChangeData();
				m_EquipData[i].ItemID = EquipArray[i]; 
			}

			// Skills are built before the state returns to Ready, so a caller waiting on isExec
			// sees a complete preview.
			UpdatePassiveSkill();
			m_State = eState.Ready;
		}

		private IEnumerator ExecAllDataDownload_EVP()
		{
			m_UserItemList.StartDownload();
			while(m_UserItemList.isExec)
			{yield return 0;}
			
			m_AppWebOwnMonster.RequestMonsterList(true);
			while(m_AppWebOwnMonster.isExecRequest)
			{yield return 0;}
			
			// エラーが返ってきた場合処理を抜ける //
			if(m_AppWebOwnMonster.lastRequestIsError)
			{
				BMApplication.LoadLevel("HomeMain");
				yield break;
			}
			
			// 自分のモンスターリストのダウンロードが終わると今のモンスターのIDからインデックスを計算して装備を設定する //
			if(m_SelectMonster < 0)
			{
				// The default here is the first entry of the event party.
				m_SelectMonster = EventBattleParty.partyData.Party[0];
			}
			
			if(selectMonsterInfo == null)
			{
				BMApplication.LoadLevel("HomeMain");
				yield break;
			}
			
			// IDから現在の装備情報を取得 //
			int[] EquipArray = selectMonsterInfo.equip.GetArray();
			
			for(int i = 0;i < m_EquipData.Length;i++)
			{
				m_EquipData[i] = new EquipChangeData();
				m_EquipData[i].ItemID = EquipArray[i]; 
			}
			
			UpdatePassiveSkill();
			m_State = eState.Ready;
		}

// 装備変更 //

		public bool ChangeEquip()
		{
			if(m_State != eState.Ready)
			{
				return false;
			}

			m_State = eState.ChangeEquip;

			StartCoroutine(ExecChangeEquip());

			return true;
		}

		private IEnumerator ExecChangeEquip()
		{
			// Sends each slot's owned-item ID, not its item ID, in slot order; after ReDoEquipData
			// every slot carries -1.
			int[] ItemID = new int[m_EquipData.Length];
			for(int i = 0;i < ItemID.Length;i++)
			{
				ItemID[i] = m_EquipData[i].UserItemID;
			}

			m_AppWebOwnMonster.RequestEquipsChange(m_SelectMonster,ItemID);
			while(m_AppWebOwnMonster.isExecRequest)
			{yield return 0;}

			// ホームなら所持数更新 //
			if(m_AppWebOwnMonster.equipChange != null && isHome)
			{
				// The home menu's storage size and item count are overwritten with the server's
				// values only when a response object exists and the scene is HomeMain.
				HomeMenu.Info.storage_size = m_AppWebOwnMonster.equipChange.StorageSize;
				HomeMenu.Info.item_num = m_AppWebOwnMonster.equipChange.ItemNum;
			}

			m_State = eState.Ready;
		}

// 装備解除 //
		
		public bool RemoveEquip()
		{
			if(m_State != eState.Ready)
			{
				return false;
			}
			
			m_State = eState.RemoveEquip;
			
			StartCoroutine(ExecRemoveEquip());
			
			return true;
		}

		private IEnumerator ExecRemoveEquip()
		{
			// Removes only the slot in m_SelectEquipArea, which the caller sets before calling
			// RemoveEquip.
			m_AppWebOwnMonster.RequestRemoveEquip(m_SelectMonster,(int)m_SelectEquipArea);
			while(m_AppWebOwnMonster.isExecRequest)
			{yield return 0;}

			// ホームなら所持数更新 //
			if(m_AppWebOwnMonster.equipRemove != null && isHome)
			{
				HomeMenu.Info.storage_size = m_AppWebOwnMonster.equipRemove.StorageSize;
				HomeMenu.Info.item_num = m_AppWebOwnMonster.equipRemove.ItemNum;
			}

			m_State = eState.Ready;
		}

		public bool RemoveAllEquip()
		{
			if(m_State != eState.Ready)
			{
				return false;
			}
			
			m_State = eState.RemoveEquip;
			
			StartCoroutine(ExecRemoveAllEquip());
			
			return true;
		}
		
		private IEnumerator ExecRemoveAllEquip()
		{
			// Uses the same RemoveEquip state as single removal and reads its answer from the same
			// equipRemove field.
			m_AppWebOwnMonster.RequestRemoveAllEquip(m_SelectMonster);
			while(m_AppWebOwnMonster.isExecRequest)
			{yield return 0;}
			
			// ホームなら所持数更新 //
			if(m_AppWebOwnMonster.equipRemove != null && isHome)
			{
				HomeMenu.Info.storage_size = m_AppWebOwnMonster.equipRemove.StorageSize;
				HomeMenu.Info.item_num = m_AppWebOwnMonster.equipRemove.ItemNum;
			}
			
			m_State = eState.Ready;
		}
}
