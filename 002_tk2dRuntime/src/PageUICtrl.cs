using UnityEngine;

/// <summary>
/// Previous and next page buttons with an "n/m" label. Pages are numbered from 0 inside and from 1
/// on screen.
/// </summary>
public class PageUICtrl {
	//	使用するボタンを定義
	enum eBtn {
		Back = 0 ,
		Forward ,		
		
		Num
	}
	
	CommonUIButton[]	m_Btn ;
	GameObject[]		m_ObjBtn ;
	GameObject			m_ObjText ;
	
	int					m_PageNo ;			//	現在のページ番号
	int					m_PageMax ;			//	ページの最大数
	
	bool				m_PageChange ;		//	ページが変更されたかのフラグ
	
	//************************************************************//
	//Method
	
	//************************************************************//
	//関数名	：PageUICtrl()
	//処理		：生成時に呼ばれる
	//引数		：無し
	//入力		：無し
	//戻り値	：無し
	//補足		：無し
	//更新日	：2013/09/10
	//************************************************************//
	public PageUICtrl() {
		
	}
	
	//************************************************************//
	//関数名	：Initialize()
	//処理		：初期化中に呼ばれる
	//引数		：baseLayout	…	オブジェクト
	//				guiCamera	…	ボタンと同じコモンオブジェクトのカメラ
	//入力		：オブジェクト、カメラ
	//戻り値	：無し
	//補足		：無し
	//更新日	：2013/09/10
	//************************************************************//
	public void Initialize(GameObject baseLayout , Camera guiCamera) {
		
		//	ボタンの初期化
		{
			string[] baseObjPath = {
				"Btn_01" ,
				"Btn_02" ,
			} ;
			
			string[] btnMsg = {
				"前のページ" ,
				"次のページ" ,
			} ;
			
			m_PageNo		= 0 ;
			m_PageMax		= 0 ;
			
			//	テキストオブジェクトの取得と初期化
			m_ObjText = CommonFunc.SearchChild(baseLayout , "Text_Page") ;
			
			m_ObjBtn = new GameObject[(int)eBtn.Num] ;
			
			m_Btn = new CommonUIButton[(int)eBtn.Num] ;
			
			if(m_ObjBtn == null || m_Btn == null) {
				return ;
			}
			
			for(int i = 0 ; i < m_ObjBtn.Length ; ++i) {
				m_ObjBtn[i] = CommonFunc.SearchChild(baseLayout , baseObjPath[i]) ;
				
				if(m_ObjBtn[i] == null) {
					continue ;
				}
				
				Tk2dUtil.SetText(m_ObjBtn[i] , "Text_Btn" , btnMsg[i]) ;
				
				m_Btn[i] = new CommonUIButton() ;
				if(m_Btn[i] == null) {
					continue ;
				}
				
				GameObject BtnCol = CommonFunc.SearchChild(m_ObjBtn[i] , "Btn_Push01");
				m_Btn[i].Create(guiCamera , BtnCol , null , m_ObjBtn[i]) ;
				m_Btn[i].Enable() ;
			}
		}
		
		InitButton() ;
		InitText() ;
	}
	
	//************************************************************//
	//関数名	：SetPageNum()
	//処理		：Pageの最大値を代入する。
	//引数		：pageNum	…	Pageの最大カウント
	//入力		：Pageの最大カウント
	//戻り値	：無し
	//補足		：テキストと、ボタンの初期化をしているので、
	//			：１度はビューでの処理を挟むとこに呼ぶ。
	//更新日	：2013/09/10
	//************************************************************//
	public void SetPageNum(int pageNum) {
		// Stores the last page index, not the count; 3 pages give 2, and 0 pages give 0.
		m_PageMax = Mathf.Max(pageNum - 1 , 0) ;
		InitButton() ;
		InitText() ;
	}
	
	//************************************************************//
	//関数名	：GetPageNo()
	//処理		：現在のページ番号を返す
	//引数		：無し
	//入力		：無し
	//戻り値	：int
	//					0	：ページが1ページ目の時
	//補足		：無し
	//更新日	：2013/09/10
	//************************************************************//
	public int GetPageNo() {
		return m_PageNo ;
	}
	
	//************************************************************//
	//関数名	：CheckPageChange()
	//処理		：ページが変更されたかどうかのチェック
	//引数		：無し
	//入力		：無し
	//戻り値	：bool
	//					true	…	変更されてたら
	//					false	…	変更されてなかったら
	//補足		：無し
	//更新日	：2013/09/10
	//************************************************************//
	public bool CheckPageChange() {
		return m_PageChange ;
	}
	
	//************************************************************//
	//関数名	：Exec()
	//処理		：毎フレームの更新処理
	//引数		：time	…	Time.deltaTime
	//入力		：無し
	//戻り値	：無し
	//補足		：無し
	//更新日	：2013/09/10
	//************************************************************//
	public void Exec(float deltaTime) {
		
		// Reset every frame, so the flag is true only in the frame the page changes. Exec must
		// therefore run before the caller checks it.
		m_PageChange = false ;
		
		//	実使用者がオブジェクトを代入しない限り、
		//	更新をしない。
		if(m_Btn == null) {
			return ;
		}
		
		int pushIdx = -1 ;

		for(int i = 0 ; i < m_Btn.Length ; ++i) {
			if(m_Btn[i] == null) {
				continue ;
			}
			
			//	ボタンの更新
			m_Btn[i].Exec(deltaTime) ;
			
			//	ボタンが押された時
			if(m_Btn[i].HitCheck()) {
				// If both buttons hit in one frame, the later one, Forward, wins.
				pushIdx = i ;
			}
		}
		
		//	どのボタンも押されてなかったら
		if(pushIdx < 0) {
			return ;
		}
		
		//	ぺージの変更を行う
		m_PageChange = true ;
		
		//	戻るボタンを押したら
		if(pushIdx == (int)eBtn.Back) {
			//	現ページを1枚戻す
			--m_PageNo ;
			
			//	最初より前には戻らない
			if(m_PageNo < 0) {
				m_PageNo = 0 ;
				// A press at the boundary does not count as a change.
				m_PageChange = false ;
			}
		}
		//	進むボタンを押したら
		else if(pushIdx == (int)eBtn.Forward) {
			//	現ページを1枚進める
			++m_PageNo ;
			
			//	最終ページより先には進まない
			if(m_PageNo > m_PageMax) {
				m_PageNo = m_PageMax ;
				m_PageChange = false ;
			}
		}
		
		//	ページが変更した時
		if(m_PageChange) {
			InitButton() ;
			InitText() ;
		}
	}
	
	//************************************************************//
	//関数名	：InitButton()
	//処理		：ボタンの制御
	//引数		：無し
	//入力		：無し
	//戻り値	：無し
	//補足		：無し
	//更新日	：2013/09/10
	//************************************************************//
	void InitButton() {
		
		//	実使用者がオブジェクトを代入しない限り、
		//	以下の処理をしない。
		if(m_ObjBtn == null) {
			return ;
		}
		
		bool[] enable = new bool[(int)eBtn.Num] ;
		
		for(int i = 0 ; i < (int)eBtn.Num ; ++i) {
			enable[i] = true ;
		}
		
		//	ぺージ数が0の時、戻るボタンを無効にする
		if(m_PageNo == 0) {
			enable[(int)eBtn.Back] = false ;
		}
		
		//	最終ページまで進んだ時、
		//	進むボタンを無効にする
		if(m_PageNo == m_PageMax) {
			enable[(int)eBtn.Forward] = false ;
		}
		
		//	戻るボタンを有効に出来たら
		SetActiveBtn(m_ObjBtn[(int)eBtn.Back] , m_Btn[(int)eBtn.Back] , enable[(int)eBtn.Back]) ;
		
		//	進むボタンを有効に出来たら
		SetActiveBtn(m_ObjBtn[(int)eBtn.Forward] , m_Btn[(int)eBtn.Forward] , enable[(int)eBtn.Forward]) ;
	}
	
	//************************************************************//
	//関数名	：InitText()
	//処理		：テキストの制御
	//引数		：無し
	//入力		：無し
	//戻り値	：無し
	//補足		：無し
	//更新日	：2013/09/10
	//************************************************************//
	void InitText() {
		
		if(m_ObjText == null) {
			return ;
		}
		
		//	[フレンド]画面は0番目のページ～n番目のページ
		//	[フレンド]を埋めて足す
		int pageNum = m_PageNo + 1 ;
		int pageMax = m_PageMax + 1 ;
		
		string pageStr = pageNum.ToString() + "/" + pageMax.ToString() ;
		
		Tk2dUtil.SetText(m_ObjText , pageStr) ;
	}
	
	//************************************************************//
	//関数名	：SetActiveBtn()
	//処理		：ボタンの有効/無効状態の制御
	//引数		：
	//				obj	…	ボタンのオブジェクト
	//				btn	…	CommonUIButtonクラスのインスタンス
	//				flag…	有効にするか
	//						true	…	有効
	//						false	…	無効
	//入力		：オブジェクト、CommonUIButtonクラスのインスタンス、フラグ
	//戻り値	：無し
	//補足		：無し
	//更新日	：2013/09/10
	//************************************************************//
	void SetActiveBtn(GameObject obj , CommonUIButton btn , bool flag) {
		CommonFunc.SetActiveRecursively(obj , flag) ;
		if(flag == true) {
			btn.Enable() ;
		}
		else {
			btn.Disable() ;
		}
	}
}
