/*
 * Shows one scrollable page of a ranking as ten reusable row objects plus page navigation. Create
 * builds the window, chooses the page that holds my rank and calls PageCreate. PageCreate sets the
 * data window, rebuilds the rows through ListCreate and CreateList, and refreshes the bottom bar.
 * The caller polls InputCheck, which opens another user's profile from a row or changes page,
 * first downloading a new data block through WaitRankingDownLoad when RankingMain.manager reports
 * one is needed. Update recycles rows as the flick offset changes and repositions them every
 * frame, but pauses while a download runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingWindow : MonoBehaviour
{
	/// <summary>
	/// Rows per page; page changes also multiply by it to get the first entry they ask the manager
	/// for.
	/// </summary>
	private const int c_DataNum = 10;
	/// <summary>
	/// Number of rows the current page really holds; PageCreate shrinks it on the last page.
	/// </summary>
	private int m_DataNum = c_DataNum;

	public GameObject WindowBasePrefab;
	public GameObject BottomMaskPrefab;
	public GameObject ListPrefab;
	public MonsterThumnailManager MonsterThumnailManagerPrefab;
	public MobageThumnailManager MobageThumnailManagerPrefab;

	private static float s_ListBasePosY = 0.485f;	//リストの先頭(10位)
	private static float s_ListOfsY = 0.22f;		//リスト間のオフセット
	private static int s_ListNum = 10;			//描画リストの数

	private GameObject m_Base;		//１ページ分の器
	private GameObject m_Bottom;	//ボトム
	private GameObject [] m_List;	//リスト

	private int [] m_RequestNo;		//モンスター描画リクエスト通し番号
	private int [] m_MobageReqID;	//Mobage描画リクエスト通し番号

	private CommonFlick m_Flick;
	private CommonUIScrollBar m_ScrollBar;

	//ボタン
	public enum eButton
	{
		Back = 0,
		Next,
		MyRank,
		Max,
	}
	private CommonUIButton [] m_Button;
	private CommonUIButton [] m_ListButton;	//リスト切り替え用ボタン

	//ページ関連
	private int m_Page;		//現在のページ
	private int m_PageMax;	//ページの数

	//オフセット
	private int m_Ofs;

	//DataBase
	private int m_DataHead;	//データベースの先頭
	private int m_DataMax;	//ランキングデータの総数

	/// <summary>
	/// Set while WaitRankingDownLoad runs; Update returns early then, so rows are not recycled or
	/// moved while the data block is being replaced.
	/// </summary>
	private bool m_ExecCoroutine;

	//モンスターアイコン
	private MonsterThumnailManager m_MonsterThumnailManager;
	private MobageThumnailManager m_MobageThumnailManager;


	/// <summary>
	/// Zero-based page holding my rank, e.g. rank 25 with 10 rows per page gives page 2; a rank of 0
	/// or below gives page 0.
	/// </summary>
	int GetMyRankPage()
	{
		if ( 0 < RankingMain.manager.rankingMyRank)
		{
			return (RankingMain.manager.rankingMyRank - 1) / s_ListNum;
		}
		return 0;
	}

	//生成
	public void Create()
	{
		//ImemThumnail
		m_MonsterThumnailManager = Object.Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
		m_MonsterThumnailManager.transform.parent = transform;
		//Mobage
		m_MobageThumnailManager = Object.Instantiate(MobageThumnailManagerPrefab) as MobageThumnailManager;
		m_MobageThumnailManager.transform.parent = transform;

		m_DataMax = RankingMain.manager.rankingDataLength;

		//ページ数
		m_Page = GetMyRankPage();
		// Zero-based index of the last page. For example, 25 entries give (25-1)/10 = 2, that is
		// three pages, and 0 entries give 0 because integer division truncates toward zero.
		m_PageMax = (m_DataMax - 1) / s_ListNum;

		//フリック
		m_Flick = gameObject.AddComponent<CommonFlick>();
		// Gives the flick the same row spacing of 0.22 that CreateList and Update use to place
		// rows.
		m_Flick.posToOfsY = s_ListOfsY;

		//共通のWindow
		m_Base = Object.Instantiate(WindowBasePrefab) as GameObject;
		m_Base.transform.parent = transform;
		//スクロールバー
		m_ScrollBar = CommonFunc.SearchChild(m_Base,"scroll_barB ").AddComponent<CommonUIScrollBar>();

		//ボタン
		m_Button = new CommonUIButton[(int)eButton.Max];
		//Title
		Tk2dUtil.SetText(m_Base,"Text_Midashi ",RankingMain.manager.rankingInfo.RankingName);
		//帯
		Tk2dUtil.SetText(m_Base,"Text_01",AllText.GetString(AllText.EventBattleYourRank));
		//自分のランキングへ移動ボタン
		GameObject YourRank = CommonFunc.SearchChild(m_Base,"Btn_YourHome");
		GameObject YourRankPush = CommonFunc.SearchChild(YourRank,"Btn_Push");
		m_Button[(int)eButton.MyRank] = new CommonUIButton();
		m_Button[(int)eButton.MyRank].Create(RankingMain.guiCamera,YourRankPush,null,YourRank);
		//ページ
		GameObject Page = CommonFunc.SearchChild(m_Base,"Base_Page");
		// Only a negative rank counts as unranked; zero or above fills the format with the total
		// entry count and my rank.
		if (RankingMain.manager.rankingMyRank < 0)
		{
			//ランク外
			Tk2dUtil.SetText(Page,"Text_02",AllText.GetString(AllText.RankingOut));
		}
		else
		{
			Tk2dUtil.SetText(Page,"Text_02",string.Format(AllText.GetString(AllText.EventBattleRanking)
													,m_DataMax
													,RankingMain.manager.rankingMyRank));
		}

		//生成
		PageCreate();

		//依頼主画像
		CommonFunc.SearchChildAndRenderEnabled(gameObject, "BossImage001", false);

		// The requester image starts hidden and loads asynchronously; the coroutine attaches it
		// once BannerManager reports this load ID finished.
		int LoadID = BannerManager.instance.AddLoadData(RankingMain.manager.rankingInfo.RankingImgURL,
														RankingMain.manager.rankingInfo.RankingImgVer);
		StartCoroutine(LoadOfferImg(LoadID));
	}

	IEnumerator LoadOfferImg(int LoadID)
	{
		// Polls once per frame until the banner load completes.
		while(!BannerManager.instance.CheckLoad(LoadID))
		{
			yield return 0;
		}
		
		GameObject Parent = CommonFunc.SearchChild(gameObject, "BossImage001");
		GameObject Obj = BannerManager.instance.CreateObj(LoadID);
		
		Obj.transform.parent = Parent.transform;
		// Zeroes the local position and rotation so the image sits exactly on the BossImage001
		// anchor.
		CommonFunc.LocalPosAndRotIsZero(Obj);
	}

	//ページ作成
	public void PageCreate()
	{
		//データベースのサイズ調整
		m_DataHead = (m_Page * s_ListNum) - RankingMain.manager.dataHead;

		//最後のページで空きが出来ないように
		m_DataNum = c_DataNum;
		// m_DataHead, set above, turns the page's first global entry into an index inside the
		// block the manager holds, which starts at manager.dataHead. The last page is trimmed:
		// with 25 entries, page 2 starts at 20 and 20+10 > 25, so only 5 rows are shown.
		if ( m_DataMax < ((m_Page * s_ListNum) + m_DataNum))
		{
			m_DataNum = m_DataMax - (m_Page * s_ListNum);
		}

		//リスト作成
		ListCreate();

		//ボトム作成
		BottomCreate();
	}

	//リスト作成
	public void ListCreate()
	{
		// Scrolling restarts at the top of the rebuilt list.
		m_Flick.pos = Vector2.zero;
		// The flick range grows with the row count. Ten rows give (10-10+4)*0.22 = 0.88; a short
		// page, such as 5 rows, gives a negative product, which is passed with 0 to
		// CommonFunc.ReturnBig.
		m_Flick.max = new Vector2( 0,CommonFunc.ReturnBig(0, ((m_DataNum - s_ListNum + 4) * s_ListOfsY)));
		m_Flick.listOfsYMax = 0;		//0は制限なし
		m_ScrollBar.Create(0.009393618f,-0.009431559f,m_Flick.max.y);

		//リスト作成
		if ( null == m_List)
		{
			// The arrays are allocated once with ten slots and reused for every page.
			m_List = new GameObject [s_ListNum];
			m_RequestNo = new int[s_ListNum];	//猶予がないので、作りなおした時は-1
			m_MobageReqID = new int[s_ListNum];	//猶予がないので、作りなおした時は-1
			m_ListButton = new CommonUIButton[s_ListNum];
		}
		for (int i = 0; i < s_ListNum; i++)
		{
			if ( null != m_List[i])
			{
				// Old rows are destroyed together with their thumbnail requests, so the requests
				// are released along with the rows.
				Object.Destroy(m_List[i]);
				m_List[i] = null;
				//猶予がないので削除
				m_MonsterThumnailManager.DeleteRequest( m_RequestNo[i] );
				m_MobageThumnailManager.DeleteRequest( m_MobageReqID[i] );
			}
			m_RequestNo[i] = -1;
		}
		// Row i is filled from page entry i, that is, data index m_DataHead + i.
		for (int i = 0; i < m_DataNum; i++)	//ダミー込みの数
		{
			CreateList(i,i);
		}
	}

	//ボトム作成
	public void BottomCreate()
	{
		// The bottom bar is created once and reused; only its buttons and page text change from
		// page to page.
		if ( null == m_Bottom)
		{
			//ボトム作成
			m_Bottom = Object.Instantiate(BottomMaskPrefab) as GameObject;
			m_Bottom.transform.parent = transform;
		}

		//戻るボタン
		GameObject BackBtn = CommonFunc.SearchChild(m_Bottom,"Btn_01 ");
		if (0 != m_Page)
		{
			// A button object is created only when it is missing, so repeated PageCreate calls on
			// later pages keep the existing one. On the first page it is set to null and hidden,
			// so InputCheck skips it.
			if (null == m_Button[(int)eButton.Back])
			{
				CommonFunc.SetActive(BackBtn,true);
				GameObject BackBtnPush = CommonFunc.SearchChild(BackBtn,"Btn_Push01 ");
				m_Button[(int)eButton.Back] = new CommonUIButton();
				m_Button[(int)eButton.Back].Create(RankingMain.guiCamera,BackBtnPush,null,BackBtn);
			}
		}
		else
		{
			m_Button[(int)eButton.Back] = null;
			CommonFunc.SetActive(BackBtn,false);
		}

		//次ページボタン
		GameObject NextBtn = CommonFunc.SearchChild(m_Bottom,"Btn_02 ");
		// Next exists only before the last page; with m_PageMax 2 it shows on pages 0 and 1.
		if (m_Page < m_PageMax)
		{
			if (null == m_Button[(int)eButton.Next])
			{
				CommonFunc.SetActive(NextBtn,true);
				GameObject NextBtnPush = CommonFunc.SearchChild(NextBtn,"Btn_Push01 ");
				m_Button[(int)eButton.Next] = new CommonUIButton();
				m_Button[(int)eButton.Next].Create(RankingMain.guiCamera,NextBtnPush,null,NextBtn);
			}
		}
		else
		{
			m_Button[(int)eButton.Next] = null;
			CommonFunc.SetActive(NextBtn,false);
		}

		//ページ
		Tk2dUtil.SetText(m_Bottom,"Text_Page",(m_Page + 1).ToString() + "/"
												+ (m_PageMax + 1).ToString());
	}

	/// <summary>
	/// Returns true only when a row press opened another user's window; every page button returns
	/// false after starting its page change.
	/// </summary>
	public bool InputCheck()
	{
		// Feeds touch input to the flick first, so the scroll bar and the row hit tests use this
		// frame's position.
		m_Flick.InputCheck();
		m_ScrollBar.CalcBarPos(m_Flick.pos.y);

		//リストのボタンチェック
		for (int i = 0; i < s_ListNum; i++)
		{
			if (null == m_List[i])
			{
				continue;
			}
			if ( null == m_ListButton[i])
			{
				continue;
			}
			// Rows outside the visible band, with a world Y above 0.6 or below -0.75, are ignored,
			// so rows that have scrolled off cannot be tapped.
			if (( 0.6f < m_List[i].transform.position.y)
				|| (m_List[i].transform.position.y < -0.75f))
			{
				//描画レンジ外は飛ばす
				continue;
			}
			// After scrolling, slot i shows page entry m_Ofs + i (see Update), so the row's data
			// is read at m_DataHead + m_Ofs + i. Pressing your own row does nothing.
			if ( m_ListButton[i].HitCheck(true))
			{
				//押されたリストの処理
				RankingData Data = RankingMain.manager.rankingData[(m_DataHead) + m_Ofs + i];
				int UserID = Data.UserID;
				if (UserID == UserStatus.systemInfo.UserID)
				{
					continue;
				}

				//ウィンドウ開く
				if (FriendListUtil.CraeteOtherUserIdObj(UserID))
				{
					return true;
				}
			}
		}

		if (null == m_Button)
		{
			return false;
		}
		// At most one page button is handled per call, because each case returns once it has
		// started the page change.
		for (int i = 0; i < (int)eButton.Max; i++)
		{
			if (null == m_Button[i])
			{
				continue;
			}
			if ( !m_Button[i].HitCheck(true))
			{
				continue;
			}

			//ボタンを押していたら
			switch(i)
			{
				case (int)eButton.Back:
				{
					// Back exists only when the page is above 0, because BottomCreate removes it
					// on page 0, so the decremented page stays at 0 or above.
					m_Page--;
					//ランキングデータロード
					if(RankingMain.manager.CheckDownLoad(m_Page * c_DataNum))
					{
						StartCoroutine(WaitRankingDownLoad((m_Page / c_DataNum) * c_DataNum * c_DataNum));
					}
					else
					{
						//ページ作る
						PageCreate();
					}
				}
				return false;
				case (int)eButton.Next:
				{
					// Next exists only while m_Page < m_PageMax, so the incremented page stays in
					// range. If the manager reports that entries from m_Page*10 must be fetched,
					// they are downloaded before rebuilding; otherwise the page is rebuilt at
					// once.
					m_Page++;
					//ランキングデータロード
					if(RankingMain.manager.CheckDownLoad(m_Page * c_DataNum))
					{
						StartCoroutine(WaitRankingDownLoad(m_Page * c_DataNum));
					}
					else
					{
						//ページ作る
						PageCreate();
					}
				}
				return false;
				case (int)eButton.MyRank:
				{
					m_Page = GetMyRankPage();	//自分のランクのページにして
					//ランキングデータロード
					if(RankingMain.manager.CheckDownLoad(m_Page * c_DataNum))
					{
						StartCoroutine(WaitRankingDownLoad(m_Page * c_DataNum));
					}
					else
					{
						//ページ作る
						PageCreate();
					}
				}
				return false;
			}
		}
		return false;
	}

	//ランキングデータのロードWait
	IEnumerator WaitRankingDownLoad(int DataHead)
	{
		// Shows the busy indicator and blocks Update until the request finishes; the manager's
		// isExec is polled once per frame.
		CircleIndicator.SetEnable(true);
		m_ExecCoroutine = true;
		RankingMain.manager.RequestRanking(DataHead);
		while (RankingMain.manager.isExec)
		{
			yield return 0;
		}
		// The total count and the last page are read again after the download, then the page is
		// rebuilt against the new block.
		m_DataMax = RankingMain.manager.rankingDataLength;
		m_PageMax = (m_DataMax - 1) / s_ListNum;
		PageCreate();
		m_ExecCoroutine = false;
		CircleIndicator.SetEnable(false);
	}

	//リスト作成
	private void CreateList(int No,int DataNo)
	{
		//位置とObj
		Vector3 Pos = ListPrefab.transform.position;
		// Initial Y for slot No. For example, slot 3 gives 0.485 - 0.66 = -0.175. Update
		// overwrites it every frame and adds the scroll offset.
		Pos.y = s_ListBasePosY - (s_ListOfsY * No);
		GameObject Obj = Object.Instantiate(ListPrefab, Pos, Quaternion.identity) as GameObject;
		Obj.transform.parent = transform;

		//データ
		RankingData Data = RankingMain.manager.rankingData[m_DataHead + DataNo];
		// DataNo counts from the page's first entry, so the absolute index is m_DataHead + DataNo.
		MonsterData MDat = MonsterTbl.Instance.GetData(Data.MonsterType);

		//プレイヤー名
		Tk2dUtil.SetText(Obj,"Text_PCName ",Data.PlayerName);

		//モンスター名
		Tk2dUtil.SetText(Obj,"Text_MonsterName",
			MonsterTbl.Instance.GetMonsterName(Data.MonsterType,Data.MonsterOPHead,Data.MonsterOPTail));

		//ランク表示
		Tk2dUtil.SetText(Obj, "Text_Rank", "Rank" + Data.PlayerRank.ToString());

		//モンスター数
		Tk2dUtil.SetText(Obj,"Text_06",AllText.GetString(AllText.EventBattleMonsterNum));

		//サムネイル作成
		//PlayerAvater
		GameObject Dammy_PC = CommonFunc.SearchChild(Obj,"Dammy_PC");
		// Request IDs are stored per slot so that ListCreate and Update can delete them when the
		// row is discarded.
		m_MobageReqID[No] = m_MobageThumnailManager.Request(Dammy_PC, Data.MobageID);

		//下敷き
		GameObject Bace_Monster = CommonFunc.SearchChild(Obj,"Base_Monster");
		tk2dSprite Sprite = Bace_Monster.GetComponent<tk2dSprite>();
		// The background frame sprite is chosen from the monster's rarity, and the monster
		// thumbnail is then requested onto that same sprite object.
		Sprite.spriteId = CommonFunc.SearchSpriteID(Sprite.Collection.spriteDefinitions,
												MonsterPortraitBG.GetSpriteNameRarityGousei(MDat.Rarity));
		m_RequestNo[No] = m_MonsterThumnailManager.Request(Sprite.gameObject,
															Data.MonsterType,
															Data.equipArray );

		//メダル
		Tk2dUtil.SetText(Obj,"Text_01 ",string.Empty);
		Tk2dUtil.SetText(Obj,"Text_02 ",string.Empty);
		Tk2dUtil.SetText(Obj,"Text_03 ",string.Empty);
		Tk2dUtil.SetText(Obj,"Text_04 ",string.Empty);
		//アイコン
		tk2dSprite MedalSpr = CommonFunc.SearchChild(Obj,"Icon_Medal").GetComponent<tk2dSprite>();
		// All four rank texts were cleared above. Exactly one is filled below according to the
		// rank tier, and each tier also sets the row color.
		tk2dSprite ListSpr = CommonFunc.SearchChild(Obj,"Btn_List").GetComponent<tk2dSprite>();
		//１位はエラーなので、2位3位のみ
		if ( Data.Rank <= 3)
		{
			//2位
			if ( 2 == Data.Rank)
			{
				// Ranks 2 and 3 get their own medal and color. Any other rank of 3 or below keeps
				// the prefab's medal and color and only gets the rank text.
				MedalSpr.spriteId = CommonFunc.SearchSpriteID(MedalSpr.Collection.spriteDefinitions,"Icon_Ranking02");
				ListSpr.color = new Color(1.0f,0.509804f,0.0f,1.0f);
			}
			//3位
			else if ( 3 == Data.Rank)
			{
				MedalSpr.spriteId = CommonFunc.SearchSpriteID(MedalSpr.Collection.spriteDefinitions,"Icon_Ranking03");
				ListSpr.color = new Color(1.0f,0.882353f,0.745098f,1.0f);
			}
			Tk2dUtil.SetText(Obj,"Text_01 ",string.Format(AllText.GetString(AllText.CommonRanking),Data.Rank));
		}
		//10位入賞
		else if ( Data.Rank <= c_DataNum)
		{
			// Ranks 4 to 10 share one medal and one color.
			MedalSpr.spriteId = CommonFunc.SearchSpriteID(MedalSpr.Collection.spriteDefinitions,"Icon_Ranking04");
			Tk2dUtil.SetText(Obj,"Text_02 ",string.Format(AllText.GetString(AllText.CommonRanking),Data.Rank));
			ListSpr.color = new Color(0.0f,0.588235f,1.0f,1.0f);
		}
		else if ( Data.Rank <= 100)
		{
			//メダルを消す
			CommonFunc.SetActive(MedalSpr.gameObject,false);
			// Ranks 11 to 100, and all ranks above them, hide the medal and differ only in text
			// slot and color.
			Tk2dUtil.SetText(Obj,"Text_03 ",string.Format(AllText.GetString(AllText.CommonRanking),Data.Rank));
			ListSpr.color = new Color(0.0f,0.45098f,0.392157f,1.0f);
		}
		else
		{
			//メダルを消す
			CommonFunc.SetActive(MedalSpr.gameObject,false);
			Tk2dUtil.SetText(Obj,"Text_04 ",string.Format(AllText.GetString(AllText.CommonRanking),Data.Rank));
			ListSpr.color = new Color(0.686275f,0.54902f,1.0f,1.0f);
		}

		//チームアイコン
		tk2dSprite TeamIcon = CommonFunc.SearchChild(Obj, "Icon_Team").GetComponent<tk2dSprite>();
		// A negative team hides the icon; values 0 to 9 each pick a colored icon.
		if (Data.Team < 0)
		{
			//チーム名がない場合は非表示
			CommonFunc.SetActive(TeamIcon.gameObject, false);
		}
		else
		{
			string IconName = string.Empty;
			switch (Data.Team)
			{
			case 0:
				IconName = "Icon_Black";
				break;
			case 1:
				IconName = "Icon_Pink";
				break;
			case 2:
				IconName = "Icon_Purple";
				break;
			case 3:
				IconName = "Icon_Blue";
				break;
			case 4:
				IconName = "Icon_LightBlue";
				break;
			case 5:
				IconName = "Icon_Green";
				break;
			case 6:
				IconName = "Icon_YellowGreen";
				break;
			case 7:
				IconName = "Icon_Yellow";
				break;
			case 8:
				IconName = "Icon_Orange";
				break;
			case 9:
				IconName = "Icon_Red";
				break;
			}
			TeamIcon.spriteId = CommonFunc.SearchSpriteID(TeamIcon.Collection.spriteDefinitions, IconName);
		}
		

		//Score
		Tk2dUtil.SetText(Obj,"Text_05 ", Data.Score.ToString());
		Tk2dUtil.SetText(Obj,"Text_06 ", RankingMain.manager.rankingInfo.RankingUnitName);

		//重なったText
		GameObject TextPCName = CommonFunc.SearchChild(Obj,"Text_PCName");

		//ボタン
		m_ListButton[No] = new CommonUIButton();
		// The row button reacts to both the monster background and the player name object, using
		// the Flash type.
		m_ListButton[No].Create(RankingMain.guiCamera, null, null,
							new GameObject[2]{Sprite.gameObject, TextPCName},
							CommonUIButton.eType.Flash);

		m_List[No] = Obj;
	}

	void Update()
	{
		// While a download runs the data block may be replaced, so recycling, positioning and
		// button updates wait.
		if (m_ExecCoroutine)
		{
			return;
		}

		// Recycles rows one step at a time until m_Ofs matches the flick's row offset. Scrolling
		// back destroys the last slot, shifts the slots down and rebuilds slot 0 from page entry
		// m_Ofs.
		while (m_Ofs > m_Flick.listOfsY) 
		{
			m_Ofs--;
			//リストの更新
			Destroy(m_List[s_ListNum-1]);
			m_MonsterThumnailManager.DeleteRequest( m_RequestNo[s_ListNum-1] );
			m_MobageThumnailManager.DeleteRequest( m_MobageReqID[s_ListNum-1] );
			for (int i = s_ListNum - 1; 0 < i; i--)
			{
				m_List[i] = m_List[i-1];
				m_RequestNo[i] = m_RequestNo[i-1];
				m_MobageReqID[i] = m_MobageReqID[i-1];
				m_ListButton[i] = m_ListButton[i-1];
			}
			CreateList(0,m_Ofs);
		}
		// Scrolling forward destroys slot 0, shifts the slots up and rebuilds slot 9 from page
		// entry 10 + m_Ofs - 1. For example, m_Ofs going from 0 to 1 loads entry 10.
		while (m_Ofs < m_Flick.listOfsY)
		{
			m_Ofs++;
			//リストの更新
			Destroy(m_List[0].gameObject);
			m_MonsterThumnailManager.DeleteRequest( m_RequestNo[0] );
			m_MobageThumnailManager.DeleteRequest( m_MobageReqID[0] );
			for (int i = 1; i < s_ListNum; i++)
			{
				m_List[i-1] = m_List[i];
				m_RequestNo[i-1] = m_RequestNo[i];
				m_MobageReqID[i-1] = m_MobageReqID[i];
				m_ListButton[i-1] = m_ListButton[i];
			}
			CreateList(s_ListNum-1,s_ListNum + m_Ofs - 1);
		}

		//リストの切り替え処理
		for (int i = 0; i < s_ListNum; i++)
		{
			if ( null != m_List[i])
			{
				// Each slot is placed by its page position i + m_Ofs plus the flick's Y. For
				// example, i = 0, m_Ofs = 1 and flick Y 0.22 give 0.485 - 0.22 + 0.22 = 0.485.
				Vector3 Pos = ListPrefab.transform.position;
				Pos.y = s_ListBasePosY;
				Pos.y += ((i + m_Ofs) * -s_ListOfsY)
						+ m_Flick.pos.y;
				m_List[i].transform.position = Pos;
			}
		}

		//ボタン
		if (null == m_Button)
		{
			return;
		}
		for (int i = 0; i < (int)eButton.Max; i++)
		{
			if (null == m_Button[i])
			{
				continue;
			}
			// Passes the frame time to each page button that currently exists.
			m_Button[i].Exec(Time.deltaTime);
		}
	}
}
