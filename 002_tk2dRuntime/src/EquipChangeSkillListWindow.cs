/*
 * A scrollable window listing a monster's active skills followed by its passive skills. Create
 * gets the monster and its passive data either from the current equipment screen or, through the
 * general overload, by computing them from a MonsterInfo. CreateMain then builds the window, the
 * data array and the first rows. Only six row objects exist at a time: Update recycles them as the
 * flick offset changes and repositions them every frame. InputCheck reports when the close button
 * or the escape key should end the window.
 */
using UnityEngine;

public class EquipChangeSkillListWindow : MonoBehaviour 
{
	public GameObject WindowPrefab;
	public EquipChangeSkillListItem SkillListPrefab;
	private CommonFlick m_Flick;
	private CommonUIScrollBar m_ScrollBar;
	private GameObject m_Window;
	private EquipChangeSkillListItem[] m_List;
	private SkillDispData[] m_SkillData;
	/// <summary>
	/// Index into m_SkillData of the entry shown by m_List[0]; starts at 0.
	/// </summary>
	private int m_Ofs;
	private CommonUIButton m_ExitButton;
	private MonsterInfo m_Info;
	private SkillDispData[] m_DispSkillData;
	private Camera m_GUICamera;

	private BattlePassiveSkillCalc m_BtlPassiveSkill;
	private AdvPassiveSkillCalc    m_AdvPassiveSkill;

	//イベント系処理//
	private bool m_EscapeOn;

	private static float s_SkillListBasePosY = 0.67f;
	private static float s_SkillListOfsY	 = 0.28f;
	/// <summary>
	/// Number of rows kept alive at once. s_SkillListOfsY is both the spacing between rows and the
	/// flick distance for one row.
	/// </summary>
	private static int s_ListNum  = 6;

	// 装備画面用生成関数 //
	public void Create()
	{
		// In HomeOther the passives are computed from the stored equipment of that screen's
		// monster. Elsewhere the equipment manager's preview is reused, including pending slot
		// changes.
		if(BMApplication.GetLoadedLevenName() == "HomeOther")
		{
 			m_Info = EquipChangeMainOther.instance.selectMonsterInfo;
			m_DispSkillData = EquipChangeManager.PassiveSkillCalc(m_Info);
			m_GUICamera = EquipChangeMainOther.guiCamera;
		}
		else
		{
			m_Info = EquipChangeMain.equipChangeManager.selectMonsterInfo;
			m_DispSkillData = EquipChangeMain.equipChangeManager.skillDispData;
			m_GUICamera = EquipChangeMain.guiCamera;
		}

		CreateMain();
	}

	// 汎用 //
	public void Create(MonsterInfo Info,Camera GuiCamera)
	{
		m_GUICamera = GuiCamera;

		m_Info = Info;
		// Must run before CreateMain, which reads m_DispSkillData.
		CalcSkillDispData();

		CreateMain();
	}

	private void CreateMain()
	{
		// The flick component is added before the list is built, because CreateSkillList sets its
		// limits.
		m_Flick = gameObject.AddComponent<CommonFlick>();
		m_Flick.posToOfsY = s_SkillListOfsY;

		m_Window = Instantiate(WindowPrefab) as GameObject;
		m_Window.transform.parent = gameObject.transform;

		m_ScrollBar = CommonFunc.SearchChild(m_Window,"scroll_barB ").AddComponent<CommonUIScrollBar>();

		Tk2dUtil.SetText(m_Window,"Text_Info_Shousai1-1",AllText.GetString(AllText.EquipSkillList));

		CreateSkillData();
		CreateSkillList();

		GameObject CloseObj = CommonFunc.SearchChild(m_Window,"Btn_Close");

		GameObject ButtonObj = CommonFunc.SearchChild(CloseObj,"Btn_Push");
		
		m_ExitButton = new CommonUIButton();
		m_ExitButton.PushSE = eCommonSE.Close;
		m_ExitButton.Create(m_GUICamera,ButtonObj,null,CloseObj);
		
		Tk2dUtil.SetText(m_Window,"Text_Btn",AllText.GetString(AllText.CommonClose));
	}

	private void CalcSkillDispData()
	{
		// Builds the same data as the manager's passive calculation, but loops over the whole
		// equip array instead of seven slots and keeps the calculators in fields. m_DispSkillData
		// stays null when neither side has display data.
		m_DispSkillData = null;
		
		OpNameData HeadData = OpHeadNameTbl.GetData(m_Info.op_name_head);
		OpNameData TailData = OpTailNameTbl.GetData(m_Info.op_name_tail);
		
		m_BtlPassiveSkill = new BattlePassiveSkillCalc();
		m_AdvPassiveSkill = new AdvPassiveSkillCalc();
		
		// モンスター本体の持つスキルを関数に追加 //
		if(m_Info.passive_btl != null)
		{
			for(int i = 0;i < m_Info.passive_btl.Length;i++)
			{
				m_BtlPassiveSkill.AddSkill(m_Info.passive_btl[i].SkillID,m_Info.passive_btl[i].Level,true);
			}
		}

		if(m_Info.passive_adv != null)
		{
			for(int i = 0;i < m_Info.passive_adv.Length;i++)
			{
				m_AdvPassiveSkill.AddSkill(m_Info.passive_adv[i].SkillID,m_Info.passive_adv[i].Level,true);
			}
		}
		
		// 二つ名のスキルを関数に追加 //
		if(HeadData != null)
		{
			m_BtlPassiveSkill.AddSkill(HeadData.BtlSkillID,HeadData.BtlSkillLV,true);
			m_AdvPassiveSkill.AddSkill(HeadData.AdvSkillID,HeadData.AdvSkillLV,true);
		}
		
		if(TailData != null)
		{
			m_BtlPassiveSkill.AddSkill(TailData.BtlSkillID,TailData.BtlSkillLV,true);
			m_AdvPassiveSkill.AddSkill(TailData.AdvSkillID,TailData.AdvSkillLV,true);
		}
		
		// 装備枠ごとに //
		
		int[] EquipItemID = m_Info.equip.GetArray();
		
		for(int i = 0;i < EquipItemID.Length;i++)
		{
			if(EquipItemID[i] < 0)
			{
				continue;
			}
			
			ItemData data = ItemTbl.GetData(EquipItemID[i]);
			
			// 戦闘スキルを関数に追加 //
			for(int j = 0;j < data.Equip.BtlSkill.Length;j++)
			{
				m_BtlPassiveSkill.AddSkill(data.Equip.BtlSkill[j].SkillID,data.Equip.BtlSkill[j].LV,false);
			}
			
			// 冒険スキルを関数に追加 //
			for(int j = 0;j < data.Equip.AdvSkill.Length;j++)
			{
				m_AdvPassiveSkill.AddSkill(data.Equip.AdvSkill[j].SkillID,data.Equip.AdvSkill[j].LV,false);
			}
		}
		
		// 表示用データを一つにまとめる //
		SkillDispData[] BtlDispData = m_BtlPassiveSkill.GetDispData();
		SkillDispData[] AdvDispData = m_AdvPassiveSkill.GetDispData();

		if(AdvDispData != null && BtlDispData != null)
		{
			m_DispSkillData = new SkillDispData[BtlDispData.Length + AdvDispData.Length];
			int index = 0;

			for(int i = 0;i < BtlDispData.Length;i++)
			{
				m_DispSkillData[index] = BtlDispData[i];
				index++;
			}
			for(int i = 0;i < AdvDispData.Length;i++)
			{
				m_DispSkillData[index] = AdvDispData[i];
				index++;
			}
		}
		else if(BtlDispData != null)
		{
			m_DispSkillData = BtlDispData;
		}
		else if(AdvDispData != null)
		{
			m_DispSkillData = AdvDispData;
		}
	}

	// スキルデータの作成 //
	private void CreateSkillData()
	{
		MonsterInfo Info = m_Info;
		SkillDispData[] DispSkillData = m_DispSkillData;

		// The array is sized from the skill count plus the passive entries. Active skills come
		// first, each wrapped as a display entry at level 1, with IDs below zero skipped; the
		// passive entries follow.
		if(DispSkillData == null)
		{
			m_SkillData = new SkillDispData[Info.skill.num];
		}
		else
		{
			m_SkillData = new SkillDispData[Info.skill.num + DispSkillData.Length];
		}

		int[] SkillIDs = Info.skill.GetArray();
		int index = 0;
		
		for(int i = 0;i < SkillIDs.Length;i++)
		{
			if(SkillIDs[i] < 0)
			{
				continue;
			}
			
			SSkillData data = SkillTbl.Instance.GetData(SkillIDs[i]);
			
			m_SkillData[index] = new SkillDispData(data.SkillID,1);
			index++;
		}

		if(DispSkillData != null)
		{
			for(int i = 0;i < DispSkillData.Length;i++)
			{
				m_SkillData[index] = DispSkillData[i];
				index++;
			}
		}
	}

	// スキルリストの作成 //
	private void CreateSkillList()
	{
		m_List = new EquipChangeSkillListItem[s_ListNum];
		
		for(int i = 0;i < s_ListNum;i++)
		{
			if(i >= m_SkillData.Length)
			{
				break;
			}
			
			CreateList(i,i);
		}
		// Scroll limits for n entries: the flick's maximum y is max(0, n-4) rows of spacing, and
		// the last offset is max(0, n-6). For example, n = 10 gives 1.68 and 4, and n = 3 gives 0
		// and 0.
		m_Flick.max = new Vector2(0.0f,CommonFunc.ReturnBig(0.0f,m_SkillData.Length - (s_ListNum-2))*s_SkillListOfsY);
		m_Flick.listOfsYMax = (int)CommonFunc.ReturnBig(0.0f,m_SkillData.Length - s_ListNum);
		m_ScrollBar.Create(0.009325699f,-0.009376322f,m_Flick.max.y);
	}

	// リスト一つ分の生成 //
	private bool CreateList(int No,int DataNo)
	{
		Vector3 Pos = SkillListPrefab.gameObject.transform.position;
		// The first position comes from the slot number only; Update then moves the row to account
		// for m_Ofs and the flick.
		Pos.y = s_SkillListBasePosY - s_SkillListOfsY*No;
		{
			m_List[No] = Instantiate(SkillListPrefab,Pos,Quaternion.identity) as EquipChangeSkillListItem;
			m_List[No].gameObject.transform.parent = gameObject.transform;
			
			m_List[No].Create(m_SkillData[DataNo]);
		}
		return true;
	}
	
	// 入力確認 //
	public bool InputCheck()
	{
		// フリック処理 //
		m_Flick.InputCheck();
		
		// The flick is processed and the scroll bar synced on every call, before the close checks.
		m_ScrollBar.CalcBarPos(m_Flick.pos.y);
		
		// An escape press recorded by the callback is consumed here, so it closes the window only
		// once.
		if(m_EscapeOn == true)
		{
			m_EscapeOn = false;
			return(true);
		}
		
		return m_ExitButton.HitCheck();
	}
	
	private void OnPushEscapeButton()
	{
		m_EscapeOn = true;
	}
	
	private void Awake()
	{
		m_EscapeOn = false;
		// Registered when the window is created and removed in OnDestroy, so the handler goes away
		// with the window.
		EscapeButton.SetOnPush(OnPushEscapeButton);
	}
	
	private void OnDestroy()
	{
		EscapeButton.DelOnPush(OnPushEscapeButton);
	}

	private void Update()
	{
		m_ExitButton.Exec(Time.deltaTime);

		// Scrolling back: for each step the bottom row is destroyed, the other rows shift down one
		// slot, and slot 0 gets entry m_Ofs.
		while(m_Flick.listOfsY < m_Ofs)
		{
			m_Ofs--;

			Destroy(m_List[s_ListNum-1].gameObject);
			for(int i = s_ListNum-1;i > 0;i--)
			{
				m_List[i] = m_List[i-1];
			}

			CreateList(0,m_Ofs);
		}

		// Scrolling forward: the top row is destroyed, the other rows shift up, and slot 5 gets
		// entry m_Ofs+5. For example, going from m_Ofs 0 to 1, the new last row shows entry 6.
		while(m_Flick.listOfsY > m_Ofs)
		{
			m_Ofs++;
			
			Destroy(m_List[0].gameObject);
			for(int i = 1;i < s_ListNum;i++)
			{
				m_List[i-1] = m_List[i];
			}

			CreateList(s_ListNum - 1,s_ListNum+m_Ofs-1);
		}

		for(int i = 0;i < s_ListNum;i++)
		{
			if(m_List[i] != null)
			{
				Vector3 Pos = SkillListPrefab.gameObject.transform.position;
				Pos.y = s_SkillListBasePosY;
				// y = 0.67 - (i + m_Ofs) * 0.28 + flick y. For example, slot 0 at m_Ofs 2 with
				// flick 0.56 sits at 0.67. DispCheck then hides rows outside the visible band.
				Pos.y += (i+m_Ofs)*-s_SkillListOfsY + m_Flick.pos.y;
				
				m_List[i].gameObject.transform.position = Pos;

				m_List[i].DispCheck();
			}
		}
	}
}
