/*
 * One row of the skill list. It builds a name display and a summary display from prefabs, fills
 * them from a SkillDispData, and shows or hides them by their vertical position. The window calls
 * Create once per row and DispCheck each time it moves the row.
 */
using UnityEngine;

public class EquipChangeSkillListItem : MonoBehaviour 
{
	public GameObject NameDispPrefab;
	public GameObject SummaryDispPrefab;
	private GameObject m_NameDisp;
	private GameObject m_SummaryDisp;
	private SkillDispData m_Data;

	/// <summary>
	/// Displays whose y lies between these two values, inclusive, are shown; outside this band they
	/// are deactivated.
	/// </summary>
	private const float  BOTTOM_DISP_POS = -0.6871403f;
	private const double TOP_DISP_POS    = 0.7917947;

	public void Create(SkillDispData Data)
	{
		m_Data = Data;

		// 位置を計算して作成する //
		{
			Vector3 Pos = NameDispPrefab.transform.position;
			Pos.y = gameObject.transform.position.y;

			m_NameDisp = Instantiate(NameDispPrefab,Pos,Quaternion.identity) as GameObject;
			m_NameDisp.transform.parent = gameObject.transform;

			// The summary sits 0.1809 below the name display at a fixed x.
			Pos.y -= 0.1809f;
			Pos.x =  0.009181447f;
			
			m_SummaryDisp = Instantiate(SummaryDispPrefab,Pos,Quaternion.identity) as GameObject;
			m_SummaryDisp.transform.parent = gameObject.transform;
		}

		// 文章をセットする //
		{	
			string SkillInfo = Data.GetSkillInfo();
			SkillInfo = SkillInfo.Replace("\r",string.Empty).Replace("\n",string.Empty);
			// After line breaks are removed, the text is split on '$'. Part one goes to the name
			// display's detail text, and parts two and three go to the summary joined by a
			// newline. For example, "A$B$C" gives "A" and "B" newline "C". Text without '$' leaves
			// the summary empty, and parts after the third are dropped.
			string[] str = SkillInfo.Split('$');

			Tk2dUtil.SetText(m_NameDisp,Data.GetSkillName());
			Tk2dUtil.SetText(m_NameDisp,"Status_SkillSyousai",str[0]);

			string SummaryText = string.Empty;
			if(str.Length < 2)
			{}
			else if(str.Length == 2)
			{SummaryText = str[1];}
			else
			{
				SummaryText = str[1] + "\n" + str[2];
			}
			
			Tk2dUtil.SetText(m_SummaryDisp,"Status_SkillSyousai2",SummaryText);
		}

		//　攻撃スキル判別 //
		{
			tk2dSprite sprite = CommonFunc.SearchChild(m_NameDisp,"Mark").GetComponent<tk2dSprite>();
			
			// Only attack skills keep the Mark sprite, set to the skill's icon; other rows hide
			// it.
			if(Data.m_IsAttack)
			{
				sprite.spriteId = CommonFunc.SearchSpriteID(sprite.Collection.spriteDefinitions,Data.IconName());
			}
			else
			{
				CommonFunc.SetActive(sprite.gameObject,false);
			}
		}
		DispCheck ();
	}

	private void Start()
	{
	}

	public void DispCheck()
	{
		{
			// Each display is toggled only when its visibility has to change. Reactivating the
			// name display recursively turns Mark back on, so Mark is hidden again for non-attack
			// skills.
			if(BOTTOM_DISP_POS  <= m_NameDisp.transform.position.y	&&
			   m_NameDisp.transform.position.y <= TOP_DISP_POS			&&
			   CommonFunc.IsActive(m_NameDisp) == false)
			{
				CommonFunc.SetActiveRecursively(m_NameDisp,true);
				if(m_Data.m_IsAttack == false)
				{
					CommonFunc.SetActive(CommonFunc.SearchChild(m_NameDisp,"Mark"),false);
				}
			}
			else if((BOTTOM_DISP_POS  > m_NameDisp.transform.position.y   ||
			         m_NameDisp.transform.position.y > TOP_DISP_POS)		  &&
					CommonFunc.IsActive(m_NameDisp))
			{
				CommonFunc.SetActiveRecursively(m_NameDisp,false);
			}
		}
		{
			if(BOTTOM_DISP_POS  <= m_SummaryDisp.transform.position.y		&&
			   m_SummaryDisp.transform.position.y <= TOP_DISP_POS			&&
			   CommonFunc.IsActive(m_SummaryDisp) == false)
			{
				CommonFunc.SetActiveRecursively(m_SummaryDisp,true);
			}
			else if((BOTTOM_DISP_POS  > m_SummaryDisp.transform.position.y ||
			         m_SummaryDisp.transform.position.y> TOP_DISP_POS)		  &&
			        CommonFunc.IsActive(m_SummaryDisp))
			{
				CommonFunc.SetActiveRecursively(m_SummaryDisp,false);
			}
		}
	}
}
