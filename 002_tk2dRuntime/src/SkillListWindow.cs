/*
 * Shows a scrollable window of passive skills. showSkillList builds the window, a flick controller
 * and a scroll bar, gathers the entries through CalcSkillDispData, and creates at most s_ListNum
 * row objects. The owner calls InputCheck each frame to read flicks, row taps and the close
 * button, then reads Select and IsButtonDown. Update recycles rows as the flick's row offset
 * changes: it destroys the row leaving one end and creates a row for the entry exposed at the
 * other. It then repositions every row and lets each row hide itself outside the visible band.
 */
using UnityEngine;

public class SkillListWindow : MonoBehaviour
{
	private GameObject		m_Window = null;								//!<	ウィンドウ
	private CommonFlick		m_Flick  = null;								//!< フリック
	private CommonUIScrollBar	m_ScrollBar = null;								//!< スクロールバー
	private CommonUIButton	m_ExitButton  = null;							//!< 終了ボタン
	private bool			m_ExitButoonDown = false;						//!< ボタン
	private SkillListItem[]	m_SkillList		= null;							//!<	SkillListWindow	複数に対応するためチップリストのような形
	/// <summary>
	/// Only this many row objects exist at once; rows for other entries are created as scrolling
	/// exposes them.
	/// </summary>
	private static int		s_ListNum		= 6;							//!<	リストの項目数
	SkillDispData[]			m_SkillData		= null;
	private SkillDispData	m_Select		= null;							//!<	選択された方
	private Camera			m_GUICamera;
	/// <summary>
	/// Set by the escape callback and cleared by the next InputCheck.
	/// </summary>
	private bool			m_EscapeOn		= false;

	private static float	s_SkillListBasePosY = 0.67f;

	public GameObject		WindowPrefab	= null;
	public SkillListItem	SkillListPrefab	= null;
	private static float	s_SkillListOfsY = 0.28f;

	public void showSkillList( Camera camera, MonsterInfo info, ItemData item, bool showAppendSkillOnly)
	{				
		m_GUICamera = camera;
		//インゲームウィンドウ	ウィンドウ生成
		m_Window = Instantiate( WindowPrefab ) as GameObject;
		m_Window.transform.Translate( this.transform.position );
		m_Window.transform.parent = this.transform;

		m_Flick = this.gameObject.AddComponent< CommonFlick >();
		m_Flick.posToOfsY = s_SkillListOfsY;
		m_ScrollBar  = CommonFunc.SearchChild( m_Window, "scroll_barB " ).AddComponent< CommonUIScrollBar >();

		m_SkillData = CalcSkillDispData(info, item, showAppendSkillOnly);
		// A null result becomes an empty array so the Length checks below still work.
		if ( null == m_SkillData )
		{
			m_SkillData = new SkillDispData[ 0 ];
		}

		//リスト生成
		m_SkillList = new SkillListItem[ s_ListNum ];

		// Only the first min(s_ListNum, entries) slots are filled; the remaining slots stay null.
		for ( int i = 0; i < s_ListNum && i < m_SkillData.Length ; ++i )
		{
			Vector3 pos = SkillListPrefab.transform.position;
			pos.y = s_SkillListBasePosY - s_SkillListOfsY * i;
			m_SkillList[ i ] = Instantiate( SkillListPrefab, pos, Quaternion.identity ) as SkillListItem;
			m_SkillList[ i ].Create( m_GUICamera, m_SkillData[ i ] );
			m_SkillList[ i ].transform.Translate( m_Window.transform.position );
			m_SkillList[ i ].transform.parent = m_Window.transform;
		}
		m_Select		= null;

		// The flick range is s_SkillListOfsY times ReturnBig(0, count - 4), and the row-offset
		// limit is ReturnBig(0, count - 6). For 10 entries those calls receive (0, 6) and (0, 4).
		m_Flick.max = new Vector2( 0f, s_SkillListOfsY * CommonFunc.ReturnBig( 0f, m_SkillData.Length - (s_ListNum - 2 )) );
		m_Flick.listOfsYMax = (int)CommonFunc.ReturnBig( 0f, (m_SkillData.Length - s_ListNum) );	//	リストの数

		m_ScrollBar.Create( 0.009325699f, -0.009376322f, m_Flick.max.y );

		GameObject btn_close = CommonFunc.SearchChild( m_Window, "Btn_Close" );
		GameObject close_tap = CommonFunc.SearchChild( btn_close, "Btn_Push" );
		m_ExitButton  = new CommonUIButton();
		m_ExitButton.PushSE		= eCommonSE.Close;
		m_ExitButton.Create( m_GUICamera, close_tap, null, btn_close );

		m_ExitButoonDown = false;

		Tk2dUtil.SetText( m_Window, "Text_Info_Shousai1-1", AllText.GetString( AllText.EquipSkillList ) );
		Tk2dUtil.SetText( m_Window, "Text_Btn", AllText.GetString( AllText.CommonClose ) );
	}

	/// <summary>
	/// Adds skills to a battle calculator and an adventure calculator, then returns the battle
	/// results followed by the adventure results. With showAppendSkillOnly, only the monster's own
	/// passives that are missing from its base MonsterData lists are added. In that mode name
	/// skills, equipment and item are all skipped. Otherwise the result holds every own passive,
	/// the head and tail name skills, each equipped item's skills and the given item's skills.
	/// </summary>
	SkillDispData[] CalcSkillDispData(MonsterInfo info, ItemData item, bool showAppendSkillOnly)
	{
		BattlePassiveSkillCalc	BattlePassiveCalc = new BattlePassiveSkillCalc();
		AdvPassiveSkillCalc		AdvPassiveCalc = new AdvPassiveSkillCalc();

		if (info != null)
		{	
			//　前と後ろの名前スキルを算出
			OpNameData					head_name_data;
			OpNameData					tail_name_data;

			head_name_data = OpHeadNameTbl.GetData( info.op_name_head );
			tail_name_data  = OpTailNameTbl.GetData( info.op_name_tail );

			//装備しているスキルを算出
			MonsterData					curr_data = null;
			// curr_data stays null unless showAppendSkillOnly is set, so by default the filter
			// loops are skipped and every passive is added.
			if (showAppendSkillOnly)
			{
				curr_data = MonsterTbl.Instance.GetData( info.type );
			}
			if (info.passive_btl != null)
			{
				for (int j = 0 ; j < info.passive_btl.Length ; ++j)	//こっちもスキルの数しか必要ない
				{
					bool showSkill = true;
					if (curr_data != null)
					{
						for (int i = 0 ; i < curr_data.BtlPassiveSkill.Length ; ++i)
						{
							if (info.passive_btl[ j ].SkillID == curr_data.BtlPassiveSkill[ i ])
							{
								showSkill = false;
								break;
							}
						}
					}
					if (showSkill) 
					{
						BattlePassiveCalc.AddSkill( info.passive_btl[ j ].SkillID, info.passive_btl[ j ].Level, true );
					}
				}
			}
			if (info.passive_adv != null)
			{
				for (int j = 0 ; j < info.passive_adv.Length ; ++j)	//こっちもスキルの数しか必要ない
				{
					bool showSkill = true;
					if (curr_data != null)
					{
						for (int i = 0 ; i < curr_data.AdvPassiveSkill.Length ; ++i)
						{
							if (info.passive_adv[ j ].SkillID == curr_data.AdvPassiveSkill[ i ])
							{
								showSkill = false;
								break;
							}
						}
					}
					if (showSkill) 
					{
						AdvPassiveCalc.AddSkill( info.passive_adv[ j ].SkillID, info.passive_adv[ j ].Level, true );
					}
				}
			}
			if (!showAppendSkillOnly)
			{
				if ( null != head_name_data )
				{	//　装備している名前スキルを許可
					BattlePassiveCalc.AddSkill( head_name_data.BtlSkillID, head_name_data.BtlSkillLV, true );
					AdvPassiveCalc.AddSkill( head_name_data.AdvSkillID, head_name_data.AdvSkillLV, true );
				}
				if ( null != tail_name_data )
				{	//　装備している名前スキルを許可
					BattlePassiveCalc.AddSkill( tail_name_data.BtlSkillID, tail_name_data.BtlSkillLV, true );
					AdvPassiveCalc.AddSkill( tail_name_data.AdvSkillID, tail_name_data.AdvSkillLV, true );
				}

				int[] equip_id = info.equip.GetArray();	//カールを分岐させないように配列にしてから
				for ( int i = 0; i < equip_id.Length; i ++ )
				{
					// A negative ID marks an empty equipment slot.
					if ( equip_id[ i ] < 0 )
					{
						continue;
					}
					ItemData				ud		= ItemTbl.GetData( equip_id[ i ] );
					for ( int j = 0; j < ud.Equip.BtlSkill.Length; ++ j )
					{
						BattlePassiveCalc.AddSkill(
								ud.Equip.BtlSkill[ j ].SkillID,
								ud.Equip.BtlSkill[ j ].LV
								,
								false
						);
					}
					for ( int j = 0; j < ud.Equip.AdvSkill.Length; ++ j )
					{
						AdvPassiveCalc.AddSkill(
								ud.Equip.AdvSkill[ j ].SkillID,
								ud.Equip.AdvSkill[ j ].LV
								,
								false
						);
					}
				}
			}
		}

		// The given item's skills are added even when info is null.
		if ( null != item && !showAppendSkillOnly)
		{	//	アイテムのデータがある場合には、対象のアイテムが装備した際に取得できるデータを収集する
			for ( int i = 0; i < item.Equip.BtlSkill.Length; i ++ )
			{
				BattlePassiveCalc.AddSkill( item.Equip.BtlSkill[ i ].SkillID, item.Equip.BtlSkill[ i ].LV, false );
			}
			for ( int i = 0; i < item.Equip.AdvSkill.Length; i ++ )
			{
				//追加スキルの場合付加する条件が違うことがあるため、その分の算出フラグプラス
				AdvPassiveCalc.AddSkill( item.Equip.AdvSkill[ i ].SkillID, item.Equip.AdvSkill[ i ].LV, false );
			}
		}

		SkillDispData[] ret = null;
		SkillDispData[] battle_skillset = BattlePassiveCalc.GetDispData();			//!< 計算後装備しているスキル
		SkillDispData[] annexed_skillset = AdvPassiveCalc.GetDispData();			//!< 計算後装備しているモンスタースキル
		// When only one set is non-null it is returned as is; when both are null the result is
		// null, which showSkillList turns into an empty array.
		if ( null != annexed_skillset && null != battle_skillset )
		{
			ret  = new SkillDispData[ battle_skillset.Length + annexed_skillset.Length ];
			int pos = 0;
			for (int i = 0 ; i < battle_skillset.Length ; ++i)
			{
				ret[ pos ] = battle_skillset[ i ];
				pos++;
			}
			for (int i = 0 ; i < annexed_skillset.Length ; ++i)
			{
				ret[ pos ] = annexed_skillset[ i ];
				pos++;
			}
		}
		else
		if ( null != battle_skillset )
		{
			ret = battle_skillset;
		}
		else
		if ( null != annexed_skillset )
		{
			ret = annexed_skillset;
		}
		return ret;
	}

	//! リストに項目を設定する
	bool CreateList( int No, int DataNo )
	{
		// Builds the row for slot No showing entry DataNo, the same way as the loop in
		// showSkillList. The caller must keep DataNo within m_SkillData; the method always returns
		// true.
		Vector3		pos = SkillListPrefab.transform.position;
		pos.y = s_SkillListBasePosY - s_SkillListOfsY * No;
		m_SkillList[ No ] = Instantiate( SkillListPrefab, pos, Quaternion.identity ) as SkillListItem;
		m_SkillList[ No ].Create( m_GUICamera, m_SkillData[ DataNo ] );
		m_SkillList[ No ].transform.Translate( m_Window.transform.position );
		m_SkillList[ No ].transform.parent = m_Window.transform;

		return true;
	}

	private void OnPushEscapeButton()
	{
		m_EscapeOn = true;
	}

	private void Awake()
	{
		m_EscapeOn = false;
		EscapeButton.SetOnPush( new EscapeButton.OnPush( OnPushEscapeButton ) );
	}

	// Use this for initialization
	private void Start()
	{}

	private void OnDestroy()
	{
		// Removes the callback registered in Awake.
		EscapeButton.DelOnPush( new EscapeButton.OnPush( OnPushEscapeButton ) );
	}

	public void InputCheck()
	{
		m_Flick.InputCheck();
		m_ScrollBar.CalcBarPos( m_Flick.pos.y );

		// An escape press skips this frame's row and close checks, so Select and IsButtonDown keep
		// their previous values.
		if ( m_EscapeOn )
		{
			m_EscapeOn = false;
			return;
		}
		if ( null != m_SkillList )
		{
			// Selection is cleared on every call; if several rows report a hit, the last one wins.
			m_Select = null;
			for ( int i = 0; i < m_SkillList.Length; i ++ )
			{
				if ( null != m_SkillList[ i ] && m_SkillList[ i ].HitCheck( true ) )
				{
					m_Select = m_SkillList[ i ].Data;
				}
			}
		}

		if ( null != m_ExitButton )
		{
			m_ExitButoonDown = false;
			if ( true == m_ExitButton.HitCheck( true ) )
			{
				m_ExitButoonDown = true;
			}
		}
	}
	public SkillDispData Select
	{
		get
		{
			return m_Select;
		}
	}
	public bool IsButtonDown()
	{
		return m_ExitButoonDown;
	}

	/// <summary>
	/// Index of the entry shown in slot 0, moved one step at a time toward the flick's listOfsY.
	/// </summary>
	int m_Ofs = 0;
	void Update()
	{
		if ( null != m_SkillList )
		{
			for ( int i = 0; i < m_SkillList.Length; i ++ )
			{
				if ( null != m_SkillList[ i ] )
				{
					m_SkillList[ i ].Exec( Time.deltaTime );
				}
			}
		}

		if ( null != m_ExitButton )
		{
			m_ExitButton.Exec( Time.deltaTime );
		}
		// Scrolling back drops the last slot's row, shifts the other rows down one slot and
		// creates entry m_Ofs in slot 0. A jump from 2 to 0 takes two passes, creating entry 1 and
		// then entry 0.
		while ( m_Flick.listOfsY < m_Ofs )
		{
			m_Ofs--;
			Destroy( m_SkillList[ s_ListNum - 1 ].gameObject );
			for ( int i = (s_ListNum - 1); 0 < i; -- i )
			{
				m_SkillList[ i ] = m_SkillList[ i - 1 ];
			}
			CreateList( 0, (m_Ofs) );
		}
		// Scrolling forward drops slot 0, shifts the rows up and creates entry m_Ofs + s_ListNum -
		// 1 in the last slot; when m_Ofs goes from 0 to 1, the last slot shows entry 6.
		while ( m_Flick.listOfsY > m_Ofs ) 
		{
			m_Ofs++;
			Destroy( m_SkillList[ 0 ].gameObject );
			for ( int i = 1; i < s_ListNum; i ++ )
			{
				m_SkillList[ i - 1 ] = m_SkillList[ i ];
			}
			CreateList( s_ListNum - 1, (s_ListNum + m_Ofs - 1) );
		}

		for ( int i = 0; i < s_ListNum; i ++ )
		{
			if ( null != m_SkillList[ i ] )
			{
				// Y is 0.67 - (i + m_Ofs) * 0.28 + flick Y; with i 0, m_Ofs 2 and flick Y 0.56,
				// slot 0 sits at 0.67.
				Vector3		pos = SkillListPrefab.transform.position;
				pos.y = s_SkillListBasePosY;
				pos.y += ( (i + m_Ofs) * -s_SkillListOfsY + m_Flick.pos.y );
				m_SkillList[ i ].transform.position = pos;

				m_SkillList[ i ].DispCheck();
			}
		}
	}
}
