/*
 * Shows the quest-clear screen: it lists the guests who played alongside the user, each with a
 * monster icon, name, rank and friend-request button, and adds a button that finishes the screen.
 * Initialize is accepted only while the state machine is in Start; it builds the screen through
 * InitGui, then fills one plate per guest through SetInfo. Start_Exec polls the buttons. A friend
 * button records its plate index in m_HitBtnIdx and moves to Wait, and the other button moves to
 * End, which IsEnd reports. Wait sends the request, shows an OK window on success, marks that
 * plate as requested and returns to Start, and Wait_Exit clears the index and the sender however
 * Wait ends.
 */
using UnityEngine;

/***********************************************************
 *  共に探索した人にフレンド申請を送る場合の処理.        
 */
public class QuestClear_RequestFriend
	: StateBehaviour
{

	//************************************************************
	// 仮数
	//************************************************************
	public GameObject				Prefab_WindowBase;      // ワインドウベースのプレハブ
	public GameObject				Prefab_Result_Comp3;    // 表彰クリエイト3のプレハブ
	public GameObject				Prefab_QuestSousai04;   // クエストで戦ったサポーターのプレハブ
	public MonsterThumnail			Prefab_Thumnail;        // モンスターのアイコン
	//************************************************************
	// 状態輸送変数
	//************************************************************
	private GameObject				m_WindowBase;			// ワインドウベース
	private GameObject				m_CompUI;				// 表彰クリエイト3のゲームオブジェクト
	private GameObject[]			m_Plate;				// サポーターのゲームオブジェクト
	private Camera					m_GuiCam;				// GUIのカメラ
	private CommonUIButton			m_Btn;					// ホームに飛ぶボタン
	private CommonUIButton[]		m_Btn_FrinedReq;		// フレンド申請ボタン
	private FriendRequestSend		m_FriendReqSend;		// フレンド申請を送る
	private GuestSupporterInfo		m_Info;					// サポーターの情報
	private int	m_HitBtnIdx = -1;		// 押されたフレンドボタンのインデックスを格納しておく

	//************************************************************
	// 状態
	//************************************************************
	private enum eState
	{	
		Start,	// 開始
		Wait,	// フレンド申請を送って結果を待つ
		End,	// 終了		
	}

	//****************************************************************
	// 外部で使用する関数　
	//****************************************************************
	// 初期化
	public bool Initialize(
		Camera				guiCam,		// カメラ
		GuestSupporterInfo	info		// サポーターの情報
	)
	{
		// Initialize is refused once a button press has moved the machine out of Start, so the UI
		// and plates are not rebuilt during a request.
		if( m_State != (int)eState.Start )
		{
			return false;
		}
		m_GuiCam	= guiCam;
		m_Info		= info;

		// 初期化ダンス
		InitGui();
		SetInfo(info);
		return true;
	}
	// 処理が終しているか調べる
	public bool IsEnd()
	{
		return (m_State == (int)eState.End);
	}

	//****************************************************************
	// 初期化処理
	//****************************************************************
	// ステートの定義
	protected void Awake()
	{
		// End has no handlers, so once it is entered nothing further runs and IsEnd stays true.
		SetStateFuncs( new StateFuncs[]
		{
			new StateFuncs((int)eState.Start,	Start_Init,	Start_Exec,	Start_Exit	),	
			new StateFuncs((int)eState.Wait,	Wait_Init,	Wait_Exec,	Wait_Exit 	),	
			new StateFuncs((int)eState.End,		null,   	null,		null		),	
		},(int)eState.Start); //始めるステートを渡す。

	}

	// 通常処理
	void Update()
	{
		UpdateState();
	}


	//****************************************************************
	// 開始
	//****************************************************************
	// 初期化
	private void Start_Init()
	{
	}
	// 更新
	private void Start_Exec()
	{
		// m_Btn_FrinedReq stays null until SetInfo succeeds; until then only the finish button is
		// polled.
		if( m_Btn_FrinedReq != null ) 
		{
			for (int i = 0; i < m_Btn_FrinedReq.Length; i++)
			{
				m_Btn_FrinedReq[i].Exec(Time.deltaTime);
				if (m_Btn_FrinedReq[i].HitCheck( true ))
				{
					// 押されたフレンド申請ボタンのインデックスを覚える
					m_HitBtnIdx	= i;
					// The plate index is stored before the state change because Wait_Init reads it
					// to pick the user ID that receives the request.
					ChangeState((int)eState.Wait);
				}
			}
		}

		if( m_Btn == null )
		{
			return;
		}
		// ボタンの処理
		m_Btn.Exec(Time.deltaTime);
		if (m_Btn.HitCheck(true))
		{
			// 終了ステートへ
			ChangeState((int)eState.End);
		}
	}
	// 終了
	private void Start_Exit()
	{
	}

	//****************************************************************
	// フレンド申請を送る
	//****************************************************************
	// 初期化
	private void Wait_Init()
	{
		// When RequestAny returns true no sender is created, so Wait_Exec finds a null sender and
		// goes straight back to Start.
		if( MobageBucketTestLoginAny.RequestAny() )
		{
			return;
		}

		// 指定されたユーザのIDを取得する
		int userid	= m_Info.GetUserId( m_HitBtnIdx );

		// フレンド申請を送信
		m_FriendReqSend		= gameObject.AddComponent<FriendRequestSend>();
		// 申請を送る
		m_FriendReqSend.Send( UserStatus.systemInfo.UserID,userid );
	}
	// 更新
	private void Wait_Exec()
	{
		// 申請クラスがnullであれば最初のステートへ
		if( null == m_FriendReqSend ) 
		{
			// Wait_Exit runs on this change and resets m_HitBtnIdx to -1.
			ChangeState((int)eState.Start);
			return;
		}
		// 申請が終了してなければ何もしない
		if( !m_FriendReqSend.isEnd )
		{
			// The sender is polled every frame, and nothing is shown until its isEnd flag is set.
			return;
		}

		// ワインドウがない場合はワインドウを開く
		if( !WindowManage.CheckOpen() )
		{
			// フレンド申請の送信に失敗していたら開始ステートへ
			if( !m_FriendReqSend.isSuccess )
			{
				// A failed send returns to Start with no window and leaves that plate's button
				// enabled, so the user can try again.
				ChangeState((int)eState.Start);
				return;
			}
			// フレンド申請の作成に成功していたらワインドウを開く
			// フレンド申請をユーザーに対して行いました！
			string strMessage	= string.Format( AllText.GetString(AllText.QuestSelectFriendRequest), m_Info.GetUserName( m_HitBtnIdx ) );
			WindowManage.SetText_OK( strMessage,m_GuiCam,false );
			WindowManage.ReqOpen();

			// 指定されたプレートをボタン横にあるボタンを押された表示に変更する
			ChangePlateAlredyReq( m_HitBtnIdx );
			// Returning here means later frames take the window-open branch below and wait for the
			// OK press.
			return;
		}
		// ワインドウがあるなら閉じる
		if( 0 > WindowManage.CheckBtnOn() )
		{
			// 何もなし
			return;
		}
		// A window button has been pressed (CheckBtnOn returned 0 or more), so the OK window is
		// closed before the screen returns to Start.
		WindowManage.ReqClose();

		// 開始に戻る
		ChangeState((int)eState.Start);
	}

	// 終了
	private void Wait_Exit()
	{
		// Runs on every exit from Wait, whether the send failed, succeeded or never started, so
		// neither the selection nor the added FriendRequestSend component outlives one request.
		m_HitBtnIdx = -1;

		Destroy( m_FriendReqSend );
		m_FriendReqSend		= null;
	}

	//****************************************************************
	// 関数(内部使用)
	//****************************************************************
	// UIの初期化
	private bool InitGui()
	{
		// ワインドウベースの生成
		if( null == m_WindowBase )
		{
			// The window base and award screen are created once and parented to this object. Later
			// calls reuse them but still reset the texts and rebuild the finish button.
			m_WindowBase	= Instantiate( Prefab_WindowBase ) as GameObject;
			m_WindowBase.transform.parent	= gameObject.transform;
		}
		// 表彰画面の生成
		if( null == m_CompUI )
		{
			m_CompUI		= Instantiate( Prefab_Result_Comp3 ) as GameObject;
			m_CompUI.transform.parent		= gameObject.transform;
		}

		// 文字列のセットをおこなう
		Tk2dUtil.SetText(m_CompUI,"Text_Midashi00",AllText.GetString(AllText.QuestComplete));
		// ホームに戻るボタンの文字列
		Tk2dUtil.SetText(m_CompUI,"Text_Btn",AllText.GetString(AllText.QuestCompleteBackHome));
		// 共に探索した人へフレンド申請を送れますと書く
		Tk2dUtil.SetText(m_CompUI,"Text_QuestName","共に探索した人へフレンド申請を送れます。");

		// ボタンの初期化を行う
        GameObject btn_top      			= CommonFunc.SearchChild(m_CompUI, "Btn_01");
        // The finish button's hit area is the Btn_Push child of Btn_01 inside the award screen.
        GameObject btn_hit      			= CommonFunc.SearchChild(btn_top, "Btn_Push");
		// ボタンのセット処理
		m_Btn				= new CommonUIButton();
		m_Btn.Create(m_GuiCam, btn_hit, null, btn_top);
		return true;
	}

	// ゲストの情報をセットする
	private bool SetInfo(GuestSupporterInfo info)
	{
		// Without the award screen there are no QuestSousai04_NN anchors to hang plates on, so
		// nothing is built and the friend buttons stay null.
		if( null == m_CompUI || null == info )
		{
			return false;
		}
		int plateNum	= info.GetNum();	// プレートの総数が取れました

		// リストボックスの初期化をおこなう
		m_Plate		= new GameObject[ plateNum ];
		m_Btn_FrinedReq	= new CommonUIButton[ plateNum ];

		// プレートの数だけ繰り返し
		for( int i = 0 ; i < plateNum ; i++ ) 
		{
			// インデックスをもとにしたゲームオブジェクト名
			string strIndexObjectName	= string.Format("QuestSousai04_{0:D2}",i);
			// The {0:D2} format gives two-digit anchor names: plate 0 goes under QuestSousai04_00
			// and plate 3 under QuestSousai04_03.
			GameObject objInstances		= CommonFunc.SearchChild(m_CompUI,strIndexObjectName);
			GameObject objGuestInfo		= Instantiate( Prefab_QuestSousai04 ) as GameObject;
			// インスタンスを親の親子にセットする
			objGuestInfo.transform.parent		= objInstances.transform;
			// 相対位置を代入(0,0,0)
			objGuestInfo.transform.localPosition= Vector3.zero;
			// サイズの変更
			objGuestInfo.transform.localScale	= new Vector3( 0.9f,0.9f,0.9f );
			// モンスター名を代入
			Tk2dUtil.SetText(objGuestInfo,"Text_Monster_Name",info.GetMonsName(i) );
			// モンスターのレベルを代入する
			string strMonsLv	= AllText.GetString(AllText.QuestMonsterLevel) + info.GetMonsLv(i).ToString();
			Tk2dUtil.SetText(objGuestInfo,"Text_Monster_Rank",strMonsLv);
			// ユーザ名の代入
			Tk2dUtil.SetText(objGuestInfo,"Text_PC_Name02",info.GetUserName(i) );
			// ユーザのレベルの代入
			Tk2dUtil.SetText( objGuestInfo, "Text_PC_Level02"
							, string.Format(AllText.GetString(AllText.CommonRank), info.GetUserRank(i)) );

			// フレンド申請のボタンを取得する
			GameObject btnReqTop	= CommonFunc.SearchChild( objGuestInfo,"Btn_Sanka02" );
			GameObject btnReqRit	= CommonFunc.SearchChild( objGuestInfo,"Btn_Push_Sanka02" );
			// フレンド申請のボタンを設定する
			m_Btn_FrinedReq[i]	= new CommonUIButton();
			m_Btn_FrinedReq[i].Create(m_GuiCam,btnReqRit,null,btnReqTop);

			string strReqText		= AllText.GetString( AllText.QuestSelect_FriendRequest );
			// フレンド申請をしていたら文言を変更する
			if( info.CheckAlreadyReq( i ) ) 
			{
				// Guests who were already requested get a disabled button and the review text
				// instead of the request text. A successful send gives the same result through
				// ChangePlateAlredyReq.
				m_Btn_FrinedReq[i].Disable();	
				strReqText			= AllText.GetString( AllText.QuestSelect_FriendReview );
			}

			// フレンド申請のボタン文言を変更する
			Tk2dUtil.SetText(objGuestInfo,"Text_Btn_Sanka02",strReqText);
			// モンスターアイコンを生成する
			GameObject objMonsIcon	= CommonFunc.SearchChild(objGuestInfo,"Friend_Waku1");
			// The icon is built from the guest's monster type and placed under the plate's
			// Friend_Waku1 frame.
			CreateMonsThumnail( objMonsIcon,info.GetMonsType(i) );
			// ゲスト情報を非表示にする(チェックマークとか)
			CommonFunc.SearchChildAndActive( objGuestInfo,"Cheak01"	, false );
			CommonFunc.SearchChildAndActive( objGuestInfo,"Icon_SorF", false );
			// プレートに指定したゲームオブジェクトを代入する
			m_Plate[i]	= objGuestInfo;
		}
		return true;
	}

	// 申請済プレートに変更する(プレートのインデックスで探索)
	private void ChangePlateAlredyReq( int plateIdx )
	{
		// プレートの数を超える値が指定されているので探索しない
		if( 0 > plateIdx || m_Plate.Length <= plateIdx || m_Btn_FrinedReq.Length <= plateIdx ) 
		{
			// An out-of-range index, including the -1 reset value, changes nothing.
			return;
		}

		// フレンド申請ボタンを押せないようにして 
		// 申請ボタンの文字を申請済に変更する
		m_Btn_FrinedReq[plateIdx].Disable();
		// This text key matches the one SetInfo uses for already-requested guests, so a plate
		// looks the same whether the request was made just now or earlier.
		Tk2dUtil.SetText( m_Plate[plateIdx],"Text_Btn_Sanka02",AllText.GetString( AllText.QuestSelect_FriendReview )	);
	}
	// Thunmanilを作る.成功したらtrue
	private bool CreateMonsThumnail(GameObject parent, int monsterId)
	{
		// 親がnullであった場合エラーを返す
		if( null == parent ) 
		{
			return false;
		}

		// サムネイルのプレハブを生成する
		MonsterThumnail	mons	= Instantiate(Prefab_Thumnail) as MonsterThumnail;
		// A null parent or a failed instantiate returns false. SetInfo ignores the result, so that
		// plate simply has no icon.
		if( null == mons ) 
		{
			// サムネイルを生成できなかった
			return false;
		}

		// サムネイルを初期化する
		mons.Init(parent, monsterId);
		// 成功
		return true;
	}
}
