/*
 * Shows the team ranking from RankingMain.manager.teamRankingInfo as one scrollable list without
 * paging. Create adds the flick, base, scroll bar and header texts, and builds the rows through
 * PageCreate. It also starts a coroutine that attaches the ranking banner once BannerManager
 * finishes loading it. Each row takes its icon and colours from its team number and its medal and
 * text slot from its rank, and the player's team is marked. InputCheck only advances scrolling and
 * the bar, while Update recycles and repositions rows as the flick offset changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamRankingWindow : MonoBehaviour {
	public GameObject	WindowBasePrefab;		// base
	public GameObject	BottomMaskPrefab;		// 下マスク
	public GameObject	ListPrefab;				// 一行
	public MonsterThumnailManager	MonsterThumnailManagerPrefab;
	public MobageThumnailManager	MobageThumnailManagerPrefab;

	/// <summary>
	/// A row's y is 0.485 minus 0.22 per slot, so slot 4 sits at 0.485 - 0.88 = -0.395.
	/// </summary>
	private static float s_ListBasePosY = 0.485f;	// リストの１行目の行間
	private static float s_ListOfsY = 0.22f;		// リストの行間
	private static int s_ListNum = 10;			// 一度に表示するリスト数

	private GameObject m_Base;
	private GameObject m_Bottom;

	private GameObject[] m_List;
	private CommonFlick m_Flick;
	/// <summary>
	/// ListCreate sets this to the full number of teams, not just the number of visible rows.
	/// </summary>
	private int m_DataNum = s_ListNum;			// バッファしているデータ数
	private CommonUIScrollBar m_ScrollBar;
	private int	m_Ofs;
	/// <summary>
	/// Update does nothing while this is true.
	/// </summary>
	private bool m_ExecCoroutine = false;
	private MonsterThumnailManager m_MonsterThumnailManager;
	private MobageThumnailManager m_MobageThumnailManager;




	///////////////////////////////////////////////////////////////////////////
	// 作成
	//
	public void Create() {
		TeamRankingInfo info = RankingMain.manager.teamRankingInfo;

		// スクロールコンポーネント
		m_Flick = gameObject.AddComponent<CommonFlick>();

		// Uses the row spacing as the flick's conversion step between scroll position and row
		// offset.
		m_Flick.posToOfsY = s_ListOfsY;

		// ベース
		m_Base = (GameObject)GameObject.Instantiate( WindowBasePrefab );
		m_Base.transform.parent = transform;

		// スクロールバー
		m_ScrollBar = CommonFunc.SearchChild( m_Base, "scroll_barB " ).AddComponent<CommonUIScrollBar>();


		// 共通画像
		{
			// 自分の順位
			Tk2dUtil.SetText( m_Base, "Text_Midashi ", info.RankingName );
			Tk2dUtil.SetText( m_Base, "Text_Midashi2 ", AllText.GetString( AllText.EventBattleTeamRanking ) );
			Tk2dUtil.SetText( m_Base, "Text_01", AllText.GetString( AllText.EventBattleYourRank ) );

			// Hides the base's OnOff node.
			CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( m_Base, "OnOff " ), false );
			
			PageCreate();
		}
		
		// オファーウォール用、現在は無い為非アクティブ
		{
			CommonFunc.SearchChildAndActive( gameObject, "BossImage001", false );
		}
		
		// バナー
		{
			// Requests the banner image by URL and version, then passes the load ID to the
			// coroutine that attaches it.
			int id = BannerManager.instance.AddLoadData( info.RankingImgURL, info.RankingImgVer );
			StartCoroutine( LoadOfferImg( id ) );
		}
	}
	
	private IEnumerator LoadOfferImg( int LoadID ) {
		// yield return 0 waits one frame, so this checks every frame until the banner has loaded.
		while( BannerManager.instance.CheckLoad( LoadID ) == false ) {
			yield return 0;
		}
		
		GameObject Parent = CommonFunc.SearchChild( this.gameObject, "BossImage001" );
		
		GameObject Obj = BannerManager.instance.CreateObj( LoadID );
		Obj.transform.parent = Parent.transform;
		
		// Zeroes the banner's local position and rotation so that it sits exactly at the
		// BossImage001 node.
		CommonFunc.LocalPosAndRotIsZero( Obj );
	}

	///////////////////////////////////////////////////////////////////////////
	// ページ表示
	//
	public void PageCreate() {
		// ソートした結果でリスト再構築
		ListCreate();

		// 下マスク部分
		BottomCreate();
	}


	public void ListCreate() {
		TeamRankingInfo info = RankingMain.manager.teamRankingInfo;

		// A null array counts as zero teams, so no rows are built.
		if( info.RankingData == null ) {
			m_DataNum = 0;
		}
		else {
			m_DataNum = info.RankingData.Length;
		}

		m_Flick.pos = Vector2.zero;
		// Scroll range: 20 teams give (20 - 10 + 4) * 0.22 = 3.08.
		m_Flick.max = new Vector2( 0, CommonFunc.ReturnBig( 0, ( m_DataNum - s_ListNum + 4 ) * s_ListOfsY ) );
		m_Flick.listOfsYMax = 0;

		// スクロールバー
		m_ScrollBar.Create( 0.009393618f, -0.009431559f, m_Flick.max.y );

		// リスト作成
		if( m_List == null ) {
			m_List = new GameObject[s_ListNum];
		}
		for( int i=0; i<s_ListNum; i++ ) {
			if( m_List[i] != null ) {
				Destroy( m_List[i] );
				m_List[i] = null;
			}
		}

		// Only up to 10 rows exist at a time; Update builds the rest as the list scrolls.
		for( int i=0; i<Mathf.Min( m_DataNum, s_ListNum ); i++ ) {
			CreateList( i, i );
		}
	}


	// 下スクロールマスク作成
	public void BottomCreate() {
		if( m_Bottom == null ) {
			m_Bottom = (GameObject)GameObject.Instantiate( BottomMaskPrefab );
			m_Bottom.transform.parent = transform;
		}

		// ボタン
		GameObject objButton = CommonFunc.SearchChild( m_Bottom, "Btn_01 " );
		// This window has no paging, so both page buttons and the page label are hidden.
		CommonFunc.SetActiveRecursively( objButton, false );

		objButton = CommonFunc.SearchChild( m_Bottom, "Btn_02 " );
		CommonFunc.SetActiveRecursively( objButton, false );

		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( m_Bottom, "Base_Page" ), false );
	}


	///////////////////////////////////////////////////////////////////////////
	// 入力チェック
	//
	public bool InputCheck() {
		// スクロール動いた数を計算
		m_Flick.InputCheck();

		m_ScrollBar.CalcBarPos( m_Flick.pos.y );

		// Only scrolling is handled here and no row can be selected, so the result is always
		// false.
		return false;
	}


	// リストの作成
	// No:	表示位置
	// DataNo:	データ番号
	//
	private void CreateList( int No, int DataNo ) {
		// 位置決め
		Vector3 pos = ListPrefab.transform.position;
		pos.y = s_ListBasePosY - s_ListOfsY * ( No );

		GameObject obj;
		obj = (GameObject)GameObject.Instantiate( ListPrefab, pos, Quaternion.identity );
		obj.transform.parent = transform;

		// リストのデータ指定
		TeamRankingInfo info = RankingMain.manager.teamRankingInfo;
		TeamRankingData data = info.RankingData[DataNo];

		Tk2dUtil.SetText( obj, "Text_PCName ", data.TeamName );
		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( obj, "OnOff" ), false );

		tk2dSprite mySprite = CommonFunc.SearchChild( obj, "Icon_Team " ).GetComponent<tk2dSprite>();
		string iconName = string.Empty;

		tk2dSprite listBgSprite = CommonFunc.SearchChild( obj, "Btn_List" ).GetComponent<tk2dSprite>();
		tk2dSprite medalBgSprite = CommonFunc.SearchChild( obj, "Base_Color" ).GetComponent<tk2dSprite>();

		// Team numbers 0 to 9 pick an icon and colours. Team 0 colours only the medal base and
		// leaves the row background as in the prefab. Any other number leaves iconName empty and
		// both colours unchanged.
		switch( data.Team ) {
			// 黒
			case 0:
				iconName = "Icon_Black";
				medalBgSprite.color = new Color( 0f, 0f, 0f, 1f );
				break;

			// ピンク
			case 1:
				iconName = "Icon_Pink";
				listBgSprite.color = new Color( 1f, 0f, 1f, 1f );
				medalBgSprite.color = new Color( 1f, 0f, 1f, 1f );
				break;

			// 紫
			case 2:
				iconName = "Icon_Purple";
				// Color takes components from 0 to 1, so 90f/255f is the 0–255 value 90 scaled
				// down.
				listBgSprite.color = new Color( 90f/255f, 0f, 1f, 1f );
				medalBgSprite.color = new Color( 90f/255f, 0f, 1f, 1f );
				break;

			// 青
			case 3:
				iconName = "Icon_Blue";
				listBgSprite.color = new Color( 0f, 80f/255f, 1f, 1f );
				medalBgSprite.color = new Color( 0f, 80f/255f, 1f, 1f );
				break;

			// 水色
			case 4:
				iconName = "Icon_LightBlue";
				listBgSprite.color = new Color( 0f, 1f, 1f, 1f );
				medalBgSprite.color = new Color( 0f, 1f, 1f, 1f );
				break;

			// 緑
			case 5:
				iconName = "Icon_Green";
				listBgSprite.color = new Color( 0f, 190f/255f, 50f/255f, 1f );
				medalBgSprite.color = new Color( 0f, 190f/255f, 50f/255f, 1f );
				break;

			// 黄緑
			case 6:
				iconName = "Icon_YellowGreen";
				listBgSprite.color = new Color( 200f/255f, 1f, 0f, 1f );
				medalBgSprite.color = new Color( 200f/255f, 1f, 0f, 1f );
				break;
			
			// 黄
			case 7:
				iconName = "Icon_Yellow";
				listBgSprite.color = new Color( 1f, 190f/255f, 0f, 1f );
				medalBgSprite.color = new Color( 1f, 190f/255f, 0f, 1f );
				break;
			// オレンジ
			case 8:
				iconName = "Icon_Orange";
				listBgSprite.color = new Color( 1f, 130f/255f, 0f, 1f );
				medalBgSprite.color = new Color( 1f, 130f/255f, 0f, 1f );
				break;
			
			// 赤
			case 9:
				iconName = "Icon_Red";
				listBgSprite.color = new Color( 1f, 0f, 0f, 1f );
				medalBgSprite.color = new Color( 1f, 0f, 0f, 1f );
				break;
		}

		// Looks up the icon's sprite ID by name in the sprite's own collection.
		mySprite.spriteId = CommonFunc.SearchSpriteID( mySprite.Collection.spriteDefinitions, iconName );

		// 自分のチームだったら
		if( data.Team == info.MyTeam ) {
			// 自分のスコアをハイライト表示
			CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( obj, "Icon_MyTeam" ), true );
		}
		else {
			// Only the row whose team equals info.MyTeam shows Icon_MyTeam.
			CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( obj, "Icon_MyTeam" ), false );
		}


		// 順位決め
		Tk2dUtil.SetText( obj, "Text_01 ", string.Empty );
		// All four rank texts are cleared first, so only the slot chosen by the rank band below
		// shows text.
		Tk2dUtil.SetText( obj, "Text_02 ", string.Empty );
		Tk2dUtil.SetText( obj, "Text_03 ", string.Empty );
		Tk2dUtil.SetText( obj, "Text_04 ", string.Empty );

		tk2dSprite medal = CommonFunc.SearchChild( obj, "Icon_Medal" ).GetComponent<tk2dSprite>();

		// Ranks up to 3 use Text_01, and the medal sprite is swapped only for ranks 2 and 3, so
		// rank 1 keeps the prefab's sprite. Ranks 4 to 10 use Text_02 with Icon_Ranking04. Ranks
		// 11 to 100 and ranks above 100 hide the medal and use Text_03 and Text_04.
		if( data.Rank <= 3 ) {
			// 第2位メダル
			if( data.Rank == 2 ) {
				medal.spriteId = CommonFunc.SearchSpriteID( medal.Collection.spriteDefinitions, "Icon_Ranking02" );
			}
			// 第3位メダル
			else if( data.Rank == 3 ) {
				medal.spriteId = CommonFunc.SearchSpriteID( medal.Collection.spriteDefinitions, "Icon_Ranking03" );
			}

			Tk2dUtil.SetText( obj, "Text_01 ", string.Format( AllText.GetString( AllText.CommonRanking ), data.Rank ) );
		}
		else if( data.Rank <= 10 ) {
			medal.spriteId = CommonFunc.SearchSpriteID( medal.Collection.spriteDefinitions, "Icon_Ranking04" );

			Tk2dUtil.SetText( obj, "Text_02 ", string.Format( AllText.GetString( AllText.CommonRanking ), data.Rank ) );
		}
		// 100位以下
		else if( data.Rank <= 100 ) {
			CommonFunc.SetActive( medal.gameObject, false );

			Tk2dUtil.SetText( obj, "Text_03 ", string.Format( AllText.GetString( AllText.CommonRanking ), data.Rank ) );
		}
		// それ以下
		else {
			CommonFunc.SetActive( medal.gameObject, false );

			Tk2dUtil.SetText( obj, "Text_04 ", string.Format( AllText.GetString( AllText.CommonRanking ), data.Rank ) );
		}

		// The score and the ranking's unit name are shown in separate texts.
		Tk2dUtil.SetText( obj, "Text_05 ", data.Score.ToString() );
		Tk2dUtil.SetText( obj, "Text_06 ", info.RankingUnitName );

		m_List[No] = obj;
	}


	void Update () {
		if( m_ExecCoroutine == true ) {
			return;
		}


		// 動いたデータ数分作り直し

		// 上から下に戻す
		while( m_Flick.listOfsY < m_Ofs ) {
			// For each step the flick offset falls below m_Ofs, the bottom row is destroyed, the
			// rows shift down, and slot 0 is rebuilt from RankingData[m_Ofs]. Unlike the award
			// window, DataNo indexes the data directly.
			m_Ofs--;

			// 最後を消して
			Destroy( m_List[s_ListNum - 1] );

			// 移して
			for( int j=( s_ListNum - 1 ); 0<j; j-- ) {
				m_List[j] = m_List[( j - 1 )];
			}

			// 新規作成
			CreateList( 0, ( m_Ofs ) );
		}

		// 下から上に戻す
		while( m_Flick.listOfsY > m_Ofs ) {
			// The reverse case: slot 0 is destroyed, the rows shift up, and slot 9 is rebuilt from
			// RankingData[m_Ofs + 9].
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
				// Example: slot 0 with m_Ofs 1 and flick y 0.22 sits at 0.485 - 0.22 + 0.22 =
				// 0.485.
				pos.y += ( i + m_Ofs ) * -s_ListOfsY + m_Flick.pos.y;
				m_List[i].transform.position = pos;
			}
		}
	}
}
