/*
 * Runs the sortie panel for event battles as a state machine on top of StateBehaviour, starting
 * idle until StartEventBattleTop gives it an event ID. The TOP state reads button flags from
 * EventBattleUI each frame and moves to sub-states for guest requests, plan changes, item use,
 * party switching and battle start. Most sub-states send a request to
 * EventBattleMain.eventBattleManager on entry, then show a dialog that leads back to TOP. State
 * changes are queued through m_NextState and applied at the start of the next Update. Per-frame
 * handlers are held back while the manager reports isExec, so they work on finished responses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mobage;

/// <summary>
/// イベントバトル出陣パネルの処理.
/// </summary>
public class EventBattleSortie : StateBehaviour
{
    /// <summary>
    /// ステート.
    /// </summary>
    private enum eState
    {
		/// <summary>
		/// Wait has value 0, the id Start hands to SetStateFuncs, so the panel begins idle. Its
		/// handler tears down the UI and sets m_IsWait back to true.
		/// </summary>
		Wait,					// 待機中
        EventBattleTop,			// TOP
        SelectGuestType,		// 救援依頼：呼阿魔依頼タイプ選択
        GuestUserIDCheck,		// 救援依頼：条件満たすユーザー有無
		GuestUserIDCheckFromFriend,	// 救援依頼：条件満たすユーザー検索（フレンドから依頼）
        AddGuest,	// 救援依頼：呼阿魔を依頼する（条件満たす相手がいない）
        SelectOwnerPlan, // 貢献モード：自信が持つ貢献モード選択
        ChangeOwnerPlan, // 貢献モード：自信が持つ貢献モード設定処理
        SelectGuestPlan, // 貢献モード：救援者の貢献モード設定
        ChangeGuestPlan, //　貢献モード：救援者の貢献モード設定処理
        SelectItem, // アイテム使用選択
        UseHorn,	// ホルン使用
        SelectBattlePot, // 血塗られた交戦記録選択
        UseBattlePot, // 血塗られた交戦記録使用
        ChangeParty,	// パーティ割り当て変更
		EventBattleStart,		// 戦闘開始
		WarnFullPowerBattle,	// 全力バトル
    }

    /// <summary>
    /// カード番号.
    /// </summary>
    private enum eCardType
    {
        Main = 0,		// イベント本体
        Sub_A = 1,		// バナー１
        Sub_B = 2,		// バナー２
    }

    /// <summary>
    /// 交戦記録アイテム.
    /// </summary>
    private const int ITEM_HORN = 3000;

    /// <summary>
    /// 神の交戦記録アイテム.
    /// </summary>
    private const int ITEM_GOD_HORN = 3001;

    /// <summary>
    /// 血塗られた交戦記録アイテム.
    /// </summary>
    private const int ITEM_BATTLE_POT = 3100;

    /// <summary>
    /// UIプレハブ.
    /// </summary>
    public GameObject		EventBattleUIPrefab;

    /// <summary>
    /// アイテム使用ダイアログプレハブ.
    /// </summary>
    public GameObject		ItemUseWindowPrefab;

    /// <summary>
    /// 共通ウィンドウプレハブ.
    /// </summary>
    public GameObject		CommonWindowPrefab;

    /// <summary>
    /// 救援依頼ウィンドウプレハブ.
    /// </summary>
    public GameObject		GuestWindowPrefab;

    /// <summary>
    /// 共通ボタンウィンドウプレハブ.
    /// </summary>
    public GameObject		ButtonWindowPrefab;

    /// <summary>
    /// ホームボタンプレハブ.
    /// </summary>
    public GameObject		HomeButtonPrefab;

    /// <summary>
    /// ロードサークル.
    /// </summary>
    public GameObject		LoadIcon;

    /// <summary>
    /// 選択中のイベントバトルデータ.
    /// </summary>
    private int				m_SelectEventBattleID;

    /// <summary>
    /// 最初のフレーム.
    /// </summary>
    private bool			m_MainFirstFrame;

    /// <summary>
    /// 次のステート.
    /// </summary>
    private int				m_NextState = -1;

    /// <summary>
    /// UI.
    /// </summary>
    private EventBattleUI	m_EventBattleUI;

    /// <summary>
    /// アイテム使用ダイアログ.
    /// </summary>
    private EventBattleItemUseWindow	m_ItemUseWindow;

    /// <summary>
    /// 共通ウィンドウ.
    /// </summary>
    private EventBattleCommonWindow	m_CommonWindow;

    /// <summary>
    /// 救援依頼ウィンドウ.
    /// </summary>
    private EventBattleGuestWindow		m_GuestWindow;

    /// <summary>
    /// 共通ボタンウィンドウ.
    /// </summary>
    private EventBattleButtonWindow		m_ButtonWindow;

    /// <summary>
    /// HomeButton.
    /// </summary>
    private CommonHomeButton	m_HomeButton;

    /// <summary>
    /// 選択したプラン.
    /// </summary>
    private int					m_SelectPlan = -1;

    /// <summary>
    /// アイテム使用選択オプション.
    /// </summary>
    private int					m_UseItemOpt = -1;

    /// <summary>
    /// 選択パーティ.
    /// </summary>
    private int					m_SelectParty = -1;

    /// <summary>
    /// コルーチン実行フラグ.
    /// </summary>
    private bool				m_ExecCoroutine = false;

	/// <summary>
	/// バトル開始失敗フラグ.
	/// </summary>
	private bool				m_BattleStartError = true;

	/// <summary>
	/// イベントベースデータの取得に失敗したフラグ.
	/// </summary>
	private bool				m_EventBaseDataError = false;

	/// <summary>
	/// イベントベースデータエラーチェック.
	/// </summary>
	public bool isEventBattleDataError{ get {return m_EventBaseDataError; } }

	/// <summary>
	/// 外から操作,待機中フラグ.
	/// </summary>
	private bool				m_IsWait = true;

	/// <summary>
	/// 外から操作,待機中フラグチェック.
	/// </summary>
	public bool isWaitSortie{ get {return m_IsWait; } }


    /// <summary>
    /// InitEventBattleTop sets this to false and the cost check sets it to true once it has run.
    /// The cost-over dialog therefore appears at most once each time TOP is entered.
    /// </summary>
    private bool	m_CheckEventPartyCost	= true;	// パーティコストチェック用のフラグ


    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // 変数初期化
        m_SelectEventBattleID = -1;

        // 0 equals (int)eState.Wait, so this makes Wait the starting state.
        int		id = 0;

        // ステート開始
        SetStateFuncs(new StateFuncs[] {
            new StateFuncs((int)eState.Wait, this.InitWait, null, null),
            new StateFuncs((int)eState.EventBattleTop, this.InitEventBattleTop, this.UpdateEventBattleTop, null),
            new StateFuncs((int)eState.GuestUserIDCheck, this.InitGuestUserIDCheck, this.UpdateGuestUserIDCheck, this.ExitItemUse),
            new StateFuncs((int)eState.GuestUserIDCheckFromFriend, this.InitGuestUserIDCheckFromFriend, this.UpdateGuestUserIDCheck, this.ExitItemUse),
            new StateFuncs((int)eState.AddGuest, this.InitAddGuest, this.UpdateAddGuest, this.ExitItemUse),
            new StateFuncs((int)eState.SelectOwnerPlan, null, this.UpdateSelectOwnerPlan, this.ExitItemUse),
            new StateFuncs((int)eState.ChangeOwnerPlan, this.InitChangeOwnerPlan, this.UpdateChangeOwnerPlan, null),
            new StateFuncs((int)eState.SelectGuestPlan, null, this.UpdateSelectGuestPlan, this.ExitItemUse),
            new StateFuncs((int)eState.ChangeGuestPlan, this.InitChangeGuestPlan, this.UpdateChangeGuestPlan, null),
            new StateFuncs((int)eState.SelectItem, null, this.UpdateSelectItem, this.ExitItemUse),
            new StateFuncs((int)eState.UseHorn, this.InitUseHorn, this.UpdateUseHorn, this.ExitItemUse),
            new StateFuncs((int)eState.SelectBattlePot, null, this.UpdateSelectBattlePot, this.ExitItemUse),
            new StateFuncs((int)eState.UseBattlePot, this.InitUseBattlePot, this.UpdateUseBattlePot, this.ExitItemUse),
            new StateFuncs((int)eState.SelectGuestType, null, this.UpdateGuestTypeSelect, this.ExitItemUse),
            new StateFuncs((int)eState.ChangeParty, this.InitChangeParty, this.UpdateChangeParty, null),
		    new StateFuncs((int)eState.EventBattleStart, this.InitEventBattleStart, this.UpdateEventBattleStart, this.ExitItemUse),
			new StateFuncs((int)eState.WarnFullPowerBattle, this.InitWarnFullPowerBattle, this.UpdateWarnFullPowerBattle, this.ExitItemUse)
        }, id);
    }

	/// <summary>
	/// 特殊なイベントメニューに移った場合に外から呼び出して待たせる.
	/// </summary>
	public void StartEventBattleTop(int EventID)
	{
		// Calls are ignored unless the panel is idle. A second call before InitWait runs again
		// cannot restart TOP or replace the selected event ID.
		if (m_IsWait == false) { return; }
		// Clearing the flag first makes isWaitSortie report false from this call onward.
		m_IsWait = false;
		// Every later request in this class reads m_SelectEventBattleID, so it must be set before
		// TOP's init sends the event data request.
		m_SelectEventBattleID = EventID;

		// This is the only direct ChangeState call outside Update, so entering TOP from outside
		// skips the one-frame delay.
		ChangeState((int)eState.EventBattleTop);
	}

    /// <summary>
    /// 外部から操作されてもチェンジ処理をおくらせる.
    /// </summary>
    /// <param name="state">State.</param>
    private void DelayChangeState(int state)
    {
        // Only the last value written before the next Update is kept. If several buttons trigger
        // in one frame, the final DelayChangeState call wins.
        m_NextState = state;
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // -1 means no pending change. The queued state is applied and the frame ends there, so the
        // new state's per-frame handler first runs on the following frame.
        if(0 <= m_NextState)
        {
            ChangeState(m_NextState);
            // Reset after ChangeState so a state entered by this change can queue its own next
            // state without being overwritten.
            m_NextState = -1;
            return;
        }

        // 通信中じゃない時に実行
        if(EventBattleMain.eventBattleManager.isExec
        || m_ExecCoroutine)
        {
        }
        else
        {
            // UpdateState runs only while the manager has no request in flight. The Update
            // handlers after request-sending Init handlers (plan, party, horn, pot, guest)
            // therefore run only after that request completes. This is why handlers such as
            // UpdateChangeOwnerPlan can return to TOP right away.
            UpdateState();
        }
    }

    /// <summary>
    /// 待機: 初期化.
    /// </summary>
    private void InitWait()
    {
        // Shared cleanup with the other states: any open dialog is destroyed before the main UI
        // goes away.
        ExitItemUse();
        if(m_EventBattleUI != null)
        {
            // Dropping the reference makes UpdateEventBattleTop build a fresh UI the next time TOP
            // is entered.
            UnityEngine.Object.Destroy(m_EventBattleUI.gameObject);
            m_EventBattleUI = null;
        }
       	if(m_HomeButton != null)
        {
           	// The home button is created together with the UI in UpdateEventBattleTop, so both are
           	// destroyed together here.
           	UnityEngine.Object.Destroy(m_HomeButton.gameObject);
           	m_HomeButton = null;
        }

		// Set last, so StartEventBattleTop is accepted again only after teardown has finished.
		m_IsWait = true;
	}

    /// <summary>
    /// TOP.
    /// </summary>
    private void InitEventBattleTop()
    {
		// Cleared on every entry. UpdateEventBattleTop sets it again each frame that eventBaseData
		// is still null.
		m_EventBaseDataError = false;

        // イベント情報取得
		EventBattleMain.eventBattleManager.RequestEventBattleData(m_SelectEventBattleID);

        // シーンビューから実行したとき用に、最初のフレームを処理飛ばす
        m_MainFirstFrame = true;

        // Re-arms the party cost check for this visit to TOP.
        m_CheckEventPartyCost = false;		// パーティコストチェック用のフラグ
            
        // すでにアニメをセットしたい場合はここにはいる
        if(m_EventBattleUI != null)
        {
            // Reached only when re-entering TOP from a sub-state with the UI still alive. The
            // first UpdateEventBattleTop frame then calls ReCreate because m_MainFirstFrame is
            // true.
            m_EventBattleUI.CreateMonsterInfo();
        }

        // Turned off in UpdateEventBattleTop only after the UI exists and the skipped frame has
        // passed.
        CircleIndicator.SetEnable(true);
    }

    /// <summary>
    /// TOP.
    /// </summary>
    private void UpdateEventBattleTop()
    {
        // 初回取得がこけてたらつらいので
        if(EventBattleMain.eventBattleManager.eventBaseData == null)
        {
			// TOP stays here doing nothing else until base data arrives. Outside callers can poll
			// isEventBattleDataError to notice the stall.
			m_EventBaseDataError = true;
            return;
        }

        // イベントバトルデータ
        EventBattleData     eventBattleData     = EventBattleMain.eventBattleManager.eventBattleData;
        // Fetched every frame so the cost check and party cycling below use the latest party data
        // from the manager.
        EventBattlePartyData    eventBattlePartyData    = EventBattleMain.eventBattleManager.partyData;

        if(m_EventBattleUI == null)
        {
            // On first entry the UI does not exist yet. This frame only builds the UI and home
            // button and returns, so input is handled from the next frame.
            GameObject obj = UnityEngine.Object.Instantiate(EventBattleUIPrefab) as GameObject;
            obj.transform.parent = this.transform;

            m_EventBattleUI = obj.GetComponent<EventBattleUI>();
            m_EventBattleUI.Create();

            // ホームボタン作成
            obj = UnityEngine.Object.Instantiate(HomeButtonPrefab) as GameObject;
            m_HomeButton = obj.GetComponent<CommonHomeButton>();
            m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton, EventBattleMain.guiCamera);
            // The home button is moved 1 unit along z. This changes its depth relative to the
            // panel UI under the GUI camera.
            obj.transform.position += new Vector3(0.0f, 0.0f, 1.0f);

            // メインのフレームが終わった
            m_MainFirstFrame = false;

            return;
        }
        // 今のフレームも飛ばす
        else if(m_MainFirstFrame)
        {
            m_MainFirstFrame = false;
            // On re-entry the existing UI is refreshed for one frame before input is read.
            m_EventBattleUI.ReCreate();
            return;
        }

        CircleIndicator.SetEnable(false);


        // パーティコストチェック
        if ( !m_CheckEventPartyCost && m_CommonWindow == null)
        {
            m_CheckEventPartyCost = true;

            // Cost of the currently selected party, compared against the allowed Cost below. For
            // example, a party costing 52 against a limit of 50 shows the dialog with 2 as the
            // excess.
            int     eventBattlePartyCost    = eventBattlePartyData.GetPartyCost(eventBattlePartyData.SelectPartyID);

            // パーティコストオーバー
            if (eventBattlePartyData.Cost < eventBattlePartyCost)
            {
                GameObject obj = UnityEngine.Object.Instantiate(CommonWindowPrefab) as GameObject;
                m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();
                string  text = string.Format(AllText.GetString(AllText.EventBattlePartyCostOverError), eventBattlePartyCost - eventBattlePartyData.Cost);
                m_CommonWindow.Create(text, new string[] { AllText.GetString(AllText.CommonOK) });
                // Returning stops this frame's UI input, so nothing else reacts while the dialog
                // first appears.
                return;
            }
        }

        // 共通ダイアログの表示
        if(m_CommonWindow)
        {
            // The dialog stays up until Yes. The UI input below keeps running in the same frames,
            // because only the Yes branch returns.
            m_CommonWindow.InputCheck();
            // パーティ編成へ
            if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
            {
                // Tells the party scene to reset its state when it loads after the cost error.
                EventBattleParty.resetParty = true;
                BMApplication.FadeoutLoadLevel("EventBattleParty", EventBattleMain.guiCamera);
                return;
            }
        }

        // UIの入力処理
        m_EventBattleUI.InputCheck();

        // プランの状態
        if(eventBattleData.Unique.State == 1)
        {
            // 交戦待機中
            eventBattleData.Unique.Plan = 4;
        }
        else if(eventBattleData.Unique.State == 2)
        {
            // 攻撃力上昇プラン
            eventBattleData.Unique.Plan = 5;
        }

        // HomeButton
        m_HomeButton.InputCheck();

        // Backチェック
        if (m_HomeButton.isPushBack)
        {
			// Clearing the last event ID before leaving marks that no event should be reopened.
			EventBattleMain.LastEventBattleID = -1;
            // Wait's init destroys the UI and home button and makes the panel accept
            // StartEventBattleTop again.
            DelayChangeState((int)eState.Wait);
        }
        // Homeボタンチェック
        else if (m_HomeButton.isPushHome && BMApplication.isNowLoadingLevel() == false)
        {
			EventBattleMain.LastEventBattleID = -1;

            // ホームへ
			BMApplication.FadeoutLoadLevel("HomeMain", EventBattleMain.guiCamera);
        }
        // プラン選択へ
        else if(m_EventBattleUI.isChangeGuestPlan)
        {
            DelayChangeState((int)eState.SelectGuestPlan);
        }
        else if(m_EventBattleUI.isChangeOwnerPlan)
        {
            DelayChangeState((int)eState.SelectOwnerPlan);
        }
        // アイテム選択へ
        else if(m_EventBattleUI.isUseItem)
        {
            DelayChangeState((int)eState.SelectItem);
        }
        // ゲスト選択タイプへ
        else if(m_EventBattleUI.isCallGuest)
        {
            // type_opt 1 skips the friend/random choice and goes straight to the random guest
            // search. Any other value shows the choice dialog first.
            if(EventBattleMain.eventBattleManager.eventBaseData.type_opt == 1)
            {
                // ランダムで依頼ポップアップへ
                DelayChangeState((int)eState.GuestUserIDCheck);
            }
            else
            {
                DelayChangeState((int)eState.SelectGuestType);
            }
        }
        // 戦闘開始
        else if(m_EventBattleUI.isAttack)
        {
			// While a level is loading the press is ignored.
			if(BMApplication.isNowLoadingLevel())
			{
			}
			else if(UserStatus.gameInfo.BattlePoint <= 0
			&&	eventBattleData.isRetryOK == 0
			)
			{
				DelayChangeState((int)eState.SelectBattlePot);
			}
			else
			{
				// リクエスト
				CircleIndicator.SetEnable(true);
				// The indicator stays on until UpdateEventBattleStart, which runs only after this
				// request finishes.
				EventBattleMain.eventBattleManager.RequestBattleStart(eventBattleData.Unique.ID, false);
                DelayChangeState((int)eState.EventBattleStart);
			}
        }
		// 交戦記録を使って戦闘開始
		else if(m_EventBattleUI.isAttackFullPower)
		{
			// Full power needs more than BattlePointMax - 1 points. For example, with a max of 5,
			// a BattlePoint of 4 goes to pot selection and 5 goes to the confirmation dialog.
			int fullPowerConsumption = UserStatus.gameInfo.BattlePointMax - 1;
			if(BMApplication.isNowLoadingLevel())
			{
			}
			else if(eventBattleData.isRetryOK == 1)
			{
				// リクエスト
				CircleIndicator.SetEnable(true);
				EventBattleMain.eventBattleManager.RequestBattleStart(eventBattleData.Unique.ID, true);
                DelayChangeState((int)eState.EventBattleStart);
			}
			else if(UserStatus.gameInfo.BattlePoint <= fullPowerConsumption)
			{
				DelayChangeState((int)eState.SelectBattlePot);
			}
			else
			{
				// The request is sent only after the player confirms Yes in
				// UpdateWarnFullPowerBattle.
				DelayChangeState((int)eState.WarnFullPowerBattle);
			}
		}
        // ポイント獲得へ行く
        else if(m_EventBattleUI.isRecvPoint)
        {
            // Uses the same pot selection dialog as the out-of-points case.
            DelayChangeState((int)eState.SelectBattlePot);
        }
        else
        {
            // パーティ編成へ
            if(m_EventBattleUI.isPartySet
		    &&	BMApplication.isNowLoadingLevel() == false
		    )
            {
                // Passes the current battle's unique ID so the party scene knows which battle it
                // was opened from.
                EventBattleParty.lastEventBattleUniqueID = EventBattleMain.eventBattleManager.eventBattleData.Unique.ID;
                BMApplication.FadeoutLoadLevel("EventBattleParty", EventBattleMain.guiCamera);
            }

            // パーティ変更に行く
            if(m_EventBattleUI.isPrevPartySelect)
            {
                // Adding Length before subtracting 1 keeps the sum non-negative before the modulo,
                // so index 0 wraps to the last party. For example, Length 3 and SelectPartyID 0
                // give (0+3-1)%3 = 2. PartyList must be non-empty for the modulo.
                m_SelectParty = (int)((long)(eventBattlePartyData.SelectPartyID + eventBattlePartyData.PartyList.Length - 1)
                                                    % (long)(eventBattlePartyData.PartyList.Length));
                DelayChangeState((int)eState.ChangeParty);
            }
            else if(m_EventBattleUI.isNextPartySelect)
            {
                // Adding Length does not change the result here. For example, Length 3 and
                // SelectPartyID 2 give (2+3+1)%3 = 0, wrapping to the first party.
                m_SelectParty = (int)((long)(eventBattlePartyData.SelectPartyID + eventBattlePartyData.PartyList.Length + 1)
                                                    % (long)(eventBattlePartyData.PartyList.Length));
                DelayChangeState((int)eState.ChangeParty);
            }
        }
    }

    /// <summary>
    /// 友達/ランダム選択.
    /// </summary>
    private void UpdateGuestTypeSelect()
    {
        // ウィンドウが無い場合は作成
        if(m_ButtonWindow == null)
        {
            // The window is built on the first frame of the state and input is read from the next.
            // ExitItemUse destroys it when the state is left.
            GameObject obj = UnityEngine.Object.Instantiate(ButtonWindowPrefab) as GameObject;
            m_ButtonWindow = obj.GetComponent<EventBattleButtonWindow>();
            m_ButtonWindow.Create(EventBattleButtonWindow.eMode.SelectGuestType);
            return;
        }

        // The three checks below are separate ifs. If several buttons are down in one frame, the
        // last DelayChangeState wins.
        m_ButtonWindow.InputCheck();

        // 友人ウィンドウ
        if(m_ButtonWindow.IsButtonDown(EventBattleButtonWindow.eButton.A))
        {
            // フレンドから依頼ポップアップへ
            DelayChangeState((int)eState.GuestUserIDCheckFromFriend);
        }
        // ランダム検索
        if(m_ButtonWindow.IsButtonDown(EventBattleButtonWindow.eButton.B))
        {
            // ランダムで依頼ポップアップへ
            DelayChangeState((int)eState.GuestUserIDCheck);
        }
        // キャンセル
        if(m_ButtonWindow.IsButtonDown(EventBattleButtonWindow.eButton.C))
        {
            DelayChangeState((int)eState.EventBattleTop);
        }
    }

    /// <summary>
    /// 呼阿魔貸与者IDリストチェック.
    /// </summary>
    private void InitGuestUserIDCheck()
    {
        CircleIndicator.SetEnable(true);
        // false asks for the random candidate list. The Friend variant passes true. Both share
        // UpdateGuestUserIDCheck.
        EventBattleMain.eventBattleManager.RequestAddGuestIDList(m_SelectEventBattleID, false);
    }

    /// <summary>
    /// 呼阿魔貸与者IDリストチェック（フレンド指定）.
    /// </summary>
    private void InitGuestUserIDCheckFromFriend()
    {
        CircleIndicator.SetEnable(true);
        // Same request as InitGuestUserIDCheck but with the friend flag set, so the same update
        // handler shows the result.
        EventBattleMain.eventBattleManager.RequestAddGuestIDList(m_SelectEventBattleID, true);
    }

    /// <summary>
    /// Runs after the candidate list request. A null addGuestData means no one qualifies and shows
    /// an OK-only message. Otherwise the guest selection window opens. The branch chosen on the
    /// first frame fixes which window exists, and later frames follow the same null test to pick
    /// which window to read.
    /// </summary>
    private void UpdateGuestUserIDCheck()
    {
        EventBattleAddGuestData[]    addGuestData    = EventBattleMain.eventBattleManager.addGuestData;

        // ウィンドウが無い場合は作成
        if(m_CommonWindow == null && m_GuestWindow == null)
        {
            // Turned off only when the dialog is created, so the indicator covers the gap until
            // the response arrives.
            CircleIndicator.SetEnable(false);

            // 条件に合わない
            if(addGuestData == null)
            {
                // Only Yes is read below, so the single OK button returns to TOP.
                string[]    sel = new string[] { "OK" };
                GameObject obj = UnityEngine.Object.Instantiate(CommonWindowPrefab) as GameObject;
                m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();
                m_CommonWindow.Create(AllText.GetString(AllText.EventBattleSortieListEmpty), sel);
            }
            // 依頼者ID残っている
            else
            {
                GameObject obj = UnityEngine.Object.Instantiate(GuestWindowPrefab) as GameObject;
                m_GuestWindow = obj.GetComponent<EventBattleGuestWindow>();
                m_GuestWindow.Create(m_SelectEventBattleID);
            }
            return;
        }

        // 条件に合わない
        if(addGuestData == null)
        {
            m_CommonWindow.InputCheck();

            // キャンセル
            if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
            {
                DelayChangeState((int)eState.EventBattleTop);
            }
        }
        // 依頼者ID残っている
        else
        {
            m_GuestWindow.InputCheck();

            // OK
            if(m_GuestWindow.IsButtonDown(EventBattleGuestWindow.eButton.Yes))
            {
                // Seconds left until the battle's EndTime, measured against the current Unix time.
                // This is then added to local DateTime.Now to get the local end time.
                long            endTime     = EventBattleMain.eventBattleManager.eventBattleData.Unique.EndTime - CommonFunc.UnixEpochTimeNow();
                System.DateTime endDateTime = System.DateTime.Now.AddSeconds(endTime);
                // Formats as month/day then hour:minute with zero-padded hour and minute. A battle
                // ending at 9:05 gives an hour of 09 and a minute of 05, with no leading zeros on
                // month or day.
                string          endDateStr  = endDateTime.Month.ToString() + "/" + endDateTime.Day.ToString() + " " + endDateTime.Hour.ToString("d2") + ":" + endDateTime.Minute.ToString("d2");
                EventBattleAddGuestData[]    guests        = EventBattleMain.eventBattleManager.addGuestData;
                // Notifications go only to entries the player marked with IsSelect. Unselected
                // guests are skipped.
                for(int i = 0; i < guests.Length; ++i)
                {
                    if(!guests[i].IsSelect)
                    {
                        continue;
                    }

                    // Sends one push per selected guest using their MobageID, before the add-guest
                    // request is made in the AddGuest state.
                    SendPush(guests[i].MobageID, endDateStr);
                }


                DelayChangeState((int)eState.AddGuest);
            }
            // キャンセル
            else if(m_GuestWindow.IsButtonDown(EventBattleGuestWindow.eButton.No))
            {
                DelayChangeState((int)eState.EventBattleTop);
            }
        }
    }

    /// <summary>
    /// 呼阿魔を頼む.
    /// </summary>
    private void InitAddGuest()
    {
        CircleIndicator.SetEnable(true);
        // Sends the add-guest request on entry. UpdateAddGuest then only confirms with an OK
        // dialog.
        EventBattleMain.eventBattleManager.RequestAddGuest(m_SelectEventBattleID);
    }

    /// <summary>
    /// 呼阿魔を頼む.
    /// </summary>
    private void UpdateAddGuest()
    {
        // Called every frame of the state, not only once. By the time this runs, the add request
        // has finished.
        CircleIndicator.SetEnable(false);

        // ウィンドウが無い場合は作成
        if(m_CommonWindow == null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(CommonWindowPrefab) as GameObject;
            m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();

            string[]    sel = new string[] { "OK" };
            m_CommonWindow.Create(AllText.GetString(AllText.EventBattleSortieHelpMe), sel);
            return;
        }

        m_CommonWindow.InputCheck();

        // はい
        if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
        {
            DelayChangeState((int)eState.EventBattleTop);
        }
    }

    /// <summary>
    /// 自分の貢献モード選択.
    /// </summary>
    private void UpdateSelectOwnerPlan()
    {
        // ウィンドウが無い場合は作成
        if(m_ButtonWindow == null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(ButtonWindowPrefab) as GameObject;
            m_ButtonWindow = obj.GetComponent<EventBattleButtonWindow>();
            m_ButtonWindow.Create(EventBattleButtonWindow.eMode.SelectOwnerPlan);
            return;
        }

        m_ButtonWindow.InputCheck();

        // 決定し、設定へ行く
        for(int i = 0; i < 4; ++i)
        {
            if(!m_ButtonWindow.IsButtonDown((EventBattleButtonWindow.eButton)(i)))
            {
                continue;
            }
            m_SelectPlan = i;
            DelayChangeState((int)eState.ChangeOwnerPlan);
        }
    }

    /// <summary>
    /// プランの設定.
    /// </summary>
    private void InitChangeOwnerPlan()
    {
        CircleIndicator.SetEnable(true);
        // Uses the plan chosen in UpdateSelectOwnerPlan. ChangeOwnerPlan has no exit handler, but
        // ExitItemUse already ran when SelectOwnerPlan was left.
        EventBattleMain.eventBattleManager.RequestChangeOwnerPlan(m_SelectEventBattleID, m_SelectPlan);
    }

    /// <summary>
    /// プランの設定.
    /// </summary>
    private void UpdateChangeOwnerPlan()
    {
        // Reached only after the plan request completes. The state goes straight back to TOP,
        // whose init requests fresh event data.
        CircleIndicator.SetEnable(false);

        // 完了したのでEventBattleTopへ
        DelayChangeState((int)eState.EventBattleTop);
    }

    /// <summary>
    /// 救援者の貢献モード選択.
    /// </summary>
    private void UpdateSelectGuestPlan()
    {
        // Maps button index to the plan ID sent to the server. Button 0 sends 2, button 1 sends 1,
        // button 2 sends 0, and buttons 3 and 4 send 3 and 4.
        int[]   changeGuestPlanTable = {
            2,  // 交戦待機中 -> 交戦待機中
            1,  // 回復モード -> 回復モード
            0,  // 成長モード -> 成長モード
            3,  // 攻撃タイプアップ -> 攻撃タイプアップ
            4,  // 攻撃力アップ -> 攻撃力アップ
        };

        // ウィンドウが無い場合は作成
        if(m_ButtonWindow == null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(ButtonWindowPrefab) as GameObject;
            m_ButtonWindow = obj.GetComponent<EventBattleButtonWindow>();
            m_ButtonWindow.Create(EventBattleButtonWindow.eMode.SelectGuestPlan);
            return;
        }

        m_ButtonWindow.InputCheck();

        // 決定し、設定へ行く
        for(int i = 0; i < 5; ++i)
        {
            if(!m_ButtonWindow.IsButtonDown((EventBattleButtonWindow.eButton)(i)))
            {
                continue;
            }
            m_SelectPlan = changeGuestPlanTable[i];
            DelayChangeState((int)eState.ChangeGuestPlan);
        }
    }

    /// <summary>
    /// 救援者のプランの設定.
    /// </summary>
    private void InitChangeGuestPlan()
    {
        CircleIndicator.SetEnable(true);
        // Sends the plan value from the lookup table, not the button index.
        EventBattleMain.eventBattleManager.RequestChangeGuestPlan(m_SelectEventBattleID, m_SelectPlan);
    }

    /// <summary>
    /// 救援者のプランの設定.
    /// </summary>
    private void UpdateChangeGuestPlan()
    {
        // Same completion step as the owner plan: the request has finished, so control returns to
        // TOP.
        CircleIndicator.SetEnable(false);

        // 完了したのでEventBattleTopへ
        DelayChangeState((int)eState.EventBattleTop);
    }

    /// <summary>
    /// アイテム選択番を行う.
    /// </summary>
    private void UpdateSelectItem()
    {
        // ウィンドウが無い場合は作成
        if(m_ItemUseWindow == null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(ItemUseWindowPrefab) as GameObject;
            m_ItemUseWindow = obj.GetComponent<EventBattleItemUseWindow>();
            // true opens the item window in the mode used from the item button.
            // UpdateSelectBattlePot passes false.
            m_ItemUseWindow.Create(true);
            return;
        }

        m_ItemUseWindow.InputCheck();

        // ショップへ
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.Buy) && BMApplication.isNowLoadingLevel() == false)
        {
            // Opens the shop on its Special category. The check against an ongoing level load
            // prevents a second fade.
            ItemShop.openCategory = ItemShop.Category.Special;
            BMApplication.FadeoutLoadLevel("ItemShop", EventBattleMain.guiCamera);
        }

        // キャンセルはステートチェンジ
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.Cancel))
        {
            DelayChangeState((int)eState.EventBattleTop);
        }

        // TOP：血塗られた交戦記録
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.BattlePot)
        || m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.BattlePot2))
        {
            // For both pot and horn, option 0 is the regular item and option 1 is the alternative
            // (petit pot or god horn). The option is passed to the server as is.
            m_UseItemOpt = 0;
            DelayChangeState((int)eState.UseBattlePot);
        }

        // TOP：小さい血塗られた交戦記録
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.BattlePotPetit)
        || m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.BattlePotPetit2))
        {
            // Each pair of buttons (for example BattlePotPetit and BattlePotPetit2) leads to the
            // same option.
            m_UseItemOpt = 1;
            DelayChangeState((int)eState.UseBattlePot);
        }

        // TOP：交戦記録
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.Horn)
        || m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.Horn2))
        {
            // Horn buttons go to UseHorn, which sends the horn request with this option.
            m_UseItemOpt = 0;
            DelayChangeState((int)eState.UseHorn);
        }

        // TOP：神の交戦記録
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.GodHorn)
        || m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.GodHorn2))
        {
            m_UseItemOpt = 1;
            DelayChangeState((int)eState.UseHorn);
        }
    }

    /// <summary>
    /// ホルン設定開始.
    /// </summary>
    private void InitUseHorn()
    {
        // リクエスト
        CircleIndicator.SetEnable(true);
        // Sends the selected event ID and the horn option chosen in UpdateSelectItem.
        EventBattleMain.eventBattleManager.RequestUseHorn(m_SelectEventBattleID, m_UseItemOpt);
    }

    /// <summary>
    /// 交戦待機設定中.
    /// </summary>
    private void UpdateUseHorn()
    {
        // Runs after the horn request completes, then shows a confirmation before returning to
        // TOP.
        CircleIndicator.SetEnable(false);

        // ウィンドウが無い場合は作成
        if(m_CommonWindow == null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(CommonWindowPrefab) as GameObject;
            m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();

            string[]    sel = new string[] { "OK" };
            m_CommonWindow.Create(AllText.GetString(AllText.EventBattleSortieMemberPlus), sel);
            return;
        }

        m_CommonWindow.InputCheck();

        // OK
        if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
        {
            DelayChangeState((int)eState.EventBattleTop);
        }
    }

    /// <summary>
    /// アイテム選択終了.
    /// </summary>
    private void ExitItemUse()
    {
        // Exit handler for most states. It destroys every dialog window so the next state can
        // build its own when it finds the field null. States registered with a null exit keep any
        // window that is open.
        if(m_ItemUseWindow != null)
        {
            UnityEngine.Object.Destroy(m_ItemUseWindow.gameObject);
            m_ItemUseWindow = null;
        }

        if(m_CommonWindow != null)
        {
            UnityEngine.Object.Destroy(m_CommonWindow.gameObject);
            m_CommonWindow = null;
        }

        if(m_GuestWindow != null)
        {
            UnityEngine.Object.Destroy(m_GuestWindow.gameObject);
            m_GuestWindow = null;
        }

        if(m_ButtonWindow != null)
        {
            UnityEngine.Object.Destroy(m_ButtonWindow.gameObject);
            m_ButtonWindow = null;
        }
    }

    /// <summary>
    /// 血塗られた交戦記録を選択中.
    /// </summary>
    private void UpdateSelectBattlePot()
    {
        // ウィンドウが無い場合は作成
        if(m_ItemUseWindow == null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(ItemUseWindowPrefab) as GameObject;
            m_ItemUseWindow = obj.GetComponent<EventBattleItemUseWindow>();
            // false opens the item window in the mode for battle-point recovery. Only pot and shop
            // buttons are read here, not horns.
            m_ItemUseWindow.Create(false);
            return;
        }

        m_ItemUseWindow.InputCheck();

        // ショップへ
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.Buy) && BMApplication.isNowLoadingLevel() == false)
        {
            ItemShop.openCategory = ItemShop.Category.Special;
            BMApplication.FadeoutLoadLevel("ItemShop", EventBattleMain.guiCamera);
        }

        // キャンセルはステートチェンジ
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.Cancel))
        {
            DelayChangeState((int)eState.EventBattleTop);
        }

        // 血塗られた交戦記録
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.BattlePot)
        || m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.BattlePot2))
        {
            // Same option encoding as in UpdateSelectItem: 0 for the regular pot, 1 for the petit
            // one.
            m_UseItemOpt = 0;
            DelayChangeState((int)eState.UseBattlePot);
        }

        // 小さい血塗られた交戦記録
        if(m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.BattlePotPetit)
        || m_ItemUseWindow.IsButtonDown(EventBattleItemUseWindow.eButton.BattlePotPetit2))
        {
            m_UseItemOpt = 1;
            DelayChangeState((int)eState.UseBattlePot);
        }
    }

    /// <summary>
    /// 血塗られた交戦記録使用中.
    /// </summary>
    private void InitUseBattlePot()
    {
        // リクエスト
        CircleIndicator.SetEnable(true);
        // Unlike the other requests, no event ID is sent here, only the option.
        EventBattleMain.eventBattleManager.RequestUseBattlePot(m_UseItemOpt);
    }

    /// <summary>
    /// 血塗られた交戦記録使用中.
    /// </summary>
    private void UpdateUseBattlePot()
    {
        CircleIndicator.SetEnable(false);

        // ウィンドウが無い場合は作成
        if(m_CommonWindow == null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(CommonWindowPrefab) as GameObject;
            m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();

            string[]    sel = new string[] { "OK" };
            // The default message is for option 0. Option 1 formats a separate message with the
            // number 1.
            string      msg = AllText.GetString(AllText.EventBattleSortieRecover);
            if(m_UseItemOpt == 1)
            {
                msg = string.Format(AllText.GetString(AllText.EventBattleSortieRecoverPoint), 1);
            }
            m_CommonWindow.Create(msg, sel);
            return;
        }

        m_CommonWindow.InputCheck();

        // OK
        if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
        {
            DelayChangeState((int)eState.EventBattleTop);
        }
    }

    /// <summary>
    /// パーティ変更.
    /// </summary>
    private void InitChangeParty()
    {
        CircleIndicator.SetEnable(true);
        // m_SelectParty was worked out in UpdateEventBattleTop with wrap-around.
        EventBattleMain.eventBattleManager.RequestChangeParty(m_SelectEventBattleID, m_SelectParty);
    }

    /// <summary>
    /// パーティ変更中.
    /// </summary>
    private void UpdateChangeParty()
    {
        // The party request has finished. Returning to TOP fetches fresh event data and party
        // selection.
        CircleIndicator.SetEnable(false);
        // パーティ設定したのでイベトピに戻る
        DelayChangeState((int)eState.EventBattleTop);
    }

	/// <summary>
	/// イベントバトル開始チェック.
	/// </summary>
	private void InitEventBattleStart()
	{
		// Checked on entry, before the start response is read. A negative main monster ID is
		// recorded as a local error that takes priority over server error codes.
		m_BattleStartError = false;
		if(QuestMonsterOwnID.Data.Main < 0)
		{
			m_BattleStartError = true;
		}
	}

	/// <summary>
    /// イベントバトル設定開始.
	/// </summary>
	private void UpdateEventBattleStart()
	{
		CircleIndicator.SetEnable(false);

		// 戦闘設定
		EventBattleSettingData	settingData	= EventBattleMain.eventBattleManager.eventBattleSettingData;

		// Errors are tested in order, and the first one found sets the message: local no-monster,
		// then ErrorCode 1, 2 and 3, then a non-zero State. The unknown-error text is the
		// fallback.
		bool	isError	= false;
		string	errorStr = AllText.GetString(AllText.EventBattleSortieErrorUnknown);
		if(m_BattleStartError)
		{
			// ローカルとしてエラー
			isError	= true;
			errorStr = AllText.GetString(AllText.EventBattleSortieErrorNoMonster);
		}

		// エラーコードのエラー
		if(!isError)
		{
			if(settingData.ErrorCode == 1)
			{
				isError	= true;
				errorStr = AllText.GetString(AllText.EventBattleSortieErrorUnderqualified);
			}
			else if(settingData.ErrorCode == 2)
			{
				isError	= true;
				errorStr = AllText.GetString(AllText.EventBattleSortieErrorNoBattlePoint);
			}
			else if(settingData.ErrorCode == 3)
			{
				isError	= true;
				errorStr = AllText.GetString(AllText.EventBattleSortieErrorNoBattle);
			}
			else if(settingData.State != 0)
			{
				isError	= true;
				errorStr = AllText.GetString(AllText.EventBattleSortieErrorNoBattle);
			}
		}

		// ハンドリング
		if(!isError)
		{
			// マップモチーフをセット
			settingData.MapMotife = EventBattleMain.eventBattleManager.eventBattleData.Unique.MotifID;
			// 戦闘設定データをセット
			BattleSetting.SetEventBattleSettingData(settingData);

			// The main monster is checked again after the setting data is stored. This reports a
			// separate no-main-monster message.
			if(QuestMonsterOwnID.Data.Main < 0)
			{
				isError	= true;
				errorStr = AllText.GetString(AllText.EventBattleSortieErrorNoMainMonster);
			}
		}

		// エラーあったら失敗処理に行く
		if(isError)
		{
	        // ウィンドウが無い場合は作成
	        if(m_CommonWindow == null)
			{
	            // The dialog is built with the first error found. It is not rebuilt on later
	            // frames even if the error changes.
	            string[]    sel = new string[] { "OK" };
	            GameObject obj = UnityEngine.Object.Instantiate(CommonWindowPrefab) as GameObject;
	            m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();
	            m_CommonWindow.Create(errorStr, sel);
	            return;
	        }

	        m_CommonWindow.InputCheck();

	        // OK
	        if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
	        {
	            DelayChangeState((int)eState.EventBattleTop);
			}
			// Returning here means the battle scene is never loaded while an error dialog is up.
			return;
		}

		// エラーなかったのでバトルへ行く
		BMApplication.FadeoutLoadLevel( "BattleMain", EventBattleMain.guiCamera );
	}

	/// <summary>
	/// 全力クエストの確認を初期化.
	/// </summary>
	private void InitWarnFullPowerBattle()
	{
		// Both buttons are read in UpdateWarnFullPowerBattle. Yes starts a full-power battle and
		// No returns to TOP.
		string[]				sel = new string[]{AllText.GetString(AllText.CommonYes), AllText.GetString(AllText.CommonNo)};
		GameObject				obj = UnityEngine.Object.Instantiate(CommonWindowPrefab) as GameObject;
		m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();

		EventBattleData	eventData = EventBattleMain.eventBattleManager.eventBattleData;
		// The rate is divided by 100 before formatting. For example, a fullPowerDmgUpRate of 150
		// is shown as 1.5.
		float	upRatio = eventData.fullPowerDmgUpRate / 100f;

		// The format string gets the fixed value 5 and upRatio.
		string	msg = string.Format(AllText.GetString(AllText.EventBattleSortieCheckFullPowerBattle) , 5, upRatio);
		m_CommonWindow.Create( msg , sel );
	}

	/// <summary>
	/// 全力クエストの確認を操作.
	/// </summary>
	private void UpdateWarnFullPowerBattle()
	{
		// The window is created in InitWarnFullPowerBattle, so it already exists on the first
		// update frame.
		m_CommonWindow.InputCheck();

		if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
		{
			EventBattleData	eventData = EventBattleMain.eventBattleManager.eventBattleData;

			// リクエスト
			CircleIndicator.SetEnable(true);
			// The same full-power start request as the isRetryOK path in TOP, sent only after
			// confirmation.
			EventBattleMain.eventBattleManager.RequestBattleStart(eventData.Unique.ID, true);
            DelayChangeState((int)eState.EventBattleStart);
		}
		else if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.No))
		{
			DelayChangeState((int)eState.EventBattleTop);
		}
	}

	/// <summary>
	/// 救援依頼したユーザーにPUSH通知.
	/// </summary>
	public static void SendPush(int SendUserID, string LimitDate)
	{
		// Push通知
		MobageRemoteNotificationPayload payload = new MobageRemoteNotificationPayload();
		// The extras dictionary is attached to the payload below.
		Dictionary<string, string> extras = new Dictionary<string, string>();

		// FriendIDをストリング型にする
		string toId = SendUserID.ToString();

		// 送信するメッセージ
		payload.message = string.Format(AllText.GetString(AllText.EventBattlePush), UserStatus.systemInfo.UserName, LimitDate);
		payload.collapseKey = string.Empty;
		payload.style = string.Empty;
		payload.iconUrl = string.Empty;
		payload.badge = 0;
		payload.sound = "default";
		extras["d"] = "d";
		payload.extras = extras;
		
		// The send is asynchronous. The result only reaches the log callbacks below, so a failed
		// push does not stop the guest request flow.
		MobageSocialRemoteNotification.send(toId, payload,
		                                    onSuccess,
		                                    onError);
	}
	
	/// <summary>
	/// Success only logs. No state or UI is changed.
	/// </summary>
	private static void onSuccess(MobageRemoteNotificationResponse response)
	{
        Util.Log("SendPush OK");
	}
	
	private static void onError(MobageError err)
	{
		// Failures only log the error code and description.
		Util.Log("SendPush Err:" + err.code.ToString() + "." + err.description);
	}
}
