/*
 * Builds and drives the exploration screen's GUI. On Start it creates a GUI camera, instantiates
 * the home, map and battle-button layouts from the prefab fields, and finds the child objects that
 * later calls update. Each frame Update runs the map buttons and the home button, drifts the cloud
 * sprite between two fixed points, polls a pending AppWebBattle request so it can rebuild the
 * companion portraits, and hides the battle button once its tap animation ends. Game logic drives
 * everything else through public calls: battle and map button tap queries, event cards and
 * messages, the quest-info and item-list windows, gold, item and request counters, the enemy name,
 * the type-advantage sprite, and status gauges forwarded to TansakuMonsterStatus. Layouts and
 * buttons need the GUI camera, so Start creates it first, and GuiCamera creates it on demand.
 */
using UnityEngine;

public class TansakuGui : MonoBehaviour
{
		/// <summary>
		/// Bounds in seconds for one cloud pass; each new pass length is drawn between this and
		/// CLOUD_MOVE_TIME_MAX using Random.value.
		/// </summary>
		public float CLOUD_MOVE_TIME_MIN = 30.0f;
		public float CLOUD_MOVE_TIME_MAX = 40.0f;
		
		/// <summary>
		/// Start builds nothing unless the HomeUI, MapUI, BattleUI and MapItemGet prefabs are all
		/// set.
		/// </summary>
		public GameObject 	PrefabGUI_HomeUI    = null;
		public GameObject 	PrefabGUI_MenuUI    = null;
		public GameObject 	PrefabGUI_MapUI 	= null;
		public GameObject 	PrefabGUI_BattleUI  = null;
		public GameObject 	PrefabGUI_MapItemGet= null;
		public GameObject 	PrefabGUI_QuestSousai01 = null;
		public GameObject 	PrefabGUI_Map_GetItemList = null;
		public GameObject 	PrefabGUI_Map_GetItemWindow = null;
		/// <summary>
		/// Cloned once for each filled companion frame in ResetFriendThumnail.
		/// </summary>
		public MonsterPortrait PortraitPrefab = null;
		private Tansaku_EventCard		m_EventCard = null;	//!< ダイス結果表示カード.
		private CommonHomeButton 		m_HomeButton = null;

		
		/// <summary>
		/// Indexed by eBtn. Start allocates four slots to match eBtn.Num, and the Menu slot stays
		/// null because the home button handles that input.
		/// </summary>
		private CommonUIButton[]		m_Btn = null;
		
		private QuestSelect_QuestInfo	m_QuestInfo = null;
		private TansakuGui_ItemWindow	m_ItemWindow = null;
		
		private TansakuMonsterStatus	m_Status = null;
		/// <summary>
		/// Local start and end points of one cloud pass. Update interpolates from source to
		/// destination and snaps back to the source when a pass ends.
		/// </summary>
		private Vector3					m_CloudSrcPos = new Vector3( 460.0f, -6.8f, 7.0f );
		private Vector3					m_CloudDstPos = new Vector3( 440.0f, 6.7f, 7.0f );

		/// <summary>
		/// Indexed by source slot (0 and 1 local sub monsters, 2 server sub, 3 server friend), not
		/// by frame.
		/// </summary>
		private MonsterPortrait[]		m_Portrait = null;

		private GameObject				m_EnemyName = null;
		private GameObject				m_GetItemNum = null;
		private GameObject				m_Gold = null;
		
		private tk2dSprite				m_SpriteAdvantage = null;
		
		private Camera					m_GuiCam = null;
		
		private GameObject				m_EnemyNamePlate = null;
	
		private GameObject				m_BattleBtn_Inst = null;
		private GameObject				m_BattleBtn_Colli = null;
		private Animation				m_BattleBtn_Anim = null;
	
		private GameObject				m_RequestNumObj = null;
		
		/// <summary>
		/// Creates the camera lazily, so QuestInfo_Open and ItemWindow_Open get one even if Start
		/// has not run yet.
		/// </summary>
		public Camera GuiCamera {
				get {
						if (null == m_GuiCam) {
								CreateGuiCam ();
						}
						return m_GuiCam;
				}
		}
	
		private GameObject				m_CloudObj = null;
		/// <summary>
		/// Init_MapUI replaces this with a random length before the cloud first moves.
		/// </summary>
		private float					m_CloudMoveTime = 1.0f;	//!< クラウド1回移動の時間.
		private float					m_CloudTimer = 0.0f;
		/// <summary>
		/// Check_BattleBtnOn sets this on a tap. BattleBtnExec clears it once the tap animation
		/// stops, and SetAppear_BattleBtn also clears it. While it is true, Check_BattleBtnOn keeps
		/// returning true.
		/// </summary>
		private bool					m_BattleBtnTap = false;
		/// <summary>
		/// BattleBtnExec copies m_BattleBtnTap into this during Update, and
		/// CheckTapThisFrame_BattleBtn reads it.
		/// </summary>
		private bool					m_BattleBtnTap_ThisFrame = false;
		private GameObject				m_MapInst = null;	//!< 探索マップ画面.
		
		/// <summary>
		/// Non-null while the companion monster request started in Init_MapUI is pending. Update
		/// polls it and clears it after rebuilding the portraits.
		/// </summary>
		AppWebBattle					m_AppWebBattle = null;
		
		private TansakuGui_EventMsg		m_EventMsg = null;	//!< イベント時のメッセージ.
		
		public enum eBtn
		{
				Menu,
				HP,
				Quest,
				Item,
				Num,
		}
		
		private bool					m_InputEnable_BtnBattle = true;
		/// <summary>
		/// Set by SetForceDisable_BaseButton and cleared only in Start. While it is set,
		/// SetButtonEnable does nothing.
		/// </summary>
		private bool					m_ButtonForceDisable;
	
		/////////////////////////////////////////////////////////
//		 Public functions
	
		public void SetAppear_BattleBtn ()
		{
				// Shows the button again, stops any leftover tap animation and clears the tap flag
				// so a new tap can be detected.
				if (null == m_BattleBtn_Inst) {
						return;
				}
				CommonFunc.SetActive (m_BattleBtn_Inst, true);
				m_BattleBtn_Anim.Stop ();
				m_BattleBtnTap = false;
		}

		public void SetInputEnableFlag_BattleBtn (bool flag)
		{
				m_InputEnable_BtnBattle = flag;
		}

		public bool Check_BattleBtnOn ()
		{
				// Disabled input overrides everything, including a tap that is already recorded.
				if (false == m_InputEnable_BtnBattle) {
						return false;
				}
				// A recorded tap is reported before input is checked, so calls made while the
				// animation plays keep returning true without a new click.
				if (m_BattleBtnTap) {
						return true;
				}
				// A new tap needs a left-button release on the GAME input layer that lands on the
				// sword collider, as seen by the GUI camera.
				if (GameInput.GetMouseButtonUp (0, GameInput.Layer.GAME) == false) {
						return false;
				}
				if (null == m_BattleBtn_Colli || null == m_GuiCam) {
						return false;
				}
				if (TansakuUtil.CheckTap (m_BattleBtn_Colli.GetComponent<Collider> (), m_GuiCam) == false) {
						return false;
				}
				if (null != m_BattleBtn_Anim) {
						m_BattleBtn_Anim.Play ("BattleBtn_01");
				}
				TansakuSound.PlaySE_Battle (TansakuSound.Battle.AttackBtn);
				m_BattleBtnTap = true;
				return true;
		}
	
		public bool Check_TapBtn (eBtn type)
		{
				// eBtn.Num is only a count, not a button.
				if (eBtn.Num == type) {
						return false;
				}
				// Menu is answered by the home button's push flag, since its m_Btn slot stays
				// null.
				if (eBtn.Menu == type) {
						if (null != m_HomeButton) {
								return m_HomeButton.isPushHome;
						}
						return false;
				}
				// An empty slot is reported as tapped.
				if (m_Btn [(int)type] == null) {
						return true;
				}
				return m_Btn [(int)type].HitCheck (true);
		}
		
		public bool CheckTapThisFrame_BattleBtn ()
		{
				return m_BattleBtnTap_ThisFrame;
		}
	
		//////////////////////////////////////////////////////////////
	
		public bool SetActiveCard_Item (int[] opt, int[] optDig)
		{
				// The first call builds the card from the prefab; later calls reactivate and reuse
				// the same card.
				if (null == PrefabGUI_MapItemGet) {
						//! プレハブ設定されてなかったら生成失敗.
						return false;
				}
				if (null == m_EventCard) {
						CreateEventCard ();
				}
				else {
						CommonFunc.SetActive (m_EventCard.gameObject, true);
				}
	
				return m_EventCard.Initialize_Item (opt, optDig);
		}
	
		/// <summary>
		/// Same create-or-reuse path as SetActiveCard_Item, then the card is initialised as a trap.
		/// </summary>
		public bool SetActiveCard_Trap (int[] opt, int[] optDig)
		{
				if (null == PrefabGUI_MapItemGet) {
						//! プレハブ設定されてなかったら生成失敗.
						return false;
				}
				if (null == m_EventCard) {
						CreateEventCard ();
				}
				else {
						CommonFunc.SetActive (m_EventCard.gameObject, true);
				}
	
				return m_EventCard.Initialize_Trap (opt, optDig);
		}

		public void SetCardDisappear ()
		{
				if (null != m_EventCard) {
						m_EventCard.SetDisappear ();
				}
		}
	
		public bool IsEventAnimEnd ()
		{
				// When no card was ever created there is nothing to wait for, so this reports
				// finished.
				if (null != m_EventCard) {
						return m_EventCard.IsAnimEnd ();
				}
				return true;
		}
	
		public bool SetEventMsgIn ()
		{
				// Returns false when Init_MapUI never added the message component.
				if (null == m_EventMsg) {
						return false;
				}
				m_EventMsg.SetInReq ();
				return true;
		}

		public bool IsEventMsgIn ()
		{
				if (null == m_EventMsg) {
						return false;
				}
				return m_EventMsg.CheckMsgIn ();
		}

		public bool QuestInfo_Open ()
		{
				// Each call makes a fresh instance; QuestInfo_Close destroys it and clears the
				// reference.
				GameObject inst = Instantiate (PrefabGUI_QuestSousai01) as GameObject;
				if (null == inst) {
						return false;
				}
				
				// Parenting first and then assigning the prefab's world position keeps the window
				// where the prefab was laid out.
				inst.transform.parent   = transform;
				inst.transform.position = PrefabGUI_QuestSousai01.transform.position;
		
				m_QuestInfo = inst.AddComponent <QuestSelect_QuestInfo> ();
				if (null == m_QuestInfo) {
						Destroy (inst);
						return false;
				}
				// Uses the quest number and difficulty held by QuestMapManage.
				m_QuestInfo.Initialize (GuiCamera, QuestMapManage.QuestNo, QuestMapManage.QuestDifficulty);
				
				m_QuestInfo.SetBtnText (AllText.GetString (AllText.CommonClose));

				return true;
		}
	
		public void QuestInfo_Close ()
		{
				if (null == m_QuestInfo) {
						return;
				}
				Destroy (m_QuestInfo.gameObject);
				m_QuestInfo = null;
		}
	
		public bool QuestInfo_CheckTapBtn ()
		{
				if (null == m_QuestInfo) {
						return false;
				}
				return m_QuestInfo.CheckTapOK ();
		}
	
		//! アイテム一覧ウインドウ開く.
		public bool ItemWindow_Open (GetItemData[] dataArray, int itemTypeNum)
		{
				// The window lives on a new empty child object, and TansakuGui_ItemWindow builds
				// its contents from the two item prefabs.
				GameObject inst = new GameObject ("ItemWindow");
				if (null == inst) {
						//! 生成失敗.
						return false;
				}
		
				inst.transform.parent = transform;
		
				m_ItemWindow = inst.AddComponent <TansakuGui_ItemWindow> ();
				if (null == m_ItemWindow) {
						//! コンポーネント生成失敗.
						return false;
				}
				if (m_ItemWindow.Initialize (PrefabGUI_Map_GetItemWindow, PrefabGUI_Map_GetItemList, GuiCamera) == false) {
						//! 初期化失敗.
						return false;
				}
				m_ItemWindow.Open (dataArray, itemTypeNum);

				return true;
		}
	
		//! アイテム一覧ウインドウ閉じる.
		public void ItemWindow_Close ()
		{
				if (null == m_ItemWindow) {
						return;
				}
				// Close runs before the object is destroyed and the reference cleared, so
				// ItemWindow_CheckTapBtn then returns false.
				m_ItemWindow.Close ();
				Destroy (m_ItemWindow.gameObject);
				m_ItemWindow = null;
		}
	
		// アイテム一覧ウインドウボタンタップしました？.
		public bool ItemWindow_CheckTapBtn ()
		{
				if (null == m_ItemWindow) {
						return false;
				}
				return m_ItemWindow.CheckEnd ();
		}
	
		public void UpdateGetItemNum (int item_num)
		{
				// Negative counts are shown as zero; for example, -3 is shown as 0 in the
				// localised item-count format.
				if (item_num < 0) {
						item_num = 0;
				}
				if (null == m_GetItemNum) {
						return;
				}
				// Init_MapUI hides the label, and the first update shows it.
				if (CommonFunc.IsActive (m_GetItemNum) == false) {
						CommonFunc.SetActive (m_GetItemNum, true);
				}
				string text = string.Format (AllText.GetString (AllText.CommonItemNum), item_num);
				Tk2dUtil.SetText (m_GetItemNum, text);
		}

		public void UpdateGoldTP ()
		{
				if (null == m_Gold) {
						return;
				}
				if (CommonFunc.IsActive (m_Gold) == false) {
						CommonFunc.SetActive (m_Gold, true);
				}
				// Gold is read from QuestResumeData on every call rather than passed in.
				int Gold = QuestResumeData.GetGold ();
				string text = Gold.ToString ();
				Tk2dUtil.SetText (m_Gold, text);
		}

		void Start ()
		{
				m_ButtonForceDisable = false;
				// If a required prefab is missing, m_Btn stays null, so SetButtonEnable and
				// SetButtonDisable return at once.
				if (null == PrefabGUI_MapUI || null == PrefabGUI_BattleUI || null == PrefabGUI_HomeUI || null == PrefabGUI_MapItemGet) {
						return;
				}
				
				m_Btn = new CommonUIButton[4];
				
				// The camera must exist first because Init_MenuUI and Init_MapUI pass m_GuiCam to
				// the buttons they create.
				if (m_GuiCam == null) {
						CreateGuiCam ();
				}
				
				GameObject inst = Instantiate (PrefabGUI_HomeUI) as GameObject;
				if (null != inst) {
						inst.transform.parent = transform;
						Vector3 pos = PrefabGUI_HomeUI.transform.position;
						// The home layout goes at the prefab's position moved 5.2 further along z,
						// set as a local position under this object.
						pos.z += 5.2f;
						inst.transform.localPosition = pos;
						Init_MenuUI (inst);
				}
				
				inst = Instantiate (PrefabGUI_MapUI) as GameObject;
				if (null != inst) {
						inst.transform.parent = transform;
						Vector3 pos = PrefabGUI_MapUI.transform.position;
						pos.z += 1.0f;
						Init_MapUI (inst);
				}

				// Runs after Init_MapUI has found the gold label, so the current gold shows at
				// once.
				UpdateGoldTP ();
				
				m_BattleBtn_Inst = Instantiate (PrefabGUI_BattleUI) as GameObject;
				if (null != m_BattleBtn_Inst) {
						m_BattleBtn_Inst.transform.parent = transform;
						// Taps are tested against the Btn_Sword child. Without it, the animation
						// lookup and the initial hiding are skipped.
						m_BattleBtn_Colli = CommonFunc.SearchChild (m_BattleBtn_Inst, "Btn_Sword");
						if (null == m_BattleBtn_Colli) {
								return;
						}
						if (null == m_BattleBtn_Colli.GetComponent<Collider> ()) {
								BoxCollider coll = (BoxCollider)m_BattleBtn_Colli.AddComponent<BoxCollider> ();
								if (null != coll) {
										// When the child has no collider, a box is added from
										// half-extents 0.7, 0.4 and 0.1, which doubles to a full
										// size of 1.4 by 0.8 by 0.2.
										Vector3 size = coll.size / 2.0f;
										size.z = 0.1f;
										size.x = 0.7f;
										size.y = 0.4f;
										coll.size = size * 2.0f;
								}
						}
						GameObject anim = CommonFunc.SearchChild (m_BattleBtn_Inst, "Light");
						m_BattleBtn_Anim = anim.GetComponent<Animation> ();
						// The button starts hidden until SetAppear_BattleBtn shows it.
						CommonFunc.SetActive (m_BattleBtn_Inst, false);
				}
		}

		void Update ()
		{
				// Each map button advances by the frame time; null slots such as Menu are skipped.
				for (int i=0; i<(int)eBtn.Num; i++) {
						if (null == m_Btn [i]) {
								continue;
						}
						m_Btn [i].Exec (Time.deltaTime);
				}
				if (null != m_HomeButton) {
						m_HomeButton.InputCheck ();
				}
				
				if (null != m_CloudObj) {
						m_CloudTimer += Time.deltaTime;
					
						// Example: with a 35-second pass and the timer at 35.02, the timer wraps
						// to 0.02 and a new length between the bounds is drawn. That gives r =
						// 0.02 / new length, which puts the cloud just past the source point.
						if (m_CloudMoveTime <= m_CloudTimer) {
								m_CloudTimer -= m_CloudMoveTime;
								m_CloudMoveTime = Mathf.Lerp (CLOUD_MOVE_TIME_MIN, CLOUD_MOVE_TIME_MAX, Random.value);
						}
					
						float r = (float)m_CloudTimer / m_CloudMoveTime;
						m_CloudObj.transform.localPosition = Vector3.Lerp (m_CloudSrcPos, m_CloudDstPos, r);
				}
			
				
			
				/// 探索で育ったモンスターの情報更新に成功したらこちらでサムネイルを更新する.
				if (null != m_AppWebBattle && false == m_AppWebBattle.isExecRequest) {
						// The request has finished, so ResetFriendThumnail can read its data.
						// Clearing the field stops this from running again.
						ResetFriendThumnail ();
						m_AppWebBattle = null;
				}
			
			
			
				BattleBtnExec ();
		}
	
		//! 初期化処理 実際の中身.
		private bool Init_MenuUI (GameObject layoutInst)
		{
				// The home layout's own CommonHomeButton is set up with the GUI camera. The Menu
				// slot is cleared because Check_TapBtn reads Menu taps from m_HomeButton.
				m_HomeButton = layoutInst.GetComponent<CommonHomeButton> ();
				if (null != m_HomeButton) {
						m_HomeButton.Create (CommonHomeButton.eType.OnlyHomeButton, m_GuiCam);
				}
				m_Btn [(int)eBtn.Menu] = null;
				
				return true;
		}
	
		//! 初期化処理 実際の中身.
		private bool Init_MapUI (GameObject layoutInst)
		{
		
				// Kept for ResetFriendThumnail, which may run later from Update once the server
				// request finishes.
				m_MapInst = layoutInst;
		
				//! アイテムボタンのテキスト設定.
				Tk2dUtil.SetText (CommonFunc.SearchChild (layoutInst, "Btn_01"), "Text_Get", AllText.GetString (AllText.QuestGetItemList));

				//! モンスターステータス.
				m_Status = gameObject.AddComponent<TansakuMonsterStatus> ();
				if (null != m_Status) {
						Init_TansakuMonsterStatus (ref m_Status, layoutInst);
				}
			
				//! ボタン生成その他.

				m_Btn [(int)eBtn.HP] = TansakuUtil.SetUpCommonUIButton (layoutInst, m_GuiCam, "Btn_HP", "light02");
				// An early return here leaves every later label, the cloud, the message component
				// and the portraits unset, and the public methods then stop at their null checks.
				if (null == m_Btn [(int)eBtn.HP]) {
						return false;
				}
				//プッシュSEをなしに変更.
				m_Btn [(int)eBtn.HP].PushSE = eCommonSE.Max;

				m_Btn [(int)eBtn.Quest] = TansakuUtil.SetUpCommonUIButton (layoutInst, m_GuiCam, "Btn_Quest", "light02");
				if (null == m_Btn [(int)eBtn.Quest]) {
						return false;
				}
				//プッシュSEをなしに変更.
				m_Btn [(int)eBtn.Quest].PushSE = eCommonSE.Max;

				m_Btn [(int)eBtn.Item] = TansakuUtil.SetUpCommonUIButton (layoutInst, m_GuiCam, "Btn_01", "Btn_Push");
				if (null == m_Btn [(int)eBtn.Item]) {
						return false;
				}
			
				m_EnemyNamePlate = CommonFunc.SearchChild (layoutInst, "Base_TekiName");
				if (null == m_EnemyNamePlate) {
						return false;
				}
				m_EnemyName = CommonFunc.SearchChild (m_EnemyNamePlate, "Text_MonsterName2");
				// The enemy name plate stays hidden until SetEnemyName.
				CommonFunc.SetActive (m_EnemyNamePlate, false);

				//! クエスト名.
				GameObject text = CommonFunc.SearchChild (layoutInst, "Text_QuestName");
				if (null == text) {
						return false;
				}
				QuestUtil.SetTextQuestName (text, QuestMapManage.QuestNo);
			
				//! ゴールド表示.
				m_Gold = CommonFunc.SearchChild (layoutInst, "Text_Gold0000");
				if (null == m_Gold) {
						return false;
				}
				// The gold and item-count labels start hidden and appear on their first update.
				CommonFunc.SetActive (m_Gold, false);
				//! アイテム数表示.
				m_GetItemNum = CommonFunc.SearchChild (layoutInst, "Text_ITem0000");
				if (null == m_GetItemNum) {
						return false;
				}
				CommonFunc.SetActive (m_GetItemNum, false);
				
				m_SpriteAdvantage = TansakuUtil.SearchChildSprite (layoutInst, "Aisyou1 ");
				if (null != m_SpriteAdvantage) {
						CommonFunc.SetActive (m_SpriteAdvantage.gameObject, false);
				}
				
				m_CloudObj = CommonFunc.SearchChild (layoutInst, "Kumo");
				if (null != m_CloudObj) {
						m_CloudObj.transform.localScale = new Vector3 (20.0f, 20.0f, 1.0f);
				// On volcano-motif quests the cloud sprite is turned black, keeping its alpha.
				if ( QuestDataTbl.Instance.GetMotifID(QuestMapManage.QuestNo) == (int)eMapMotif.Volcano ) {
					var sprite = m_CloudObj.GetComponent<tk2dSprite>();
					if ( sprite ) {
						var c = sprite.color;
						c.r = c.g = c.b = 0.0f;
						sprite.color = c;
					}
				}
				}
				// The first pass length is drawn here, replacing the field's initial 1.0.
				m_CloudMoveTime = Mathf.Lerp (CLOUD_MOVE_TIME_MIN, CLOUD_MOVE_TIME_MAX, Random.value);
		
				//! メッセージ表示コンポーネント.
				m_EventMsg = gameObject.AddComponent<TansakuGui_EventMsg> ();
				if (null != m_EventMsg) {
							
						GameObject inst;
						inst = CommonFunc.SearchChild(layoutInst, "HoruMsgObj");
						if (null != inst) {
								m_EventMsg.Initialize (inst);
								m_EventMsg.SetText (AllText.GetString (AllText.QuestEventDig_DigPowRecvMax));
						}
				}
		
				string[] WakuName = { "Sab_Waku1", "Sab_Waku2", "Friend_Waku1", "Friend_Waku2"};
		
				//まずは4つ非表示にしてから
				for (int num = 0; num < 4; num++) {
						GameObject waku = CommonFunc.SearchChild (layoutInst, WakuName [num]);
						CommonFunc.SetActive (waku, false);
				}
				
				//サムネイル情報をゲーム中のものと差分があるかどうかを確認するモードがあるかどうか確認するためのカウント.
				int cntAppdata = 0;
				// A friend ID of zero or more counts as set; a negative ID means the slot is
				// empty.
				if (0 <= QuestMonsterOwnID.Data.Friend_A) {
						cntAppdata++;
				}
				if (0 <= QuestMonsterOwnID.Data.Friend_B) {
						cntAppdata++;
				}
			
				//親モンスターIDが有効、かつ情報更新する必要があったら.
				if (0 < cntAppdata) {
						m_AppWebBattle = gameObject.AddComponent<AppWebBattle> ();
						if (true == m_AppWebBattle) {
								m_AppWebBattle.GetBattleMonsterData ();
						}
				}
				else {
						ResetFriendThumnail ();
				}

				m_RequestNumObj = CommonFunc.SearchChild (layoutInst, "Base_Number");
				// Zero hides the request counter at start.
				SetRequestNum (0);
				
				return true;
		}
		
		// AppWebBattleで情報取得できたらサムネイルをServerから取得したものと置き換える.
		// できなかったらローカルキャッシュのものを再表示する.
		private void ResetFriendThumnail ()
		{
				// AppWebBattleから情報が取れているかどうか.
				// すでに取れていたらそっちを利用する.
				MonsterInfo serverMonsterInfoSub = null;
				MonsterInfo serverMonsterInfoFriend = null;
				// Server entries 3 and 4 are used only when present with an own_id of zero or
				// more. With no request, both stay null and only the local sub monsters can show.
				if (null != m_AppWebBattle) {
						MonsterInfo[] monsterInfoArray = m_AppWebBattle.battleMonsterData.Monster;
						if (3 < monsterInfoArray.Length && 0 <= monsterInfoArray [3].own_id) {
								serverMonsterInfoSub = monsterInfoArray [3];
						}
						if (4 < monsterInfoArray.Length && 0 <= monsterInfoArray [4].own_id) {
								serverMonsterInfoFriend = monsterInfoArray [4];
						}
						m_AppWebBattle = null;
				}
		
				GameObject layoutInst = m_MapInst;
				// Source order is the two local sub monsters looked up by ID, then the server sub
				// monster, then the server friend.
				MonsterInfo[] monsterInfo = {  
						UserStatus.gameInfo.GetOwnMonsterInfoByID (QuestMonsterOwnID.Data.Sub_A),
						UserStatus.gameInfo.GetOwnMonsterInfoByID (QuestMonsterOwnID.Data.Sub_B),
						serverMonsterInfoSub,
						serverMonsterInfoFriend,
				};
				
				string[] WakuName = { "Sab_Waku1", "Sab_Waku2", "Friend_Waku1", "Friend_Waku2"};
				
				m_Portrait = new MonsterPortrait[4];
				
				int wakuIndex = 0;
		
				//サブ親.
				for (int i=0; i<4; i++) {
						if (null == monsterInfo [i]) {
								//モンスター情報が無いよ.
								continue;
						}
				
						GameObject waku = CommonFunc.SearchChild (layoutInst, WakuName [wakuIndex]);
						CommonFunc.SetActive (waku, true);
				
						GameObject iconSorFInst = CommonFunc.SearchChild (waku, "Icon_SorF");
						tk2dSprite iconSorf = iconSorFInst.GetComponent<tk2dSprite> ();
				
						GameObject iconSorfHand = CommonFunc.SearchChild (waku, "Icon_SorF_hand");
				
						if (i < 2) {
								//サブ親.
								iconSorf.spriteId = CommonFunc.SearchSpriteID (iconSorf.Collection.spriteDefinitions, "IconMonS");
								CommonFunc.SetActive (iconSorfHand, false);
						} else {
								iconSorf.spriteId = CommonFunc.SearchSpriteID (iconSorf.Collection.spriteDefinitions, "IconMonF");
								CommonFunc.SetActive (iconSorfHand, false);
						}
				
						// Each portrait is parented under its frame and initialised in the small
						// style with the frame's BG child.
						m_Portrait [i] = Instantiate (PortraitPrefab) as MonsterPortrait;
						if (m_Portrait [i]) {
								m_Portrait [i].transform.parent = waku.transform;

								GameObject bg = CommonFunc.SearchChild (waku, "BG");
								m_Portrait [i].Init (waku, bg, monsterInfo [i], MonsterPortrait.eType.Small);
						}
						
						wakuIndex ++;
				}
		
				//4つめのWakuがアクティブなままだったら非表示にする.
				for (; wakuIndex < 4; wakuIndex ++) {
						GameObject waku = CommonFunc.SearchChild (layoutInst, WakuName [wakuIndex]);
						CommonFunc.SetActive (waku, false);
				}
		}
	
	
		//ステータス周り.
		private bool Init_TansakuMonsterStatus (ref TansakuMonsterStatus status, GameObject mapUiInst)
		{
				//statusObjType
				string[] statusObjType = new string[] {
					"exp_logo ",
					"hp_logo ",
					"gp_logo "
				};
			
				//statusGageBarType
				string[] statusGageBarType = new string[] {
					"exp_bar02",
					"hp_bar03",
					"hp_bar03",
				};
			
				//statusGageBarSubType
				string[] statusGageBarSubType = new string[] {
					null,
					"hp_bar02",
					null,
				};
			
				//statusGageBarAddType
				string[] statusGageBarAddType = new string[] {
					"exp_bar01",
					"hp_bar01",
					"hp_bar01"
				};
			
				//statusGageLightType
				string[] statusGageLightType = new string[] {
					"light01",
					"light01",
					"light01"
				};
			
				GameObject[] gageLight = null;
				tk2dSprite[] gageBar = null;
				tk2dSprite[] gageBarAdd = null;
				tk2dSprite[] gageBarSub = null;
			
				if (null == status || null == mapUiInst) {
						return false;
				}
			
				// Name, level and max-level text objects shown by the status component.
				status.SpriteName = CommonFunc.SearchChild (mapUiInst, "Text_MonsterName");
				status.SpriteLv = CommonFunc.SearchChild (mapUiInst, "Text_MonsterLV ");
				status.SpriteLvMax = CommonFunc.SearchChild (mapUiInst, "Text_MonsterLV2");
			
				gageLight = new GameObject[3];
				gageBar = new tk2dSprite[3];
				gageBarAdd = new tk2dSprite[3];
				gageBarSub = new tk2dSprite[3];
			
				if (null == gageLight || null == gageBar) {
						return false;
				}
			
				// One pass per gauge. statusObjType finds the anchor, and the other tables name
				// the light and bars under it at the same index: 0 is exp, 1 is hp and 2 is gp,
				// and only hp has a sub bar name.
				for (int loop=0; loop<statusGageBarType.Length; loop++) {
						GameObject statusAnchor = CommonFunc.SearchChild (mapUiInst, statusObjType [loop]);
					
						gageLight [loop] = CommonFunc.SearchChild (statusAnchor, statusGageLightType [loop]);
						gageBar [loop] = TansakuUtil.SearchChildSprite (statusAnchor, statusGageBarType [loop]);
						gageBarAdd [loop] = TansakuUtil.SearchChildSprite (statusAnchor, statusGageBarAddType [loop]);
						gageBarSub [loop] = TansakuUtil.SearchChildSprite (statusAnchor, statusGageBarSubType [loop]);
				}
			
				status.gageLight = gageLight;
				status.gageBar = gageBar;
				status.gageBarAdd = gageBarAdd;
				status.gageBarSub = gageBarSub;
			
				status.baddyHPText = TansakuUtil.SearchChildTextMesh (mapUiInst, "Text_HP02");
				status.baddyPowerEffText = TansakuUtil.SearchChildTextMesh (mapUiInst, "Text_01");
			
				// The Max sprite is moved up to its grandparent, its scale reset to one, then
				// hidden and handed to the status component as baddyGPMax.
				tk2dSprite gpMaxSprite = TansakuUtil.SearchChildSprite (mapUiInst, "Max");
				Transform inst = gpMaxSprite.gameObject.transform;
				inst.parent = inst.parent.parent;//親を変更.
				inst.localScale = Vector3.one;
				CommonFunc.SetActive (gpMaxSprite.gameObject, false);
				status.baddyGPMax = gpMaxSprite;
			
				return true;
		}
	
		private bool CreateGuiCam ()
		{
				// The camera covers the whole viewport and sits at local z -1 under this object,
				// with GuiCameraScreenAdj added to it.
				m_GuiCam = TansakuUtil.CreateGuiCam (new Rect (0, 0, 1, 1), 10, 8.0f);
				if (null == m_GuiCam) {
						return false;
				}
				
				m_GuiCam.transform.parent = transform;
				m_GuiCam.transform.localPosition = new Vector3 (0, 0, -1.0f);
				m_GuiCam.gameObject.AddComponent<GuiCameraScreenAdj> ();
				
				return true;
		}
	
		private bool CreateEventCard ()
		{
				// Builds a card only when none exists. The card takes the prefab's world position
				// before being parented under this object.
				if (null == m_EventCard) {
						//! 新規に生成.
						GameObject inst = Instantiate (PrefabGUI_MapItemGet) as GameObject;
						if (null == inst) {
								return false;
						}
						m_EventCard = inst.AddComponent <Tansaku_EventCard> ();
						if (null == m_EventCard) {
								return false;
						}
					
						Vector3 pos = PrefabGUI_MapItemGet.transform.position;
						inst.transform.position = pos;
				
						inst.transform.parent = transform;
				}
		
				return true;
		}
	
	
		private void BattleBtnExec ()
		{
				// Without the instance or its animation, nothing is updated, including the
				// this-frame copy.
				if (null == m_BattleBtn_Inst || null == m_BattleBtn_Anim) {
						return;
				}
				
				m_BattleBtnTap_ThisFrame = m_BattleBtnTap;
				
				// タップされるのを待っています.
				if (false == m_BattleBtnTap) {
						return;
				}
				// アニメ実行中は逃げ.
				if (m_BattleBtn_Anim.GetComponent<Animation> ().isPlaying) {
						return;
				}
				CommonFunc.SetActive (m_BattleBtn_Inst, false);
				m_BattleBtnTap = false;
		}
		
		public void SetDamage(float damage)
		{
				// This and the following status calls do nothing when Init_MapUI did not add the
				// status component.
				if (null == m_Status) {
						return;
				}
				m_Status.SetDamage (damage);
		}
		public void UpdateMonsterHP ()
		{
				if (null == m_Status) {
						return;
				}
				m_Status.UpdateMonsterHPDisp ();
		}
		public void UpdateStatus ()
		{
				if (null == m_Status) {
						return;
				}
				m_Status.UpdateStatusDisp ();
		}
		public void UpdateStatusAnim ()
		{
				if (null == m_Status) {
						return;
				}
				m_Status.UpdateStatus_Anim ();
		}
	
		//! ボタン押せないようにする処理
		public void SetForceDisable_BaseButton ()
		{
				// After this, SetButtonEnable does nothing for the rest of this object's life.
				m_ButtonForceDisable = true;
				SetButtonDisable ();
		}
	
		//! 戦闘開始ボタンGameObject取得
		public GameObject GetInst_BattleButton ()
		{
				return m_BattleBtn_Inst;
		}
	
		//! ボタンを押せるようにする.
		public void SetButtonEnable ()
		{
				if (null == m_Btn) {
						return;
				}
			
				if (m_ButtonForceDisable) {
						//禁止されていればEnableに出来ない.
						return;
				}
			
				for (int i=0; i<(int)eBtn.Num; i++) {
						if (null == m_Btn [i]) {
								continue;
						}
						m_Btn [i].Enable ();
				}
				if (null != m_HomeButton) {
						m_HomeButton.Enable ();
				}
		}
	
		//! ボタンを押せないようにする.
		public void SetButtonDisable ()
		{
				if (null == m_Btn) {
						return;
				}
		
				for (int i=0; i<(int)eBtn.Num; i++) {
						if (null == m_Btn [i]) {
								continue;
						}
						m_Btn [i].Disable ();
				}
				if (null != m_HomeButton) {
						m_HomeButton.Disable ();
				}
		}

		public int GetDispHP ()
		{
				// Zero when there is no status component.
				if (null == m_Status) {
						return 0;
				}
				return m_Status.GetDispHP ();
		}
	
		public int GetDispHPMax ()
		{
				if (null == m_Status) {
						return 0;
				}
				return m_Status.GetDispHPMax ();
		}
		
		public void SetEnemyName (string name)
		{
				// Showing the name also shows its plate. ClearEnemyName hides the plate and leaves
				// the text as it was.
				if (null == m_EnemyNamePlate || null == m_EnemyName) {
						return;
				}
				CommonFunc.SetActive (m_EnemyNamePlate, true);
				Tk2dUtil.SetText (m_EnemyName, name);
		}
		
		public void ClearEnemyName ()
		{
				if (null == m_EnemyNamePlate || null == m_EnemyName) {
						return;
				}
				CommonFunc.SetActive (m_EnemyNamePlate, false);
		}
	
		public void SetDisp_Advantage (bool advantageFlag = true)
		{
				if (null == m_SpriteAdvantage) {
						return;
				}
				// The default of true shows Aisyou_Good; false shows Aisyou_Bad.
				if (advantageFlag) {
						TansakuUtil.ChangeSprite (m_SpriteAdvantage, "Aisyou_Good");
				} else {
						TansakuUtil.ChangeSprite (m_SpriteAdvantage, "Aisyou_Bad");
				}
				CommonFunc.SetActive (m_SpriteAdvantage.gameObject, true);
		}
	
		public void ClearDisp_Advantage ()
		{
				if (null == m_SpriteAdvantage) {
						return;
				}
				CommonFunc.SetActive (m_SpriteAdvantage.gameObject, false);
		}

		public void SetRequestNum (int num)
		{
				// Zero or negative hides the counter. A positive number shows it and writes the
				// value into its Text_01 child, so 3 shows "3".
				if (0 >= num) {
						CommonFunc.SetActive (m_RequestNumObj, false);
						return;
				}
				CommonFunc.SetActive (m_RequestNumObj, true);
				Tk2dUtil.SetText (m_RequestNumObj, "Text_01", num.ToString ());
		}
}
