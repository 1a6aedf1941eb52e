/*
 * Shows the tutorial list screen: a base UI with a heading and previous/next page buttons, an
 * optional mentor window, a list of tutorial panels, and a home button. Start creates the base UI
 * and a TutorialAchieve component, then fills the component from HomeMenu.Info.tutorial. The first
 * Update after that component reports loaded builds the panel list and the home button. The list
 * uses one of two modes. While any beginner tutorial is open, only beginner entries are shown;
 * otherwise entries are grouped by category. Pressing a panel opens a detail window and pauses the
 * list. The detail window's callbacks restore the list, and receiving a reward marks the entry
 * finished, writes that back to HomeMenu.Info.tutorial and rebuilds the list.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
	public GameObject BaseUIPrefab;
	public TutorialListPanel ListPrefab;
	public TutorialDetailWindow DetailPrefab;
	public GameObject HomeButtonPrefab;
	public MentorWindow MentorWindowPrefab;
	
	public Camera GuiCamera;

	// チュートリアル矢印は１つのプレハブを共有する
	public GameObject ArrowPrefab;

	private GameObject m_UI;

	private GameObject m_PanelRoot;

	private CommonHomeButton m_HomeBtn;
	private bool			 m_EnableHomeButton = true;

	private bool m_ShowDetail;

	private TutorialAchieve m_Achieve;
	private TutorialListPanel[] m_Panels;
	/// <summary>
	/// Used as a static int and not a const. Page p covers list positions p*6 up to p*6+5.
	/// </summary>
	private static int PANEL_MAX = 6;	// 1ページに表示する最大パネル数

	private bool	 m_CreateList;			// リスト作成の為に初期化順をずらす
	private bool	 m_DispAchieved = false;// 達成済も表示するか？

	private int m_Page 		= 0;	// 現在のページ番号
	private int m_PageMax 	= 0;	// 最大ページ番号

	private CommonUIButton[] m_PageBtn;
	/// <summary>
	/// One flag per page button. UpdatePageButton ignores presses on a button whose flag is false,
	/// so a page change can never go below 0 or past m_PageMax.
	/// </summary>
	private bool[] m_PageBtnActive;

	// Start is called just before any of the Update methods is called the first time.
	void Start () 
	{
		// The base UI and the mentor window are both placed at this position, with z forced to -2.
		Vector3 pos = transform.position;
		pos.z = -2.0f;

		m_UI = Instantiate(BaseUIPrefab,
											   pos,
											   Quaternion.identity) as GameObject;
		// Passing true to CreatePageBtn hides the page buttons until a list exists. The same call
		// creates the CommonUIButton pair once.
		if( m_UI ) {
			m_UI.transform.parent = this.transform;

			// デザイン要素の書き換え
			Tk2dUtil.SetText( m_UI, "Text_Midashi", AllText.GetString(AllText.HomeTutorialLabel) );

			// ページボタン作る
			CreatePageBtn( true );
		}

		// 矢印を作る
		if (ArrowPrefab) {
						// No reference to the instance is kept. Panels reach the arrow later only
						// through the static TutorialArrow calls.
						Instantiate (ArrowPrefab);
		}
		
		// メンター作るよ！
		CreateMentorWindow( pos );
		
		// パネルは初期化順をずらして作りたい
		m_CreateList = false;
		
		IntroSequence.IncreaseSequenceNo( IntroSequence.ExecutePoint.Tutorial );

		// 達成状況格納オブジェクトを取得
		m_Achieve = gameObject.AddComponent<TutorialAchieve>();
		// SetStateText fills the table at once and sets isLoaded, so the list is built on the
		// first Update.
		if( null != m_Achieve ) {
			m_Achieve.SetStateText(HomeMenu.Info.tutorial);
		}
	}

	/// <summary>
	/// 表示している項目の状態によって、ポップアップ用コンポーネントの表示モードを取得する
	/// </summary>
	public enum PopupIcon {
		Beginner,					// 初心者
		Present,					// プレゼント
		None,						// なにもない
	}
	/// <summary>
	/// Walks TutorialData.Tbl alongside achieve.StateTbl, which uses the same index. The first
	/// beginner entry still in None stops the loop with Beginner, so Beginner wins over Present. A
	/// BonusExist entry only records Present and keeps scanning. For example, states [BonusExist,
	/// None] with both entries beginner give Beginner. If no entry qualifies, the result is None.
	/// </summary>
	public static PopupIcon GetPopupIconState( TutorialAchieve achieve ) {
		PopupIcon status = PopupIcon.None;
		for( int idx = 0; idx < TutorialData.Tbl.Length; idx++ ) {
			TutorialData data = TutorialData.Tbl[idx];
			TutorialAchieve.State state = achieve.StateTbl[idx];
			// 初心者があれば終了
			if( 0 <= data.BeginnerLv ) {
				if( (int)state == (int)TutorialAchieve.State.None ) {
					status = PopupIcon.Beginner;
					break;
				}
			}
			// プレゼント
			if( state == TutorialAchieve.State.BonusExist ) {
				status = PopupIcon.Present;
				// ここで終わっちゃだめ Beginnerがあるかもしれないから
			}
		}
		return status;
	}
	/// <summary>
	/// 開放されているチュートリアルの、未クリアの中で最もレベルが低いものを探す
	/// </summary>
	/// <returns></returns>
	public static int GetOpenBeginnerTutorialMax( TutorialAchieve achieve ) {
		if( null == achieve ) {
			return -1;
		}
		
		// 99999 is a "not found" marker. The result is the lowest BeginnerLv among beginner
		// entries that have a category and are neither Finish nor BonusExist. For levels 3 and 1
		// left open, the result is 1. If no entry qualifies, the result is -1.
		int min = 99999;
		for( int idx = 0; idx < TutorialData.Tbl.Length; idx++ ) {
			TutorialData data = TutorialData.Tbl[idx];
			if( 0 > data.BeginnerLv ) {
				continue;
			}
			if( 0 > data.category_idx ) {
				continue;
			}
			
			// 未クリア or プレゼント未受取
			if( achieve.StateTbl[idx] == TutorialAchieve.State.Finish ) {
				continue;
			}
			if( achieve.StateTbl[idx] == TutorialAchieve.State.BonusExist ) {
				continue;
			}
			
			if( min > data.BeginnerLv ) {
				min = data.BeginnerLv;
			}
		}
		
		if( min == 99999 ) {
			return -1;
		}
		
		return min;
	}
	/// <summary>
	/// 指定のレベルのチュートリアルはクリアされているかどうか
	/// </summary>
	public static bool CheckClearedBeginnerTutorialLevel( TutorialAchieve achieve, int lv ) {
		if( null == achieve ) {
			return false;
		}
		
		for( int idx = 0; idx < TutorialData.Tbl.Length; idx++ ) {
			TutorialData data = TutorialData.Tbl[idx];
			if( 0 > data.BeginnerLv ) {
				continue;
			}
			if( 0 > data.category_idx ) {
				continue;
			}
			
			// クリア済み or プレゼント受取済
			if( (achieve.StateTbl[idx] == TutorialAchieve.State.Finish) || 
			(achieve.StateTbl[idx] == TutorialAchieve.State.BonusExist) 		
				) {
				// Returns true as soon as any beginner entry at level lv is Finish or BonusExist.
				// Entries without a category never count.
				if( lv == data.BeginnerLv ) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// ホームボタンを押せるモードにするか
	/// </summary>
	public void EnableHomeButton(bool flag) {
		// The flag is stored because the home button is only created in Update. Update applies the
		// stored value to the button once it exists.
		m_EnableHomeButton = flag;
		if( null == m_HomeBtn ) { return ; }
		
		if( flag ) {
			m_HomeBtn.Enable();
		}
		else {
			m_HomeBtn.Disable();
		}
	}

	// パネルは位置をずらして表示したいので

	/// <summary>
	/// パネルルートを作成する
	/// </summary>
	private bool CreatePanelRoot() {
		// A fresh root is made on every rebuild. Deleting that root in DeleteList removes all
		// panels of the previous list at once.
		m_PanelRoot = new GameObject("PanelRoot");
		if( null == m_PanelRoot ) { return false; }
		m_PanelRoot.transform.parent = transform;
		return true;
	}
	
	/// <summary>
	/// チュートリアルリストを作る
	/// </summary>
	private void CreateList()
	{
		// まず今まで作ったものは消す
		DeleteList();

		// パネルを作る為のルートを作る
		if( !CreatePanelRoot() ) {
			return ;
		}
		
		// 初心者チュートリアル
		if( CreateBeginnerList() ) {
			// The category list is built only when the beginner list produced no panels.
			return;
		}
		
		// カテゴリごとのリスト
		System.Collections.ArrayList categoryStringList = new System.Collections.ArrayList();
		// カテゴリ文字数分、最小のカテゴリーまで調査
		for( int i = 0; i < TutorialData.Tbl.Length; ++i ) {
			TutorialData d = TutorialData.Tbl[i];
			if( 0 > d.category_idx ) {
				continue;	// 初心者チュートリアルはまた別
			}
			
			// Collects each distinct CategoryName once, in table order. That order becomes the
			// order of the category groups on screen.
			if( categoryStringList.Contains(d.CategoryName) ) {
				continue;	// 既に作られている
			}
			categoryStringList.Add(d.CategoryName);
		}
		
		// プレゼントチュートリアル
		System.Collections.ArrayList id_list= new System.Collections.ArrayList();
		// Each category appends its ids to the same id_list, so groups follow each other in order
		// and paging spans all of them.
		for( int i = 0; i < categoryStringList.Count; ++i ) {
			AddDispDataByCategory( ref id_list, (string)categoryStringList[i] );
		}
		
		// 作成
		CreatePanels( id_list );
	}
	/// <summary>
	/// カテゴリ文字列から最小のカテゴリを探す
	/// </summary>
	private void AddDispDataByCategory(ref System.Collections.ArrayList id_list, string category_name) {
		// For one category, three kinds of id are appended. BonusExist ids go to id_list at once,
		// in table order. Next come all still-open ids that share the lowest CategoryIdx. Last
		// come finished ids, but only when m_DispAchieved is set. For example, open entries with
		// CategoryIdx 2, 1 and 1 contribute just the two ids at index 1.
		System.Collections.ArrayList reserve_list = new System.Collections.ArrayList();
		System.Collections.ArrayList achieve_list = new System.Collections.ArrayList();
		
		int min = 99999;
		for( int i = 0; i < TutorialData.Tbl.Length; ++i ) {
			TutorialData d = TutorialData.Tbl[i];
			if( 0 > d.category_idx ) {
				continue;
			}
			
			if (! d.CategoryName.Equals(category_name) ) {
				continue;
			}
			
			// 達成済の処理
			if( m_Achieve.StateTbl[i] == TutorialAchieve.State.Finish ) {
				if( m_DispAchieved ) {
					achieve_list.Add(d.id);
				}
				continue;
			}
			
			// プレゼントがあったら全て無条件で格納
			if( m_Achieve.StateTbl[i] == TutorialAchieve.State.BonusExist ) {
				id_list.Add( d.id );
				continue;
			}
			
			// Equal to the current lowest value: the id joins the reserve list. A lower value: the
			// collected ids are dropped and the lowest value starts again from this id.
			if( min == d.CategoryIdx ) {
				reserve_list.Add(d.id);
				continue;
			}
			if( min > d.CategoryIdx ) {
				reserve_list.Clear();
				min = d.CategoryIdx;
				reserve_list.Add(d.id);
			}
		} 
		
		// These ids are added after any bonus ids already placed in id_list by the loop.
		for( int i = 0; i < reserve_list.Count; ++i ) {
			id_list.Add((int)reserve_list[i]);
		}

		for( int i = 0; i < achieve_list.Count; ++i ) {
			id_list.Add(achieve_list[i]);
		}
	}
		
	/// <summary>
	/// 初心者のチュートリアルリストを作る
	/// </summary>
	private bool CreateBeginnerList() {
		// Among beginner entries that have a category, only the open ones at the lowest BeginnerLv
		// are kept. To these are added every BonusExist entry, then finished entries if
		// m_DispAchieved is set. The method returns false when no panel was made, and CreateList
		// then falls back to the category list.
		int max = 99999;
		int min = max;
		
		System.Collections.ArrayList reserve_list = new System.Collections.ArrayList();
		System.Collections.ArrayList bonus_list = new System.Collections.ArrayList();
		System.Collections.ArrayList achieve_list = new System.Collections.ArrayList();
		
		bool has_tutorial = false;
		
		for(int i = 0; i < TutorialData.Tbl.Length; ++i ) {
			TutorialData d = TutorialData.Tbl[i];
			if( 0 > d.BeginnerLv ) {
				continue;
			}
			
			// 念のため。設定項目抜けを防ぐ
			if( 0 > d.category_idx ) {
				continue;
			}
			
			// 達成済の処理
			if( m_Achieve.StateTbl[i] == TutorialAchieve.State.Finish ) {
				if( m_DispAchieved ) {
					achieve_list.Add(d.id);
				}
				continue;
			}
			
			// プレゼントがあったら全て無条件で格納
			if( m_Achieve.StateTbl[i] == TutorialAchieve.State.BonusExist ) {
				has_tutorial = true;
				
				bonus_list.Add( d.id );
				continue;
			}
			
			// has_tutorial is set only by open or BonusExist entries. Finished entries never set
			// it.
			has_tutorial = true;
			if( min == d.BeginnerLv ) {
				reserve_list.Add( d.id );
			}
			else if( min > d.BeginnerLv ) {
				reserve_list.Clear();
				min = d.BeginnerLv;
				reserve_list.Add( d.id );
			}
		}
		
		// 【初心者はプレゼントも混ぜて最小は強制】
		if( !has_tutorial && m_DispAchieved ) {
			// With m_DispAchieved off and nothing open, reserve_list stays empty. CreatePanels
			// then returns false, which also leads to the category list.
			return false;
		}
		
		// プレゼントも追加
		for( int i = 0; i < bonus_list.Count; ++i ) {
			reserve_list.Add( bonus_list[i] );
		}

		// 【初心者はプレゼントも混ぜて最小は強制】
		for( int i = 0; i < achieve_list.Count; ++i ) {
			reserve_list.Add(achieve_list[i]);
		}
		
		// チュートリアル開始時はプレゼントを完全に優先する
		if( !IntroSequence.CheckFinish() && 0 < bonus_list.Count ) {
			// While the intro sequence is unfinished, only the reward-pending entries are listed
			// whenever any exist.
			return CreatePanels( bonus_list );
		}
		
		// パネル作る
		return CreatePanels( reserve_list );
	}
	/// <summary>
	/// 指定のチュートリアルのIDリストからパネルを作る
	/// </summary>
	private bool CreatePanels( System.Collections.ArrayList arr ) {
		// An empty list makes no panels and returns false. The callers read false as "nothing
		// shown".
		if( 0 >= arr.Count ) {
			return false;
		}
		
		// Example: with m_Page 1, list positions 6 to 11 get panels.
		int page_start	= m_Page*PANEL_MAX;
		int page_end	= (m_Page+1)*PANEL_MAX;
		
		// The array holds a slot for every id, but only slots inside the current page get a panel.
		// The other slots stay null, and PauseList skips them.
		m_Panels = new TutorialListPanel[ arr.Count ];
		
		int draw_id = 0;
		for(int i = 0; i < m_Panels.Length; ++i ) {
			
			// ページに内のものだけ
			if( page_start > i ) {
				continue;
			}
			if( page_end <= i ) {
				continue;
			}
			
			int id = (int)arr[i];
			m_Panels[i] = Instantiate(ListPrefab) as TutorialListPanel;
			if( m_Panels[i] ) {
				// draw_id restarts at 0 on every page, so the first panel of each page takes the
				// first on-screen slot. The id also indexes StateTbl, so ids must be table
				// indices.
				m_Panels[i].Create(draw_id++, 
					GuiCamera, 
					id, 
					m_Achieve.StateTbl[id],
					new TutorialListPanel.CallbackBtnPush(OnButtonPush) );
				m_Panels[i].gameObject.transform.parent = m_PanelRoot.transform;
			}
			
			// 【チュートリアル用矢印設定】
			if( !IntroSequence.CheckFinish() ) {
				// Each panel in turn calls TutorialArrow.On. The shared arrow therefore ends up on
				// the last panel of the page.
				TutorialArrow.On( m_Panels[i].gameObject );
			}
		}
		
		m_PageMax = CalcPageMax( arr.Count );
		// With PANEL_MAX at 6, the two bounds always differ, so this call shows the page buttons.
		CreatePageBtn( page_start == page_end );
		return true;
	}
	/// <summary>
	/// 指定の個数からページ最大数を求める
	/// </summary>
	private int CalcPageMax(int list_cnt) {
		if( 0 >= list_cnt ) {
			return 0;
		}
		
		// Returns a zero-based last page index. For example, 13 items give 12/6 = 2, so pages 0 to
		// 2 exist and the label reads "x/3". Exactly 6 items give 0.
		return (int)( (list_cnt-1) / PANEL_MAX );
	}
		
	/// <summary>
	/// リストを削除する
	/// </summary>
	private void DeleteList()
	{
		// Unity's Destroy takes effect at the end of the frame. For that frame the old root and
		// the new root both exist.
		Destroy( m_PanelRoot );
		
	}
		
	/// <summary>
	/// ページボタンを作成する
	/// </summary>
	private void CreatePageBtn( bool btn_hide ) {
		GameObject page_txt = CommonFunc.SearchChild( m_UI, "Base_Page" );
		GameObject[] l_btns = {
			CommonFunc.SearchChild( m_UI,"Btn01" ),
			CommonFunc.SearchChild( m_UI,"Btn02" )
		};
		string[] l_btnLabels = {
			AllText.GetString(AllText.CommonPagePrev),
			AllText.GetString(AllText.CommonPageNext),
		};
		
		foreach( GameObject b in l_btns ) {
			CommonFunc.SetActiveRecursively( b, !btn_hide );
		}

		// The CommonUIButton pair is built only once, on the first call. Later calls only update
		// visibility, colours, labels and the page text.
		if( null == m_PageBtn ) {
			// 空の場合は作る
			m_PageBtn = new CommonUIButton[2]; // 2ボタン
			m_PageBtnActive = new bool[2];
			for( int i = 0; i < m_PageBtn.Length; ++i ) {
				m_PageBtn[i] = new CommonUIButton();
				GameObject colObj = CommonFunc.SearchChild( l_btns[i], "Btn_Push" );
				m_PageBtn[i].Create( GuiCamera, colObj, null, l_btns[i] );
				m_PageBtnActive[i] = true;
			}
		}
		
		for( int i = 0; i < l_btns.Length; ++i ) {
			bool active = true;
			if( 0 == i ) {	// 戻る
				// Previous is usable on any page other than 0. Next is usable while a later page
				// exists.
				active = (0 != m_Page);
			}
			else {	// 進む
				active = ( m_PageMax > m_Page );
			}
			
			m_PageBtnActive[i] = active;
			Color norColor = new Color( 1, 1, 1, 0.5f );
			// Disabled buttons are drawn at half alpha, but they stay visible.
			Color col = (active)?(Color.white):(norColor);
			Tk2dUtil.SetSpriteColor( l_btns[i], col );
			GameObject t_btn = CommonFunc.SearchChild( l_btns[i], "Text_Btn" );
			Tk2dUtil.SetTextColor( t_btn, col );
			Tk2dUtil.SetText( t_btn, l_btnLabels[i] );
		}
		
		// Shown as one-based values. For example, m_Page 0 with m_PageMax 2 gives "1/3".
		Tk2dUtil.SetText( CommonFunc.SearchChild( page_txt, "Text_Btn" ),
			(m_Page+1) + "/" + (m_PageMax+1) );
	}
	
	/// <summary>
	/// リストが押された時等、ポーズする
	/// </summary>
	private void PauseList( bool flag ) {
		// Pausing hides every built panel. Resuming shows them again and refreshes their icon
		// sprites.
		for( int i = 0; i < m_Panels.Length; ++i ) {
			if( null == m_Panels[i] ) { continue; }
			CommonFunc.SetActive( m_Panels[i].gameObject, !flag );
			if( !flag ) {
				m_Panels[i].SetIconSprite();
			}
		}
	}
	
	/// <summary>
	/// 呼出元のUpdateメソッドの再前に呼ばれる。
	/// </summary>
	void Update () {
		// The list and the home button are built once, on the first frame where the achievement
		// table is loaded.
		if( !m_CreateList ) {
			if( !m_Achieve.isLoaded ) {
				return ;
			}
			CreateList();

			GameObject obj = Instantiate(HomeButtonPrefab) as GameObject;
			if( obj ) {
				obj.transform.parent = this.transform;
				m_HomeBtn = obj.GetComponent<CommonHomeButton>();
				m_HomeBtn.Create(CommonHomeButton.eType.OnlyHomeButton, GuiCamera);
				// Moves the home button 5 units along -z locally.
				m_HomeBtn.transform.localPosition += new Vector3(0,0,-5);
				if( !m_EnableHomeButton ) {
					m_HomeBtn.Disable();
				}
			}

			m_CreateList = true;
		}
		UpdateHomeButton();
		UpdatePageButton();
	}
	
	/// <summary>
	/// 終了処理。
	/// </summary>
	void OnDestroy()
	{
		TutorialArrow.Off();
	}
	
	/// <summary>
	/// ホームボタンの更新処理
	/// </summary>
	private void UpdateHomeButton()
	{
		// While a detail window is open, the home button is not polled.
		if( m_ShowDetail ) { return; }
		if( null == m_HomeBtn ) { return; }
		
		m_HomeBtn.InputCheck();
		
		if( !m_HomeBtn.isPushHome ) {
			return ;
		}
		
		// 親がやるよ
		GameObject parentObj = this.gameObject.transform.parent.gameObject;
		HomeMenu menu = parentObj.GetComponent<HomeMenu>();
		if( null == menu ) {
			return;
		}
		menu.FinishTutorial();
	}
	
	/// <summary>
	/// ページボタンの更新処理
	/// </summary>
	private void UpdatePageButton() {
		if( null == m_PageBtn ) {
			return ;
		}
		
		for( int i = 0; i < m_PageBtn.Length; ++i ) {
			// Exec runs for every page button every frame. Only active buttons are then tested for
			// a hit.
			m_PageBtn[i].Exec(Time.deltaTime);
			
			if( !m_PageBtnActive[i] ) { continue; }
			
			if( !m_PageBtn[i].HitCheck(false) ) {
				continue;
			}
		
			// Button 0 goes back one page and button 1 goes forward. After a rebuild the loop
			// stops, so at most one page change happens per frame.
			int add = (0 == i)? -1:1;
			m_Page += add;
			CreateList();
			
			break;
		}
	}

	/// <summary>
	/// ボタンが押された時のコールバック。詳細ウィンドウを表示する
	/// </summary>
	/// <param name="id">押下されたボタンが対応するチュートリアルのID</param>
	private void OnButtonPush(int id)
	{
		TutorialDetailWindow window = Instantiate(DetailPrefab) as TutorialDetailWindow;
		// Placed 9 units along -z from this object, so the window sits in front of the list.
		window.transform.position = this.transform.position + new Vector3(0.0f, 0.0f, -9.0f);
		window.transform.parent = this.transform;

		window.Create( GuiCamera, 
						id, 
						TutorialData.Tbl[id],
						m_Achieve.StateTbl[id],
						new TutorialDetailWindow.CallbackBtnPush(OnDetailWindowClose),
						new TutorialDetailWindow.CallbackRecieved(OnDetailWindowRecieved) );
		
		// This flag blocks home button input until one of the window's callbacks clears it.
		m_ShowDetail = true;
		if( m_HomeBtn ) {
			CommonFunc.SetActive( m_HomeBtn.gameObject, false );
			m_HomeBtn.SetButtonActive(false);
		}
		
		PauseList( true );
	}
	
	/// <summary>
	/// 詳細DLGが閉じられた時のコールバック
	/// </summary>
	private void OnDetailWindowClose( bool with_parent  ) {
		// with_parent also leaves the whole tutorial screen through the parent HomeMenu.
		if( with_parent ) {	// ホームまで抜けるか
			GameObject parentObj = this.gameObject.transform.parent.gameObject;
			HomeMenu menu = parentObj.GetComponent<HomeMenu>();
			
			if( null != menu ) {
				menu.FinishTutorial();
			}
		}

		m_ShowDetail = false;
		if( m_HomeBtn ) {
			CommonFunc.SetActive( m_HomeBtn.gameObject, true );
			m_HomeBtn.SetButtonActive(true);
		}
		PauseList( false );
	}
	/// <summary>
	/// 詳細DLGでチュートリアルが受け取られた時のコールバック
	/// 引数は受け取ったチュートリアルのID
	/// </summary>
	/// <param name="id">チュートリアルのID</param>
	private void OnDetailWindowRecieved( int id, bool is_load_present ) {
		// 詳細は消えた
		m_ShowDetail = false;
		if( m_HomeBtn ) {
			CommonFunc.SetActive( m_HomeBtn.gameObject, true );
			m_HomeBtn.SetButtonActive(true);
		}
		
		// 受け取った状態にして
		int max = m_Achieve.StateTbl.Length;
		// The entry is set to Finish (value 2) in the table. The character at position id in
		// HomeMenu.Info.tutorial is also replaced with "2", so parsing that string again gives the
		// same state. For example, "0120" with id 1 becomes "0" + "2" + "20" = "0220".
		if( (0 <= id) && (max > id) ) {
			// achieve
			m_Achieve.StateTbl[id] = TutorialAchieve.State.Finish;
			
			// homemenuの値も変更する
			string xx1;
			if( id == 0 ) {
				xx1 = string.Empty;
			}
			else {
				xx1 = HomeMenu.Info.tutorial.Substring( 0, id );
			}
			string xx2;
			if( (max-1) == id ) {
				xx2 = string.Empty;
			}
			else {
				xx2 = HomeMenu.Info.tutorial.Substring( id+1, HomeMenu.Info.tutorial.Length-(id+1) );
			}
			
			HomeMenu.Info.tutorial = xx1 + "2" + xx2;
		}
		
		// 作り直して
		CreateList();
		
		// Optionally leaves the tutorial and opens the info box in present mode.
		if( is_load_present ) {
			// ついでにプレゼントボックス開くか
			GameObject parentObj = this.gameObject.transform.parent.gameObject;
			HomeMenu menu = parentObj.GetComponent<HomeMenu>();

			if( null == menu ) {
				return;
			}
			
			menu.FinishTutorial();
			menu.OpenInfoBox( InfoBox.ListMode.Present );
		}
	}
	
	/// <summary>
	/// メンターウィンドウ。
	/// </summary>
	private void CreateMentorWindow( Vector3 pos ) {
		// No mentor window is created while the intro sequence is unfinished.
		if( !IntroSequence.CheckFinish() ) {
			return ;	// チュートリアル執行時はメンター作らないよ！
		}
		
		if( null == MentorWindowPrefab ) { return ; }

		MentorWindow window = Instantiate(MentorWindowPrefab, pos, Quaternion.identity) as MentorWindow;
		if( window ) {
			string[] texts = {
				AllText.GetString(AllText.HomeTutorialTitle)
			};
			window.transform.parent = this.transform;
			window.Create( GuiCamera, texts );
			
			// ボタンはだめーー
			window.SetActiveNextButton(false);
			
			// 開始前ならメンターのチェックボックス
			window.DispTutorialCheckBox( IntroSequence.CheckFinish() );
			
			// CheckFinish is always true at this point, so the check box is shown. Its callback
			// switches the display of finished entries.
			window.SetFunc_OnPressCheckBox( new MentorWindow.Func_OnPressCheckBox(OnPressCheckBox) );
			
			// ローカル座標を調整する
			Vector3 localpos = window.transform.localPosition;
			// After parenting, z is set to 0, so the window shares this object's depth.
			localpos.z = 0.0f;
			window.transform.localPosition = localpos;
		}
	}
	
	/// <summary>
	/// メンターウィンドウのチェックの状況を切り替えてリストを作り直す
	/// </summary>
	private void OnPressCheckBox( bool new_flag ) {
			// リストが初期化できなければ元には戻らない
			if( !m_Achieve.isLoaded ) {
				return ;
			}
			
			// 表示フラグを明示的に更新させて
			m_Page = 0;
			m_DispAchieved = new_flag;
			
			// パネル作り直して
			CreateList();
	}
}
