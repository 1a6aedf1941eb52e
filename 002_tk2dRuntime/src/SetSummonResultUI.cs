/*
 * Shows the results of a summon as a scrolling list of monsters and items, with a retry button,
 * home and back buttons, a flick scroller and a scroll bar. Create builds everything and must run
 * before Update does anything. Rows are spaced 0.2 units apart and at most nine exist at a time.
 * The first nine are built at creation, and Update builds rows entering the visible range and
 * destroys rows leaving it as the flick offset changes. The owner polls isRetryCheck,
 * isReturnHome, isBackSelectSummon and ListInputCheck for input.
 */
using UnityEngine;

/*
 * 召喚結果リスト表示クラス.
 */
public class SetSummonResultUI : MonoBehaviour
{
	/*
	 * インスペクタ設定項目
	 */
	private const int c_ListViewMax = 9;		// 画面内に表示できる召喚結果リスト数.
	public GameObject			MainWindowPrefab;			// 召喚セレクトメインウィンドウ.
	public GameObject			ItemListPrefab;				// 召喚結果項目リスト.
	public MonsterThumnailManager	MonsterThumnailManagerPrefab;	// モンスターサムネイル管理クラスプレハブ.
	public CommonHomeButton		CommonHomeButtonPrefab;		// ホームボタンプレハブ.
	
	/*
	 * メンバ変数.
	 */
	private Camera					m_GUICamera;				// GUICamera.
	private MonsterThumnailManager	m_MonsterThumnailManager;	// モンスターサムネイル管理クラス.
	private GameObject			m_MainWindow;				// メインウィンドウインスタンス.
	private GameObject			m_ListParent;				// リスト親ゲームオブジェクト.
	private GameObject[]			m_List;						// 召喚結果リストインスタンス.
	/// <summary>
	/// Thumbnail request number per row, set to -1 when the row is destroyed.
	/// </summary>
	private int[]					m_RequestNo;				// モンスターサムネイルインスタンス番号.
	private CommonUIButton[]		m_ListButton;				// 召喚結果リストに割り当てたボタン.
	private CommonUIButton		m_RetryButton;				// 「もう一回」ボタン.
	private CommonHomeButton		m_HomeButton;				// ホームボタン管理インスタンス.
	private CommonFlick			m_Flick;					// フリック処理.
	private CommonUIScrollBar		m_Scroll;					// スクロールバー処理.
	private bool					m_isCreate;					// 生成済みかどうか.
	/// <summary>
	/// Flick row offset the current rows were built for; it starts at 0, matching the first nine
	/// rows built in CreateMainWindow.
	/// </summary>
	public int						m_Ofs;						// 一覧縁で使用している先頭位置.
	
	/*
	 * 生成.
	 */
	public void Create(Camera GUICamera)
	{
		m_GUICamera = GUICamera;
		// サムネイル管理クラス生成.
		m_MonsterThumnailManager = (MonsterThumnailManager)Instantiate(MonsterThumnailManagerPrefab);
		m_MonsterThumnailManager.transform.parent = this.transform;
		// メインウィンドウ.
		CreateMainWindow();
		
		m_isCreate = true;
	}
	
	/*
	 * メインウィンドウ生成.
	 */
	private void CreateMainWindow()
	{
		// メインウィンドウ生成.
		m_MainWindow = Instantiate(MainWindowPrefab) as GameObject;
		m_MainWindow.transform.parent = this.gameObject.transform;
		
		// 押下後のテキスト切り替え.
		Tk2dUtil.SetText(m_MainWindow, "Text_Btn", AllText.GetString(AllText.SummonContinueSP_BtnRetry));
		
		// ルーレットテーブル取得.
		LotTblData lot = MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType);
		
		GameObject RetryBtn = CommonFunc.SearchChild(m_MainWindow, "Btn_03 ");
		GameObject RetryPush = CommonFunc.SearchChildAndActive(RetryBtn, "Btn_Push01 ", false);
		
		// ボタン
		if (MonsterLotManager.instance.CanLot(lot.ID))
		{
			// 召喚可
			m_RetryButton = new CommonUIButton();
			m_RetryButton.Create(m_GUICamera, RetryPush, null, RetryBtn);
		}
		else
		{
			tk2dSprite tex = RetryBtn.GetComponent<tk2dSprite>();
			tex.color = new Color(1.0f, 1.0f, 1.0f, 0.498039216f);		
		}
		m_HomeButton = (CommonHomeButton)Instantiate(CommonHomeButtonPrefab);
		m_HomeButton.gameObject.transform.parent = m_MainWindow.transform;
		m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton, m_GUICamera);
		
		// 召喚結果部分
		GameObject Item = CommonFunc.SearchChild(m_MainWindow, "Base_Item ");
		Tk2dUtil.SetText(Item, "Text_AllItem", MonsterLotManager.itemNum.ToString() + "/" + MonsterLotManager.storageMax.ToString());
		
		// 項目群親生成.
		m_ListParent = new GameObject("ListParent");
		m_ListParent.transform.parent = m_MainWindow.transform;
		
		// 項目生成.
		MonsterLotData[] data = MonsterLotManager.monsterLotDataArr;
		// The arrays are sized for every result, but only the first nine rows are built here;
		// Update fills in the others.
		m_List = new GameObject[data.Length];
		// ボタン.
		m_ListButton = new CommonUIButton[data.Length];
		m_RequestNo = new int[data.Length];
		for (int i=0; i<c_ListViewMax && i < data.Length; i++) {
			// Rows with an index below MinRarityNum get the guaranteed-rarity highlight.
			if (i < lot.MinRarityNum) { CreateList(i, data[i], true, lot.MinRarity); }
			else					 { CreateList(i, data[i], false, lot.MinRarity);}
		}
		
		// コストタイプによって画像を変える.
		if (lot.CostType == 0)
		{
			GameObject Pict = CommonFunc.SearchChild(m_MainWindow, "Pict ");
			tk2dSprite sprite = Pict.GetComponent<tk2dSprite>();
			sprite.spriteId = (int)sprite.GetSpriteIdByName("Pict_11NorGacya");
		}
		
		// Flick処理.
		m_Flick = this.gameObject.AddComponent<CommonFlick>();
		m_Flick.min = Vector2.zero;
		// The scroll range is (count - 9 + 2) * 0.2, floored at 0; for example, 20 results give a
		// maximum of 2.2 units and a row offset limit of 11.
		m_Flick.max = new Vector2(0.0f, CommonFunc.ReturnBig((data.Length-c_ListViewMax+2)*0.2f, 0.0f));
		m_Flick.posToOfsY = 0.2f;
		m_Flick.listOfsYMax = (int)CommonFunc.ReturnBig(data.Length - c_ListViewMax, 0);
		
		// スクロールバー.
		GameObject scroll = CommonFunc.SearchChild(this.gameObject, "scroll_barB ");
		m_Scroll = scroll.AddComponent<CommonUIScrollBar>();
		m_Scroll.Create(0.009321304f, -0.009319733f, CommonFunc.ReturnBig((data.Length-c_ListViewMax+2)*0.2f, 0));
	}
	
	/*
	 * 召喚結果リスト生成.
	 */
	private void CreateList(int No, MonsterLotData Data, bool isMinRaritySupport, int MinRaritySupport)
	{
		string[] SprName = {
			"MonsterBtnB",	// トラ.
			"MonsterBtnF",	// ヒョウ.
			"MonsterBtnE",	// シャチ.
			"MonsterBtnC",	// ヒツジ.
			"MonsterBtnD",	// サイ.
			"MonsterBtnA",	// ラクダ.
		};
		string[] RaritySprName = {
			"Icon_GacyaMonsteC",    // C.
			"Icon_GacyaMonsteUC",   // UC.
			"Icon_GacyaMonsteR",    // R.
			"Icon_GacyaMonsteSR",   // SR.
			"Icon_GacyaMonsteL",    // L.
		};
		
		GameObject list = Instantiate(ItemListPrefab) as GameObject;
		Vector3 pos = list.transform.position;
		// Places row No 0.2 * No below the prefab position, offset by the list parent's current y,
		// so rows built after scrolling line up with existing ones; for example, row 3 with the
		// parent at 0.4 moves down 0.2.
		pos.y -= 0.2f*No - m_ListParent.transform.position.y;
		list.transform.position = pos;
		list.transform.parent = m_ListParent.transform;
		// 確定テキスト.
		switch (MinRaritySupport)
		{
		case 2: Tk2dUtil.SetText(list, "Text_R", AllText.GetString(AllText.SummonContinueSP_R)); break;
		case 3: Tk2dUtil.SetText(list, "Text_R", AllText.GetString(AllText.SummonContinueSP_SR)); break;
		case 4: Tk2dUtil.SetText(list, "Text_R", AllText.GetString(AllText.SummonContinueSP_L)); break;
		}
		Tk2dUtil.SetText(list, "Text_Btn", AllText.GetString(AllText.SummonContinueSP_BtnLook));
		
		// 確定部分を表示させる.
		if (isMinRaritySupport)
		{
			GameObject windowBase = CommonFunc.SearchChild(list, "WindowB_Base01 ");
			windowBase.GetComponent<tk2dSprite>().color = new Color(1.0f, 0.6078432f, 0f ,1f);
		}
		else
		{
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(list, "Base_R01 "), false);
		}
		
		// ボタン.
		GameObject lookBtn = CommonFunc.SearchChild(list, "Btn_Green ");
		GameObject pushBtn = CommonFunc.SearchChildAndActive(lookBtn, "Btn_Push ", false);
		m_ListButton[No] = new CommonUIButton();
		m_ListButton[No].Create(m_GUICamera, pushBtn, null, lookBtn);
		
		tk2dSprite iconR = CommonFunc.SearchChild(list, "Icon_R").GetComponent<tk2dSprite>();
		// Monster rows pick the rarity icon and base-type sprite by indexing the name tables with
		// the monster's Rarity and BaseType, and request a thumbnail whose number is kept so it
		// can be released later.
		if (Data.isMonster)
		{
			// モンスターの場合.
			MonsterData data = MonsterTbl.Instance.GetData(Data.ID);
			
			// レアリティによってアイコン変更
			iconR.spriteId = CommonFunc.SearchSpriteID(iconR.Collection.spriteDefinitions, RaritySprName[data.Rarity]);
			
			// モンスター名.
			Tk2dUtil.SetText(list, "Text_ItemName ", MonsterTbl.Instance.GetMonsterName(Data.MonsterData.type, Data.MonsterData.op_name_head, Data.MonsterData.op_name_tail));
			Tk2dUtil.SetText(list, "Text_Status02", data.SalePrice.ToString() + " J");
			
			tk2dSprite Biccle = CommonFunc.SearchChild(list, "Icon_MonsterSozai01").GetComponent<tk2dSprite>();
			Biccle.spriteId = CommonFunc.SearchSpriteID(Biccle.Collection.spriteDefinitions, SprName[data.BaseType]);
			
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(list, "Icon_Skillbook"), false);
			
			GameObject thumnail = CommonFunc.SearchChild(list, "MonsterBG");
			m_RequestNo[No] = m_MonsterThumnailManager.Request(thumnail, Data.ID, null);
		}
		else
		{
			tk2dSprite bookR = CommonFunc.SearchChild(list, "Icon_Skillbook").GetComponent<tk2dSprite>();
			ItemData data = ItemTbl.GetData(Data.ID);
			// Non-monster rows use the item table entry when there is one, adding the multiply
			// text and count only when more than one is given; otherwise ItemType 1 shows as money
			// and any other type as summon points.
			if (data != null)
			{
				// 設定名+個数
				string strNum = string.Empty;
				if (Data.Num > 1)
				{
					strNum = AllText.GetString(AllText.CommonKakeru) + Data.Num.ToString();
				}
				Tk2dUtil.SetText(list, "Text_ItemName ", data.Base.Name + strNum);

				// スキルの書以外
				if (!ItemTbl.IsSkillBook(Data.ID))
				{
					// ショップアイテムタイプによって画像変更
					bookR.spriteId = CommonFunc.SearchSpriteID(bookR.Collection.spriteDefinitions, LoginBonusUtil.GetSpriteName_Item(data));
				}
			}
			else if (Data.ItemType == 1)
			{
				// ゼニー.
				Tk2dUtil.SetText(list, "Text_ItemName ", Data.Num.ToString() + AllText.GetString(AllText.CommonMoneyName));
				bookR.spriteId = CommonFunc.SearchSpriteID(bookR.Collection.spriteDefinitions, "Icon_J");
			}
			else
			{
				// ガチャポイント.
				Tk2dUtil.SetText(list, "Text_ItemName ", Data.Num.ToString() + AllText.GetString(AllText.CommonSummonPoint));
				bookR.spriteId = CommonFunc.SearchSpriteID(bookR.Collection.spriteDefinitions, "Icon_Sammon");
			}

			// モンスター関連は非表示にする.
			CommonFunc.SetActiveRecursively(iconR.gameObject, false);
			Tk2dUtil.SetText(list, "Text_Status02", string.Empty);
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(list, "MonsterBG"), false);
			CommonFunc.SearchChildAndActive(list, "Icon_MonsterSozai01", false);
		}
		m_List[No] = list;
	}
	
	/*
	 * 更新.
	 */
	private void Update()
	{
		// Nothing runs until Create has built the window.
		if (!m_isCreate) return;
		
		m_HomeButton.InputCheck();
		m_Flick.InputCheck();
		m_Scroll.CalcBarPos(m_Flick.pos.y);
		
		// The list parent follows the flick position, which moves all rows together.
		Vector3 pos = new Vector3(0.0f, m_Flick.pos.y, 0.0f);
		m_ListParent.transform.position = pos;
		
		int listOfsY = m_Flick.listOfsY;
		// Rows change only when the flick row offset changes: rows in [offset, offset + 9) are
		// created if missing, and every other row is destroyed, with its thumbnail request
		// released and its button cleared.
		if (m_Ofs != listOfsY)
		{
			LotTblData lot = MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType);
			MonsterLotData[] data = MonsterLotManager.monsterLotDataArr;
			for (int i=0; i<data.Length; i++) {
				if (listOfsY <= i && i < listOfsY + c_ListViewMax)
				{
					// 表示対象の範囲.
					if (m_List[i] == null)
					{
						if (i < lot.MinRarityNum) { CreateList(i, data[i], true, lot.MinRarity); }
						else					 { CreateList(i, data[i], false, lot.MinRarity);}
					}
				}
				else
				{
					// 表示対象の範囲から外れた.
					GameObject.Destroy(m_List[i]);
					m_MonsterThumnailManager.DeleteRequest(m_RequestNo[i]);
					m_List[i] = null;
					m_RequestNo[i] = -1;
					m_ListButton[i] = null;
				}
			}
			m_Ofs = listOfsY;
		}
		
		// ボタン.
		if (m_RetryButton != null) { m_RetryButton.Exec(Time.deltaTime); }
		// Each frame advances the retry button and every live row button.
		for (int i=0; i<m_List.Length; i++)
		{
			if (m_ListButton[i] != null)
			{
				m_ListButton[i].Exec(Time.deltaTime);
			}
		}
	}
	
	/*
	 * もう一回ボタンに対するタップチェック.
	 */
	public bool isRetryCheck()
	{
		if (m_RetryButton == null) return false;
		
		if (m_RetryButton.HitCheck(false)) return true;
		return false;
	}
	
	/*
	 * ホームへ戻る.
	 */
	public bool isReturnHome()
	{ return m_HomeButton.isPushHome; }
	
	/*
	 * 召喚選択へ戻る.
	 */
	public bool isBackSelectSummon()
	{ return m_HomeButton.isPushBack; }
	
	
	
	/*
	 * 召喚結果リストエントリに対するタップチェック.
	 */
	public int ListInputCheck()
	{
		// 範囲チェック.
		float temp = m_Flick.pos.y / 0.2f;
		int begin = Mathf.FloorToInt(temp);
		if (begin < 0) begin = 0;
		int end = begin + c_ListViewMax-2;
		if (m_ListButton.Length < end) end = m_ListButton.Length;
		
		for (int i=begin; i<end; i++)
		{
			if (m_ListButton[i] == null) continue;
			if (m_ListButton[i].HitCheck(false)) return i;
		}
		return -1;
	}
}
