/*
 * Drives a login-bonus stamp sheet popup as a state machine whose states are registered in Start
 * and switched with ChangeState, with State enum values used as the state numbers. Init must be
 * called before Start, because entering state 0 reads the sheet data and button type, builds the
 * stamp sheet and picks a flow: Login, MainMenu or CloseOnly. In the Login flow the sheet waits
 * for StartLogin, stamps the current day, plays reward or completion popups and only then shows
 * its button. The NextBonus panel is built the first time it is needed. Panels are hidden by
 * moving them to y = 1000 rather than deactivating them, and IsEnd turns true once the End state
 * is entered.
 */
using System;
using System.Text;
using UnityEngine;

public class LoginStampSheetUI : LoginBonusUIBase
{
	/// <summary>
	/// Chosen by the caller in Init; picks both the sheet's button layout and which state the sheet
	/// enters first.
	/// </summary>
	public enum ButtonType
	{
		Login,
		MainMenu,
		CloseOnly
	}

	/// <summary>
	/// Values match the indexes of the state table built in Start, so ChangeState(5) means
	/// NextBonus and ChangeState(6) means End.
	/// </summary>
	private enum State
	{
		StampSheet,
		StampSheet_Login,
		StampSheet_MainMenu,
		StampSheet_CloseOnly,
		DetailBonus,
		NextBonus,
		End
	}

	/// <summary>
	/// Wraps one instantiated sheet prefab, filling its 30 day slots and background tint from the
	/// parent's current m_Data and building the buttons for the parent's button type.
	/// </summary>
	private class StampSheet
	{
		/// <summary>
		/// NextOrClose is 0, which ExecState_StampSheet_Login relies on when it compares the
		/// HitCheck result against 0.
		/// </summary>
		public enum HitState
		{
			None = -1,
			NextOrClose = 0,
			NextBonus = 1
		}

		private GameObject m_Content;

		private CommonUIButton m_Button00;

		/// <summary>
		/// Only the MainMenu layout creates this second button; in the other layouts it stays null
		/// and HitCheck skips it.
		/// </summary>
		private CommonUIButton m_Button01;

		public GameObject content
		{
			get
			{
				return m_Content;
			}
		}

		public void Create(LoginStampSheetUI parent)
		{
			m_Content = UnityEngine.Object.Instantiate(parent.LoginNormalPrefab) as GameObject;
			m_Content.transform.parent = parent.transform;
			InitStampSheetData(parent);
			InitStampSheetButton(parent);
		}

		/// <summary>
		/// Swaps the parent onto the following sheet and refills the same instance, so later steps
		/// such as NextBonus.Create read the new data. If there is no next data, nothing changes
		/// and the completed sheet stays on screen. Buttons are left as they are.
		/// </summary>
		public void CraeteNext(LoginStampSheetUI parent)
		{
			if (!(parent.m_DataNext == null))
			{
				parent.m_Data = parent.m_DataNext;
				InitStampSheetData(parent);
				// InitStampSheetData has just written the normal labels; this block re-centres
				// Text_03 at world x = 0 and overwrites the three labels with the next-sheet title
				// and two empty strings.
				tk2dTextMesh component = CommonFunc.SearchChild(m_Content, "Text_03").GetComponent<tk2dTextMesh>();
				if (component != null)
				{
					Vector3 position = component.transform.position;
					position.x = 0f;
					component.transform.position = position;
					component.anchor = TextAnchor.UpperCenter;
				}
				Tk2dUtil.SetText(m_Content, "Text_03", AllText.GetString(AllText.LoginBonusSheetTitle_Next));
				Tk2dUtil.SetText(m_Content, "Text_04", string.Empty);
				Tk2dUtil.SetText(m_Content, "Text_05", string.Empty);
			}
		}

		/// <summary>
		/// Hides by parking the sheet at y = 1000 instead of deactivating it. Both branches replace
		/// the whole position, so x and z are also reset to 0.
		/// </summary>
		public void SetActive(bool flg)
		{
			if (flg)
			{
				m_Content.transform.position = Vector3.zero;
			}
			else
			{
				m_Content.transform.position = new Vector3(0f, 1000f, 0f);
			}
		}

		/// <summary>
		/// Each button's Exec is advanced by the frame time before it is tested. Button 0 is tested
		/// first, so when it is hit button 1 is not advanced that frame and NextOrClose wins.
		/// </summary>
		public HitState HitCheck()
		{
			if (m_Button00 != null)
			{
				m_Button00.Exec(Time.deltaTime);
				if (m_Button00.HitCheck(true, true))
				{
					return HitState.NextOrClose;
				}
			}
			if (m_Button01 != null)
			{
				m_Button01.Exec(Time.deltaTime);
				if (m_Button01.HitCheck(true, true))
				{
					return HitState.NextBonus;
				}
			}
			return HitState.None;
		}

		/// <summary>
		/// The sheet prefab always has 30 slots, Icon_Item1 to Icon_Item30 under Item_Null. Slots
		/// past sht_day_max are hidden, and bonus_list must hold at least sht_day_max entries. For
		/// example, with sht_day_max = 28, slots 29 and 30 are hidden and entries 0 to 27 are read.
		/// </summary>
		private void InitStampSheetData(LoginStampSheetUI parent)
		{
			LoginStampSheetData data = parent.m_Data;
			Tk2dUtil.SetText(m_Content, "Text_Midashi00", AllText.GetString(AllText.LoginBonusSheetTitle));
			Tk2dUtil.SetText(m_Content, "Text_03", AllText.GetString(AllText.LoginBonusNormalTotalLabel_02));
			Tk2dUtil.SetText(m_Content, "Text_04", AllText.GetString(AllText.LoginBonusDaysCount));
			Tk2dUtil.SetText(m_Content, "Text_05", data.sht_day.ToString());
			int sht_day_max = data.sht_day_max;
			GameObject[] array = new GameObject[30];
			GameObject gameObject = CommonFunc.SearchChild(m_Content, "Item_Null");
			for (int i = 0; i < 30; i++)
			{
				string name = "Icon_Item" + (i + 1);
				array[i] = CommonFunc.SearchChild(gameObject, name);
			}
			for (int j = 0; j < 30; j++)
			{
				GameObject gameObject2 = array[j];
				if (j >= sht_day_max)
				{
					CommonFunc.SetActiveRecursively(gameObject2, false);
					continue;
				}
				int num = j + 1;
				LoginItemData bonus = data.bonus_list[j];
				GameObject gameObject3 = CommonFunc.SearchChild(gameObject2, "Icon_Stamp");
				// In the Login flow today's stamp is left off so the stamp step of
				// ExecState_StampSheet_Login can show and animate it. With sht_day = 5, Login
				// shows stamps for days 1 to 4, and the other flows show days 1 to 5.
				if (parent.m_ButtonType == ButtonType.Login)
				{
					CommonFunc.SetActiveRecursively(gameObject3, num < data.sht_day);
				}
				else
				{
					CommonFunc.SetActiveRecursively(gameObject3, num <= data.sht_day);
				}
				// SetIcon returns early for inactive icons, so the slots hidden above need no
				// further handling.
				parent.SetIcon(gameObject2, data, bonus, num);
			}
			Color32[] array2 = new Color32[5]
			{
				new Color32(220, 115, byte.MaxValue, byte.MaxValue),
				new Color32(0, 200, byte.MaxValue, byte.MaxValue),
				new Color32(160, byte.MaxValue, 0, byte.MaxValue),
				new Color32(byte.MaxValue, 230, 0, byte.MaxValue),
				new Color32(byte.MaxValue, 0, 0, byte.MaxValue)
			};
			Color32[] array3 = new Color32[5]
			{
				new Color32(70, 40, 150, byte.MaxValue),
				new Color32(40, 105, 150, byte.MaxValue),
				new Color32(40, 150, 0, byte.MaxValue),
				new Color32(150, 125, 0, byte.MaxValue),
				new Color32(110, 0, 0, byte.MaxValue)
			};
			// Rarity is clamped to 0..4, so values outside that range take the first or last
			// entry. The darker table tints BG100 and the other table tints BGX01 and BGX02.
			int sht_rare = parent.m_Data.sht_rare;
			int num2 = Mathf.Clamp(sht_rare, 0, 4);
			Color color = array2[num2];
			Color color2 = array3[num2];
			GameObject gameObject4 = CommonFunc.SearchChild(m_Content, "BG100");
			GameObject gameObject5 = CommonFunc.SearchChild(m_Content, "BGX01");
			GameObject gameObject6 = CommonFunc.SearchChild(m_Content, "BGX02");
			Tk2dUtil.SetSpriteColor(gameObject4, color2);
			Tk2dUtil.SetSpriteColor(gameObject5, color);
			Tk2dUtil.SetSpriteColor(gameObject6, color);
		}

		/// <summary>
		/// All three button groups, 1Btn, 2Btn and 3Btn, are hidden first, then only the group for
		/// the current type is shown. In the Login flow InitState_StampSheet_Login hides 1Btn again
		/// until the stamp sequence has finished.
		/// </summary>
		private void InitStampSheetButton(LoginStampSheetUI parent)
		{
			ButtonType m_ButtonType = parent.m_ButtonType;
			GameObject gameObject = CommonFunc.SearchChild(m_Content, "1Btn");
			GameObject gameObject2 = CommonFunc.SearchChild(m_Content, "2Btn");
			GameObject gameObject3 = CommonFunc.SearchChild(m_Content, "3Btn");
			CommonFunc.SetActiveRecursively(gameObject, false);
			CommonFunc.SetActiveRecursively(gameObject2, false);
			CommonFunc.SetActiveRecursively(gameObject3, false);
			switch (m_ButtonType)
			{
			case ButtonType.Login:
			{
				CommonFunc.SetActiveRecursively(gameObject, true);
				GameObject gameObject6 = CommonFunc.SearchChild(gameObject, "Btn_00");
				parent.CreateButton(out m_Button00, gameObject6, AllText.GetString(AllText.CommonPageNext));
				break;
			}
			case ButtonType.MainMenu:
			{
				CommonFunc.SetActiveRecursively(gameObject2, true);
				GameObject gameObject4 = CommonFunc.SearchChild(gameObject2, "Btn_01");
				GameObject gameObject5 = CommonFunc.SearchChild(gameObject2, "Btn_02");
				// In the MainMenu layout the close button is m_Button00 and the next-bonus button
				// is m_Button01, which map to HitState NextOrClose and NextBonus.
				parent.CreateButton(out m_Button00, gameObject4, AllText.GetString(AllText.CommonClose));
				parent.CreateButton(out m_Button01, gameObject5, AllText.GetString(AllText.LoginBonusCheckNextBonus));
				break;
			}
			case ButtonType.CloseOnly:
			{
				CommonFunc.SetActiveRecursively(gameObject3, true);
				GameObject gameObject8 = CommonFunc.SearchChild(gameObject3, "Btn_01");
				parent.CreateButton(out m_Button00, gameObject8, AllText.GetString(AllText.CommonClose));
				break;
			}
			}
		}
	}

	/// <summary>
	/// Preview panel with three icons, built from m_Data: tomorrow's bonus, the next bonus at the
	/// end of a row, and the bonus on the final day.
	/// </summary>
	private class NextBonus
	{
		private GameObject m_Content;

		private CommonUIButton m_Button00;

		public void Create(LoginStampSheetUI parent)
		{
			// Builds only once; later visits to the NextBonus state reuse the same panel even if
			// m_Data has changed since.
			if (!(m_Content != null))
			{
				LoginStampSheetData data = parent.m_Data;
				// Prefab choice is based on tomorrow, num = sht_day + 1. With sht_day_max = 30 and
				// row_day_num = 7: sht_day 29 makes num 30, the last day, so Prefab3 is used.
				// sht_day 6 makes num 7, a row end, so Prefab2 is used, and so does any sht_day
				// from 23 to 28. Every other day uses the default prefab.
				int num = data.sht_day + 1;
				if (num == data.sht_day_max)
				{
					m_Content = UnityEngine.Object.Instantiate(parent.NextBonusPrefab3) as GameObject;
				}
				else if (num % data.row_day_num == 0 || data.sht_day >= data.sht_day_max - data.row_day_num)
				{
					m_Content = UnityEngine.Object.Instantiate(parent.NextBonusPrefab2) as GameObject;
				}
				else
				{
					m_Content = UnityEngine.Object.Instantiate(parent.NextBonusPrefab) as GameObject;
				}
				m_Content.transform.parent = parent.transform;
				Tk2dUtil.SetText(m_Content, "Text_Midashi00", AllText.GetString(AllText.LoginBonusNextBonusLabel));
				GameObject gameObject = CommonFunc.SearchChild(m_Content, "Icon_Item1");
				GameObject gameObject2 = CommonFunc.SearchChild(m_Content, "Icon_Item2");
				GameObject gameObject3 = CommonFunc.SearchChild(m_Content, "Icon_Item3");
				// The modulo wraps a completed sheet to 0, so when sht_day equals sht_day_max, day
				// 1 is previewed as tomorrow.
				int num2 = data.sht_day % data.sht_day_max;
				int num3 = num2 + 1;
				// When tomorrow is itself a row end, the row-end icon would repeat it, so
				// tomorrow's icon takes that icon's colours and the row-end icon is hidden.
				if (num3 % data.row_day_num == 0)
				{
					CopyBackGroundColor(gameObject, gameObject2);
					CommonFunc.SetActiveRecursively(gameObject2, false);
				}
				LoginItemData bonus_ = data.bonus_list[num3 - 1];
				Tk2dUtil.SetText(gameObject, "Text_01", AllText.GetString(AllText.LoginBonusNextNormalBonusLabel));
				Tk2dUtil.SetText(gameObject, "Text_Date", num3.ToString() + AllText.GetString(AllText.LoginBonusDaysCount));
				Tk2dUtil.SetText(gameObject, "Text_No", bonus_.num.ToString());
				Tk2dUtil.SetText(gameObject, "Text_ItemName", GetItemName(bonus_));
				if (bonus_.note != null)
				{
					Tk2dUtil.SetText(gameObject, "Text_Setsumei", bonus_.note);
				}
				else
				{
					Tk2dUtil.SetText(gameObject, "Text_Setsumei", string.Empty);
				}
				parent.SetIcon(gameObject, data, bonus_, num3);
				parent.SetIcon2(gameObject, bonus_);
				// No row end remains before the final day, so the row-end icon is hidden. With max
				// 30 and row 7 this covers num2 from 23 upward.
				if (num2 >= data.sht_day_max - data.row_day_num)
				{
					CommonFunc.SetActiveRecursively(gameObject2, false);
				}
				else
				{
					// Rounds today down to its row start and adds one row. With row 7, max 30 and
					// num2 = 10, this gives 7 + 7 = 14, so day 14 is shown as 4 days away.
					int num4 = (num2 / data.row_day_num * data.row_day_num + data.row_day_num) % data.sht_day_max;
					LoginItemData bonus_data = data.bonus_list[num4 - 1];
					Tk2dUtil.SetText(gameObject2, "Text_03", AllText.GetString(AllText.CommonReminder));
					Tk2dUtil.SetText(gameObject2, "Text_04", AllText.GetString(AllText.LoginBonusDays));
					Tk2dUtil.SetText(gameObject2, "Text_05", (num4 - num2).ToString());
					Tk2dUtil.SetText(gameObject2, "Text_Date", num4.ToString() + AllText.GetString(AllText.LoginBonusDaysCount));
					Tk2dUtil.SetText(gameObject2, "Text_No", bonus_data.num.ToString());
					Tk2dUtil.SetText(gameObject2, "Text_ItemName", GetItemName(bonus_data));
					if (bonus_data.note != null)
					{
						Tk2dUtil.SetText(gameObject2, "Text_Setsumei", bonus_data.note);
					}
					else
					{
						Tk2dUtil.SetText(gameObject2, "Text_Setsumei", string.Empty);
					}
					parent.SetIcon(gameObject2, data, bonus_data, num4);
					parent.SetIcon2(gameObject2, bonus_data);
				}
				// The final-day icon always uses the last bonus_list entry, and the number of
				// remaining days is counted from the wrapped day.
				int sht_day_max = data.sht_day_max;
				LoginItemData bonus_data2 = data.bonus_list[sht_day_max - 1];
				Tk2dUtil.SetText(gameObject3, "Text_01", AllText.GetString(AllText.CommonReminder));
				Tk2dUtil.SetText(gameObject3, "Text_02", (sht_day_max - num2).ToString());
				Tk2dUtil.SetText(gameObject3, "Text_03", AllText.GetString(AllText.LoginBonusDays));
				Tk2dUtil.SetText(gameObject3, "Text_04", AllText.GetString(AllText.LoginBonusDays) + AllText.GetString(AllText.LoginBonusNextBigBonusLabel));
				Tk2dUtil.SetText(gameObject3, "Text_05", sht_day_max.ToString());
				Tk2dUtil.SetText(gameObject3, "Text_Msg", AllText.GetString(AllText.CommonLimited));
				Tk2dUtil.SetText(gameObject3, "Text_Date", sht_day_max.ToString() + AllText.GetString(AllText.LoginBonusDaysCount));
				Tk2dUtil.SetText(gameObject3, "Text_No", bonus_data2.num.ToString());
				Tk2dUtil.SetText(gameObject3, "Text_ItemName", GetItemName(bonus_data2));
				if (bonus_data2.note != null)
				{
					Tk2dUtil.SetText(gameObject3, "Text_Setsumei", bonus_data2.note);
				}
				else
				{
					Tk2dUtil.SetText(gameObject3, "Text_Setsumei", string.Empty);
				}
				// The limited-time banner and its text are shown only when is_limited is non-zero.
				CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(gameObject3, "Base_Msg"), data.is_limited != 0);
				CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(gameObject3, "Text_Msg"), data.is_limited != 0);
				parent.SetIcon(gameObject3, data, bonus_data2, sht_day_max);
				parent.SetIcon2(gameObject3, bonus_data2);
				GameObject gameObject4 = CommonFunc.SearchChild(m_Content, "Btn_01");
				parent.CreateButton(out m_Button00, gameObject4, AllText.GetString(AllText.CommonClose));
			}
		}

		/// <summary>
		/// Called from the sheet states before Create may have run, so a missing panel is ignored.
		/// Only y changes, and x and z keep their prefab values.
		/// </summary>
		public void SetActive(bool flg)
		{
			if (!(m_Content == null))
			{
				Vector3 position = m_Content.transform.position;
				if (flg)
				{
					position.y = 0f;
				}
				else
				{
					position.y = 1000f;
				}
				m_Content.transform.position = position;
			}
		}

		/// <summary>
		/// Assumes Create has already made m_Button00; InitState_NextBonus always calls Create
		/// before this is polled.
		/// </summary>
		public bool HitCheck()
		{
			m_Button00.Exec(Time.deltaTime);
			if (m_Button00.HitCheck(true, true))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Copies the three background sprite colours and the item-name text colour from base_icon
		/// onto tgt_icon.
		/// </summary>
		private void CopyBackGroundColor(GameObject tgt_icon, GameObject base_icon)
		{
			tk2dSprite component = CommonFunc.SearchChild(tgt_icon, "Base_00").GetComponent<tk2dSprite>();
			tk2dSprite component2 = CommonFunc.SearchChild(tgt_icon, "BG_Base00").GetComponent<tk2dSprite>();
			tk2dSprite component3 = CommonFunc.SearchChild(tgt_icon, "Renzoku").GetComponent<tk2dSprite>();
			tk2dSprite component4 = CommonFunc.SearchChild(base_icon, "Base_00").GetComponent<tk2dSprite>();
			tk2dSprite component5 = CommonFunc.SearchChild(base_icon, "BG_Base00").GetComponent<tk2dSprite>();
			tk2dSprite component6 = CommonFunc.SearchChild(base_icon, "Renzoku").GetComponent<tk2dSprite>();
			component.color = component4.color;
			component2.color = component5.color;
			component3.color = component6.color;
			tk2dTextMesh component7 = CommonFunc.SearchChild(base_icon, "Text_ItemName").GetComponent<tk2dTextMesh>();
			Tk2dUtil.SetTextColor(CommonFunc.SearchChild(tgt_icon, "Text_ItemName"), component7.color);
		}
	}

	/// <summary>
	/// Shared popup sequence driven by Update. Subclasses fill the content, animation and clip
	/// names in their Create methods.
	/// </summary>
	private class LoginAnim
	{
		protected GameObject m_Content;

		protected Animation m_Anim;

		protected string m_InAnim;

		protected string m_OutAnim;

		/// <summary>
		/// Step counter for Update: 0 shows the popup, 1 waits for a click, 2 waits for the out
		/// clip, and 3 means done.
		/// </summary>
		protected int m_State;

		protected void SetAnimName(string in_anim, string out_anim)
		{
			m_InAnim = in_anim;
			m_OutAnim = out_anim;
		}

		/// <summary>
		/// Brings the popup from its parked y = 1000 to y = 0, keeping x and z, then plays the in
		/// clip.
		/// </summary>
		public void In()
		{
			Vector3 position = m_Content.transform.position;
			position.y = 0f;
			m_Content.transform.position = position;
			m_Anim.Play(m_InAnim);
		}

		public void Out()
		{
			m_Anim.Play(m_OutAnim);
		}

		/// <summary>
		/// Must be called every frame. After the out clip stops, the step becomes 3, but true is
		/// only returned on the next call and on every call after that. The click in step 1 is
		/// accepted only once the in clip has finished.
		/// </summary>
		public bool Update()
		{
			switch (m_State)
			{
			case 0:
				In();
				m_State++;
				break;
			case 1:
				if (!m_Anim.isPlaying && GameInput.GetMouseButtonDown(0, GameInput.Layer.GAME))
				{
					Out();
					m_State++;
				}
				break;
			case 2:
				if (!m_Anim.isPlaying)
				{
					m_State++;
				}
				break;
			case 3:
				return true;
			}
			return false;
		}
	}

	private class LoginDayAnim : LoginAnim
	{
		private const string ANIM_IN = "LoginDayAnim01";

		private const string ANIM_OUT = "LoginDayAnim02";

		/// <summary>
		/// Shows today's reward popup. It reads bonus_list[sht_day - 1], so sht_day must be at
		/// least 1.
		/// </summary>
		public void Create(LoginStampSheetUI parent)
		{
			LoginStampSheetData data = parent.m_Data;
			m_Content = UnityEngine.Object.Instantiate(parent.LoginDayAnimPrefab) as GameObject;
			m_Content.transform.parent = parent.transform;
			int sht_day = data.sht_day;
			LoginItemData bonus_ = data.bonus_list[sht_day - 1];
			string itemName = GetItemName(bonus_);
			Tk2dUtil.SetText(m_Content, "Text_01", itemName);
			Tk2dUtil.SetText(m_Content, "Text_01S", itemName);
			Tk2dUtil.SetText(m_Content, "Text_02", AllText.GetString(AllText.CommonGet));
			Tk2dUtil.SetText(m_Content, "Text_02S", AllText.GetString(AllText.CommonGet));
			Tk2dUtil.SetText(m_Content, "Text_03", sht_day + AllText.GetString(AllText.LoginBonusDaysCount) + AllText.GetString(AllText.QuestCompleteLabelReward));
			Tk2dUtil.SetText(m_Content, "Text_04", AllText.GetString(AllText.CompleteAnim_Touch));
			GameObject gameObject = CommonFunc.SearchChildNameStrict(m_Content, "Icon_Item1");
			parent.SetIcon(gameObject, data, bonus_, sht_day);
			parent.SetIcon2(gameObject, bonus_);
			m_Anim = m_Content.GetComponent<Animation>();
			// Passes the same names as the ANIM_IN and ANIM_OUT constants as literals.
			SetAnimName("LoginDayAnim01", "LoginDayAnim02");
			m_State = 0;
			// Create ends by starting the out clip and parking the popup at y = 1000, z = -0.5.
			// The first Update call then moves it to y = 0 and plays the in clip.
			Out();
			m_Content.transform.position = new Vector3(0f, 1000f, -0.5f);
		}
	}

	private class LoginCompAnim : LoginAnim
	{
		private const string ANIM_IN = "MenterCompAnim01";

		private const string ANIM_OUT = "MenterCompAnim02";

		/// <summary>
		/// Shows the sheet-complete popup with the total day count; it is set up the same way as
		/// LoginDayAnim.Create.
		/// </summary>
		public void Create(LoginStampSheetUI parent)
		{
			LoginStampSheetData data = parent.m_Data;
			m_Content = UnityEngine.Object.Instantiate(parent.LoginCompAnimPrefab) as GameObject;
			m_Content.transform.parent = parent.transform;
			Tk2dUtil.SetText(m_Content, "Text_01", AllText.GetString(AllText.LoginSheet));
			Tk2dUtil.SetText(m_Content, "Text_01S", AllText.GetString(AllText.LoginSheet));
			Tk2dUtil.SetText(m_Content, "Text_02", AllText.GetString(AllText.TutorialMentorComp_Complete));
			Tk2dUtil.SetText(m_Content, "Text_02S", AllText.GetString(AllText.TutorialMentorComp_Complete));
			Tk2dUtil.SetText(m_Content, "Text_03", data.sht_day_max + AllText.GetString(AllText.LoginBonusDaysCount) + AllText.GetString(AllText.CommonAchievement));
			Tk2dUtil.SetText(m_Content, "Text_04", AllText.GetString(AllText.CompleteAnim_Touch));
			m_Anim = m_Content.GetComponent<Animation>();
			SetAnimName("MenterCompAnim01", "MenterCompAnim02");
			m_State = 0;
			Out();
			m_Content.transform.position = new Vector3(0f, 1000f, -0.5f);
		}
	}

	public GameObject LoginNormalPrefab;

	public GameObject LoginCompAnimPrefab;

	public GameObject LoginDayAnimPrefab;

	public GameObject NextBonusPrefab;

	public GameObject NextBonusPrefab2;

	public GameObject NextBonusPrefab3;

	/// <summary>
	/// Instantiated by GetSpriteID for every monster reward icon that gets filled.
	/// </summary>
	public MonsterThumnail ThumnailPrefab;

	private bool m_EndFlag;

	private Camera m_GuiCamera;

	/// <summary>
	/// The sheet currently shown. It is replaced by m_DataNext when a completed sheet is opened
	/// outside the Login flow, or by CraeteNext after the Login flow finishes a sheet.
	/// </summary>
	private LoginStampSheetData m_Data;

	private LoginStampSheetData m_DataNext;

	private ButtonType m_ButtonType;

	private StampSheet m_StampSheet;

	private NextBonus m_NextBonus;

	private LoginDayAnim m_DayAnim;

	private LoginCompAnim m_CompAnim;

	/// <summary>
	/// Countdown in seconds shared by the Login sub-steps; it is reused for several waits, so each
	/// sub-step depends on the value the previous one left.
	/// </summary>
	private float m_Sec;

	/// <summary>
	/// Login flow sub-step. It starts at -4, waits for StartLogin, stamps, plays popups and ends at
	/// 5.
	/// </summary>
	private int m_SubState;

	/// <summary>
	/// Set by StartLogin and cleared by Init; the Login flow holds at sub-step -4 until it becomes
	/// true.
	/// </summary>
	private bool m_LoginStartFlag;

	/// <summary>
	/// Both tables are indexed by bonus.rank in SetIcon, so rank must be 0 to 2.
	/// </summary>
	private static Color32[] g_rank_color = new Color32[3]
	{
		new Color32(160, 0, 0, byte.MaxValue),
		new Color32(0, 85, 150, byte.MaxValue),
		new Color32(190, 100, 0, byte.MaxValue)
	};

	private static string[] g_rank_sprite = new string[3]
	{
		"MonsterWaku_Sub",
		"LoginB_WakuB",
		"LoginB_WakuA"
	};

	/// <summary>
	/// Lets the caller decide when the Login stamp sequence begins after the sheet is already on
	/// screen.
	/// </summary>
	public void StartLogin()
	{
		m_LoginStartFlag = true;
	}

	public void Init(Camera in_GuiCamera, LoginStampSheetData in_Data, LoginStampSheetData nextData, ButtonType btn_type)
	{
		m_GuiCamera = in_GuiCamera;
		m_Data = in_Data;
		m_DataNext = nextData;
		m_ButtonType = btn_type;
		m_LoginStartFlag = false;
	}

	/// <summary>
	/// Registers the seven states in State enum order and starts in state 0.
	/// </summary>
	private void Start()
	{
		m_EndFlag = false;
		StateBehaviour.StateFuncs[] state_funcs = new StateBehaviour.StateFuncs[7]
		{
			new StateBehaviour.StateFuncs(0, InitState_StampSheet, ExecState_StampSheet, ExitState_StampSheet),
			new StateBehaviour.StateFuncs(1, InitState_StampSheet_Login, ExecState_StampSheet_Login, ExitState_StampSheet_Login),
			new StateBehaviour.StateFuncs(2, InitState_StampSheet_MainMenu, ExecState_StampSheet_MainMenu, ExitState_StampSheet_MainMenu),
			new StateBehaviour.StateFuncs(3, InitState_StampSheet_CloseOnly, ExecState_StampSheet_CloseOnly, ExitState_StampSheet_CloseOnly),
			new StateBehaviour.StateFuncs(4, InitState_DetailBonus, ExecState_DetailBonus, ExitState_DetailBonus),
			new StateBehaviour.StateFuncs(5, InitState_NextBonus, ExecState_NextBonus, ExitState_NextBonus),
			new StateBehaviour.StateFuncs(6, InitState_End, ExecState_End, ExitState_End)
		};
		SetStateFuncs(state_funcs, 0);
	}

	private void Update()
	{
		UpdateState();
	}

	public override bool IsEnd()
	{
		return m_EndFlag;
	}

	/// <summary>
	/// Requests the sub-state for the button type before the sheet objects exist. The sub-state's
	/// init uses m_StampSheet and m_NextBonus, so both are created in this method.
	/// </summary>
	private void InitState_StampSheet()
	{
		bool flag = true;
		switch (m_ButtonType)
		{
		case ButtonType.Login:
			ChangeState(1);
			flag = false;
			break;
		case ButtonType.MainMenu:
			ChangeState(2);
			break;
		case ButtonType.CloseOnly:
			ChangeState(3);
			break;
		}
		// Outside the Login flow, a completed sheet with a following sheet opens directly on the
		// following sheet. The Login flow keeps the completed sheet so its last stamp and
		// completion popup can play first.
		if (flag && m_Data.sht_day == m_Data.sht_day_max && m_DataNext != null)
		{
			m_Data = m_DataNext;
		}
		m_StampSheet = new StampSheet();
		m_NextBonus = new NextBonus();
		m_StampSheet.Create(this);
	}

	private void ExecState_StampSheet()
	{
	}

	private void ExitState_StampSheet()
	{
	}

	private void InitState_StampSheet_Login()
	{
		m_StampSheet.SetActive(true);
		m_NextBonus.SetActive(false);
		// The first 0.7 s wait after StartLogin. The 1Btn group is hidden so the sheet cannot be
		// closed during the stamp sequence.
		m_Sec = 0.7f;
		m_SubState = -4;
		GameObject gameObject = CommonFunc.SearchChild(m_StampSheet.content, "1Btn");
		if ((bool)gameObject)
		{
			CommonFunc.SetActiveRecursively(gameObject, false);
		}
	}

	private void ExecState_StampSheet_Login()
	{
		switch (m_SubState)
		{
		case -4:
			if (m_LoginStartFlag)
			{
				m_SubState++;
			}
			break;
		case -3:
			// This step subtracts fixedDeltaTime, while the later steps use deltaTime.
			m_Sec -= Time.fixedDeltaTime;
			if (m_Sec <= 0f)
			{
				m_SubState++;
			}
			break;
		case -2:
		{
			GameObject gameObject = CommonFunc.SearchChild(m_StampSheet.content, "Item_Null");
			// Today's slot is looked up by name; for example, sht_day = 5 gives Icon_Item5.
			string name = "Icon_Item" + m_Data.sht_day;
			GameObject gameObject2 = CommonFunc.SearchChild(gameObject, name);
			GameObject obj = CommonFunc.SearchChild(gameObject2, "Icon_Stamp");
			CommonFunc.SetActiveRecursively(obj, true);
			Animation component = obj.GetComponent<Animation>();
			if ((bool)component)
			{
				component.Play();
			}
			m_Sec = 1f;
			m_SubState++;
			break;
		}
		case -1:
			m_Sec -= Time.deltaTime;
			// m_Sec starts at 1, so the stamp sound plays about 0.3 s after the stamp animation
			// starts.
			if (m_Sec <= 0.7f)
			{
				HomeSound.PlaySE(HomeSound.SE.LoginStamp);
				m_SubState++;
			}
			break;
		case 0:
			m_Sec -= Time.deltaTime;
			if (m_Sec <= 0f)
			{
				// Resets the countdown so sub-step 3 waits 1 s before showing the button,
				// whichever popup path is taken.
				m_Sec = 1f;
				// A reward with item_id of 0 or more gets the reward popup first. The completion
				// popup follows in sub-step 1 if today is the final day. With no reward item, a
				// final day goes straight to the completion popup.
				if (m_Data.bonus_list[m_Data.sht_day - 1].item_id >= 0)
				{
					m_DayAnim = new LoginDayAnim();
					if (m_DayAnim == null)
					{
						m_SubState = 3;
					}
					m_DayAnim.Create(this);
					m_SubState = 1;
					HomeSound.PlaySE(HomeSound.SE.LoginItemGet);
				}
				else if (m_Data.sht_day == m_Data.sht_day_max)
				{
					m_CompAnim = new LoginCompAnim();
					if (m_CompAnim == null)
					{
						m_SubState = 3;
					}
					m_CompAnim.Create(this);
					m_SubState = 2;
					HomeSound.PlaySE(HomeSound.SE.TutorialComplete);
				}
				else
				{
					m_SubState = 3;
				}
			}
			break;
		case 1:
			if (m_DayAnim.Update())
			{
				if (m_Data.sht_day == m_Data.sht_day_max)
				{
					m_CompAnim = new LoginCompAnim();
					if (m_CompAnim == null)
					{
						m_SubState = 3;
					}
					m_CompAnim.Create(this);
					m_SubState = 2;
					HomeSound.PlaySE(HomeSound.SE.TutorialComplete);
				}
				else
				{
					m_SubState = 3;
				}
			}
			break;
		case 2:
			if (m_CompAnim.Update())
			{
				m_SubState = 3;
			}
			break;
		case 3:
		{
			m_Sec -= Time.deltaTime;
			if (!(m_Sec <= 0f))
			{
				break;
			}
			GameObject go = CommonFunc.SearchChild(m_StampSheet.content, "1Btn");
			Tk2dUtil.SetActiveRecursively(go, true, "Btn_Push");
			m_SubState = 4;
			break;
		}
		case 4:
			// Only a NextOrClose hit passes here. If today is not the final day, the NextBonus
			// panel opens. If it is, the sheet is swapped to the following one and the flow waits
			// for a second press.
			if (m_StampSheet.HitCheck() != 0)
			{
				break;
			}
			if (m_Data.sht_day != m_Data.sht_day_max)
			{
				ChangeState(5);
			}
			else
			{
				m_StampSheet.CraeteNext(this);
				m_SubState++;
			}
			break;
		case 5:
			if (m_StampSheet.HitCheck() == StampSheet.HitState.NextOrClose)
			{
				ChangeState(5);
			}
			break;
		}
	}

	private void ExitState_StampSheet_Login()
	{
	}

	private void InitState_StampSheet_MainMenu()
	{
		m_StampSheet.SetActive(true);
		m_NextBonus.SetActive(false);
	}

	private void ExecState_StampSheet_MainMenu()
	{
		switch (m_StampSheet.HitCheck())
		{
		case StampSheet.HitState.NextOrClose:
			ChangeState(6);
			break;
		case StampSheet.HitState.NextBonus:
			ChangeState(5);
			break;
		}
	}

	private void ExitState_StampSheet_MainMenu()
	{
	}

	private void InitState_StampSheet_CloseOnly()
	{
		m_StampSheet.SetActive(true);
		m_NextBonus.SetActive(false);
	}

	private void ExecState_StampSheet_CloseOnly()
	{
		if (m_StampSheet.HitCheck() == StampSheet.HitState.NextOrClose)
		{
			ChangeState(6);
		}
	}

	private void ExitState_StampSheet_CloseOnly()
	{
	}

	private void InitState_DetailBonus()
	{
	}

	private void ExecState_DetailBonus()
	{
	}

	private void ExitState_DetailBonus()
	{
	}

	private void InitState_NextBonus()
	{
		m_NextBonus.Create(this);
		m_NextBonus.SetActive(true);
		m_StampSheet.SetActive(false);
	}

	/// <summary>
	/// Closing the preview ends the popup when it was reached from the Login flow, and returns to
	/// the sheet when it came from MainMenu. From any other previous state, a close press has no
	/// effect.
	/// </summary>
	private void ExecState_NextBonus()
	{
		if (m_NextBonus.HitCheck())
		{
			if (m_PrevState == 1)
			{
				ChangeState(6);
			}
			else if (m_PrevState == 2)
			{
				ChangeState(m_PrevState);
			}
		}
	}

	/// <summary>
	/// Hides the preview so that re-entering MainMenu, whose init shows the sheet, leaves only the
	/// sheet visible.
	/// </summary>
	private void ExitState_NextBonus()
	{
		m_NextBonus.SetActive(false);
	}

	/// <summary>
	/// Only raises the flag polled through IsEnd; no objects are destroyed here.
	/// </summary>
	private void InitState_End()
	{
		m_EndFlag = true;
	}

	private void ExecState_End()
	{
	}

	private void ExitState_End()
	{
	}

	/// <summary>
	/// Returns the sprite id for a reward's large icon. It first re-enables the BG1 renderer next
	/// to the sprite. Monster rewards instead place a new thumbnail under BG1, hide BG1's children
	/// and renderer, and return -1, which makes SetIcon hide the sprite.
	/// </summary>
	public static int GetSpriteID(tk2dSprite in_Sprite, LoginItemData in_Data, MonsterThumnail prefThumnail)
	{
		string empty = string.Empty;
		GameObject gameObject = CommonFunc.SearchChild(in_Sprite.transform.parent.gameObject, "BG1");
		MeshRenderer component = gameObject.GetComponent<MeshRenderer>();
		if (component != null)
		{
			component.enabled = true;
		}
		switch ((LoginItemData.Type)in_Data.type)
		{
		case LoginItemData.Type.Item:
		{
			ItemData data = ItemTbl.GetData(in_Data.item_id);
			empty = GetSpriteName_ItemBig(data);
			break;
		}
		case LoginItemData.Type.Money:
			empty = "Icon_J";
			break;
		case LoginItemData.Type.Monster:
		{
			MonsterThumnail monsterThumnail = UnityEngine.Object.Instantiate(prefThumnail) as MonsterThumnail;
			if (monsterThumnail != null)
			{
				GameObject gameObject2 = CommonFunc.SearchChild(in_Sprite.transform.parent.gameObject, "BG1");
				for (int i = 0; i < gameObject2.transform.childCount; i++)
				{
					Transform child = gameObject2.transform.GetChild(i);
					if ((bool)child)
					{
						CommonFunc.SetActiveRecursively(child.gameObject, false);
					}
				}
				MeshRenderer component2 = gameObject2.GetComponent<MeshRenderer>();
				if (component2 != null)
				{
					component2.enabled = false;
				}
				monsterThumnail.Init(gameObject2, in_Data.item_id);
			}
			return -1;
		}
		case LoginItemData.Type.SummonPoint:
			empty = "Icon_Sammon";
			break;
		}
		return CommonFunc.SearchSpriteID(in_Sprite.Collection.spriteDefinitions, empty);
	}

	/// <summary>
	/// Returns the sprite id for a reward's small category icon. Boss and normal variants of a
	/// monster base type share one sprite, and missing monster data or an unlisted base type leaves
	/// the name empty.
	/// </summary>
	public static int GetSpriteID_Mini(tk2dSprite in_Sprite, LoginItemData in_Data)
	{
		string empty = string.Empty;
		switch ((LoginItemData.Type)in_Data.type)
		{
		case LoginItemData.Type.Item:
		{
			ItemData data = ItemTbl.GetData(in_Data.item_id);
			empty = GetSpriteName_Item(data);
			break;
		}
		case LoginItemData.Type.Money:
			empty = "Sozai_IconJ";
			break;
		case LoginItemData.Type.Monster:
		{
			MonsterData data2 = MonsterTbl.Instance.GetData(in_Data.item_id);
			if (data2 != null)
			{
				switch ((eMonsterBaseType)data2.BaseType)
				{
				case eMonsterBaseType.BOSS_WO:
				case eMonsterBaseType.WO:
					empty = "MonsterBtnF";
					break;
				case eMonsterBaseType.BOSS_HR:
				case eMonsterBaseType.HR:
					empty = "MonsterBtnE";
					break;
				case eMonsterBaseType.BOSS_BF:
				case eMonsterBaseType.BF:
					empty = "MonsterBtnD";
					break;
				case eMonsterBaseType.BOSS_BD:
				case eMonsterBaseType.BD:
					empty = "MonsterBtnC";
					break;
				case eMonsterBaseType.BOSS_WV:
				case eMonsterBaseType.WV:
					empty = "MonsterBtnB";
					break;
				case eMonsterBaseType.BOSS_DR:
				case eMonsterBaseType.DR:
					empty = "MonsterBtnA";
					break;
				}
			}
			break;
		}
		case LoginItemData.Type.SummonPoint:
			empty = "Icon_Sammon";
			break;
		}
		return CommonFunc.SearchSpriteID(in_Sprite.Collection.spriteDefinitions, empty);
	}

	/// <summary>
	/// Item and Monster names come from their tables. Money and SummonPoint show the amount
	/// followed by a suffix, and any other type returns an empty string.
	/// </summary>
	public static string GetItemName(LoginItemData in_Data)
	{
		string empty = string.Empty;
		switch ((LoginItemData.Type)in_Data.type)
		{
		case LoginItemData.Type.Item:
			empty = ItemTbl.GetData(in_Data.item_id).Base.Name;
			break;
		case LoginItemData.Type.Money:
			empty = in_Data.num + "J";
			break;
		case LoginItemData.Type.Monster:
			empty = MonsterTbl.Instance.GetData(in_Data.item_id).Name;
			break;
		case LoginItemData.Type.SummonPoint:
			empty = in_Data.num + AllText.GetString(AllText.CommonSummonPoint);
			break;
		}
		return empty;
	}

	/// <summary>
	/// Sets the label on Text_Btn and builds the button on Btn_Push using the camera from Init. A
	/// failed Create is only logged, and the button is still assigned and polled.
	/// </summary>
	private void CreateButton(out CommonUIButton btn, GameObject jdg, string text)
	{
		GameObject go = CommonFunc.SearchChild(jdg, "Btn_Push");
		GameObject go2 = CommonFunc.SearchChild(jdg, "Text_Btn");
		Tk2dUtil.SetText(go2, text);
		btn = new CommonUIButton();
		if (!btn.Create(m_GuiCamera, go, null, jdg))
		{
			Util.Log("BUTTON CREATE FAILED!");
		}
	}

	/// <summary>
	/// Skips inactive icons. It fills the count and day labels, the rank colour and frame sprite,
	/// and the large item sprite. A sprite id of 0 or less, including the -1 returned for monsters,
	/// hides the sprite.
	/// </summary>
	private void SetIcon(GameObject icon, LoginStampSheetData data, LoginItemData bonus, int day)
	{
		if (!CommonFunc.IsActive(icon))
		{
			return;
		}
		Tk2dUtil.SetText(icon, "Text_No", bonus.num.ToString());
		Tk2dUtil.SetText(icon, "Text_Date", day + AllText.GetString(AllText.LoginBonusDaysCount));
		GameObject go = CommonFunc.SearchChild(icon, "BG2");
		GameObject gameObject = CommonFunc.SearchChild(icon, "Icon_Base");
		tk2dSprite component = gameObject.GetComponent<tk2dSprite>();
		Tk2dUtil.SetSpriteColor(go, g_rank_color[bonus.rank]);
		component.spriteId = CommonFunc.SearchSpriteID(component.Collection.spriteDefinitions, g_rank_sprite[bonus.rank]);
		GameObject gameObject2 = CommonFunc.SearchChildNameStrict(icon, "Icon");
		CommonFunc.SetActiveRecursively(gameObject2, true);
		tk2dSprite component2 = gameObject2.GetComponent<tk2dSprite>();
		if (component2 != null)
		{
			component2.spriteId = GetSpriteID(component2, bonus, ThumnailPrefab);
			if (component2.spriteId <= 0)
			{
				CommonFunc.SetActiveRecursively(gameObject2, false);
			}
		}
	}

	/// <summary>
	/// Skips inactive icons. It sets the small category sprite, and shows the Icon_L rarity sprite
	/// only for type 2, which is looked up in the monster table by item_id.
	/// </summary>
	private void SetIcon2(GameObject icon, LoginItemData bonus)
	{
		if (!CommonFunc.IsActive(icon))
		{
			return;
		}
		GameObject gameObject = CommonFunc.SearchChildNameStrict(icon, "Icon_Item");
		tk2dSprite component = gameObject.GetComponent<tk2dSprite>();
		if (component != null)
		{
			component.spriteId = GetSpriteID_Mini(component, bonus);
			if (component.spriteId <= 0)
			{
				CommonFunc.SetActiveRecursively(gameObject, false);
			}
		}
		GameObject gameObject2 = CommonFunc.SearchChild(icon, "Icon_L");
		if (bonus.type == 2)
		{
			MonsterData data = MonsterTbl.Instance.GetData(bonus.item_id);
			tk2dSprite component2 = gameObject2.GetComponent<tk2dSprite>();
			if (component2 != null)
			{
				string spriteNameRarityIcon = MonsterPortraitBG.GetSpriteNameRarityIcon(data.Rarity);
				component2.spriteId = CommonFunc.SearchSpriteID(component2.Collection.spriteDefinitions, spriteNameRarityIcon);
				if (component2.spriteId <= 0)
				{
					CommonFunc.SetActiveRecursively(gameObject2, false);
				}
			}
		}
		else
		{
			CommonFunc.SetActiveRecursively(gameObject2, false);
		}
	}

	/// <summary>
	/// Checks Equip, Material, Other and Food in that order, and each non-null category overwrites
	/// the previous result, so Food takes priority when several are set. An out-of-range index
	/// leaves the earlier result unchanged.
	/// </summary>
	private static string GetSpriteName_ItemBig(ItemData item_data)
	{
		string result = string.Empty;
		if (item_data.Equip != null)
		{
			string[] array = new string[7]
			{
				"Gousei_BtnA1_S",
				"Gousei_BtnA4_S",
				"Gousei_BtnA5_S",
				"Gousei_BtnA3_S",
				"Gousei_BtnA2_S",
				"Gousei_BtnA3_S",
				"Gousei_BtnA3_S"
			};
			int equipArea = item_data.Equip.Base.EquipArea;
			if (0 <= equipArea && equipArea < array.Length)
			{
				result = array[equipArea];
			}
		}
		if (item_data.Material != null)
		{
			string[] array2 = new string[4]
			{
				"Sozai_IconB",
				"Sozai_IconA",
				"Sozai_IconC",
				"Sozai_IconD"
			};
			int type = item_data.Material.type;
			if (0 <= type && type < array2.Length)
			{
				result = array2[type];
			}
		}
		if (item_data.Other != null)
		{
			result = StorageUtil.GetOtherItemSpriteName(item_data.Other);
			if (result == "Btn_Hukkatsu")
			{
				result = "Icon_Hukkatsu";
			}
		}
		if (item_data.Food != null)
		{
			string[] array3 = new string[4]
			{
				"Sozai_Food3",
				"Sozai_Food2",
				"Sozai_Food1",
				"Sozai_IconD"
			};
			int foodType = item_data.Food.FoodType;
			if (0 <= foodType && foodType < array3.Length)
			{
				result = array3[foodType];
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same order and overwrite rule as GetSpriteName_ItemBig, but maps each category to a
	/// single fixed sprite name.
	/// </summary>
	private static string GetSpriteName_Item(ItemData item_data)
	{
		string result = string.Empty;
		if (item_data.Equip != null)
		{
			result = "Sozai_Kit";
		}
		if (item_data.Material != null)
		{
			result = "Sozai_IconAll";
		}
		if (item_data.Other != null)
		{
			result = "Sozai_Item";
		}
		if (item_data.Food != null)
		{
			result = "Sozai_Food";
		}
		return result;
	}
}
