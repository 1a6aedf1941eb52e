/*
 * Drives one event plate in the ranking list. Initialize finds the plate's text objects and
 * creates its Ranking and Award buttons. SetInfo writes the title and dates, sets the button icons
 * and picks the plate state from the remaining seconds. Exec must be called every frame: it
 * updates both buttons and counts down the time, moving the plate from BeforePeriod to Period to
 * End. The owning screen asks CheckHitButton for presses.
 */
using System;
using UnityEngine;

public class SpotRankingInfoPlate {
	//################################################################
	//################################################################
	//################################################################
	//ENUM
	public enum eState
	{
		BeforePeriod= 0 ,	//	スタート前
		Period ,		//	期間中
		End ,			//	終了
		None,
	} ;
	
	//################################################################
	//################################################################
	//################################################################
	//
	CommonUIButton[]	m_Btn ;
	GameObject[]		m_ObjBtn ;
	GameObject			m_ObjTime ;		//	時刻
	GameObject			m_ObjBalloon ;  //	吹き出し
	
	GameObject			m_ObjText_Title ;		//	名称
	GameObject			m_ObjText_DateStart ;	//	開催日
	GameObject			m_ObjText_DateEnd ;		//	終了日
	
	/// <summary>
	/// Initialize sets None, and SetInfo always replaces it with BeforePeriod, Period or End.
	/// </summary>
	eState				m_State ;
	
	float				m_RemainSecStart ;	//	イベント開始までの残り時間
	float				m_RemainSecEnd ;	//	イベント終了までの残り時間

	//	プレート内で有効なボタン
	public enum eBtn {
		Ranking = 0 ,
		Award ,
		Num ,
	} ;

	
	public SpotRankingInfoPlate() {
	}
	
	//************************************************************//
	//関数名	：Initialize()
	//処理		：各テクスチャオブジェクトやボタンの初期化
	//引数		：baseLayout	…	親オブジェクト
	//				guiCamera	…	カメラ
	//入力		：baseLayoutの参照
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	public void Initialize(GameObject baseLayout , Camera guiCamera) {
		
		if(baseLayout == null) {
			Util.Log("plate obj is null.");
			return ;
		}
		
		//	ボタンの生成
		if(m_Btn != null) {
			m_Btn = null ;
		}
		
		// Two slots that follow eBtn: index 0 is Ranking and index 1 is Award.
		m_Btn = new CommonUIButton[2] ;
		m_ObjBtn = new GameObject[2] ;
		
		if(m_Btn != null) {
			//	プレート配下にあるボタンのべースオブジェクト
			string[] baseBtnObjPath = {
				"Btn_00" ,
				"Btn_01" ,
			} ;

			string[] btnText = {
				"ランキング" ,
				"特典" ,
			} ;
			for(int i = 0 ; i < 2 ; ++i) {
				
				m_ObjBtn[i] = CommonFunc.SearchChild(baseLayout , baseBtnObjPath[i]) ;
				// A missing button object leaves its CommonUIButton slot null; CheckHitButton and
				// Exec skip null slots.
				if(m_ObjBtn[i] == null) {
					continue ;
				}
				
				Tk2dUtil.SetText(m_ObjBtn[i] , "Text_Btn" , btnText[i]) ;
				
				GameObject btnBaseCol = CommonFunc.SearchChild(m_ObjBtn[i] , "Btn_Push") ;
				
				m_Btn[i] = new CommonUIButton() ;
				m_Btn[i].Create(guiCamera , btnBaseCol , null , m_ObjBtn[i]) ;
			}
		}
		
		string[] dateText = {
			"Start" ,
			"End" ,
		} ;
		
		//	Text_Start
		Tk2dUtil.SetText(baseLayout , "Text_Start" , dateText[0]) ;
		
		//	Text_End
		Tk2dUtil.SetText(baseLayout , "Text_End" , dateText[1]) ;
		
		//	スポットタイトルのテキストオブジェクト
		m_ObjText_Title = CommonFunc.SearchChild(baseLayout , "Text_Now ") ;
		
		//	開催日時のテキストオブジェクト
		m_ObjText_DateStart = CommonFunc.SearchChild(baseLayout , "Text_Kikan ") ;
		
		//	開催終了日時のテキストオブジェクト
		m_ObjText_DateEnd = CommonFunc.SearchChild(baseLayout , "Text_Kikan2") ;
		
		//	カウントダウン表示オブジェクト
		m_ObjTime = CommonFunc.SearchChild(baseLayout , "Time") ;
		
		//	吹き出しとイベント開催中テキスト
		m_ObjBalloon = CommonFunc.SearchChild(baseLayout , "Fukidashi") ;
		Tk2dUtil.SetText(baseLayout , "Text_Now2" , AllText.GetString(AllText.CommonEventOpen)) ;
		
		//	日時メッセージのテキスト設定
		string[] messageText = new string[] {
			"Start" ,
			"End" ,
		} ;
		
		//	Text_Start
		Tk2dUtil.SetText(baseLayout , "Text_Start" , messageText[0]) ;
		
		//	Text_End
		Tk2dUtil.SetText(baseLayout , "Text_End" , messageText[1]) ;
		
		//	初期状態はボタンの有効化のみ無効化
		ButtonDisable() ;
		
		//	プレートのステートの初期化
		m_State = eState.None ;
		
		//	吹き出しの非表示化
		CommonFunc.SetActiveRecursively(m_ObjBalloon , false) ;
	}
	
	//************************************************************//
	//関数名	：SetInfo()
	//処理		：プレートのイベントの情報のセット
	//引数		：info	…	イベントの情報
	//入力		：イベント情報の参照
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	public void SetInfo(SpotRanking.SpotRankingInfo info , bool isTeam = false) {
		
		//	ボタンのアイコンの取り替え
		//	引数　	isTeam …	true : チーム、	false : 個人
		SetBtnIcon(isTeam) ;
		
		//	タイトル
		Tk2dUtil.SetText(m_ObjText_Title , info.title) ;
		
		//	開始日時
		string nowDate = string.Empty ;
		
		// Keeps the first 16 characters (date plus hours and minutes) and swaps '-' for '/'. Start
		// and end strings shorter than 16 characters make Substring throw.
		nowDate = info.start.Substring(0 , 16) ;
		nowDate = nowDate.Replace("-" , "/") ;
		nowDate = nowDate + "から" ;
		
		Tk2dUtil.SetText(m_ObjText_DateStart , nowDate) ;
		
		//	終了日時の整形
		nowDate = info.end.Substring(0 , 16) ;
		nowDate = nowDate.Replace("-" , "/") ;
		nowDate = nowDate + "まで" ;
		
		//	終了日時
		Tk2dUtil.SetText(m_ObjText_DateEnd , nowDate) ;
		
		
		//	開始までの残り時間
		m_RemainSecStart = info.remain_sec_start ;
		
		//	終了までの残り時間
		m_RemainSecEnd = info.remain_sec_end ;
		
		
		//	終了していたら
		if(m_RemainSecEnd < 0) {
			// The end check comes first, so an expired event is End even if its start time has
			// also passed.
			m_State = eState.End ;
			ButtonEnable() ;
			CommonFunc.SetActiveRecursively(m_ObjBalloon , false) ;
			CommonFunc.SetActiveRecursively(m_ObjTime , false) ;
		}
		//	継続中
		else if(m_RemainSecStart < 0) {
			// A start value of exactly 0 falls to the before-period branch instead; Exec then
			// moves the plate to Period once the countdown goes below zero.
			ButtonEnable() ;
			m_State = eState.Period ;
			CommonFunc.SetActiveRecursively(m_ObjBalloon , true) ;
		}
		//	開始前
		else {
			ButtonDisable() ;
			m_State = eState.BeforePeriod ;
			CommonFunc.SetActiveRecursively(m_ObjBalloon , false) ;
			CommonFunc.SetActiveRecursively(m_ObjTime , false) ;
		}
	}
	
	public bool CheckHitButton(eBtn btnType) {
		
		if(m_Btn == null) {
			return false ;
		}
		
		//	無効なボタン種別
		if(btnType == eBtn.Num) {
			// Num is a count, not a button; indexing with it would go past the two-element array.
			return false ;
		}
		
		if(m_Btn[(int)btnType] == null) {
			return false ;
		}
		
		return m_Btn[(int)btnType].HitCheck() ;
	}
	
	//************************************************************//
	//関数名	：Exec()
	//処理		：表示情報以外の情報を常に更新していく
	//引数		：deltaTime	…	Time.deltaTime
	//入力		：無し
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	public void Exec(float deltaTime) {
		if(m_Btn == null) {
			return ;
		}
		
		//	ボタンの更新
		for(int i = 0 ; i < m_Btn.Length ; ++i) {
			if(m_Btn[i] == null) {
				continue ;
			}
			m_Btn[i].Exec(deltaTime) ;
		}
		
		switch(m_State) {
			//	開始前の処理
			case eState.BeforePeriod : {
				
				//	残りの時間を減らしていく
				m_RemainSecStart -= Time.deltaTime ;
				
				//	時間到達したら
				if(m_RemainSecStart < 0) {
					
					//	吹き出しを表示する
					CommonFunc.SetActiveRecursively(m_ObjBalloon , true) ;
					
					//	ボタンを有効にする
					ButtonEnable() ;
					
					m_State = eState.Period ;
				}
				
				break ;
			}
			
			//	期間中の処理
			case eState.Period : {
				//	終了までの残り時間を減らしていく
				m_RemainSecEnd -= Time.deltaTime ;
				
				//	残り時間が0秒以下になったら終了する
				if(m_RemainSecEnd < 0) {
					CommonFunc.SetActiveRecursively(m_ObjBalloon , false) ;
					CommonFunc.SetActiveRecursively(m_ObjTime , false) ;
					m_State = eState.End ;
				}
				else {
					//	あと24時間未満になってから
					if(m_RemainSecEnd < 24 * 60 * 60) {
						//	残り時間を算出
						string Message	= "あと" ;
						
						string HourText = "時間" ;
						string MinText  = "分" ;

						// The whole seconds are split into hours and minutes. For example, 5432.7
						// seconds truncates to 5432, which gives 1 hour and (5432 - 3600) / 60 =
						// 30 minutes.
						int tMinute  = (int)m_RemainSecEnd ;
						int tHour	 = tMinute / 3600 ;
						int tMin	 = (tMinute - 3600 * tHour) / 60 ;
						
						string bufTime = Message + tHour.ToString() + HourText + tMin.ToString() + MinText ;
						
						// The countdown text is rewritten every frame while under 24 hours remain.
						CommonFunc.SetActiveRecursively(m_ObjTime , true) ;
						Tk2dUtil.SetText(m_ObjTime , "Text_Time" , bufTime) ;				
					}	
					else {
						CommonFunc.SetActiveRecursively(m_ObjBalloon , true) ;
						CommonFunc.SetActiveRecursively(m_ObjTime , false) ;
						m_State = eState.End ;
					}
				}
				
				break ;
			}
			
			//	終了の処理
			case eState.End : {
				break ;
			}
		}
		
	}
	
	//************************************************************//
	//関数名	：SetBtnIcon()
	//処理		：ボタンのアイコン部分のテクスチャを切り替え
	//引数		：eventTypeTeamFlag	…	切り替えフラグ
	//入力		：切り替えフラグ
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void SetBtnIcon(bool eventTypeTeamFlag) {
		
		//	パスの作成
		string[] inColName = {
			"Cojin_Btn" ,
			"Team_Btn" ,
		} ;
		
		//	trueで有効化する時
		bool eventtypeFlag = !eventTypeTeamFlag ;
		
		//	オブジェクトの取得
		for(int i = 0 ; i < 2 ; ++i) {
			
			//	自身が見つからない時
			if(m_ObjBtn[i] == null) {
				continue ;
			}
			
			//	パスで子オブジェクトの検索
			GameObject inCol = CommonFunc.SearchChild(m_ObjBtn[i] , inColName[i]) ;
			
			//	見つからない時
			if(inCol == null) {
				continue ;
			}
			
			//	内部オブジェクトの表示切り替え
			CommonFunc.SetActiveRecursively(inCol , eventtypeFlag) ;
			
			//	表示の切り替え
			eventtypeFlag = !eventtypeFlag ;
		}
	}
	
	//************************************************************//
	//関数名	：CheckInEventPeriod()
	//処理		：イベントの開催期間かどうかの判定
	//引数		：無し
	//入力		：無し
	//戻り値	：bool
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	bool CheckInEventPeriod() {
		return (m_RemainSecStart <= 0 && m_RemainSecEnd > 0) ;
	}
	
	//************************************************************//
	//関数名	：ButtonEnable()
	//処理		：ボタンの有効化
	//引数		：なし
	//入力		：無し
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void ButtonEnable() {
		
		if(m_Btn == null) {
			return ;
		}
		
		// Only index 0, the Ranking button, is enabled here.
		m_Btn[0].Enable() ;
		
	}
	
	//************************************************************//
	//関数名	：ButtonDisable()
	//処理		：ボタンの無効化
	//引数		：なし
	//入力		：無し
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void ButtonDisable() {
		
		if(m_Btn == null) {
			return ;
		}
		
		// Only index 0, the Ranking button, is disabled here.
		m_Btn[0].Disable() ;
		
	}
	
}
