/*
 * Drives the crafting screen where the player picks materials to add to an equipment craft. It
 * builds the menus, the buttons and a CraftSelectContainers list, then turns each InputCheck call
 * into filtering, selection and confirmation. After a selection changes, CalcPayment prices the
 * checked items in gold and decides whether the Add button exists, and CalcAddMat sums material
 * points toward the item's required Mat1 and redraws the upper bar. The window runs in Select mode
 * while choosing and in AddCheck mode while reviewing. Create must run before Update or
 * InputCheck, since both read the button array and the container it builds.
 */
using UnityEngine;
using System.Collections;

/// <summary>鍛冶素材選択ウィンドウ.</summary>
public class CraftAddItemWindow : MonoBehaviour
{
	/// <summary>ボタン種類.</summary>
	public enum eButton
	{
		/// <summary>
		/// Leaf through All name the five filter tabs and ToCategory maps them to categories. Every
		/// value below Max is an index into m_Button, and Max is that array's length.
		/// </summary>
		Leaf,
		Leather,
		Stone,
		Monster,
		All,
		SelectAll,
		Add,
		Stop,
		Max
	}
	/// <summary>モード.</summary>
	private enum eMode
	{
		/// <summary>
		/// Select is used while checking materials. AddCheck is the review step reached through the
		/// Add button; in it the filter tabs are hidden and SelectAll is disabled.
		/// </summary>
		Select,
		AddCheck
	}
	/// <summary>モンスター素材チェックレアリティ.</summary>
	private const int s_AddCheckMonsterRarity = 2;
	/// <summary>装備品用アイテムアイコンプレハブ.</summary>
	private static GameObject s_ItemIconPrefab;
	/// <summary>メニュープレハブ.</summary>
	public GameObject MenuPrefab;
	/// <summary>作成アイテムプレハブ.</summary>
	public GameObject CraftItemPrefab;
	/// <summary>素材アイテムプレハブ.</summary>
	public GameObject MaterialItemPrefab;
	/// <summary>ボトムメニュープレハブ.</summary>
	public GameObject BottomMenuPrefab;
	/// <summary>装備品用アイテムアイコンプレハブ.</summary>
	public GameObject ItemIconPrefab;
	/// <summary>完了確認ウィンドウプレハブ.</summary>
	public GameObject CraftAddCheckWindowPrefab;
	/// <summary>材料変化説明ウィンドウプレハブ.</summary>
	public GameObject InformationWindowPrefab;
	/// <summary>モンスターサムネイルマネージャープレハブ.</summary>
	public MonsterThumnailManager MonsterThumnailManagerPrefab;
	/// <summary>
	/// Root of the instantiated menu prefab. The filter buttons, their marks and the side gold
	/// panel "J" are looked up under it by name.
	/// </summary>
	private GameObject m_Base;
	private GameObject m_CraftItem;
	private GameObject m_Bottom;
	private GameObject m_AddCheckWindow;
	private GameObject m_InformationWindow;
	private CraftAddCheckWindow m_CraftAddCheckWindow;
	private CraftInformationWindow m_CraftInformationWindow;
	private CraftSelectContainers m_SelectContainer;
	/// <summary>
	/// Indexed by eButton. The filter slots stay null unless the manager is in normal mode, and the
	/// Add slot is null whenever CalcPayment finds the selection unusable, so every loop over the
	/// array skips nulls.
	/// </summary>
	private CommonUIButton[] m_Button;
	private eMode m_Mode;
	/// <summary>
	/// The selected filter tab. FilterCheck highlights from it, and Create starts it at Leather in
	/// the intro and at All otherwise.
	/// </summary>
	private eButton m_CategoryButton;
	/// <summary>戻る.</summary>
	private bool m_IsBack;
	/// <summary>送信するか.</summary>
	private bool m_IsSend;
	private MonsterThumnailManager m_MonsterThumnailManager;
	/// <summary>
	/// Scale and position of Bar2 as laid out in the prefab. They are saved so that CreateUPBar
	/// rescales from the original values every time instead of compounding earlier changes.
	/// </summary>
	private Vector3 m_UPBarBaseScale;
	private Vector3 m_UpBarBasePos;
	/// <summary>メンター＜変更＞ウィンドウ.</summary>
	private bool m_ChangeMentorWindow;
	/// <summary>メンター＜削除＞ウィンドウ.</summary>
	private bool m_DeleteMentorWindow;
	/// <summary>素材が足りているか.</summary>
	private bool m_IsComplete;
	/// <summary>
	/// This class only sets it to true, when the Add button enters AddCheck mode; clearing it is
	/// left to callers of the setter.
	/// </summary>
	public bool changeMentorWindow {
		get {
			return m_ChangeMentorWindow;
		}
		set {
			m_ChangeMentorWindow = value;
		}
	}
	/// <summary>
	/// CalcPayment sets it to true in the intro when exactly one item is checked; this class never
	/// clears it.
	/// </summary>
	public bool deleteMentorWindow {
		get {
			return m_DeleteMentorWindow;
		}
		set {
			m_DeleteMentorWindow = value;
		}
	}
	/// <summary>ユーザアイテムId.</summary>
	public AddMaterialData[] addUserItemID {
		// Forwards the container's list. Read it after isSend turns true, which happens only right
		// after GenAddItemIDArray has been called.
		get { return m_SelectContainer.addMaterialDataList; }
	}
	/// <summary>戻る.</summary>
	public bool isBack {
		get { return m_IsBack; }
	}
	/// <summary>送信するか.</summary>
	public bool isSend {
		// Cleared at the start of every InputCheck, so it is true only for the call in which
		// sending was confirmed.
		get { return m_IsSend; }
	}
	/// <summary>装備品用アイテムアイコンプレハブ.</summary>
	public static GameObject itemIconPrefab {
		get { return s_ItemIconPrefab; }
	}
	/// <summary>Awake this instance.</summary>
	void Awake()
	{
		// The static copy lets other code reach the icon prefab through itemIconPrefab without a
		// reference to this window; each instance that wakes overwrites it.
		s_ItemIconPrefab = ItemIconPrefab;
	}
	/// <summary>Raises the destroy event.</summary>
	void OnDestroy()
	{
		// Cleared on destroy, so itemIconPrefab returns null once this window is gone.
		s_ItemIconPrefab = null;
	}
	/// <summary>モードを変更する.</summary>
	/// <param name="Mode">Mode.</param>
	private void ChangeMode(eMode Mode)
	{
		// The mode is stored first because FilterCheck, which runs below in Select mode, returns
		// early while the mode is AddCheck.
		m_Mode = Mode;
		string[] ObjName = new string[] {
			"Btn_MonsterFilter00 ",
			"Btn_MonsterFilter01 ",
			"Btn_MonsterFilter02 ",
			"Btn_MonsterFilter03 ",
			"Btn_MonsterFilter04 "
		};
		string[] MarkName = new string[] {
			"00",
			"01",
			"02",
			"03",
			"04",
			"05"
		};
		// Entering AddCheck hides the five filter buttons and their marks. Returning to Select
		// shows the buttons again and leaves the marks to FilterCheck.
		if (Mode == eMode.AddCheck)
		{
			for (int i = 0;i < 5;i ++)
			{
				CommonFunc.SearchChildAndActive(m_Base, ObjName[i], false);
				CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, MarkName[i]), false);
			}
		}
		else
		{
			for (int i = 0;i < 5;i ++)
			{
				CommonFunc.SearchChildAndActive(m_Base, ObjName[i], true);
			}
			FilterCheck();
		}
		// SelectAll is usable only in Select. The two bottom buttons are relabelled per mode,
		// matching the Stop and Add branches in InputCheck: deselect and add in Select, cancel and
		// proceed in AddCheck.
		if (Mode == eMode.Select)
		{
			m_Button[(int)eButton.SelectAll].Enable();
			Tk2dUtil.SetText(
				CommonFunc.SearchChild(m_Bottom, "Btn_02 "),
				"Text_Btn",
				AllText.GetString(AllText.ShopCraftDeselect));
			Tk2dUtil.SetText(
				CommonFunc.SearchChild(m_Bottom, "Btn_01 "),
				"Text_Btn",
				AllText.GetString(AllText.ShopCraftAdd));
		}
		else
		{
			m_Button[(int)eButton.SelectAll].Disable();
			Tk2dUtil.SetText(
				CommonFunc.SearchChild(m_Bottom, "Btn_02 "),
				"Text_Btn",
				AllText.GetString(AllText.CommonCancel));
			Tk2dUtil.SetText(
				CommonFunc.SearchChild(m_Bottom, "Btn_01 "),
				"Text_Btn",
				AllText.GetString(AllText.ShopCraftProceed));
		}
		if (Mode == eMode.Select)
		{
			// In Select the side panel "J" is hidden and the bottom cost panel is shown.
			// CalcPayment runs only when that panel was hidden, so the cost is refreshed on the
			// way back from AddCheck.
			GameObject SideObj = CommonFunc.SearchChildNameStrict(m_Base, "J");
			CommonFunc.SetActiveRecursively(SideObj, false);
			SideObj = CommonFunc.SearchChildNameStrict(m_Bottom, "Base_J");
			if (CommonFunc.IsActive(SideObj) == false)
			{
				CommonFunc.SetActiveRecursively(SideObj, true);
				CalcPayment();
			}
		}
		else
		{
			// In AddCheck the side panel shows current gold, the cost (checked count times
			// MatAddGold) and the remainder. For example, 1000 gold and 3 items at 50 each show
			// 1000, 150 and 850. The bottom cost panel is hidden meanwhile.
			CraftEquip CraftData = NewCraftMain.manager.GetNowCraftData();
			ItemData iData = ItemTbl.GetData(CraftData.ItemID);
			GameObject SideObj = CommonFunc.SearchChildNameStrict(m_Base, "J");
			CommonFunc.SetActiveRecursively(SideObj, true);
			int now = UserStatus.gameInfo.Gold;
			int add = m_SelectContainer.checkItemNum * iData.Equip.Base.MatAddGold;
			Tk2dUtil.SetText(CommonFunc.SearchChild(SideObj, "Base_J "), "Text_Money", now.ToString());
			Tk2dUtil.SetText(CommonFunc.SearchChild(SideObj, "Base_J2 "), "Text_Money", add.ToString());
			Tk2dUtil.SetText(CommonFunc.SearchChild(SideObj, "Base_J3 "), "Text_Money", (now - add).ToString());
			SideObj = CommonFunc.SearchChildNameStrict(m_Bottom, "Base_J");
			CommonFunc.SetActiveRecursively(SideObj, false);
		}
	}
	/// <summary>作成する.</summary>
	public void Create()
	{
		// In the intro the list opens on the Leather filter; otherwise it opens on All.
		if (NewCraftMain.manager.isIntro == true)
		{
			m_CategoryButton = eButton.Leather;
		}
		else
		{
			m_CategoryButton = eButton.All;
		}
		// Each prefab instance is parented to this object, so it moves and is destroyed with the
		// window.
		m_Base = Instantiate(MenuPrefab) as GameObject;
		m_Base.transform.parent = transform;
		Tk2dUtil.SetText(m_Base, "Text_Money ", UserStatus.gameInfo.Gold.ToString());
		Tk2dUtil.SetText(m_Base, "Text_01", AllText.GetString(AllText.ShopCraftInfoAddMaterialMessage));
		Tk2dUtil.SetText(m_Base, "Text_00", AllText.GetString(AllText.ShopCraftInfoAddMaterialCostMessage));
		m_Bottom = Instantiate(BottomMenuPrefab) as GameObject;
		m_Bottom.transform.parent = transform;
		Tk2dUtil.SetText(m_Bottom, "Text_02", AllText.GetString(AllText.ShopCraftInfoAddMaterialCost));
		
		m_MonsterThumnailManager = Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
		m_MonsterThumnailManager.gameObject.transform.parent = transform;

		// The container is added as a component of this same GameObject and fills its list for the
		// starting category.
		m_SelectContainer = gameObject.AddComponent<CraftSelectContainers>();
		m_SelectContainer.Create(
			NewCraftMain.manager,
			NewCraftMain.guiCamera,
			MaterialItemPrefab, 
			m_MonsterThumnailManager, 
			ToCategory(m_CategoryButton));
		
		if (NewCraftMain.manager.isIntro == true)
		{
			m_SelectContainer.CreateArrow(0);
		}
		// Order matters here. CreateCraftItemData creates m_CraftItem and the Bar2 baseline that
		// CalcAddMat needs. CreateButton fills m_Button, which CalcPayment and ChangeMode index.
		// ChangeMode runs last, once all of them exist.
		CreateCraftItemData();
		CreateButton();
		// m_IsComplete records whether the checked materials already reach the requirement;
		// InputCheck compares later results against it.
		m_IsComplete = CalcAddMat();
		CalcPayment();
		ChangeMode(eMode.Select);
	}
	/// <summary>カテゴリを変換する.</summary>
	/// <returns>カテゴリ.</returns>
	/// <param name="Button">ボタン</param>
	private CraftSelectContainers.eCategory ToCategory(eButton Button)
	{
		// Only the four material tabs have their own category. All, SelectAll, Add, Stop and Max
		// all map to All.
		switch(Button)
		{
		case eButton.Leaf: return CraftSelectContainers.eCategory.Leaf;
		case eButton.Leather: return CraftSelectContainers.eCategory.Leather;
		case eButton.Stone: return CraftSelectContainers.eCategory.Stone;
		case eButton.Monster: return CraftSelectContainers.eCategory.Monster;
		}
		return CraftSelectContainers.eCategory.All;
	}
	/// <summary>Sets the mat text.</summary>
	/// <param name="Obj">Object.</param>
	/// <param name="TextObj">Text object.</param>
	/// <param name="Base">Base.</param>
	/// <param name="Now">Now.</param>
	public static void SetMatText(GameObject Obj, string TextObj, double Base, double Now)
	{
		// The text is white when the rate is unchanged, red when Now exceeds Base and blue when
		// Now is lower. For example, Base 1.0 and Now 1.2 print "×1.20" in red.
		Color AddColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		if (Base < Now) AddColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		else if (Now < Base) AddColor = new Color(0.0f, 0.5f, 1.0f, 1.0f);
		Tk2dUtil.SetTextAndColor(Obj, TextObj, "×" + Now.ToString("0.00"), AddColor);
	}
	/// <summary>作成アイテムデータを作る.</summary>
	private void CreateCraftItemData()
	{
		CraftEquip CraftData = NewCraftMain.manager.GetNowCraftData();
		ItemData iData = ItemTbl.GetData(CraftData.ItemID);
		m_CraftItem = Instantiate(CraftItemPrefab) as GameObject;
		m_CraftItem.transform.parent = transform;
		Tk2dUtil.SetText(m_CraftItem, "Text_ItemName", iData.Base.Name);
		Tk2dUtil.SetText(m_CraftItem, "Text_Par02", AllText.GetString(AllText.ShopCraftInfoConversionRate));
		CraftMaterialCalcData MatCalcData = NewCraftMain.manager.craftInfo.MaterialCalcData;
		// Each displayed rate is the item's own material rate times the current craft's
		// multiplier; SetMatText shows it against the unmultiplied base.
		double r1 = iData.Equip.Base.MaterialRateLeaf * MatCalcData.RateLeaf;
		double r2 = iData.Equip.Base.MaterialRateLeather * MatCalcData.RateLeather;
		double r3 = iData.Equip.Base.MaterialRateStone * MatCalcData.RateStone;
		double r4 = iData.Equip.Base.MaterialRateMonster * MatCalcData.RateMonster;
		GameObject o = CommonFunc.SearchChild(m_CraftItem, "Icon_1 ");
		SetMatText(o, "Text_Par01", iData.Equip.Base.MaterialRateLeaf, r1);
		o = CommonFunc.SearchChild(m_CraftItem, "Icon_2 ");
		SetMatText(o, "Text_Par01", iData.Equip.Base.MaterialRateLeather, r2);
		o = CommonFunc.SearchChild(m_CraftItem, "Icon_3 ");
		SetMatText(o, "Text_Par01", iData.Equip.Base.MaterialRateStone, r3);
		o = CommonFunc.SearchChild(m_CraftItem, "Icon_4 ");
		SetMatText(o, "Text_Par01", iData.Equip.Base.MaterialRateMonster, r4);
		string[] TexName = new string[] {
			"Gousei_BtnA1",
			"Gousei_BtnA4",
			"Gousei_BtnA5",
			"Gousei_BtnA3",
			"Gousei_BtnA2"
		};
		o = CommonFunc.SearchChild(m_CraftItem, "Btn_Kaihatsu01 ");
		tk2dSprite Spr = o.GetComponent<tk2dSprite>();
		// EquipArea indexes TexName directly, so it must lie in 0 to 4. The chosen name is looked
		// up in the sprite's own collection.
		int Sid = CommonFunc.SearchSpriteID(Spr.Collection.spriteDefinitions, TexName[iData.Equip.Base.EquipArea]);
		Spr.spriteId = Sid;
		// The lower Bar shows progress already stored on the craft. Its width is scaled by p, the
		// ratio of CraftData.Mat1 to the required Mat1 passed to ReturnSmall with 1.0. Its x moves
		// linearly from 0.1760184 at p 0 to its laid-out x at p 1.
		float p = CommonFunc.ReturnSmall(1.0f, (float)CraftData.Mat1 / (float)iData.Equip.Base.Mat1);
		GameObject UObj = CommonFunc.SearchChild(m_CraftItem, "Bar ");
		Vector3 Scale = UObj.transform.localScale;
		Scale.x = UObj.transform.localScale.x * p;
		UObj.transform.localScale = Scale;
		Vector3 pos = UObj.transform.localPosition;
		pos.x = 0.1760184f * (1.0f - p) + UObj.transform.localPosition.x * p;
		UObj.transform.localPosition = pos;
		UObj = CommonFunc.SearchChild(m_CraftItem, "Bar2 ");
		// Bar2's baseline is captured before the first CreateUPBar call, so later calls always
		// scale from the prefab values.
		m_UPBarBaseScale = UObj.transform.localScale;
		m_UpBarBasePos = UObj.transform.localPosition;
		CreateUPBar(0);
	}
	/// <summary>アッパーバーを作る.</summary>
	/// <returns>p.</returns>
	/// <param name="AddMat">材料追加数.</param>
	public float CreateUPBar(int AddMat)
	{
		CraftEquip CraftData = NewCraftMain.manager.GetNowCraftData();
		ItemData iData = ItemTbl.GetData(CraftData.ItemID);
		// Mat is the stored progress plus the points of the current selection. With 30 stored, 20
		// added and 100 required, p is 0.5, Bar2 is drawn at half width and the label reads
		// "50/100".
		int Mat = CraftData.Mat1 + AddMat;
		float p = CommonFunc.ReturnSmall(1.0f, (float)Mat / (float)iData.Equip.Base.Mat1);
		GameObject UObj = CommonFunc.SearchChild(m_CraftItem, "Bar2 ");
		Vector3 Scale = m_UPBarBaseScale;
		Scale.x = m_UPBarBaseScale.x * p;
		UObj.transform.localScale = Scale;
		Vector3 pos = m_UpBarBasePos;
		pos.x = 0.1760184f * (1.0f - p) + m_UpBarBasePos.x * p;
		UObj.transform.localPosition = pos;
		Tk2dUtil.SetText(m_CraftItem, "Text_Par03", Mat.ToString() + "/" + iData.Equip.Base.Mat1.ToString());
		// CalcAddMat treats a returned p of 1.0 or more as the requirement being met.
		return p;
	}
	/// <summary>ボタンを作る.</summary>
	private void CreateButton()
	{
		m_Button = new CommonUIButton[(int)eButton.Max];
		GameObject BaseObj = null;
		// The five filter tabs get buttons only in normal mode; otherwise their slots stay null
		// and are skipped.
		if (NewCraftMain.manager.isNormal == true)
		{
			BaseObj = CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter00");
			m_Button[(int)eButton.All] = new CommonUIButton();
			m_Button[(int)eButton.All].Create(NewCraftMain.guiCamera, null, null, BaseObj);
			m_Button[(int)eButton.All].PushSE = eCommonSE.Tab;
			BaseObj = CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter01");
			m_Button[(int)eButton.Leaf] = new CommonUIButton();
			m_Button[(int)eButton.Leaf].Create(NewCraftMain.guiCamera, null, null, BaseObj);
			m_Button[(int)eButton.Leaf].PushSE = eCommonSE.Tab;
			BaseObj = CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter02");
			m_Button[(int)eButton.Leather] = new CommonUIButton();
			m_Button[(int)eButton.Leather].Create(NewCraftMain.guiCamera, null, null, BaseObj);
			m_Button[(int)eButton.Leather].PushSE = eCommonSE.Tab;
			BaseObj = CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter03");
			m_Button[(int)eButton.Stone] = new CommonUIButton();
			m_Button[(int)eButton.Stone].Create(NewCraftMain.guiCamera, null, null, BaseObj);
			m_Button[(int)eButton.Stone].PushSE = eCommonSE.Tab;
			BaseObj = CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter04");
			m_Button[(int)eButton.Monster] = new CommonUIButton();
			m_Button[(int)eButton.Monster].Create(NewCraftMain.guiCamera, null, null, BaseObj);
			m_Button[(int)eButton.Monster].PushSE = eCommonSE.Tab;
		}
		BaseObj = CommonFunc.SearchChild(m_Bottom, "Btn_02 ");
		GameObject BtnPushObj = CommonFunc.SearchChild(BaseObj, "Btn_Push");
		m_Button[(int)eButton.Stop] = new CommonUIButton();
		m_Button[(int)eButton.Stop].Create(NewCraftMain.guiCamera, BtnPushObj, null, BaseObj);
		m_Button[(int)eButton.Stop].PushSE = eCommonSE.NoBackEtc;
		// In the intro, Stop is disabled from the start.
		if (NewCraftMain.manager.isIntro == true)  m_Button[(int)eButton.Stop].Disable();
		BaseObj = CommonFunc.SearchChild(m_Bottom, "Btn_03 ");
		BtnPushObj = CommonFunc.SearchChild(BaseObj, "Btn_Push");
		m_Button[(int)eButton.SelectAll] = new CommonUIButton();
		m_Button[(int)eButton.SelectAll].Create(NewCraftMain.guiCamera, BtnPushObj, null, BaseObj);
		Tk2dUtil.SetText(BaseObj, "Text_Btn", AllText.GetString(AllText.ShopCraftSelectAll));
		// Applies the initial tab highlight from m_CategoryButton.
		FilterCheck();
	}
	/// <summary>支払いを計算する.</summary>
	private void CalcPayment()
	{
		CraftEquip CraftData = NewCraftMain.manager.GetNowCraftData();
		ItemData iData = ItemTbl.GetData(CraftData.ItemID);
		// The cost is the checked count times the item's MatAddGold; for example, 4 items at 25
		// gold cost 100. Text_03 is shown only when the cost exceeds the player's gold.
		int Pay = m_SelectContainer.checkItemNum * iData.Equip.Base.MatAddGold;
		bool IsPay = (Pay <= UserStatus.gameInfo.Gold);
		CommonFunc.SearchChildAndActive(m_Bottom, "Text_03 ", (IsPay == false));
		Tk2dUtil.SetText(m_Bottom, "Text_Money", Pay.ToString ());
		GameObject BaseObj = CommonFunc.SearchChild(m_Bottom, "Btn_01 ");
		GameObject BtnPushObj = CommonFunc.SearchChildAndActive(BaseObj, "Btn_Push", false);
		tk2dSprite Spr = BaseObj.GetComponent<tk2dSprite>();
		bool checkIntroItemAuthorization = true;
		// In the Intro_1 craft at least two checked items are needed before Add can be used. While
		// fewer are checked, a second arrow is created if isAddItem(0) is true.
		if (NewCraftMain.manager.craftType == CraftDataManagerProperties.eCraftType.Intro_1)
		{
			if (2 > m_SelectContainer.checkItemNum)
			{
				checkIntroItemAuthorization = false;
				if (m_SelectContainer.isAddItem(0))
				{
					m_SelectContainer.CreateArrow(1);
				}
			}
		}
		if (NewCraftMain.manager.isIntro == true && m_SelectContainer.checkItemNum == 1) m_DeleteMentorWindow = true;
		// Add works only when the cost is payable, non-zero and allowed by the intro rule. The
		// button object is created once and kept while these hold; in the intro, creating it also
		// places a tutorial arrow on it.
		if ((IsPay == true) && (Pay != 0) && (checkIntroItemAuthorization == true))
		{
			if (m_Button[(int)eButton.Add] == null)
			{
				m_Button[(int)eButton.Add] = new CommonUIButton();
				m_Button[(int)eButton.Add].Create(NewCraftMain.guiCamera, BtnPushObj, null, BaseObj);
				m_Button[(int)eButton.Add].PushSE = eCommonSE.Max;

				if (NewCraftMain.manager.isIntro == true)
				{
					TutorialArrow.OldOn(BaseObj, null, 0f);
				}
			}
			Spr.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else
		{
			// Nulling the slot makes Update and InputCheck ignore Add, and the sprite is dimmed to
			// alpha 0.5098039.
			m_Button[(int)eButton.Add] = null;
			Spr.color = new Color(1.0f, 1.0f, 1.0f, 0.5098039f);
		}
	}
	/// <summary>材料の合計ポイントを計算.</summary>
	/// <returns><c>true</c>, if add mat was calced, <c>false</c> otherwise.</returns>
	private bool CalcAddMat()
	{
		CraftMaterialCalcData MatCalcData = NewCraftMain.manager.craftInfo.MaterialCalcData;
		CraftEquip CraftData = NewCraftMain.manager.GetNowCraftData();
		ItemData iData = ItemTbl.GetData(CraftData.ItemID);
		// Gathers the current craft's calculation data and item, then delegates to the overload.
		return CalcAddMat(MatCalcData, CraftData, iData);
	}

	/// <summary>追加できるか計算を行う.</summary>
	/// <returns><c>true</c>, if add mat was calced, <c>false</c> otherwise.</returns>
	/// <param name="matCalcData">Mat calc data.</param>
	/// <param name="CraftData">Craft data.</param>
	/// <param name="ItemData">Item data.</param>
	private bool CalcAddMat(CraftMaterialCalcData matCalcData, CraftEquip CraftData, ItemData ItemData)
	{
		int Mat = 0;
		// With no list, the bar is redrawn for zero added points and the requirement counts as
		// unmet.
		if (m_SelectContainer.ItemList == null)
		{
			CreateUPBar(Mat);
			return false;
		}
		// Only checked entries add points. The sum drives Bar2, and completion means p reaching
		// 1.0.
		for (int i = 0;i < m_SelectContainer.ItemList.Length;i ++)
		{
			if (m_SelectContainer.ItemList[i].Check == false) continue;
			Mat += CalcMaterialPoint(m_SelectContainer.ItemList[i], matCalcData, ItemData);
		}
		float p = CreateUPBar(Mat);
		return (1.0f <= p);
	}
	/// <summary>マテリアルポイントを計算する.</summary>
	/// <returns>The material point.</returns>
	/// <param name="Data">Data.</param>
	private int CalcMaterialPoint(ItemContainerData Data, CraftMaterialCalcData matCalcData, ItemData ItemData)
	{
		// Entries with item data are scored from their three material values; entries without it
		// are scored as monsters.
		if (Data.Data != null)
		{
			double p1 = 1.0f;
			double p2 = 1.0f;
			double p3 = 1.0f;
			// A null ItemData, as SelectAll passes, leaves every per-item rate at 1.0, so only the
			// craft multipliers apply.
			if (ItemData != null)
			{
				p1 = ItemData.Equip.Base.MaterialRateLeaf;
				p2 = ItemData.Equip.Base.MaterialRateLeather;
				p3 = ItemData.Equip.Base.MaterialRateStone;
			}
			// Example: Mat1 10, Mat2 0 and Mat3 4, with item rates 1.0, RateLeaf 1.0 and RateStone
			// 1.5, give 10 + 0 + 6 = 16. The sum is truncated toward zero.
			return (int)(Data.Data.Material.Mat1 * p1 * matCalcData.RateLeaf +
				Data.Data.Material.Mat2 * p2 * matCalcData.RateLeather +
				Data.Data.Material.Mat3 * p3 * matCalcData.RateStone);
		}
		else
		{
			double pr = 1.0f;
			if (ItemData != null)
			{
				pr = ItemData.Equip.Base.MaterialRateMonster;
			}
			MonsterInfo moData = Data.MonsterInfo;
			// Rarity indexes this table, so it must lie in 0 to 4, in the order C, UC, R, SR, L.
			int[] RarityMat = {
				matCalcData.MonsterMat_C,
				matCalcData.MonsterMat_UC,
				matCalcData.MonsterMat_R,
				matCalcData.MonsterMat_SR,
				matCalcData.MonsterMat_L
			};
			MonsterData mData = MonsterTbl.Instance.GetData(moData.type);
			double mat = (float)RarityMat[mData.Rarity];
			// Each RarityRank adds 5 to the power Rarity + 1. With Rarity 1, a base of 20 and
			// RarityRank 2, mat is 20 + 2 × 25 = 70.
			mat += mData.RarityRank * Mathf.Pow(5.0f, (float)(mData.Rarity + 1));
			// Level 1 adds nothing. From level 2 the bonus is (level − 1) raised to val1 + val3 ×
			// floor(level / 10), plus (level − 1) × val2, rounded. At level 11 with val1 1, val2 2
			// and val3 0.5 it is 10^1.5 + 20 ≈ 51.6, which rounds to 52.
			if (2 <= moData.level)
			{
				float val1 = (float)matCalcData.MonsterCalcVal1;
				float val2 = (float)matCalcData.MonsterCalcVal2;
				float val3 = (float)matCalcData.MonsterCalcVal3;
				mat += Mathf.Round(Mathf.Pow(
					(float)(moData.level - 1),
					val1 + (val3 * Mathf.Floor(moData.level / 10.0f))
				) + ((moData.level - 1.0f) * val2));
			}
			// The monster total is scaled by the item's monster rate and the craft's monster
			// multiplier, then truncated.
			return (int)(mat * pr * matCalcData.RateMonster);
		}
	}
	/// <summary>全て選択.</summary>
	private void SelectAll()
	{
		CraftMaterialCalcData MatCalcData = NewCraftMain.manager.craftInfo.MaterialCalcData;
		CraftEquip CraftData = NewCraftMain.manager.GetNowCraftData();
		ItemData iData = ItemTbl.GetData(CraftData.ItemID);
		// Candidates are the unchecked, unlocked, non-buddy entries of the container's current
		// view. Each is scored without item rates, and MaterialSortObjectComparer puts the lowest
		// points first.
		System.Collections.ArrayList sorter = new System.Collections.ArrayList();
		ItemContainerData[] CheckIndex = m_SelectContainer.CurrentContainerData;
		for (int i = 0;i < CheckIndex.Length;i ++)
		{		
			if (CheckIndex[i].Check || CheckIndex[i].isLock || CheckIndex[i].isBuddy) continue;
			int p = CalcMaterialPoint(CheckIndex[i], MatCalcData, null);
			sorter.Add(new MaterialSortObject(i, p, CheckIndex[i]));
		}
		sorter.Sort(new MaterialSortObjectComparer());
		MaterialSortObject[] SortData = (MaterialSortObject[])sorter.ToArray(typeof(MaterialSortObject));
		// Completion is tested before each item is marked, so marking stops as soon as the checked
		// total meets the requirement; the last item marked may push the total past the target.
		for (int i = 0;i < SortData.Length;i ++)
		{
			bool IsFinish = CalcAddMat(MatCalcData, CraftData, iData);
			if (IsFinish == true) break;
			SortData[i].Data.Check = true;
		}
		// Refreshes the container after the Check flags were changed directly.
		m_SelectContainer.UpdatContainers();
	}
	/// <summary>更新.</summary>
	void Update()
	{
		// Advances each non-null button by the frame's delta time. Null slots are filter tabs
		// outside normal mode or an unavailable Add.
		for (int i = 0;i < (int)eButton.Max;i ++)
		{
			if (m_Button[i] == null) continue;
			m_Button[i].Exec(Time.deltaTime);
		}
	}
	public bool IsShowWindow()
	{
		// True while either modal window is open, the same condition under which InputCheck
		// handles only that window.
		if (m_InformationWindow != null || m_AddCheckWindow != null)
		{
			return true;
		}
		return false;
	}
	/// <summary>入力をチェックする.</summary>
	public void InputCheck()
	{
		// Both flags are cleared on every call, so callers see them only for the call that set
		// them.
		m_IsBack = false;
		m_IsSend = false;
		// The information window is modal: until its OK is hit, nothing else is processed.
		if (m_InformationWindow != null)
		{
			if (m_CraftInformationWindow.HitCheckBtnOk() == true)
			{
				Destroy(m_InformationWindow);
				m_CraftInformationWindow = null;
				m_InformationWindow = null;
			}
			return;
		}
		// The rare-monster confirm window is also modal. No closes it and stays in AddCheck; Yes
		// rebuilds the add array and sets isSend.
		if (m_AddCheckWindow != null)
		{
			if (m_CraftAddCheckWindow.HitCheckBtnNo() == true)
			{
				Destroy(m_AddCheckWindow);
				m_CraftAddCheckWindow = null;
				m_AddCheckWindow = null;
			}
			else if (m_CraftAddCheckWindow.HitCheckBtnYes() == true)
			{
				m_SelectContainer.GenAddItemIDArray();
				m_IsSend = true;
				Destroy(m_AddCheckWindow);
				m_CraftAddCheckWindow = null;
				m_AddCheckWindow = null;
			}
			return;
		}
		// The Check flags are copied before the container handles input, so a selection made after
		// the requirement was met can be undone.
		bool[] CheckList = new bool[m_SelectContainer.ItemList.Length];
		int CheckCount = 0;
		for (int i = 0;i < CheckList.Length;i ++)
		{
			CheckList[i] = m_SelectContainer.ItemList[i].Check;
			if (CheckList[i] == true) CheckCount ++;
		}
		CraftSelectContainers.eButton SelectButton = m_SelectContainer.InputCheck();
		switch (SelectButton)
		{
		case CraftSelectContainers.eButton.CheckMaterial:
			{
				CalcPayment();
				bool complete = CalcAddMat();
				// If materials were already sufficient before this click and still are, a newly
				// checked item is rejected. The copy is restored, the totals are recomputed and
				// the information window is shown.
				if ((m_IsComplete == true) && (complete == true))
				{
					int NowCheckCount = 0;
					for (int i = 0;i < CheckList.Length;i ++)
					{
						if (m_SelectContainer.ItemList[i].Check == true) NowCheckCount ++;
					}
					if (CheckCount < NowCheckCount)
					{
						for (int i = 0;i < CheckList.Length;i ++)
						{
							m_SelectContainer.ItemList[i].Check = CheckList[i];
						}
						m_SelectContainer.UpdatContainers();
						complete = CalcAddMat();
						CalcPayment();
						ShowCraftInformationWindow();
					}
				}
				// Keeps this result for the same comparison on the next click.
				m_IsComplete = complete;
			}
			break;
		default:
			// Only the first button that reports a hit is handled; FilterCheck then refreshes the
			// tab highlight and the method returns.
			for (int i = 0;i < (int)eButton.Max;i ++)
			{
				if (m_Button[i] == null) continue;
				if (m_Button[i].HitCheck(false) == false) continue;
				switch (i)
				{
				case (int)eButton.Leaf:
					// Each filter tab switches the container's category and recomputes the cost
					// and the bar.
					m_CategoryButton = eButton.Leaf;
					m_SelectContainer.ChangeCategory(CraftSelectContainers.eCategory.Leaf, true);
					CalcPayment();
					CalcAddMat();
					break;
				case (int)eButton.Leather:
					m_CategoryButton = eButton.Leather;
					m_SelectContainer.ChangeCategory(CraftSelectContainers.eCategory.Leather, true);
					CalcPayment();
					CalcAddMat();
					break;
				case (int)eButton.Stone:
					m_CategoryButton = eButton.Stone;
					m_SelectContainer.ChangeCategory(CraftSelectContainers.eCategory.Stone, true);
					CalcPayment();
					CalcAddMat();
					break;
				case (int)eButton.Monster:
					m_CategoryButton = eButton.Monster;
					m_SelectContainer.ChangeCategory(CraftSelectContainers.eCategory.Monster, true);
					CalcPayment();
					CalcAddMat();
					break;
				case (int)eButton.All:
					m_CategoryButton = eButton.All;
					m_SelectContainer.ChangeCategory(CraftSelectContainers.eCategory.All, true);
					CalcPayment();
					CalcAddMat();
					break;
				case (int)eButton.SelectAll:
					// SelectAll acts only in Select mode. If the requirement is already met, it
					// shows the information window instead of adding more.
					if (m_Mode == eMode.Select)
					{
						if (m_IsComplete == true)
						{
							ShowCraftInformationWindow();
						}
						else
						{
							SelectAll();
							CalcPayment();
							m_IsComplete = CalcAddMat();
						}
					}
					break;
				case (int)eButton.Stop:
					// In AddCheck, Stop returns to Select and restores the container's material
					// selection mode. In Select, it unchecks everything and recomputes.
					if (m_Mode == eMode.AddCheck)
					{
						ChangeMode(eMode.Select);
						m_SelectContainer.ChangeMode(CraftSelectContainers.eMode.SelectMaterial);
					}
					else
					{
						m_SelectContainer.SelectAll(false);
						CalcPayment();
						m_IsComplete = CalcAddMat();
					}
					break;
				case (int)eButton.Add:
					// In AddCheck the add array is built and any rare monsters among the added
					// entries are listed in a confirm window whose Yes sets isSend. With none,
					// isSend is set here at once.
					if (m_Mode == eMode.AddCheck)
					{
						m_SelectContainer.GenAddItemIDArray();
						ItemContainerData[] DataArray = GetRareMonsterList(m_SelectContainer.addList);
						if (0 < DataArray.Length)
						{
							m_AddCheckWindow = Instantiate(CraftAddCheckWindowPrefab) as GameObject;
							m_CraftAddCheckWindow = m_AddCheckWindow.GetComponent<CraftAddCheckWindow>();
							m_CraftAddCheckWindow.ShowWindow(DataArray, CraftAddCheckWindow.TitleTextType.ShopCraftAddCheck, null);
						}
						else
						{
							GameGlobalObj.PlayCommonSE(eCommonSE.DevStart);
							m_SelectContainer.GenAddItemIDArray();
							m_IsSend = true;
						}
					}
					else
					{
						// In Select, Add moves both this window and the container into review mode
						// and raises the mentor change flag.
						GameGlobalObj.PlayCommonSE(eCommonSE.Selection);
						ChangeMode(eMode.AddCheck);
						m_SelectContainer.GenAddList(-1);
						m_SelectContainer.ChangeMode(CraftSelectContainers.eMode.CheckMaterial);
						m_ChangeMentorWindow = true;
					}
					break;
				}
				FilterCheck();
				return;
			}
			break;
		}
	}
	/// <summary>決定画面を表示する.</summary>
	private void ShowCraftInformationWindow()
	{
		// While m_InformationWindow is set, InputCheck handles only its OK button and IsShowWindow
		// reports true.
		m_InformationWindow = Instantiate(InformationWindowPrefab) as GameObject;
		m_CraftInformationWindow = m_InformationWindow.GetComponent<CraftInformationWindow>();
		m_CraftInformationWindow.transform.parent = transform;
		m_CraftInformationWindow.transform.Translate(
			m_CraftInformationWindow.transform.position.x,
			m_CraftInformationWindow.transform.position.y,
			m_CraftInformationWindow.transform.position.z - 1.0f);
		m_CraftInformationWindow.ShowWindow();
	}
	/// <summary>レアモンスター素材一覧を取得する.</summary>
	/// <returns>The rare monster list.</returns>
	/// <param name="List">List.</param>
	public static ItemContainerData[] GetRareMonsterList(ItemContainerData[] List)
	{
		System.Collections.ArrayList sorter = new System.Collections.ArrayList();
		for (int i = 0; i < List.Length; i ++)
		{
			// Only monster entries whose rarity reaches s_AddCheckMonsterRarity are collected,
			// together with their index in List.
			if (List[i].Type != ItemContainerData.eType.Monster) continue;
			MonsterData mData = MonsterTbl.Instance.GetData(List[i].MonsterInfo.type);
			if (s_AddCheckMonsterRarity <= mData.Rarity)
			{
				sorter.Add(new SortObject(i, List[i], mData));
			}
		}
		// Several matches are sorted by SortObjectComparer, and a single match is returned as is.
		// No match gives an empty array, which Add treats as nothing to confirm.
		if (1 < sorter.Count)
		{
			sorter.Sort(new SortObjectComparer());
			SortObject[] SortData = (SortObject[])sorter.ToArray(typeof(SortObject));
			ItemContainerData[] RareMonsterList = new ItemContainerData[SortData.Length];
			for (int i = 0; i < RareMonsterList.Length; i ++)
			{
				RareMonsterList[i] = SortData[i].IData;
			}
			return RareMonsterList;
		}
		else if (0 < sorter.Count)
		{
			SortObject[] Data = (SortObject[])sorter.ToArray(typeof(SortObject));
			return new ItemContainerData[] { Data[0].IData };
		}
		else
		{
			return new ItemContainerData[] { };
		}
	}
	/// <summary>Filters the check.</summary>
	private void FilterCheck()
	{
		// Tab highlights are left alone in AddCheck, where the tabs are hidden.
		if (m_Mode == eMode.AddCheck) return;
		Color OnColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		Color OffColor = new Color (1.0f, 1.0f, 1.0f, 0.5882353f);

		// The selected tab is drawn at full alpha and the rest at 0.5882353. Only the mark child
		// whose name matches the tab is active: "00" for All through "04" for Monster.
		bool IsAll = (m_CategoryButton == eButton.All);
		CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter00").GetComponent<tk2dSprite>().color =
			(IsAll == true) ? OnColor : OffColor;
		CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "00"), IsAll);
		if (IsAll == true)
		{
			CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter01").GetComponent<tk2dSprite>().color = OffColor;
			CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter02").GetComponent<tk2dSprite>().color = OffColor;
			CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter03").GetComponent<tk2dSprite>().color = OffColor;
			CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter04").GetComponent<tk2dSprite>().color = OffColor;
			CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "01"), false);
			CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "02"), false);
			CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "03"), false);
			CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "04"), false);
		}
		else
		{
			bool IsLeaf = (m_CategoryButton == eButton.Leaf);
			bool IsLeather = (m_CategoryButton == eButton.Leather);
			bool IsStone = (m_CategoryButton == eButton.Stone);
			bool IsMonster = (m_CategoryButton == eButton.Monster);
			CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter01").GetComponent<tk2dSprite>().color =
				(IsLeaf == true) ? OnColor : OffColor;
			CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter02").GetComponent<tk2dSprite>().color =
				(IsLeather == true) ? OnColor : OffColor;
			CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter03").GetComponent<tk2dSprite>().color =
				(IsStone == true) ? OnColor : OffColor;
			CommonFunc.SearchChild(m_Base, "Btn_MonsterFilter04").GetComponent<tk2dSprite>().color =
				(IsMonster == true) ? OnColor : OffColor;
			CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "01"), IsLeaf);
			CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "02"), IsLeather);
			CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "03"), IsStone);
			CommonFunc.SetActive(CommonFunc.SearchChildNameStrict(m_Base, "04"), IsMonster);
		}
	}
	/// <summary>素材をソートするオブジェクト.</summary>
	private class MaterialSortObject
	{
		/// <summary>インデックス.</summary>
		public int Index;
		/// <summary>素材ポイント.</summary>
		public int MaterialPoint;
		/// <summary>アイテムコンテナデータ.</summary>
		public ItemContainerData Data;
    	/// <summary>コンストラクタ.</summary>
		/// <param name="Index">インデックス.</param>
		/// <param name="MaterialPoint">素材ポイント.</param>
		/// <param name="Data">アイテムコンテナデータ.</param>
		public MaterialSortObject(int Index, int MaterialPoint, ItemContainerData Data)
		{
			// Index is the entry's position in CurrentContainerData and breaks ties in the sort.
			this.Index = Index;
			this.MaterialPoint = MaterialPoint;
			this.Data = Data;
		}		
	}
	/// <summary>素材のソートを行うクラス.</summary>
	private class MaterialSortObjectComparer : System.Collections.IComparer
	{
		/// <summary>Compare the specified x and y.</summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public int Compare(System.Object x, System.Object y)
		{
			MaterialSortObject AObj = (MaterialSortObject)x;
			MaterialSortObject BObj = (MaterialSortObject)y;
			// Sorts ascending by material point, then by index, so SelectAll marks the
			// lowest-scoring materials first in a fixed order.
			if (AObj.MaterialPoint < BObj.MaterialPoint) return -1;
			if (AObj.MaterialPoint > BObj.MaterialPoint) return 1;
			if (AObj.Index < BObj.Index) return -1;
			if (AObj.Index > BObj.Index) return 1;
			return 0;
		}
	}
	/// <summary>ソートを行うオブジェクト.</summary>
	private class SortObject
	{
		/// <summary>何元か.</summary>
		public int No;
		/// <summary>アイテムデータ.</summary>
		public ItemContainerData IData;
		/// <summary>モンスターデータ.</summary>
		public MonsterData MData;
    	/// <summary>コンストラクタ.</summary>
		/// <param name="No">何元か.</param>
		/// <param name="ItemData">アイテムデータ.</param>
		/// <param name="MonsterData">モンスターデータ.</param>
		public SortObject(int No, ItemContainerData ItemData, MonsterData MonsterData)
		{
			// No is the entry's index in the list given to GetRareMonsterList and serves as the
			// last sort key.
			this.No = No;
			this.IData = ItemData;
			this.MData = MonsterData;
		}		
	}
	/// <summary>ソートを行うクラス.</summary>
	private class SortObjectComparer : System.Collections.IComparer
	{
		/// <summary>Compare the specified x and y.</summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public int Compare(System.Object x, System.Object y)
		{
			SortObject AObj = (SortObject)x;
			SortObject BObj = (SortObject)y;
			// Sorts in descending order: higher Rarity first, then higher RarityRank, then higher
			// level, then larger index.
			if (AObj.MData.Rarity > BObj.MData.Rarity) return -1;
			if (AObj.MData.Rarity < BObj.MData.Rarity) return 1;
			if (AObj.MData.RarityRank > BObj.MData.RarityRank) return -1;
			if (AObj.MData.RarityRank < BObj.MData.RarityRank) return 1;
			if (AObj.IData.MonsterInfo.level > BObj.IData.MonsterInfo.level) return -1;
			if (AObj.IData.MonsterInfo.level < BObj.IData.MonsterInfo.level) return 1;
			if (AObj.No > BObj.No) return -1;
			if (AObj.No < BObj.No) return 1;
			return 0;
		}
	}
}
