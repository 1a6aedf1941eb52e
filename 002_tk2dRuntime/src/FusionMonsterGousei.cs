/*
 * Builds a monster fusion screen from a prefab instance, finds its parts by child name, and wraps
 * them in buttons, text labels and two experience gauges. Initialize must run first, because every
 * other method searches under m_MonsterGousei or reads m_CategoryButton. After that, the caller
 * pushes data in through SetMonster, SetGold, SetMessage and the SetButtonLabel methods. Update
 * advances every existing button each frame, and the caller polls InputCheck to learn which button
 * was hit. The eMode passed to Initialize decides which buttons exist: Ok, Cancel and Reset are
 * created only in ModeSelectFeed.
 */
using UnityEngine;

public class FusionMonsterGousei : MonoBehaviour
{
	public enum eMode
	{
		ModeSelectBase,
		ModeSelectFeed
	}

	public enum eButton
	{
		None,
		Ok,
		Cancel,
		Reset,
		BackScreen,
		SameType,
		RarityC,
		RarityUC,
		RarityR,
		RaritySR,
		RarityL,
		AllMonster
	}

	public enum eCategory
	{
		SameType,
		RarityC,
		RarityUC,
		RarityR,
		RaritySR,
		RarityL,
		AllMonster,
		CategoryNum
	}

	/// <summary>
	/// The four category arrays run in parallel and are indexed by eCategory value 0 to 6. This one
	/// holds the name of each filter's root child under the screen.
	/// </summary>
	public static string[] CategoryObjectName = new string[]
	{
		"SameMonster",
		"FilterC",
		"FilterUC",
		"FilterR",
		"FilterSR",
		"FilterL",
		"FilterAll"
	};

	/// <summary>
	/// Name of the icon sprite inside each filter root. Entry 0 is also the sprite that
	/// SetCategoryIcon changes to match the monster's base type.
	/// </summary>
	public static string[] CategoryIconObjectName = new string[]
	{
		"SameMonster",
		"C",
		"C",
		"C",
		"C",
		"C",
		"C"
	};

	/// <summary>
	/// Name of the child inside each filter root that becomes the button's hit area in Initialize.
	/// </summary>
	public static string[] CategoryBaseObjectName = new string[]
	{
		"SameMonster_base",
		"C_base",
		"C_base",
		"C_base",
		"C_base",
		"C_base",
		"C_base"
	};

	/// <summary>
	/// Maps a category index to the button value that InputCheck returns. For example, index 3
	/// yields eButton.RarityR.
	/// </summary>
	private static FusionMonsterGousei.eButton[] CategoryBtns = new FusionMonsterGousei.eButton[]
	{
		FusionMonsterGousei.eButton.SameType,
		FusionMonsterGousei.eButton.RarityC,
		FusionMonsterGousei.eButton.RarityUC,
		FusionMonsterGousei.eButton.RarityR,
		FusionMonsterGousei.eButton.RaritySR,
		FusionMonsterGousei.eButton.RarityL,
		FusionMonsterGousei.eButton.AllMonster
	};

	public GameObject MonsterGouseiPrefab;

	private GameObject m_MonsterGousei;

	private CommonUIButton m_ButtonOk;

	private CommonUIButton m_ButtonCancel;

	private CommonUIButton m_ButtonReset;

	private CommonUIButton m_ButtonBackScreen1;

	private CommonUIButton m_ButtonBackScreen2;

	private CommonUIButton m_ButtonBackScreen3;

	private CommonUIButton m_ButtonBackScreen4;

	private ActionPointGage m_ExpGage;

	private ActionPointGage m_ExpPlusGage;

	private tk2dSprite m_ExpGageSprite;

	/// <summary>
	/// Sprite ids read from the two bars in Initialize, so SetMonster can swap the bar sprites
	/// during a level-up and put them back otherwise.
	/// </summary>
	private int m_ExpGageSpriteID;

	private tk2dSprite m_ExpPlusGageSprite;

	private int m_ExpPlusGageSpriteID;

	private FusionMonsterGousei.eCategory m_Category;

	private CommonUIButton[] m_CategoryButton;

	private Color m_CategoryActiveColor;

	private Color m_CategoryDeactiveColor;

	/// <summary>
	/// When false, the category buttons are neither hit-tested in InputCheck nor advanced in
	/// Update.
	/// </summary>
	private bool m_CategoryButtonEnable;

	public void Initialize(Camera GUICamera, FusionMonsterGousei.eMode Mode)
	{
		this.m_MonsterGousei = (UnityEngine.Object.Instantiate(this.MonsterGouseiPrefab) as GameObject);
		this.m_MonsterGousei.transform.parent = base.transform;
		// The "J" group holds the gold display. Base mode hides it recursively, and feed mode
		// hides only its Not-J warning until SetGold decides.
		GameObject gameObject = CommonFunc.SearchChild(this.m_MonsterGousei, "J");
		// Base mode hides the feed controls, and its back-screen masks are Mask_Black4 and
		// Mask_BlackTop03. Feed mode uses Mask_Black3 and Mask_BlackTop02 instead.
		if (Mode == FusionMonsterGousei.eMode.ModeSelectBase)
		{
			CommonFunc.SetActive(CommonFunc.SearchChild(this.m_MonsterGousei, "GouseiBtn"), false);
			CommonFunc.SetActive(CommonFunc.SearchChild(this.m_MonsterGousei, "MonsterList"), false);
			CommonFunc.SetActive(CommonFunc.SearchChild(this.m_MonsterGousei, "scroll_barB"), false);
			CommonFunc.SetActiveRecursively(gameObject, false);
			GameObject parent = CommonFunc.SearchChild(this.m_MonsterGousei, "Mask_Black4");
			GameObject parent2 = CommonFunc.SearchChild(this.m_MonsterGousei, "Mask_BlackTop03");
			this.m_ButtonBackScreen3 = new CommonUIButton();
			this.m_ButtonBackScreen3.Create(GUICamera, null, null, parent);
			this.m_ButtonBackScreen4 = new CommonUIButton();
			this.m_ButtonBackScreen4.Create(GUICamera, null, null, parent2);
		}
		if (Mode == FusionMonsterGousei.eMode.ModeSelectFeed)
		{
			CommonFunc.SetActive(CommonFunc.SearchChild(this.m_MonsterGousei, "Madoushi"), false);
			CommonFunc.SetActive(CommonFunc.SearchChild(this.m_MonsterGousei, "GouseiMSG"), false);
			CommonFunc.SetActive(CommonFunc.SearchChild(gameObject, "Not-J"), false);
			GameObject gameObject2 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_01");
			GameObject parent3 = CommonFunc.SearchChild(gameObject2, "Btn_Push01");
			GameObject gameObject3 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_02");
			GameObject parent4 = CommonFunc.SearchChild(gameObject3, "Btn_Push01");
			GameObject gameObject4 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_03");
			GameObject parent5 = CommonFunc.SearchChild(gameObject4, "Btn_Push01");
			// Each action button gets its Btn_Push01 child along with the Btn_0x object. In base
			// mode these fields stay null, which is why InputCheck and Update null-check them.
			this.m_ButtonOk = new CommonUIButton();
			this.m_ButtonOk.Create(GUICamera, parent3, null, gameObject2);
			this.m_ButtonCancel = new CommonUIButton();
			this.m_ButtonCancel.Create(GUICamera, parent4, null, gameObject3);
			this.m_ButtonReset = new CommonUIButton();
			this.m_ButtonReset.Create(GUICamera, parent5, null, gameObject4);
			GameObject parent6 = CommonFunc.SearchChild(this.m_MonsterGousei, "Mask_Black3");
			GameObject parent7 = CommonFunc.SearchChild(this.m_MonsterGousei, "Mask_BlackTop02");
			this.m_ButtonBackScreen3 = new CommonUIButton();
			this.m_ButtonBackScreen3.Create(GUICamera, null, null, parent6);
			this.m_ButtonBackScreen4 = new CommonUIButton();
			this.m_ButtonBackScreen4.Create(GUICamera, null, null, parent7);
		}
		// Both modes also get Mask_Black2 and Mask_BlackTop01, so one screen has four back-screen
		// hit areas, and all of them report BackScreen.
		GameObject parent8 = CommonFunc.SearchChild(this.m_MonsterGousei, "Mask_Black2");
		this.m_ButtonBackScreen1 = new CommonUIButton();
		this.m_ButtonBackScreen1.Create(GUICamera, null, null, parent8);
		GameObject parent9 = CommonFunc.SearchChild(this.m_MonsterGousei, "Mask_BlackTop01");
		this.m_ButtonBackScreen2 = new CommonUIButton();
		this.m_ButtonBackScreen2.Create(GUICamera, null, null, parent9);
		GameObject gameObject5 = CommonFunc.SearchChild(this.m_MonsterGousei, "Madoushi");
		Tk2dUtil.SetText(gameObject5, "Text_02", AllText.GetString(AllText.FusionMadoushiName));
		GameObject gameObject6 = CommonFunc.SearchChild(this.m_MonsterGousei, "GouseiMSG");
		Tk2dUtil.SetText(gameObject6, "Text_00", AllText.GetString(AllText.MonsterSelect_GuideMes));
		Tk2dUtil.SetText(gameObject, "Text_No-J", AllText.GetString(AllText.FusionNotJ));
		GameObject gameObject7 = CommonFunc.SearchChild(this.m_MonsterGousei, "Hiyou");
		Tk2dUtil.SetText(gameObject7, "Text_02", AllText.GetString(AllText.FusionMFCost));
		GameObject gameObject8 = CommonFunc.SearchChildNameStrict(this.m_MonsterGousei, "EXP");
		this.m_ExpGageSprite = CommonFunc.SearchChildNameStrict(gameObject8, "exp_bar").GetComponent<tk2dSprite>();
		// The ids are captured before any swap, so they hold the prefab's own sprites for each
		// bar.
		this.m_ExpGageSpriteID = this.m_ExpGageSprite.spriteId;
		this.m_ExpPlusGageSprite = CommonFunc.SearchChildNameStrict(gameObject8, "exp_barPlus").GetComponent<tk2dSprite>();
		this.m_ExpPlusGageSpriteID = this.m_ExpPlusGageSprite.spriteId;
		// Two ActionPointGage components sit on the same EXP object, each bound by SetUpH to its
		// own bar child.
		this.m_ExpGage = gameObject8.AddComponent<ActionPointGage>();
		this.m_ExpGage.SetUpH(gameObject8, "exp_bar", null, null, null, null, null);
		this.m_ExpPlusGage = gameObject8.AddComponent<ActionPointGage>();
		this.m_ExpPlusGage.SetUpH(gameObject8, "exp_barPlus", null, null, null, null, null);
		// The length of 7 matches the seven entries of each parallel category array and
		// eCategory.CategoryNum.
		this.m_CategoryButton = new CommonUIButton[7];
		this.m_CategoryButtonEnable = true;
		for (int i = 0; i < this.m_CategoryButton.Length; i++)
		{
			GameObject gameObject9 = CommonFunc.SearchChild(this.m_MonsterGousei, FusionMonsterGousei.CategoryObjectName[i]);
			GameObject gameObject10 = CommonFunc.SearchChild(gameObject9, FusionMonsterGousei.CategoryBaseObjectName[i]);
			tk2dSprite component = CommonFunc.SearchChildNameStrict(gameObject9, FusionMonsterGousei.CategoryIconObjectName[i]).GetComponent<tk2dSprite>();
			// Resets each filter icon's tint to opaque white.
			component.color = new Color(1f, 1f, 1f);
			this.m_CategoryButton[i] = new CommonUIButton();
			this.m_CategoryButton[i].Create(GUICamera, null, null, gameObject10);
		}
		// Base mode has no same-type filter. Button 0 is disabled and its whole root is hidden,
		// but it stays in the array.
		if (Mode == FusionMonsterGousei.eMode.ModeSelectBase)
		{
			this.m_CategoryButton[0].Disable();
			GameObject bar = CommonFunc.SearchChild(this.m_MonsterGousei, FusionMonsterGousei.CategoryObjectName[0]);
			CommonFunc.SetActive(bar, false);
		}
		// Starts with the AllMonster filter, index 6, highlighted.
		this.SetCategory(FusionMonsterGousei.eCategory.AllMonster);
	}

	public void SetMessage(string Message)
	{
		GameObject gameObject = CommonFunc.SearchChild(this.m_MonsterGousei, "Madoushi");
		Tk2dUtil.SetText(gameObject, "Text_01", Message);
	}

	/// <summary>
	/// Drives the main gauge and the plus gauge over one experience range. With no level-up, the
	/// range is disp_exp_base to disp_exp_next: the main bar shows disp_exp and the plus bar shows
	/// disp_exp + AddExp. With LevelUp &gt; 0, the range becomes that of the level reached, the
	/// plus bar is full, the main bar sits at disp_exp + AddExp, and the two bars trade sprites.
	/// </summary>
	public void SetMonster(MonsterInfo Info, int LevelUp, int AddExp, bool ShowLevelMaxMSG, bool IsEvent)
	{
		MonsterData data = MonsterTbl.Instance.GetData(Info.type);
		GameObject gameObject = CommonFunc.SearchChildNameStrict(this.m_MonsterGousei, "EXP");
		GameObject gameObject2 = CommonFunc.SearchChildNameStrict(this.m_MonsterGousei, "MSG");
		int num = Info.disp_exp_base;
		int num2 = Info.disp_exp_next;
		if (0 < LevelUp)
		{
			// For example, level 5 with LevelUp 2 gives a range from CalcNextLevelExp(id, 6) to
			// CalcNextLevelExp(id, 7).
			num = TansakuUtil.CalcNextLevelExp(data.ID, Info.level + LevelUp - 1);
			num2 = TansakuUtil.CalcNextLevelExp(data.ID, Info.level + LevelUp);
			this.m_ExpPlusGage.m_ExpFlag = true;
			this.m_ExpPlusGage.m_ExpValMin = num;
			this.m_ExpPlusGage.m_ExpValStart = Info.disp_exp;
			this.m_ExpPlusGage.ValMax = num2;
			this.m_ExpPlusGage.Val = num2;
			this.m_ExpGage.m_ExpFlag = true;
			this.m_ExpGage.m_ExpValMin = num;
			this.m_ExpGage.m_ExpValStart = Info.disp_exp + AddExp;
			this.m_ExpGage.ValMax = num2;
			this.m_ExpGage.Val = Info.disp_exp + AddExp;
			// The sprites are swapped so that the full plus bar is drawn with the main bar's
			// sprite, and the main bar with the plus sprite. The else branch restores the original
			// ids, so repeated calls stay consistent.
			this.m_ExpGageSprite.spriteId = this.m_ExpPlusGageSpriteID;
			this.m_ExpPlusGageSprite.spriteId = this.m_ExpGageSpriteID;
		}
		else
		{
			this.m_ExpGage.m_ExpFlag = true;
			this.m_ExpGage.m_ExpValMin = num;
			this.m_ExpGage.m_ExpValStart = Info.disp_exp;
			this.m_ExpGage.ValMax = num2;
			this.m_ExpGage.Val = Info.disp_exp;
			this.m_ExpPlusGage.m_ExpFlag = true;
			this.m_ExpPlusGage.m_ExpValMin = num;
			this.m_ExpPlusGage.m_ExpValStart = Info.disp_exp + AddExp;
			this.m_ExpPlusGage.ValMax = num2;
			this.m_ExpPlusGage.Val = Info.disp_exp + AddExp;
			this.m_ExpGageSprite.spriteId = this.m_ExpGageSpriteID;
			this.m_ExpPlusGageSprite.spriteId = this.m_ExpPlusGageSpriteID;
		}
		Tk2dUtil.SetText(this.m_MonsterGousei, "Text_MonsterName", Info.GetMonsterName());
		// Below the cap, the label shows the gained total over the range top. At or above MaxLV it
		// shows the top twice, for example "1200/1200".
		if (Info.level + LevelUp < (int)Info.MaxLV)
		{
			Tk2dUtil.SetText(gameObject, "Text_EXP", Info.disp_exp + AddExp + "/" + num2);
		}
		else
		{
			Tk2dUtil.SetText(gameObject, "Text_EXP", num2 + "/" + num2);
		}
		// The red tint for event pricing is only ever set here. Nothing in this class turns it
		// back.
		if (IsEvent)
		{
			Tk2dUtil.SetTextColor(CommonFunc.SearchChild(gameObject, "Text_EXP"), new Color(1f, 0f, 0f));
		}
		Tk2dUtil.SetText(gameObject2, "Text_EXP", AllText.GetString(AllText.FusionMSG1));
		// The max-level message and the MAX bar appear only when the caller asks and the level
		// after LevelUp reaches MaxLV.
		if (ShowLevelMaxMSG && (int)Info.MaxLV <= Info.level + LevelUp)
		{
			CommonFunc.SetActive(gameObject2, true);
			CommonFunc.SetActive(CommonFunc.SearchChild(gameObject, "exp_barMAX"), true);
		}
		else
		{
			CommonFunc.SetActive(gameObject2, false);
			CommonFunc.SetActive(CommonFunc.SearchChild(gameObject, "exp_barMAX"), false);
		}
		// A positive AddMaxLV fills the FusionLBCount format with the count. Zero or less hides
		// both Toppa objects.
		if (0 < Info.AddMaxLV)
		{
			string text = string.Format(AllText.GetString(AllText.FusionLBCount), Info.AddMaxLV);
			Tk2dUtil.SetText(this.m_MonsterGousei, "Toppa_Text", text);
		}
		else
		{
			CommonFunc.SetActive(CommonFunc.SearchChild(this.m_MonsterGousei, "Toppa_Base"), false);
			CommonFunc.SetActive(CommonFunc.SearchChild(this.m_MonsterGousei, "Toppa_Text"), false);
		}
		// The monster's BaseType picks the icon on the same-type filter.
		this.SetCategoryIcon((int)data.BaseType);
	}

	/// <summary>
	/// BaseType indexes the six sprite names, so only 0 to 5 are valid, and any other value throws
	/// IndexOutOfRangeException. The sprite id is looked up by name within the icon's own sprite
	/// collection.
	/// </summary>
	public void SetCategoryIcon(int BaseType)
	{
		string[] array = new string[]
		{
			"MonsterIconB",
			"MonsterIconF",
			"MonsterIconD",
			"MonsterIconC",
			"MonsterIconE",
			"MonsterIcon"
		};
		GameObject bar = CommonFunc.SearchChild(this.m_MonsterGousei, FusionMonsterGousei.CategoryObjectName[0]);
		tk2dSprite component = CommonFunc.SearchChildNameStrict(bar, FusionMonsterGousei.CategoryIconObjectName[0]).GetComponent<tk2dSprite>();
		component.spriteId = CommonFunc.SearchSpriteID(component.Collection.spriteDefinitions, array[BaseType]);
	}

	/// <summary>
	/// Changes only the display and the stored value. It activates the "01" highlight child of the
	/// chosen filter and deactivates it on the other six, so exactly one highlight is on.
	/// </summary>
	public void SetCategory(FusionMonsterGousei.eCategory Category)
	{
		this.m_Category = Category;
		for (int i = 0; i < this.m_CategoryButton.Length; i++)
		{
			GameObject gameObject = CommonFunc.SearchChild(this.m_MonsterGousei, FusionMonsterGousei.CategoryObjectName[i]);
			GameObject gameObject2 = CommonFunc.SearchChild(gameObject, "01");
			if (i == (int)this.m_Category)
			{
				CommonFunc.SetActive(gameObject2, true);
			}
			else
			{
				CommonFunc.SetActive(gameObject2, false);
			}
		}
	}

	/// <summary>
	/// Reflects the latest SetCategory call, including one made by a hit inside InputCheck.
	/// </summary>
	public FusionMonsterGousei.eCategory GetCurrentCategory()
	{
		return this.m_Category;
	}

	/// <summary>
	/// The Not-J warning shows only when the user has less gold than the fusion cost. For example,
	/// 500 against 800 shows it, and 800 against 800 hides it.
	/// </summary>
	public void SetGold(int UserGold, int FusionGold, bool IsEvent)
	{
		GameObject gameObject = CommonFunc.SearchChild(this.m_MonsterGousei, "J");
		Tk2dUtil.SetText(gameObject, "Text_01", UserGold.ToString());
		Tk2dUtil.SetText(gameObject, "Text_03", FusionGold.ToString());
		CommonFunc.SetActive(CommonFunc.SearchChild(gameObject, "Not-J"), UserGold < FusionGold);
		if (IsEvent)
		{
			Tk2dUtil.SetTextColor(CommonFunc.SearchChild(gameObject, "Text_03"), new Color(1f, 0f, 0f));
		}
	}

	/// <summary>
	/// Only valid in ModeSelectFeed, because m_ButtonOk is created only there and is dereferenced
	/// here without a check.
	/// </summary>
	public void SetOkButtonEnable(bool Enable)
	{
		if (Enable)
		{
			this.m_ButtonOk.Enable();
		}
		else
		{
			this.m_ButtonOk.Disable();
		}
	}

	/// <summary>
	/// The select-step labels share Btn_02 and Btn_03 texts with the confirm step. Only Btn_01
	/// changes, and Reset is re-enabled here after a confirm variant disabled it.
	/// </summary>
	public void SetButtonLabelMFSelect()
	{
		GameObject gameObject = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_01");
		GameObject gameObject2 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_02");
		GameObject gameObject3 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_03");
		Tk2dUtil.SetText(gameObject, "Text_Btn", AllText.GetString(AllText.FusionMFButton1));
		Tk2dUtil.SetText(gameObject2, "Text_Btn", AllText.GetString(AllText.FusionMFButton3));
		Tk2dUtil.SetText(gameObject3, "Text_Btn", AllText.GetString(AllText.FusionMFButton4));
		this.m_ButtonReset.Enable();
	}

	/// <summary>
	/// The confirm step disables Reset. Returning to selection means calling SetButtonLabelMFSelect
	/// to enable it again.
	/// </summary>
	public void SetButtonLabelMFConfirm()
	{
		GameObject gameObject = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_01");
		GameObject gameObject2 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_02");
		GameObject gameObject3 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_03");
		Tk2dUtil.SetText(gameObject, "Text_Btn", AllText.GetString(AllText.FusionMFButton2));
		Tk2dUtil.SetText(gameObject2, "Text_Btn", AllText.GetString(AllText.FusionMFButton3));
		Tk2dUtil.SetText(gameObject3, "Text_Btn", AllText.GetString(AllText.FusionMFButton4));
		this.m_ButtonReset.Disable();
	}

	/// <summary>
	/// Same layout as the fusion pair but with the limit-break texts. This select variant
	/// re-enables Reset.
	/// </summary>
	public void SetButtonLabelLBSelect()
	{
		GameObject gameObject = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_01");
		GameObject gameObject2 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_02");
		GameObject gameObject3 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_03");
		Tk2dUtil.SetText(gameObject, "Text_Btn", AllText.GetString(AllText.FusionLBButton1));
		Tk2dUtil.SetText(gameObject2, "Text_Btn", AllText.GetString(AllText.FusionLBButton3));
		Tk2dUtil.SetText(gameObject3, "Text_Btn", AllText.GetString(AllText.FusionLBButton4));
		this.m_ButtonReset.Enable();
	}

	/// <summary>
	/// The limit-break confirm step. Like the fusion confirm, it disables Reset.
	/// </summary>
	public void SetButtonLabelLBConfirm()
	{
		GameObject gameObject = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_01");
		GameObject gameObject2 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_02");
		GameObject gameObject3 = CommonFunc.SearchChild(this.m_MonsterGousei, "Btn_03");
		Tk2dUtil.SetText(gameObject, "Text_Btn", AllText.GetString(AllText.FusionLBButton2));
		Tk2dUtil.SetText(gameObject2, "Text_Btn", AllText.GetString(AllText.FusionLBButton3));
		Tk2dUtil.SetText(gameObject3, "Text_Btn", AllText.GetString(AllText.FusionLBButton4));
		this.m_ButtonReset.Disable();
	}

	/// <summary>
	/// Returns null before Initialize has created the screen instance.
	/// </summary>
	public GameObject GetScrollBar()
	{
		if (this.m_MonsterGousei != null)
		{
			return CommonFunc.SearchChild(this.m_MonsterGousei, "scroll_barB");
		}
		return null;
	}

	/// <summary>
	/// Takes effect on the next InputCheck and Update. It does not call Enable or Disable on the
	/// buttons themselves.
	/// </summary>
	public void SetCategoryButtonEnable(bool Enable)
	{
		this.m_CategoryButtonEnable = Enable;
	}

	/// <summary>
	/// Tests the buttons in a fixed priority and returns the first hit, so each call reports at
	/// most one button. The order is Ok, Cancel, Reset, the categories, then the four back-screen
	/// masks. A category hit also updates the selection before its eButton value is returned. Null
	/// checks let base mode skip the missing action buttons.
	/// </summary>
	public FusionMonsterGousei.eButton InputCheck()
	{
		if (this.m_ButtonOk != null && this.m_ButtonOk.HitCheck(true))
		{
			return FusionMonsterGousei.eButton.Ok;
		}
		if (this.m_ButtonCancel != null && this.m_ButtonCancel.HitCheck(true))
		{
			return FusionMonsterGousei.eButton.Cancel;
		}
		if (this.m_ButtonReset != null && this.m_ButtonReset.HitCheck(true))
		{
			return FusionMonsterGousei.eButton.Reset;
		}
		if (this.m_CategoryButton != null && this.m_CategoryButtonEnable)
		{
			for (int i = 0; i < this.m_CategoryButton.Length; i++)
			{
				if (this.m_CategoryButton[i] != null && this.m_CategoryButton[i].HitCheck(true))
				{
					this.SetCategory((FusionMonsterGousei.eCategory)i);
					return FusionMonsterGousei.CategoryBtns[i];
				}
			}
		}
		if (this.m_ButtonBackScreen1 != null && this.m_ButtonBackScreen1.HitCheck(true))
		{
			return FusionMonsterGousei.eButton.BackScreen;
		}
		if (this.m_ButtonBackScreen2 != null && this.m_ButtonBackScreen2.HitCheck(true))
		{
			return FusionMonsterGousei.eButton.BackScreen;
		}
		if (this.m_ButtonBackScreen3 != null && this.m_ButtonBackScreen3.HitCheck(true))
		{
			return FusionMonsterGousei.eButton.BackScreen;
		}
		if (this.m_ButtonBackScreen4 != null && this.m_ButtonBackScreen4.HitCheck(true))
		{
			return FusionMonsterGousei.eButton.BackScreen;
		}
		return FusionMonsterGousei.eButton.None;
	}

	/// <summary>
	/// True for the seven filter values in CategoryBtns and false for the rest. For example, Ok,
	/// Cancel or BackScreen give false.
	/// </summary>
	public bool CheckCategoryButton(FusionMonsterGousei.eButton Btn)
	{
		for (int i = 0; i < FusionMonsterGousei.CategoryBtns.Length; i++)
		{
			if (FusionMonsterGousei.CategoryBtns[i] == Btn)
			{
				return true;
			}
		}
		return false;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Each created button is advanced by the frame's delta time. Category buttons are skipped
	/// while m_CategoryButtonEnable is false, matching InputCheck.
	/// </summary>
	private void Update()
	{
		if (this.m_ButtonOk != null)
		{
			this.m_ButtonOk.Exec(Time.deltaTime);
		}
		if (this.m_ButtonCancel != null)
		{
			this.m_ButtonCancel.Exec(Time.deltaTime);
		}
		if (this.m_ButtonReset != null)
		{
			this.m_ButtonReset.Exec(Time.deltaTime);
		}
		if (this.m_CategoryButton != null && this.m_CategoryButtonEnable)
		{
			for (int i = 0; i < this.m_CategoryButton.Length; i++)
			{
				if (this.m_CategoryButton[i] != null)
				{
					this.m_CategoryButton[i].Exec(Time.deltaTime);
				}
			}
		}
		if (this.m_ButtonBackScreen1 != null)
		{
			this.m_ButtonBackScreen1.Exec(Time.deltaTime);
		}
		if (this.m_ButtonBackScreen2 != null)
		{
			this.m_ButtonBackScreen2.Exec(Time.deltaTime);
		}
		if (this.m_ButtonBackScreen3 != null)
		{
			this.m_ButtonBackScreen3.Exec(Time.deltaTime);
		}
		if (this.m_ButtonBackScreen4 != null)
		{
			this.m_ButtonBackScreen4.Exec(Time.deltaTime);
		}
	}
}
