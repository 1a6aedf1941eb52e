/*
 * Fills one row of the target award list from a TargetAwardData and exposes the row's receive
 * button. Create writes the texts, tints the row by award rank, sets up the button for the award's
 * state and then calls SetIcon. SetIcon picks the item sprite by award type and passes plain items
 * on to SetItemIcon. A button exists only for a receivable award, so InputCheck and Update do
 * nothing for other rows.
 */
using UnityEngine;

public class TargetAwardList : MonoBehaviour
{
	//データ
	private TargetAwardData m_Data;
	/// <summary>
	/// The data given to Create, kept so callers can read which award this row shows.
	/// </summary>
	public TargetAwardData data
	{
		get { return m_Data; }
	}

	//ボタン
	private CommonUIButton m_Button;

	//生成
	public void Create(TargetAwardData Data)
	{
		m_Data = Data;

		Tk2dUtil.SetText(gameObject, "Text_01", Data.TargetNum.ToString() + Data.UnitName);
		string ItemName = Data.AwardItemName;

		Tk2dUtil.SetText(gameObject, "Text_02", ItemName);

		Tk2dUtil.SetText(gameObject, "Text_03", Data.Summary);

		Color[] RankColor = new Color[5] 
		{ new Color(0.0f,60.0f/255.0f,0.0f,1.0f)
		, new Color(0.0f,115.0f/255.0f,100.0f/255.0f,1.0f)
		, new Color(95.0f/255.0f,115.0f/255.0f,0.0f,1.0f)
		, new Color(115.0f/255.0f,70.0f/255.0f,0.0f,1.0f)
		, new Color(115.0f/255.0f,0.0f,0.0f,1.0f) };

		//カラー
		tk2dSprite RankTask = CommonFunc.SearchChild(gameObject, "Base_00 ").GetComponent<tk2dSprite>();
		// AwardRank must be 1 to 5: rank 1 uses the first color and rank 5 the last.
		RankTask.color = RankColor[Data.AwardRank-1];

		//受取ボタン
		tk2dSprite CraeteBase = CommonFunc.SearchChild(gameObject, "Btn_01 ").GetComponent<tk2dSprite>();
		GameObject Push = CommonFunc.SearchChild(CraeteBase.gameObject, "Btn_Push ");
		GameObject Cheak = CommonFunc.SearchChildAndActive(CraeteBase.gameObject, "Icon_Cheak ", false);
		// State 0 shows a dimmed button that cannot be pressed; 1 creates the only button this row
		// has; 2 hides the button and shows the check icon. Any other state leaves the prefab as
		// it is.
		switch(Data.State)
		{
		case 0:
			CraeteBase.color = new Color(1.0f,1.0f,1.0f,0.509804f);
			CommonFunc.SetActive(Push, false);
			Tk2dUtil.SetTextAndColor(CraeteBase.gameObject, "Text_Btn", AllText.GetString(AllText.RankingYet), new Color(1.0f, 1.0f, 1.0f, 80.0f / 255.0f));
			break;
		case 1:
			Tk2dUtil.SetTextAndColor(CraeteBase.gameObject, "Text_Btn", AllText.GetString(AllText.RankingGet), new Color(1.0f, 1.0f, 1.0f, 1.0f));
			m_Button = new CommonUIButton();
			m_Button.Create(TargetAwardMain.guiCamera, Push, null, CraeteBase.gameObject);
			break;
		case 2:
			CommonFunc.SetActive(CraeteBase.gameObject, false);
			CommonFunc.SetActive(Cheak, true);
			Tk2dUtil.SetTextAndColor(CraeteBase.gameObject, "Text_Btn", AllText.GetString(AllText.RankingGetDone), new Color(1.0f, 1.0f, 1.0f, 1.0f));
			break;
		}

		//カテゴリーによって絵が変わる
		SetIcon();
	}

	//アイコンの作成
	public void SetIcon()
	{
		//仮
		string[] IconName = new string[6]{ "MonsterBtnB"	//ブルー
										, "MonsterBtnF"		//イエロー
										, "MonsterBtnE"		//オレンジ
										, "MonsterBtnC"		//グリーン
										, "MonsterBtnD"		//レッド
										, "MonsterBtnA" };	//ホワイト

		// Award types 1 and 3 use fixed sprites, 0 defers to the item's own category and 2 picks
		// by the monster's base type, which must index the six names above. Other types leave the
		// sprite unchanged.
		tk2dSprite IconItem = CommonFunc.SearchChild(gameObject, "Icon_Item").GetComponent<tk2dSprite>();
		//アイテム
		switch ( m_Data.AwardType )
		{
		case 1:	//Jpoint
			IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
			                                              "Sozai_IconJ");
			break;
		case 3:	//サモポイント
			IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
			                                              "Icon_Sammon");
			break;
		case 0:	//アイテム
			//アイテムで更に分別
			SetItemIcon();
			break;
		case 2: //モンスター
			//属性によって分ける
			MonsterData Mondat = MonsterTbl.Instance.GetData(m_Data.AwardID);
			IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
			                                              IconName[Mondat.BaseType]);
			break;
		}
	}

	public void SetItemIcon()
	{
		//装備
		string[] EquipIcon = new string[7] 
		{ "Gousei_BtnA1_S"	//レア
		, "Gousei_BtnA4_S"	//エピック
		, "Gousei_BtnA5_S"	//レジェンド
		, "Gousei_BtnA3_S"	//レア腕
		, "Gousei_BtnA2_S"	//スーパーレア
		, "Sozai_IconD"	//未設定
		, "Sozai_IconD" };	//未設定

		string[] MatIcon = new string[4]{ "Sozai_IconB"	//倉庫
			, "Sozai_IconA"		//金庫
			, "Sozai_IconC"		//真空パック
			, "Sozai_IconD" };

		string[] FoodIcon = new string[4]{ "Sozai_Food3"	//キャンディ
										, "Sozai_Food2"	//クリーム
										, "Sozai_Food1"		//ミート
										, "Sozai_IconD" };	//未設定

		string[] OtherIcon = new string[7]{ "Icon_Ticket"
											, "Icon_TicketS"
											, "Icon_TicketG"
											, "Icon_TicketP"
											, "Icon_TicketO"
											, "Icon_BoxTicket"
											, "Icon_TicketD"};

		tk2dSprite IconItem = CommonFunc.SearchChild(gameObject, "Icon_Item").GetComponent<tk2dSprite>();
		ItemData Idat = ItemTbl.GetData(m_Data.AwardID);
		// Each category indexes its own table: equip area into seven names, and material type and
		// food type into four each. An index outside a table's length throws. Category 2 branches
		// again on its subtype, and unlisted categories leave the sprite unchanged.
		switch( Idat.Base.ItemType )
		{
		//------------「装備」------------
		case 0:
			IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
			                                              EquipIcon[Idat.Equip.Base.EquipArea]);
			break;
		//------------「素材」------------
		case 1:
			IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
			                                              MatIcon[Idat.Material.type]);
			break;
		//------------「食材」------------
		case 3:
			//食材
			IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
			                                              FoodIcon[Idat.Food.FoodType]);
			break;
		//------------「その他」------------
		case 2:
			//その他
			switch(Idat.Other.Type)
			{
				case 4:		//技（スキル）
					IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
																"Icon_SkillBook_S01");
					break;
				// Tickets clamp Opt1 into the table, so Opt1 9 gives the last entry and a negative
				// value gives the first.
				case 5:		//チケット
					//種類不問
					IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
					                                              OtherIcon[Mathf.Clamp(Idat.Other.Opt1,0,OtherIcon.Length-1)]);
					break;
				case 10:		//ホルムン
					IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
					                                              "Icon_Horu");
					break;
				default:
					IconItem.spriteId = CommonFunc.SearchSpriteID(IconItem.Collection.spriteDefinitions,
					                                              "Sozai_Item");
					break;
			}

			break;
		}
	}

	/// <summary>
	/// Rows without a receive button (state 0 or 2) never report a press.
	/// </summary>
	public bool InputCheck()
	{
		if (m_Button == null)
		{
			return false;
		}

		return m_Button.HitCheck(true);
	}

	void Update()
	{
		if (m_Button == null)
		{
			return;
		}

		m_Button.Exec(Time.deltaTime);
	}
}
