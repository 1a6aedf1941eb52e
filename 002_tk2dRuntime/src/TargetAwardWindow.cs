/*
 * Shows the award list from TargetAwardMain.manager in pages of 10 scrollable rows. With award
 * data, Create adds the flick, base, scroll bar and header texts. PageCreate then picks the page's
 * slice of data, ListCreate rebuilds its rows, and BottomCreate sets the previous/next buttons and
 * the page label. InputCheck advances the flick and scroll bar, turns pages on button taps, and
 * returns the ID of a tapped row, also storing it on the manager. Update recycles rows as the
 * flick offset changes, repositions every row and ticks the buttons.
 */
using UnityEngine;

public class TargetAwardWindow : MonoBehaviour {
	public GameObject	WindowBasePrefab;		// base
	public GameObject	BottomMaskPrefab;		// スクロール用マスク
	public GameObject	ListPrefab;				// １行

	public enum eButton
	{
		Back,
		Next,
		Max,
	}
	/// <summary>
	/// A row's y is 0.61 minus 0.255 per slot, so slot 3 sits at 0.61 - 0.765 = -0.155. The same
	/// step is given to the flick as posToOfsY.
	/// </summary>
	private static float s_ListBasePosY = 0.61f;	// リストの１行目の行間
	private static float s_ListOfsY = 0.255f;		// リストの行間
	private static int s_ListNum = 10;			// 一度に表示するリスト数

	private GameObject m_Base;
	private GameObject m_Bottom;
	private TargetAwardList[] m_List;
	private CommonFlick m_Flick;
	private int	m_DataNum = s_ListNum;			// バッファしているデータ数
	private CommonUIScrollBar m_ScrollBar;
	private CommonUIButton[] m_Button;			// ボタン
	private int	m_Page;
	private int	m_PageMax;
	/// <summary>
	/// Number of row steps Update has recycled, counted up and down as the flick offset moves.
	/// </summary>
	private int	m_Ofs;
	private int	m_DataHead;
	private int	m_DataMax;


	///////////////////////////////////////////////////////////////////////////
	// 作成
	//
	public void Create() {
		// Without award data nothing is built and m_Flick stays null, so InputCheck and Update
		// return at once.
		if( TargetAwardMain.manager.targetAward == null ) {
			return;
		}
		// 表示するデータを決める
		m_DataMax = TargetAwardMain.manager.targetAward.Length;
		m_Page	  = 0;
		// Zero-based last page. 23 awards give (23 - 1) / 10 = 2, shown as "1/3" to "3/3". Integer
		// division also gives 0 for an empty list.
		m_PageMax = ( m_DataMax - 1 ) / s_ListNum;

		// スクロールコンポーネント
		m_Flick = gameObject.AddComponent<CommonFlick>();
		m_Flick.posToOfsY = s_ListOfsY;

		// ベースの画像用意
		m_Base = (GameObject)GameObject.Instantiate( WindowBasePrefab );
		m_Base.transform.parent = transform;

		// スクロールバー
		m_ScrollBar = CommonFunc.SearchChild( m_Base, "scroll_barB " ).AddComponent<CommonUIScrollBar>();

		// ボタン用意
		m_Button = new CommonUIButton[(int)eButton.Max];

		// 共通画像
		{
			// 説明文
			Tk2dUtil.SetText( m_Base, "Text_01 ",		TargetAwardMain.manager.targetAwardInfo.AwardInfo );
			Tk2dUtil.SetText( m_Base, "Text_Title01",	AllText.GetString( AllText.EventBattleRewardListTitle ) );

			// 獲得ランキングスコアの情報
			GameObject temp = CommonFunc.SearchChild( m_Base, "Base_Kakutoku1 " );

			Tk2dUtil.SetText( temp, "Text_02 ",	TargetAwardMain.manager.targetAwardInfo.RankingScoreTitle );
			Tk2dUtil.SetText( temp, "Text_03 ",	TargetAwardMain.manager.targetAwardInfo.RankingScore.ToString() + TargetAwardMain.manager.targetAwardInfo.RankingUnitName );
		}

		PageCreate();
	}


	///////////////////////////////////////////////////////////////////////////
	// ページ表示
	//
	public void PageCreate() {
		// 表示データの先頭と行数を決める
		m_DataHead = m_Page * s_ListNum;
		// The last page may be short: page 2 of 23 awards gives head 20 and 3 rows.
		m_DataNum = s_ListNum;
		if( m_DataMax < ( m_DataHead + m_DataNum ) ) {
			m_DataNum = m_DataMax - m_DataHead;
		}

		// ソートした結果でリスト再構築
		ListCreate();

		// 下スクロールマスク作成
		BottomCreate();
	}


	public void ListCreate() {
		m_Flick.pos = Vector2.zero;
		// The +5 lets a full page scroll by five row steps: (10 - 10 + 5) * 0.255 = 1.275.
		m_Flick.max = new Vector2( 0, CommonFunc.ReturnBig( 0, ( m_DataNum - s_ListNum + 5 ) * s_ListOfsY ) );
		m_Flick.listOfsYMax = 0;

		// スクロールバー
		m_ScrollBar.Create( 0.009393618f, -0.009431559f, m_Flick.max.y );

		// リスト作成
		if( m_List == null ) {
			m_List = new TargetAwardList[s_ListNum];
		}
		// Old rows are destroyed before the rebuild. Slots past m_DataNum stay null, and every
		// loop over m_List skips them.
		for( int j=0; j<s_ListNum; j++ ) {
			if( m_List[j] != null ) {
				Destroy( m_List[j].gameObject );
				m_List[j] = null;
			}
		}

		for( int i=0; i<m_DataNum; i++ ) {
			CreateList( i, i );
		}
	}


	// 下スクロールマスク作成
	public void BottomCreate() {
		if( m_Bottom == null ) {
			m_Bottom = (GameObject)GameObject.Instantiate( BottomMaskPrefab );
			m_Bottom.transform.parent = transform;
		}

		if( m_Page != 0 ) {
			// 前ボタン
			GameObject objButton = CommonFunc.SearchChild( m_Bottom, "Btn_01 " );
			// The button is built once and kept while it stays valid, so moving from page 1 to
			// page 2 reuses it. On page 0 it is dropped and hidden.
			if( m_Button[(int)eButton.Back] == null ) {
				CommonFunc.SetActiveRecursively( objButton, true );
				GameObject pushobj = CommonFunc.SearchChild( objButton, "Btn_Push01 " );
				m_Button[(int)eButton.Back] = new CommonUIButton();
				m_Button[(int)eButton.Back].Create( TargetAwardMain.guiCamera, pushobj, null, objButton );
				Tk2dUtil.SetText( objButton, "Text_Btn", AllText.GetString( AllText.CommonPagePrev ) );
			}
		}
		else {
			// 前ボタンを消す
			m_Button[(int)eButton.Back] = null;
			GameObject objButton = CommonFunc.SearchChild( m_Bottom, "Btn_01 " );
			CommonFunc.SetActiveRecursively( objButton, false );
		}
		if( m_Page < m_PageMax ) {
			// 次ボタン
			GameObject objButton = CommonFunc.SearchChild( m_Bottom, "Btn_02 " );
			if( m_Button[(int)eButton.Next] == null ) {
				CommonFunc.SetActiveRecursively( objButton, true );
				GameObject pushobj = CommonFunc.SearchChild( objButton, "Btn_Push01 " );
				m_Button[(int)eButton.Next] = new CommonUIButton();
				m_Button[(int)eButton.Next].Create( TargetAwardMain.guiCamera, pushobj, null, objButton );
				Tk2dUtil.SetText( objButton, "Text_Btn", AllText.GetString( AllText.CommonPageNext ) );
			}
		}
		else {
			// 次ボタンを消す
			m_Button[(int)eButton.Next] = null;
			GameObject objButton = CommonFunc.SearchChild( m_Bottom, "Btn_02 " );
			CommonFunc.SetActiveRecursively( objButton, false );
		}
		// Shows the one-based page, for example "2/3" on page 1 of pages 0 to 2.
		Tk2dUtil.SetText( m_Bottom, "Text_Page", ( m_Page + 1 ).ToString() + "/" + ( m_PageMax + 1 ).ToString() );

	}


	///////////////////////////////////////////////////////////////////////////
	// 入力チェック
	//		-1:なにもなし
	//		 0以上:データID
	//
	public int InputCheck() {
		if( m_Flick == null ) {
			return -1;
		}


		// スクロール動いた時数を計算
		m_Flick.InputCheck();

		// スクロールバーの計算
		m_ScrollBar.CalcBarPos( m_Flick.pos.y );


		// ボタンチェック
		if( m_Button == null ) {
			return -1;
		}

		for( int i=0; i<(int)eButton.Max; i++ ) {
			if( m_Button[i] == null ) {
				continue;
			}
			if( m_Button[i].HitCheck( true ) == false ) {
				continue;
			}
			
			// 最初に本当にヒットした１つを処理する
			switch( (eButton)i ) {
			case eButton.Back:
				m_Page--;
				PageCreate();
				// Returns before the row check, because the rows were just rebuilt.
				return -1;
			
			case eButton.Next:
				m_Page++;
				PageCreate();
				return -1;
			}
		}
		

		// リストチェック
		if( m_List == null ) {
			return -1;
		}

		for( int i=0; i<s_ListNum; i++ ) {
			if( m_List[i] == null ) {
				continue;
			}
			if( true == m_List[i].InputCheck() ) {
				// Stores the tapped row's ID on the manager before returning it.
				TargetAwardMain.manager.receiptAwardID = m_List[i].data.ID;
				return m_List[i].data.ID;
			}
		}

		return -1;
	}


	// リストの作成
	//		No:	表示位置
	//		DataNo:	データ番号
	//
	private void CreateList( int No, int DataNo ) {
		// 位置決め
		Vector3 pos = ListPrefab.transform.position;
		// No sets the slot's y position, while DataNo is added to m_DataHead, so DataNo counts
		// from the current page's first item.
		pos.y = s_ListBasePosY - s_ListOfsY * ( No );

		GameObject obj;
		obj = (GameObject)GameObject.Instantiate( ListPrefab, pos, Quaternion.identity );
		obj.transform.parent = transform;


		// リストのデータ指定
		TargetAwardData data = TargetAwardMain.manager.targetAward[m_DataHead + DataNo];

		TargetAwardList now = obj.AddComponent<TargetAwardList>();
		now.Create( data );
		m_List[No] = now;
	}


	void Update () {
		if( m_Flick == null ) {
			return;
		}


		// 動いたデータ数分作り直し

		// 上から下に戻す
		while( m_Flick.listOfsY < m_Ofs ) {
			// For each step the flick offset falls below m_Ofs, the bottom row is destroyed, the
			// rest shift down one slot, and a new top row is built for data m_Ofs.
			m_Ofs--;

			// 最後を消して
			Destroy( m_List[s_ListNum - 1].gameObject );

			// 移して
			for( int j=( s_ListNum - 1 ); 0<j; j-- ) {
				m_List[j] = m_List[( j - 1 )];
			}

			// 新規作成
			CreateList( 0, ( m_Ofs ) );
		}

		// 下から上に戻す
		while( m_Flick.listOfsY > m_Ofs ) {
			// The reverse case: the top row is destroyed, the rest shift up, and slot 9 is rebuilt
			// for data m_Ofs + 9.
			m_Ofs++;

			// 最後を消して
			Destroy( m_List[0].gameObject );

			// 移して
			for( int j=1; j<s_ListNum; j++ ) {
				m_List[j - 1] = m_List[j];
			}

			// 新規作成
			CreateList( s_ListNum - 1, ( s_ListNum + m_Ofs - 1 ) );
		}


		// 全リストの再配置
		for( int i=0; i<s_ListNum; i++ ) {
			if( m_List[i] != null ) {
				Vector3 pos = ListPrefab.transform.position;

				pos.y = s_ListBasePosY;
				// Example: slot 2 with m_Ofs 0 and no scroll sits at 0.61 - 2 * 0.255 = 0.1.
				pos.y += ( i + m_Ofs ) * -s_ListOfsY + m_Flick.pos.y;
				m_List[i].gameObject.transform.position = pos;
			}
		}

		// ボタンのコリジョン更新
		if( m_Button == null ) {
			return;
		}
		for( int i=0; i<(int)eButton.Max; i++ ) {
			if( m_Button[i] == null ) {
				continue;
			}
			// Buttons are ticked every frame with the frame time.
			m_Button[i].Exec( Time.deltaTime );
		}
	}
}
