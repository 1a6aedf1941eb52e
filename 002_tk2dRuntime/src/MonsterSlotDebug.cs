/*
 * Debug screen that downloads summon data through a MonsterLotManager and waits until it is done.
 * It then uses sliders to pick either a monster with optional head and tail name IDs or a skill
 * book item. Its buttons start the main summon scene with a normal or special select type, and the
 * picks are kept in static fields exposed read-only.
 */
using UnityEngine;
using System.Collections;

public class MonsterSlotDebug : MonoBehaviour
{
	// 条件保持変数
	//---------------------------
	private static bool s_IsDebug;
	/// <summary>
	/// Starts in monster mode; the toggle in OnGUI switches between monster and skill book picking.
	/// </summary>
	private static bool s_IsMonster = true;
	private static int s_MonsterID;
	private static int s_HeadOPNameID;
	private static int s_TailOPNameID;
	public static bool isDebug { get { return s_IsDebug; } set { s_IsDebug = value; } }
	public static bool isMonster { get { return s_IsMonster; } }
	public static int monsterID { get { return s_MonsterID; } }
	public static int headOPNameID { get { return s_HeadOPNameID; } }
	public static int tailOPNameID { get { return s_TailOPNameID; } }

	// 名前生成モンスター
	int m_MonsterIndex;
	int m_HeadOPNameIndex;
	int m_TailOPNameIndex;

	// スキルブック
	int m_ItemIndex;

	/// <summary>
	/// True while the summon data download runs; OnGUI shows only a waiting label meanwhile.
	/// </summary>
	bool m_ExeNet;

	ItemList m_ItemList;
	int[] m_SkillBookIndexList;

	// GUI用
	Rect GetRect(float x, float y, float w, float h)
	{
		// Arguments are fractions of the screen: (0.05, 0.5) on a 1920x1080 screen gives x 96 and
		// y 540.
		return new Rect(x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height);
	}
	//-------------------------------------------------------

	void Awake()
	{
		StartCoroutine(UpdateLotData());
	}

	// Use this for initialization
	void Start()
	{
		s_IsDebug = true;

		m_ItemList = this.gameObject.AddComponent<ItemList>();
		m_ItemList.SetList();

		// Indexes of the skill book items within m_ItemList, used by the item slider.
		m_SkillBookIndexList = m_ItemList.GetOtherItemIndexArray((int)ItemOther.eType.SkillBook);
	}



	//---------------------------
	IEnumerator UpdateLotData()
	{
		m_ExeNet = true;
		// Adding the manager to this object also makes it the static MonsterLotManager instance.
		MonsterLotManager manage = this.gameObject.AddComponent<MonsterLotManager>();

		manage.RequestDownload();
		// isExec stays true through both the summon info step and the item list step of the
		// download.
		while (manage.isExec) { yield return 0; }
		m_ExeNet = false;
	}

	void OnGUI()
	{
		if (m_ExeNet)
		{
			GUI.Label(GetRect(0.05f, 0.5f, 0.5f, 0.05f), "ガチャデータダウンロード中");
			return;
		}
		s_IsMonster = GUI.Toggle(GetRect(0.05f, 0.5f, 0.5f, 0.05f), s_IsMonster, "IsMonster");

		if (s_IsMonster)
		{
			// The slider spans 0 to Count, so 0 means no name and n maps to table index n-1. The
			// float is truncated, so 2.7 becomes 2.
			m_HeadOPNameIndex = (int)GUI.HorizontalSlider(GetRect(0.4f, 0.15f, 0.5f, 0.05f), (float)m_HeadOPNameIndex, 0, OpHeadNameTbl.Count);
			m_TailOPNameIndex = (int)GUI.HorizontalSlider(GetRect(0.4f, 0.2f, 0.5f, 0.05f), (float)m_TailOPNameIndex, 0, OpTailNameTbl.Count);

			if (m_HeadOPNameIndex == 0)
			{
				s_HeadOPNameID = -1;
			}
			else
			{
				s_HeadOPNameID = OpHeadNameTbl.GetDataFormIndex(m_HeadOPNameIndex - 1).ID;
			}

			if (m_TailOPNameIndex == 0)
			{
				s_TailOPNameID = -1;
			}
			else
			{
				s_TailOPNameID = OpTailNameTbl.GetDataFormIndex(m_TailOPNameIndex - 1).ID;
			}


			// The upper bound Count-1 keeps the index inside the monster table.
			m_MonsterIndex = (int)GUI.HorizontalSlider(GetRect(0.4f, 0.1f, 0.5f, 0.05f), (float)m_MonsterIndex, 0, MonsterTbl.Count - 1);
			GUI.Label(GetRect(0.05f, 0.1f, 0.3f, 0.05f), MonsterTbl.Instance.GetMonsterNameFromIndex(m_MonsterIndex, s_HeadOPNameID, s_TailOPNameID));

			s_MonsterID = MonsterTbl.Instance.GetDataFormIndex(m_MonsterIndex).ID;
		}
		else
		{
			if (m_SkillBookIndexList == null) return;
			int count = m_SkillBookIndexList.Length;
			// Picks an index into m_SkillBookIndexList; the chosen item's ID is stored in
			// s_MonsterID.
			m_ItemIndex = (int)GUI.HorizontalSlider(GetRect(0.4f, 0.1f, 0.5f, 0.05f), (float)m_ItemIndex, 0, count - 1);
			ItemData itemData = m_ItemList.GetItemData(m_SkillBookIndexList[m_ItemIndex]);
			s_MonsterID = itemData.Base.ItemID;
			GUI.Label(GetRect(0.05f, 0.1f, 0.3f, 0.05f), itemData.Base.Name);
		}


		// Each button sets select type 0 or 1 and loads the summon scene; the else-if lets only
		// one of them act per GUI pass.
		if (GUI.Button(GetRect(0.05f, 0.8f, 0.9f, 0.075f), "ノーマルサモン"))
		{
			MonsterLotManager.selectType = 0;
			BMApplication.LoadLevel("MonsterSlotMain");
		}
		else if (GUI.Button(GetRect(0.05f, 0.9f, 0.9f, 0.075f), "スペシャルサモン"))
		{
			MonsterLotManager.selectType = 1;
			BMApplication.LoadLevel("MonsterSlotMain");
		}
	}
}
