/*
 * Goes through a list of guests one at a time, asking in a Yes/No window whether to send each one
 * a friend request. Initialize stores the names, IDs and camera and builds the window once. The
 * state machine then loops from Open to either FriendReq or Close and back to Open until every
 * guest has been handled. Open waits for Yes (button 0) or No (button 1). FriendReq sends the
 * request through a FriendRequestSend component and, on success, shows an OK window until it is
 * dismissed, and Close advances m_Idx. IsEnd becomes true when Close is reached with the index
 * past the last guest.
 */
using UnityEngine;

public class Tansaku_FriendReq : StateBehaviour
{
	//========================================================================================
	// 引数
	//========================================================================================
	public GameObject	Prefab_WindowBase;		// ワインドウベースのプレハブ
	public GameObject	Prefab_WindowBtn;		// ワインドウボタンのプレハブ
	public GameObject	Prefab_QuestSousai04;	// ゲストモンスターの情報(icon付き)

	//========================================================================================
	// 状態輸送用変数
	//========================================================================================
	private GameObject		m_WindowBase;			// ワインドウベース自体
	private GameObject		m_WindowBtn;			// ボタンのワインドウ
	private GameObject		m_GuestInfo;			// ゲストモンスターの情報
	private GameObject		m_TextObj;				// テキストの表示
	private Camera			m_GuiCam;				// GUIカメラ
	private FriendRequestSend	m_FriendRequestSend;	// フレンド申請を出す
	private CommonUIButton[]	m_Btn;					// ボタンのリストボックス
	private string[]			m_GuestName;			// ゲストの名前
	private int[]				m_GuestId;				// ゲストのID
	/// <summary>
	/// Index of the guest being asked; it starts at 0 and only Close_Init raises it.
	/// </summary>
	private int					m_Idx;					// ゲストのindexid

	//========================================================================================
	// ステート
	//========================================================================================
	private enum eState
	{
		Open,			// 出す
		FriendReq,		// 申請を出す
		Close			// 閉じて問題ないか調べる	
	};

	//****************************************************************
	// 初期化処理
	//****************************************************************
	public bool Initialize(Camera guiCam, string[] name, int[] guestId )
	{
		// 初期化に失敗してた
		if( null != m_GuestId && !IsEnd() ) {
			// Initialize is accepted on first use or while IsEnd holds, so the state machine must
			// not be in the middle of walking the guests.
			return false;
		}
		// 状態変数をセット
		m_GuestName		= name;
		m_GuestId		= guestId;
		m_GuiCam		= guiCam;
		// 出す
		InitGui(guiCam);
		return true;
	}

	//****************************************************************
	// 継続の確認
	//****************************************************************
	public bool IsEnd()
	{
		// m_GuestId must already be set when this is called, because its length is read.
		return (m_State == (int)eState.Close && m_Idx == m_GuestId.Length );
	}

	//****************************************************************
	// 初期化系の処理
	//****************************************************************
	// ステートの定義
	protected void Awake()
	{
		// Open is the starting state, and Open_Init reads m_GuestName[m_Idx], so Initialize must
		// store the names before Open is first entered.
		SetStateFuncs(new StateFuncs[]
		{
			new StateFuncs( (int)eState.Open,		Open_Init,		Open_Exec,		Open_Exit ),
			new StateFuncs( (int)eState.FriendReq,	FriendReq_Init,	FriendReq_Exec,	FriendReq_Exit ),
			new StateFuncs( (int)eState.Close,		Close_Init,		Close_Exec,		Close_Exit ),
		}, (int)eState.Open);
	}

	// 通常処理
	void Update()
	{
		UpdateState();
	}


	//****************************************************************
	// 開く
	//****************************************************************
	// 初期化
	private void Open_Init()
	{
		// 渡されてきたゲストの情報をセット
		SetMes( m_GuestName[m_Idx] );
	}

	// 主処理
	private void Open_Exec() 
	{
		// ボタンの選択処理
		int nSelectWindow = -1;
		// Every button is updated each frame; if more than one is hit in the same frame, the
		// highest index wins.
		for (int i = 0; i < m_Btn.Length; i++)
		{
			m_Btn[i].Exec(Time.deltaTime);
			if (m_Btn[i].HitCheck(true))
			{
				nSelectWindow = i;
			}
		}

		// 選択されたボタンの振り分けの処理
		switch (nSelectWindow)
		{
		// InitGui labels button 0 Yes and button 1 No.
		case 0:		// セットで決定する
			ChangeState((int)eState.FriendReq);
			break;
		case 1:		// キャンセル
			ChangeState((int)eState.Close);
			break;
		}
	}

	// 終了処理
	private void Open_Exit()
	{
	}

	//****************************************************************
	// 申請を送る
	//****************************************************************
	// 初期化
	private void FriendReq_Init()
	{
		// When RequestAny returns true no sender is created, and FriendReq_Exec returns at its
		// null check.
		if( MobageBucketTestLoginAny.RequestAny() )
		{
			return;
		}

		// フレンド申請クラスの生成
		m_FriendRequestSend	= gameObject.AddComponent<FriendRequestSend>();
		// 申請を送る
		m_FriendRequestSend.Send( UserStatus.systemInfo.UserID,m_GuestId[m_Idx] );
	}
	// 主処理
	private void FriendReq_Exec()
	{
		// フレンド申請が生成されていないので何もできない
		if( null == m_FriendRequestSend )
		{
			return;
		}
		// フレンド申請が終了していない
		if( !m_FriendRequestSend.isEnd )
		{
			return;
		}

		// ワインドウが開いてない場合はOKのワインドウを開く
		if( !WindowManage.CheckOpen() )
		{
			// フレンド申請に成功した場合
			if( m_FriendRequestSend.isSuccess ) 
			{
				// メッセージ＋OKのワインドウを出す
				string strMessage = string.Format( AllText.GetString( AllText.QuestSelectFriendRequest ),m_GuestName[m_Idx] );
				// The OK window stays open across later frames; the else branch below closes it
				// once a button is pressed.
				WindowManage.SetText_OK( strMessage , m_GuiCam,false );
				WindowManage.ReqOpen();
			}
			// フレンド申請に失敗した場合
			else
			{
				// A failed send opens no window; the sender is discarded and the state moves to
				// Close.
				Destroy( m_FriendRequestSend );
				m_FriendRequestSend = null;
				ChangeState((int)eState.Close);
			}
		}
		// ワインドウを開いている場合はボタンが押されているか確認
		else
		{
			// 押されていたらワインドウを閉じて、フレンド申請を終了する
			if (0 <= WindowManage.CheckBtnOn())
			{
				// The window is closed and the sender discarded before the change to Close, so
				// FriendReq_Exit finds nothing left to destroy.
				WindowManage.ReqClose();
				Destroy( m_FriendRequestSend );
				m_FriendRequestSend = null;
				// 次のステートに遷移
				ChangeState((int)eState.Close);
			}
		}
	}
	// 終了処理
	private void FriendReq_Exit()
	{
		// null判定の抜けた時のバグ回避
		if( null != m_FriendRequestSend ) 
		{
			// Covers any exit that has not already discarded the sender, so no added
			// FriendRequestSend component is left on the object.
			Destroy( m_FriendRequestSend );
			m_FriendRequestSend = null;
		}
	}

	//****************************************************************
	// 閉じて問題がないか調べる
	//****************************************************************
	// 初期化
	private void Close_Init()
	{
		// 次のゲストへ移行
		m_Idx++;
	}
	// 主処理
	private void Close_Exec()
	{
		// いまだゲストがいる場合は、開く処理へ戻す
		if( m_Idx < m_GuestName.Length )
		{
			// Close_Init has already moved to the next guest, and while names remain, Open shows
			// that guest's prompt. With 3 guests m_Idx goes 1, 2, 3, and on the third Close the
			// machine stays in Close.
			ChangeState((int)eState.Open);
			return;
		}
		// 残りのゲストがいないのでこのステートのまま
	}
	// 終了処理
	private void Close_Exit()
	{
	}

	//****************************************************************
	// 内部処理
	//****************************************************************
	// UIの初期化
	private bool InitGui(Camera guiCam)
	{
		// ワインドウベースの生成
		if( null == m_WindowBase )
		{
			m_WindowBase			= Instantiate( Prefab_WindowBase ) as GameObject;
			// Each prefab is created only once, and a failed instantiate returns false before the
			// later parts are built.
			if( null == m_WindowBase )
			{
				return false;
			}
		}
		// ボタンワインドウの生成
		if( null == m_WindowBtn )
		{
			m_WindowBtn				= Instantiate( Prefab_WindowBtn ) as GameObject;
			if( null == m_WindowBtn ) 
			{
				return false;
			}
		}

        // ボタンのリストを初期化する
        if (null == m_Btn)
		{
            string[]  buttonNames		= new string[]{"Btn_01","Btn_02"};
            m_Btn = new CommonUIButton[ buttonNames.Length ];
            for (int i = 0; i < buttonNames.Length; i++)
            {
                // ボタンのヒットオブジェクトを探す
                GameObject btn_top      = CommonFunc.SearchChild(m_WindowBtn, buttonNames[i]);
                if (null == btn_top)
                {
                    continue;
                }
                GameObject btn_hit      =   CommonFunc.SearchChild( btn_top, "Btn_Push" );
                // ボタンの初期化
                m_Btn[i] = new CommonUIButton();
                m_Btn[i].Create(guiCam, btn_hit, null, btn_top);
                // インデックスでテキストを指定
                GameObject	text		= CommonFunc.SearchChild(btn_top, "Text_Btn" );
                string		strtext		= AllText.GetString( AllText.CommonYes );
                // Index 0 gets the Yes text and every other index gets No, which matches the cases
                // in Open_Exec.
                if( i != 0 )
                {
                    strtext 	= AllText.GetString( AllText.CommonNo );
                }
                // テキストをセット
                Tk2dUtil.SetText(text,strtext);
            }
        }
		// テキストオブジェクトの取得時の処理
		if( null == m_TextObj )
		{
			m_TextObj		= CommonFunc.SearchChild(m_WindowBtn,"Text_01");
		}

		if( null == m_GuestInfo )
		{
			m_GuestInfo		= Instantiate( Prefab_QuestSousai04 ) as GameObject;
			if( null == m_GuestInfo ) 
			{
				return false;
			}
			// リンクの親孫袋にセットする
			GameObject linkObj	= CommonFunc.SearchChild(m_WindowBtn,"Link_QuestSousai04");
			// The guest panel is moved to the link's world position before it is parented, so it
			// sits on the link point.
			m_GuestInfo.transform.position 	= linkObj.transform.position;
			m_GuestInfo.transform.parent	= linkObj.transform;
		}
		return true;
	}

	// テキストのセット
	private bool SetMes(string name)
	{
		// If Text_01 was not found, nothing is written and false is returned.
		if( null == m_TextObj )
		{
			return false;
		}
		// フレンド申請を送りますか？
		string str			= string.Format( AllText.GetString( AllText.QuestSelectFriendRequest ),name );
		Tk2dUtil.SetText(m_TextObj,str);
		return true;
	}
	// ゲストの情報
	private bool SetGuestInfo(string name)
	{
		// Reports only whether InitGui created the guest panel.
		if( null == m_GuestInfo )
		{
			return false;
		}
		return true;
	}
}
