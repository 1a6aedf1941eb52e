/*
 * Debug quest result flow: it fetches the result from the server, shows a chain of message
 * windows, and then returns home. The state machine starts in WaitInfo, which posts the achieve
 * request. When the response is parsed, it moves to the quest-clear window, to an area-clear
 * window only if chapter_id rose, to the bonus window, and to a rank-up window only if rank rose.
 * A coroutine started in Start clears resume data in parallel, and the bonus state waits for it
 * before going home.
 */
using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// クエストリザルトサンプル
/// </summary>
public class DebugQuestResult : StateBehaviour
{
    private enum State
    {
        WaitInfo,
        DispQuestClear,
        DispChapterUp,
        DispBonus,
        DispRankUp,
    }

    public DebugMessageWindow Window;
    public Camera MainCamera;
    private DebugMessageWindow m_Window;
    private bool m_NetworkProcess;
    private bool m_ResumeDataClear;
    private AppWeb m_AppWeb;
    private QuestResultInfo m_Info;

    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        // When debug auto-login takes over, no states are set and nothing else in this script
        // starts.
        if ( DebugAutoLogin.CheckDebugAutoLogin() ) return;// デバッグ自動ログイン
    	
    	// True here and false once the request is sent; InfoSuccess sets it true again, which
    	// ExecState_WaitInfo takes as the signal to move on. If the AppWeb component cannot be
    	// added, it stays true.
    	m_NetworkProcess = true;
    	
        SetStateFuncs(
            new StateFuncs[]
            {
                // 情報取得
                new StateFuncs(
                    (int)State.WaitInfo,
                    new InitFunc( InitState_WaitInfo ),
                    new ExecFunc( ExecState_WaitInfo ),
                    new ExitFunc( ExitState_WaitInfo )
                ),
                // クエストクリア
                new StateFuncs(
                    (int)State.DispQuestClear,
                    new InitFunc( InitState_DispQuestClear ),
                    new ExecFunc( ExecState_DispQuestClear ),
                    new ExitFunc( ExitState_DispQuestClear )
                ),
                // チャプターアップ
                new StateFuncs(
                    (int)State.DispChapterUp,
                    new InitFunc( InitState_DispChapterUp ),
                    new ExecFunc( ExecState_DispChapterUp ),
                    new ExitFunc( ExitState_DispChapterUp )
                ),
                // ボーナス
                new StateFuncs(
                    (int)State.DispBonus,
                    new InitFunc( InitState_DispBonus ),
                    new ExecFunc( ExecState_DispBonus ),
                    new ExitFunc( ExitState_DispBonus )
                ),
                // ランクアップ
                new StateFuncs(
                    (int)State.DispRankUp,
                    new InitFunc( InitState_DispRankUp ),
                    new ExecFunc( ExecState_DispRankUp ),
                    new ExitFunc( ExitState_DispRankUp )
                ),
            },
            (int)State.WaitInfo
        );
        StartCoroutine( ClearResumeData() );
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        UpdateState();
    }
    private void InitState_WaitInfo()
    {
		m_AppWeb = gameObject.AddComponent< AppWeb >();
    	if( m_AppWeb )
    	{
    		m_NetworkProcess = false;
	    	m_AppWeb.CodePath = "Game2/Quest/AchieveQuest.php";
	    	
	    	WWWForm form = new WWWForm();
	    	form.AddField( "user_id", UserStatus.systemInfo.UserID );
	    	form.AddField( "quest_monster_hp", -1 );
	    	m_AppWeb.SetWWWForm( form );
    		
    		// InfoSuccess or InfoError receives the outcome.
    		m_AppWeb.ExecRequest( 
    			new AppWebBase.CallbackSuccessBase (InfoSuccess),
    			new AppWebBase.CallbackErrorBase( InfoError ),
    			true	//	インジケーターを表示する
    			);
    	}
    }
    private void ExecState_WaitInfo()
    {
    	if ( m_NetworkProcess )
    	{
    		ChangeState( (int)State.DispQuestClear );
    	}
    }
    private void ExitState_WaitInfo()
    {
		// The request component is removed when the wait state is left.
		Destroy( m_AppWeb );
    }

    private void InitState_DispQuestClear()
    {
        m_Window = Instantiate( Window, Vector3.zero, Quaternion.identity ) as DebugMessageWindow;
        if ( m_Window )
        {
            m_Window.TitleText = "クエストリザルト";
            // chapter_id is shown plus one, so 0 is displayed as area 1.
            int chapter_id = m_Info.chapter_id + 1;
            m_Window.Message = "クエスト目的を達成した！\n\n"
                + "エリア " + chapter_id.ToString() + "\n\n"
                + m_Info.place_name;
    	}
    }
    private void ExecState_DispQuestClear()
    {
        if ( m_Window.IsClose() )
        {
        	// The area-clear window appears only when the chapter advanced, for example from
        	// chapter_id_old 2 to chapter_id 3.
        	if ( m_Info.chapter_id_old < m_Info.chapter_id )
			{
				ChangeState( (int)State.DispChapterUp );
			}
			else
			{
				ChangeState( (int)State.DispBonus );
			}
        }
    }
    private void ExitState_DispQuestClear()
    {
        Destroy( m_Window );
    }
    
    private void InitState_DispChapterUp()
    {
        m_Window = Instantiate( Window, Vector3.zero, Quaternion.identity ) as DebugMessageWindow;
        if ( m_Window )
        {
            m_Window.TitleText = "エリアクリア";
            int chapter_id = m_Info.chapter_id + 1;
            m_Window.Message = "エリアをクリアした！\n\n"
                + "エリア " + chapter_id.ToString() + "へ進みます\n\n";
    	}
    }
    private void ExecState_DispChapterUp()
    {
        if ( m_Window.IsClose() )
        {
            ChangeState( (int)State.DispBonus );
        }
    }
    private void ExitState_DispChapterUp()
    {
        Destroy( m_Window );
    }

    private void InitState_DispBonus()
    {
        m_Window = Instantiate( Window, Vector3.zero, Quaternion.identity ) as DebugMessageWindow;
        if ( m_Window )
        {
            m_Window.TitleText = "ボーナス";
            m_Window.Message = "経験値　　　　　＋" + m_Info.bonus_exp.ToString() + "\n\n"
                + "サモンポイント　＋" + m_Info.bonus_summon_pt.ToString() + "\n\n"
                + "ジュエリ　　　　＋" + m_Info.bonus_gold.ToString();
    	}
    }
    private void ExecState_DispBonus()
    {
        if ( m_Window.IsClose() )
        {
        	if ( m_Info.old_rank < m_Info.rank )
			{
				ChangeState( (int)State.DispRankUp );
			}
			else
			{
	        	// Home loads only after ClearResumeData has finished; until then, this check
	        	// repeats every frame while the window stays closed.
	        	if ( m_ResumeDataClear == false )
		        {
					LoadHome();
				}
			}
        }
    }
    private void ExitState_DispBonus()
    {
        Destroy( m_Window );
    }
    
    private void InitState_DispRankUp()
    {
        m_Window = Instantiate( Window, Vector3.zero, Quaternion.identity ) as DebugMessageWindow;
        if ( m_Window )
        {
        	// The shown gain is the difference, so old_rank 4 and rank 6 give +2.
        	int add_rank = m_Info.rank - m_Info.old_rank;
            m_Window.TitleText = "ランクアップ";
            m_Window.Message = "プレイヤーのランクがあがった！\n"
                + "ランク " + m_Info.rank.ToString() + "　（＋" + add_rank.ToString() + "）"
                + "\n\n"
                + "行動力を全回復しました"
                + "\n\n"
                + "討伐力tを全回復しました";
    	}
    }
    private void ExecState_DispRankUp()
    {
        if ( m_Window.IsClose() )
        {
			// The rank-up path loads home without waiting for the resume data to be cleared.
			LoadHome();
        }
    }
    private void ExitState_DispRankUp()
    {
        Destroy( m_Window );
    }
	private void InfoSuccess (string text)
	{
		Util.Log( text );
		// The JSON is mapped onto QuestResultInfo before the flag lets the state machine advance.
		m_Info = LitJson.JsonMapper.ToObject< QuestResultInfo >( text );
		m_NetworkProcess = true;
	}
	private void InfoError( int err_no )
	{
		// Only the error number is logged; m_NetworkProcess stays false, so the flow stays in
		// WaitInfo.
		Util.Log( err_no );
	}
	
	private void LoadHome()
	{
		BMApplication.FadeoutLoadLevel( "HomeMain", MainCamera );
	}
	/// <summary>
	/// レジュームデータクリア
	/// </summary>
    IEnumerator ClearResumeData()
    {
    	// Raised for the whole request, so the bonus state holds off loading home until clearing
    	// completes.
    	m_ResumeDataClear = true;
		AppWebQuestResumeData app_web = gameObject.AddComponent< AppWebQuestResumeData >();
    	if( null == app_web )
    	{
    		yield break;
    	}
    	
		app_web.ClearData( UserStatus.systemInfo.UserID );
		while ( app_web.IsDone() == false ) yield return null;
		// The component is removed once IsDone reports true, and then the flag clears.
		Destroy( app_web );
		m_ResumeDataClear = false;
	}
}
