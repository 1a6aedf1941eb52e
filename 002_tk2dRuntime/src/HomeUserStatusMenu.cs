/*
 * Runs the home screen's status panel. Init finds the child objects under the given UI root,
 * restores the panel's saved vertical offset and builds the move button. UpdateInfo copies a
 * HomeMenuInfo snapshot into labels, gauges and countdown timers, and creates the gauges the first
 * time it runs; the timer code in Update relies on those gauges. Each frame, Update first handles
 * a tap or drag that moves the panel between offset 0 and -0.30. It then ticks the action and
 * battle timers, which add points to HomeMenu.Info locally as each interval runs out, and
 * refreshes the dungeon HP gauge from the quest monsters.
 */
using UnityEngine;
using System;

public class HomeUserStatusMenu : MonoBehaviour {

	public MonsterPortrait 	MonsterPortraitPrefab;

	#region public methods
	/// <summary>
	/// Prefab that OnBbsButton instantiates; only one instance is kept at a time, in m_Keijiban.
	/// </summary>
	public Kejiban 		KeijibanPrefab;
	#endregion
	
	#region private members
	private Camera					m_Camera;
	
	private GameObject 				m_Root;			// ルートGameObject
	private GameObject 				m_Base;			// ステータスベース
	private GameObject 				m_Team;			// ステータスチーム
	private GameObject 				m_UserName;		// プレイヤー名表示パーツ
	private GameObject 				m_Move;			// 移動処理するためのルートノード
	private CommonUIButton			m_MoveBtn;		// アクティブエリア切り替えボタン

	/// <summary>
	/// Gauges indexed 0 rank, 1 action, 2 battle, 3 dungeon HP. The array stays null until the
	/// first UpdateInfo.
	/// </summary>
	private ActionPointGage[]					m_Gauge;
	private Kejiban								m_Keijiban;						// 掲示板.
	
	/// <summary>
	/// Pointer position from the previous swipe frame; the drag distance is measured from it.
	/// </summary>
	private Vector3 m_OldMousePos;
	/// <summary>
	/// Set once a press has actually moved the panel, so that only a real drag saves the new offset
	/// on release.
	/// </summary>
	private bool 	m_MovedPos;

	#region タイマー表示
	/// <summary>
	/// Reused across UpdateInfo calls. It is set to null once its points reach max, which stops
	/// local ticking until the next UpdateInfo.
	/// </summary>
	private CountDownTimer m_TimerActPoint;
	private CountDownTimer m_TimerBtlPoint;
	/// <summary>
	/// Looked up by type in the scene; it supplies the dungeon timer text.
	/// </summary>
	private RecvTimerObject m_TimerHitPoint;
	
	private GameObject m_TimerActPointObj;
	private GameObject m_TimerBtlPointObj;
	private GameObject m_TimerHitPointObj;
	
	/// <summary>
	/// Last text recorded for each timer label; the new text is compared with it so unchanged
	/// labels are not rewritten.
	/// </summary>
	private string m_TimerActPointText = "99:99";
	private string m_TimerBtlPointText = "99:99";
	private string m_TimerHitPointText = "99:99";
	#endregion
	
	/// <summary>
	/// PlayerPrefs key holding m_Move's local Y: 0 is the status position and -0.30 is the lower
	/// one.
	/// </summary>
	private string PREF_KEY_HOME_STATUS_Y = "HOME_STATUS_POS_Y";
	
	/// <summary>
	/// Gates the tap and swipe handling in UpdateButton; m_MoveBtn.Exec still runs while it is
	/// false.
	/// </summary>
	private bool m_EnableInput = true;

	#endregion
	
	#region public methods
	// init
	public void Init(Camera camera , GameObject ui_obj) {
		m_Camera = camera;
		m_Root = ui_obj;
		m_Base = CommonFunc.SearchChild(ui_obj, "Base_Status");
		m_Team = CommonFunc.SearchChildNameStrict(ui_obj, "Team");
		m_Move = CommonFunc.SearchChild(ui_obj, "Move ");
		// Without Base_Status the rest of setup is skipped, so the move button and timer labels
		// stay unset.
		if (null == m_Base) {
			return;
		}
		
		// Labels start blank until UpdateInfo supplies real values.
		SetText(m_Base, "Text_PC_Name", UserStatus.systemInfo.UserName);
		SetText(m_Base, "Text_PC_Rank", string.Empty);
		SetText("Status_01", "Text_Btn", string.Empty);
		SetText("Status_02", "Text_Btn", string.Empty);
		SetText("Status_03", "Text_Btn", string.Empty);
		SetText("Status_04", "Text_Btn", string.Empty);
		SetText("Status_05", "Text_Btn", string.Empty);
		SetText("Status_07", "Text_Btn", string.Empty);

		var pos = m_Move.transform.localPosition;
		// Default 0 puts the panel in the status position on first launch.
		pos.y = PlayerPrefs.GetFloat(PREF_KEY_HOME_STATUS_Y, 0);
		m_Move.transform.localPosition = pos;
		
		m_MoveBtn = new CommonUIButton();
		m_MoveBtn.Create(m_Camera, CommonFunc.SearchChild(m_Move, "Btn_Push"), null, CommonFunc.SearchChild(m_Move, "Btn_Status"));

		// 通常イベント戦闘イベントチームの画像を制御
		CreateEventBattleTeamIcon(-1);

		// Each timer label is the Text_Time child of its status row: 02 action, 03 battle, 05
		// dungeon.
		m_TimerActPointObj = GetTimerTextObj(CommonFunc.SearchChild(m_Base, "Status_02"));
		m_TimerBtlPointObj = GetTimerTextObj(CommonFunc.SearchChild(m_Base, "Status_03"));
		m_TimerHitPointObj = GetTimerTextObj(CommonFunc.SearchChild(m_Base, "Status_05"));
	}

	private GameObject GetTimerTextObj(GameObject parent) {
		return CommonFunc.SearchChild(parent, "Text_Time");
	}
	
	public void CreateMonsterPortrait(int i, MonsterInfo info, GameObject prefab) {
	}
	
	#region FriendCard
	private void SetRarityPlus(GameObject baseObj, int rp) {
	}
	#endregion
	
	/// <summary>
	/// 表示の切り替え
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetEnableVisible(bool flag) {
		// Shows or hides the whole movable subtree.
		CommonFunc.SetActiveRecursively(m_Move, flag);
	}

	// 入力可能かどうか
	public bool IsEnableInput() {
		return m_EnableInput;
	}
	
	// タッチ制御
	public void SetEnableInput(bool flag) {
		m_EnableInput = flag;
	}
	
	// 情報更新
	public void UpdateInfo(HomeMenuInfo info) {
		SetText(m_Base, "Text_PC_Name", info.name); // プレイヤー名
		SetText(m_Base, "Text_PC_Rank", info.rank.ToString()); // プレイヤーランク
		
		// 所持数
		String StorageNumberText = GetStorageNumberText(info);
		GameObject obj1 = CommonFunc.SearchChildNameStrict(m_Root, "Text_Souko");
		// Only an excess turns the count red. For example, 120/100 is red, while 100/100 keeps the
		// normal colour.
		if (info.item_num > info.storage_size) {
			Tk2dUtil.SetTextAndColor(obj1, StorageNumberText, Color.red);
		} else {
			Color color1 = Util.ConvColor255ToColor(99, 209, 255);
			Tk2dUtil.SetTextAndColor(obj1, StorageNumberText, color1);
		}
		
		// ステータス
		{
			// ランク
			SetText("Status_01", "Text_Btn", MakeFractionString(info.rank_need_exp - info.for_next_rank_exp, info.rank_need_exp));
			// 行動力
			SetText("Status_02", "Text_Btn", MakeFractionString(info.act_point, info.act_point_max));
			// 戦闘力
			SetText("Status_03", "Text_Btn", MakeFractionString(info.btl_pt, info.btl_pt_max));
			// ウリン
			SetText("Status_04", "Text_Btn", info.gold.ToString());
			// ダンジョン挑戦
			SetText("Status_05", "Text_Btn", "0/0");
			// ハッピーベル
			SetText("Status_07", "Text_Btn", info.happy_bell.ToString());
			// 掲示板
			Transform tf = m_Root.transform.Find("HomeMenuBtnAll/MenuBtn/Btn_Keijiban/Base_Number");
			if (tf) {
				// The unread badge is visible only when there is at least one unread post.
				CommonFunc.SetActiveRecursively(tf.gameObject, info.bbs_unread_num > 0);
				Transform tf2 = tf.Find("Text_01");
				if (tf2) {
					Tk2dUtil.SetText(tf2.gameObject, info.bbs_unread_num.ToString());
				}
			}

			// クエストチェック中の表示設定
			if (QuestResumeData.CheckValid()) {
				GameObject obj = CommonFunc.SearchChild(CommonFunc.SearchChild(m_Base, "Status_05"), "Text_Btn");
				if (obj) {
					Tk2dUtil.SetTextColor(obj, Util.ConvColor255ToColor(0, 245, 255));
				}
			}

			// ゲージ (0:ランク 1:行動力 2:戦闘力 3:ダンジョン挑戦)
			if (m_Gauge == null) {
				m_Gauge = new ActionPointGage[4];
				string[] GaugePath = { "Status_01", "Status_02", "Status_03", "Status_05"};
				for (int i = 0; i < GaugePath.Length; ++i) {
					GameObject obj = CommonFunc.SearchChild(m_Base, GaugePath[i]);
					if (obj != null) {
						m_Gauge[i] = obj.AddComponent<ActionPointGage>();
						m_Gauge[i].SetUpH(	obj, "exp_bar02", "exp_base", "exp_base", "DoNotUse" );
					}
				}
			}
			// データのセットとゲージの初期化
			m_Gauge[0].ValMax = info.rank_need_exp;
			// Same progress value as the rank label, so the bar and the text agree.
			m_Gauge[0].Val = info.rank_need_exp - info.for_next_rank_exp;
			m_Gauge[0].InitDisp();

			m_Gauge[1].ValMax = info.act_point_max;
			m_Gauge[1].Val = info.act_point;
			m_Gauge[1].InitDisp();

			m_Gauge[2].ValMax = info.btl_pt_max;
			m_Gauge[2].Val = info.btl_pt;
			m_Gauge[2].InitDisp();

			// Zeroed here; UpdateTimer fills in the dungeon HP totals.
			m_Gauge[3].ValMax = 0f;
			m_Gauge[3].Val = 0f;
			m_Gauge[3].InitDisp();
		}
		
		//ここからタイマー周り
		if (m_TimerActPoint == null) {
			m_TimerActPoint = new CountDownTimer();
		}
		// Each UpdateInfo restarts the countdown from the remaining seconds it receives. A timer
		// dropped at max is recreated here first.
		m_TimerActPoint.SetTimer( info.act_point_remain_sec );
		
		if (m_TimerBtlPoint == null) {
			m_TimerBtlPoint = new CountDownTimer();
		}
		m_TimerBtlPoint.SetTimer( info.btl_pt_remain_sec );
		
		
		if (null == m_TimerHitPoint) {
			// If no RecvTimerObject exists yet, this stays null and the next UpdateInfo retries
			// the search.
			m_TimerHitPoint = FindObjectOfType(typeof(RecvTimerObject)) as RecvTimerObject;
		}

		// 通常イベント戦闘イベントチームの画像を制御
		CreateEventBattleTeamIcon( info.ev_battle_team );
	}
	
	private string GetStorageNumberText( HomeMenuInfo info )
	{
		// For example, item_num 35 and storage_size 100 give "35/100".
		return info.item_num + "/" + info.storage_size;
	}

	#endregion
	
	#region private methods
	private bool isEnableInput { get { return m_EnableInput; } }
	
	void Update() {
		// Input runs before the timers in each frame.
		UpdateButton();
		
		UpdateTimer();
	}
	
	private void UpdateButton() {
		// All button and swipe handling pauses while the fader is at all visible.
		if (0f < HomeRoot.instance.fader.alpha) {
			return;
		}
		
		// Ticked before the input gate, so it advances even when input is disabled.
		m_MoveBtn.Exec(Time.deltaTime);

		if (isEnableInput == false) {
			return;
		}
		
		// リンク
		if (m_MoveBtn.HitCheck(false) == true) {
			// ステータス表示領域
			Vector3 pos = m_Move.transform.localPosition;
			// -0.15 is halfway between the two positions, so a tap snaps to the opposite one. For
			// example, y -0.1 goes to -0.30, and y -0.2 goes to 0.
			if (-0.15f < pos.y) {
				// Y方向に移動
				// フレンド領域に移動
				pos.y = -0.30f;
				PlayerPrefs.SetFloat(PREF_KEY_HOME_STATUS_Y, pos.y);
			} else {
				// ステータス領域に移動
				pos.y = 0.0f;
				PlayerPrefs.SetFloat(PREF_KEY_HOME_STATUS_Y, pos.y);
			}
			m_Move.transform.localPosition = pos;
		} else {
			// スワイプ
			Vector3 mp = GameInput.GetGameScreenMousePos();
			// A new press clears the drag flag, so a plain tap does not save an offset.
			if(GameInput.GetMouseButtonDown(0)) {
				m_MovedPos = false;
			} else if (GameInput.GetMouseButtonUp(0)) {
				if(m_MovedPos) {
					PlayerPrefs.SetFloat(PREF_KEY_HOME_STATUS_Y, m_Move.transform.localPosition.y);
				}
			} else if (GameInput.GetMouseButton(0)) {
				// The swipe band's top edge falls as the panel rises: y 0 gives top 0.6, and y
				// -0.30 gives 0.75. Both the previous and current pointer Y must lie strictly
				// inside the band.
				float top    = 0.6f - m_Move.transform.localPosition.y * 0.5f;
				float bottom = 0.85f;
				if( top < m_OldMousePos.y && m_OldMousePos.y < bottom &&
				    top < mp.y            && mp.y            < bottom ) {
					Vector3 pos = m_Move.transform.localPosition;
					// 表示速度を調整
					float dis = (mp.y - m_OldMousePos.y) * 2.0f;
					// 移動可能な範囲内に補正
					pos.y = Mathf.Clamp(pos.y - dis, -0.30f, 0.0f );
					m_Move.transform.localPosition = pos;
					m_MovedPos = true;
				}
			}
			
			// Recorded on every swipe-branch frame, including the press frame, so the first drag
			// delta is measured from the press.
			m_OldMousePos = mp;
		}
	}
	
	public void OnBbsButton() {
		// Ignores presses while a board is already open.
		if (m_Keijiban != null) return;
		
		// When RequestAny returns true, the board is not opened.
		if( MobageBucketTestLoginAny.RequestAny() )
		{
			return;
		}
		
		m_Keijiban = Instantiate( KeijibanPrefab ) as Kejiban;
		m_Keijiban.Make( 0, PlatformAccountManager.GetPlatformID(), UserStatus.systemInfo.UserName, m_Camera, false );
		
		// Hides the unread badge once the board opens.
		Transform tf = m_Base.transform.Find("Base_Keijiban/Base_Number");
		if (tf) {
			CommonFunc.SetActiveRecursively(tf.gameObject, false);
		}
	}
	
	void UpdateTimer()
	{
		// Nothing ticks until HomeMenu.Info exists.
		if (HomeMenu.Info == null) {
			return;
		}
		// 行動力
		if ( UpdateTimerCore( m_TimerActPoint, m_TimerActPointObj, m_TimerActPointText, HomeMenu.Info.act_point_recv_interval ) ) {
			// 値が増減したので一応値を再格納しておく
			m_TimerActPointText = m_TimerActPoint.GetRemainingTime_MMSS();
			
			// Adds one point per finished interval and stops at max. For example, 4/5 becomes 5/5,
			// the timer is dropped and the label is forced to "00:00".
			if( HomeMenu.Info.act_point < HomeMenu.Info.act_point_max ) {
				HomeMenu.Info.act_point++;
			}
			
			if( HomeMenu.Info.act_point >= HomeMenu.Info.act_point_max ) {
				m_TimerActPoint = null;
				// 強制的にMAX表示
				Tk2dUtil.SetText( m_TimerActPointObj, "00:00" );
			}
			// ゲージの更新
			m_Gauge[1].ValMax = HomeMenu.Info.act_point_max;
			m_Gauge[1].Val = HomeMenu.Info.act_point;
			// 行動回復力表示更新
			SetText("Status_02", "Text_Btn", MakeFractionString(HomeMenu.Info.act_point, HomeMenu.Info.act_point_max));
		}

		// 戦闘力
		if ( UpdateTimerCore( m_TimerBtlPoint, m_TimerBtlPointObj, m_TimerBtlPointText, HomeMenu.Info.btl_pt_recv_interval ) ) {
			// 値が増減したので一応値を再格納しておく
			m_TimerBtlPointText = m_TimerBtlPoint.GetRemainingTime_MMSS();
			
			// 戦闘力は問答無用で増加させる
			++HomeMenu.Info.btl_pt;
			
			if( HomeMenu.Info.btl_pt_max <= HomeMenu.Info.btl_pt ) {
				HomeMenu.Info.btl_pt = HomeMenu.Info.btl_pt_max;
				
				m_TimerBtlPoint = null;
				// 強制的にMAX表示
				Tk2dUtil.SetText( m_TimerBtlPointObj, "00:00" );
			}
			// ゲージの更新
			m_Gauge[2].ValMax = HomeMenu.Info.btl_pt_max;
			m_Gauge[2].Val = HomeMenu.Info.btl_pt;
			// 行動回復力表示更新
			SetText("Status_03", "Text_Btn", MakeFractionString(HomeMenu.Info.btl_pt, HomeMenu.Info.btl_pt_max));
		}

		// Once the quest target is reached, the dungeon row shows "-/-" and an empty gauge.
		if(QuestResumeData.CheckReachTarget() == true) {
			Tk2dUtil.SetText( m_TimerHitPointObj, "00:00" );
			// 行動回復力表示更新
			SetText("Status_05", "Text_Btn", "-/-");
			// ゲージの更新
			if (m_Gauge != null) {
				m_Gauge[3].ValMax = 0f;
				m_Gauge[3].Val = 0f;
			}
		} else {
			if (null != m_TimerHitPoint) {
				string remainTimeText = m_TimerHitPoint.GetDispTime();
				// 差分がある場合のみ更新
				if (!m_TimerHitPointText.Equals(remainTimeText)) {
					// ダンジョンHP
					int[] targetCoordID = {
						QuestMonsterOwnID.Data.Main,
						QuestMonsterOwnID.Data.Sub_A,
						QuestMonsterOwnID.Data.Sub_B,
					};
					int  explodeTotal = 0;
					int dungeonTotal = 0;
					for (int i = 0; i < targetCoordID.Length; ++i ) {
						// Negative IDs mark empty slots and are skipped. For example, Main HP
						// 30/50 and Sub_B HP 20/50 with Sub_A at -1 give "50/100".
						if (targetCoordID[i] < 0) {
							continue;
						}
						MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID(targetCoordID[i]);
						explodeTotal += info.state_now.HP;
						dungeonTotal += info.state_max.HP;
					}
					
					// ゲージの更新(何度も作りたくないので値が異なる時のみ作り直す)
					if (m_Gauge[3].Val != explodeTotal
					||  m_Gauge[3].ValMax != dungeonTotal) {
						m_Gauge[3].ValMax = dungeonTotal;
						m_Gauge[3].Val = explodeTotal;
						// 行動回復力表示更新
						SetText("Status_05", "Text_Btn", MakeFractionString(explodeTotal, dungeonTotal));
					}
					
					// 0になるけど残り時間なしでもデータが残っている場合がある.
					if (explodeTotal < dungeonTotal) {
						// At full HP the label reads "00:00" even if the timer still shows time
						// left.
						m_TimerHitPointText = remainTimeText;
					} else {
						m_TimerHitPointText = "00:00";
					}
					Tk2dUtil.SetText( m_TimerHitPointObj, m_TimerHitPointText );
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true only on the frame the countdown reaches zero, after restarting it with
	/// interval. For example, interval 300 starts a fresh 300-second countdown. A null timer
	/// returns false and leaves its label untouched.
	/// </summary>
	bool UpdateTimerCore( CountDownTimer timer, GameObject textObj, string current_text, int interval ) 
	{
		if( timer == null ) 
		{
			return false;	
		}
		
		// 値が変更されたかどうか
		bool isGreek = false;
		
		if( timer.GetRemainingTime() == 0 )
		{
			// ０になった時はインターバル分加算して手動加算
			isGreek = true;
			timer.SetTimer( interval );
		}
		
		// MM:SSで取得
		string mmss = timer.GetRemainingTime_MMSS();

		// 差分がある場合のみ値を格納
		if(!current_text.Equals( mmss ))
		{
			Tk2dUtil.SetText( textObj, mmss );
		}

		return isGreek;
	}
	
	/// <summary>
	/// 通常イベント戦闘イベントチームの画像を制御
	/// </summary>
	void CreateEventBattleTeamIcon(int IconNo)
	{
		// A negative number hides the whole team object.
		if( IconNo < 0 ) 
		{
			CommonFunc.SetActiveRecursively( m_Team, false );
			return;
		}
		
		CommonFunc.SetActiveRecursively( m_Team, true );
		
		// チームアイコンオブジェクトを検索
		GameObject obj = CommonFunc.SearchChild(m_Team, "Icon_Team ");
		
		// tk2dをキャッシュ
		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		
		// スプライトIDを切り替えることで画像を制御
		string name = string.Empty;

		// Values 0 to 9 each pick a sprite name; any other value leaves name empty for the lookup.
		switch (IconNo) 
		{
		case 0:
			name = "Icon_Black";
			break;
		case 1:
			name = "Icon_Pink";
			break;
		case 2:
			name = "Icon_Purple";
			break;
		case 3:
			name = "Icon_Blue";
			break;
		case 4:
			name = "Icon_LightBlue";
			break;
		case 5:
			name = "Icon_Green";
			break;
		case 6:
			name = "Icon_YellowGreen";
			break;
		case 7:
			name = "Icon_Yellow";
			break;
		case 8:
			name = "Icon_Orange";
			break;
		case 9:
			name = "Icon_Red";
			break;
		}
		
		// スプライトIDを切り替え
		sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, name );
	}

	private string GetPortraitBgName(int idx) {
		// For example, idx 0 gives "Base_Monster_Cover01".
		return "Base_Monster_Cover0" + (idx + 1);
	}
	
	// 「xxxx / xxxx」形式の文字列を生成
	private string MakeFractionString(int num, int denom) {
		// For example, 12 and 50 give "12/50".
		return num.ToString() + "/" + denom.ToString();
	}
	
	// テキスト情報の計算結果
	private void SetText(string obj_name, string child_name, string text) {
		// Row names are looked up under m_Base.
		SetText(CommonFunc.SearchChild(m_Base, obj_name), child_name, text);
	}
	
	/// <summary>
	/// Does nothing if the child or its tk2dTextMesh is missing.
	/// </summary>
	private void SetText(GameObject obj, string child_name, string text) {
		GameObject child_obj = CommonFunc.SearchChild(obj, child_name);
		if (null == child_obj) {
			return;
		}
		tk2dTextMesh text_mesh = child_obj.GetComponent<tk2dTextMesh>();
		if (null == text_mesh) {
			return;
		}
		text_mesh.text = text;
		// Commit makes tk2d rebuild the mesh with the new text.
		text_mesh.Commit();
	}
	#endregion
}
