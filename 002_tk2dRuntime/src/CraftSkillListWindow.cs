/*
 * Builds a scrollable popup that lists an item's skills. showSkillList creates the window under
 * this object, gathers battle and adventure passive skills through CalcSkillDispData and passes
 * them through CreateSkillData. It then lays out the first rows, with a flick controller and
 * scroll bar sized to the full count. The caller drives input by calling InputCheck and reading
 * IsButtonDown, while Update advances the close button every frame once it exists.
 */
using UnityEngine;

//武器生産用スキル一覧カウントクラス
public class CraftSkillListWindow : MonoBehaviour
{
	public GameObject WindowPrefab;//モンスタースキル表示用ウィンドウリソース
	public EquipChangeSkillListItem SkillListPrefab;//モンスタースキル表示リストリソース

	private GameObject m_Window;
	/// <summary>
	/// Only this many row objects are created; entries past index 5 get no row, while the flick
	/// range is still derived from the total count.
	/// </summary>
	private static int s_ListNum = 6;
	/// <summary>
	/// Row i is placed at y = 0.67 - 0.28*i before the window offset, so row 5 lands at -0.73.
	/// </summary>
	private static float s_SkillListBasePosY = 0.67f;
	private static float s_SkillListOfsY = 0.28f;
	private CommonFlick m_Flick;
	private CommonUIScrollBar m_ScrollBar;

	//閉じるボタン
	private CommonUIButton m_ExitButton;
	/// <summary>
	/// Written only by InputCheck, which clears it on each call, so it reflects the most recent
	/// check alone.
	/// </summary>
	private bool m_ExitButoonDown;
	//スキルリスト
	private EquipChangeSkillListItem[] m_SkillList; 
	//カメラ
	private Camera m_GUICamera;
	
	//出現処理
	public void showSkillList(Camera camera, ItemData item )
	{
		//ウィンドウを作成
		m_Window = Instantiate(WindowPrefab) as GameObject;
		m_Window.transform.Translate(transform.position);
		m_Window.transform.parent = transform;

		// The flick component is added to this object, not the window, and gets the row step so
		// its scroll offset matches the row spacing.
		m_Flick = gameObject.AddComponent<CommonFlick>();
		m_Flick.posToOfsY = s_SkillListOfsY;

		m_ScrollBar = CommonFunc.SearchChild(m_Window, "scroll_barB ").AddComponent<CommonUIScrollBar>();
		
		//スキルリストを作成
		SkillDispData[] Status = CalcSkillDispData(null,item);
		SkillDispData[] NewStatus = CreateSkillData(null,Status);
		m_SkillList = new EquipChangeSkillListItem[s_ListNum];
		for (int i=0 ; i<s_ListNum && i < NewStatus.Length ; i++) {
			Vector3 pos = SkillListPrefab.transform.position;
			pos.y = s_SkillListBasePosY - s_SkillListOfsY * i;

			m_SkillList[i] = Instantiate( SkillListPrefab, pos, Quaternion.identity) as EquipChangeSkillListItem;
			m_SkillList[i].Create( NewStatus[i] );
			
			// Rows start at the prefab-based world position, then are shifted by the window's
			// position and parented to it so they move with the window.
			m_SkillList[i].transform.Translate(m_Window.transform.position);
			m_SkillList[i].transform.parent = m_Window.transform;
		}
		
		// Worked numbers: with 10 entries the vertical limit is ReturnBig(0, 10-(6-2))*0.28, that
		// is 6*0.28 = 1.68, and listOfsYMax is the int cast of ReturnBig(0, 10-6).
		m_Flick.max = new Vector2(0.0f,CommonFunc.ReturnBig(0.0f,NewStatus.Length-(s_ListNum-2))*s_SkillListOfsY);
		m_Flick.listOfsYMax = (int)CommonFunc.ReturnBig(0.0f,NewStatus.Length-s_ListNum);

		// The scroll bar gets the same maximum as the flick, so both share one range.
		m_ScrollBar.Create (0.009325699f,-0.009376322f,m_Flick.max.y);
		
		GameObject close_window = CommonFunc.SearchChild(m_Window,"Btn_Close");
		GameObject close_button = CommonFunc.SearchChild(close_window,"Btn_Push");
		m_ExitButton = new CommonUIButton();	m_ExitButton.PushSE = eCommonSE.Close;
		m_ExitButton.Create( camera, close_button, null, close_window );
		// Clears any press left from an earlier window.
		m_ExitButoonDown = false;
		
		Tk2dUtil.SetText( m_Window, "Text_Info_Shousai1-1", AllText.GetString(AllText.EquipSkillList));
		Tk2dUtil.SetText( m_Window, "Text_Btn", AllText.GetString(AllText.CommonClose));
	}

	// アイテムから表示用スキルデータを作成
	private SkillDispData[] CalcSkillDispData( MonsterInfo info,ItemData item)
	{
		// Battle and adventure skills go into separate calculators; AddSkill gets true for the
		// monster's own and name-part skills and false for equipment skills.
		BattlePassiveSkillCalc battle = new BattlePassiveSkillCalc();
		AdvPassiveSkillCalc adv = new AdvPassiveSkillCalc();
		
		if (info != null) {
			// モンスター本体のスキル
			OpNameData optail = OpHeadNameTbl.GetData(info.op_name_head);
			OpNameData oparm = OpTailNameTbl.GetData(info.op_name_tail);
			if (info.passive_btl != null) {
				for ( int i=0 ; i<info.passive_btl.Length ; i++ ) {
					battle.AddSkill( info.passive_btl[i].SkillID, info.passive_btl[i].Level, true );
				}
			}
			if (info.passive_adv != null) {
				for ( int i=0 ; i<info.passive_adv.Length ; i++ ) {
					adv.AddSkill( info.passive_adv[i].SkillID, info.passive_adv[i].Level, true );
				}
			}

			if ( optail != null ) {
				battle.AddSkill( optail.BtlSkillID, optail.BtlSkillLV, true );
				adv.AddSkill( optail.AdvSkillID, optail.AdvSkillLV, true );
			}

			if ( oparm != null ) {
				battle.AddSkill( oparm.BtlSkillID, oparm.BtlSkillLV, true );
				adv.AddSkill( oparm.AdvSkillID, oparm.AdvSkillLV, true );
			}
			
			// モンスター装備のスキル
			int [] equip = info.equip.GetArray();
			for (int i=0; i<equip.Length; i++) {
				if (equip[i] < 0) {
					continue;
				}
				
				ItemData data = ItemTbl.GetData (equip[i]);
				
				for (int j=0; j<data.Equip.BtlSkill.Length; j++) {
					battle.AddSkill (data.Equip.BtlSkill[j].SkillID, data.Equip.BtlSkill[j].LV, false);
				}
				for (int j=0; j<data.Equip.AdvSkill.Length; j++) {
					adv.AddSkill (data.Equip.AdvSkill[j].SkillID, data.Equip.AdvSkill[j].LV, false);
				}
			}
		}
		
		if (item != null) {
			// 装備・アイテム選択画面からのみ
			for (int i=0; i<item.Equip.BtlSkill.Length; i++) {
				battle.AddSkill( item.Equip.BtlSkill[i].SkillID, item.Equip.BtlSkill[i].LV, false );
			}
			for (int i=0; i<item.Equip.AdvSkill.Length; i++) {
				adv.AddSkill( item.Equip.AdvSkill[i].SkillID, item.Equip.AdvSkill[i].LV, false );
			}
		}
		
		// 表示用スキルデータ
		SkillDispData[] ret = null;
		// パッシブスキル
		SkillDispData[] battle_passive = battle.GetDispData();
		// 冒険用パッシブスキル
		SkillDispData[] adv_passive = adv.GetDispData();

		// Battle entries come first, then adventure ones; if only one side is non-null that array
		// is returned as is, and if both are null the result is null.
		if (adv_passive != null && battle_passive != null) {
			ret = new SkillDispData[battle_passive.Length + adv_passive.Length];
			int num = 0;
			for (int i=0; i<battle_passive.Length; ++i) {
				ret[num] = battle_passive[i];
				num += 1;
			}

			for (int i=0; i<adv_passive.Length; ++i) {
				ret[num] = adv_passive[i];
				num += 1;
			}
		} else if ( battle_passive != null ) {
			ret = battle_passive;
		} else if ( adv_passive != null ) {
			ret = adv_passive;
		}
		
		return ret;
	}

	//表示用スキルデータを作成
	private SkillDispData[] CreateSkillData(MonsterInfo Info, SkillDispData[] Passive)
	{
		// 両方非Null
		SkillDispData[] result = null;
		int index = 0;

		// Length is the monster's skill count plus the passive count, or just the non-null input's
		// size; with both inputs null, result stays null.
		if (Info != null && Passive != null )
		{
			result = new SkillDispData[Info.skill.num + Passive.Length];
		}
		else if ( Info != null )
		{
			result = new SkillDispData[Info.skill.num];
		}
		else if ( Passive != null )
		{
			result = new SkillDispData[Passive.Length];
		}

		if (Info != null)
		{
			// Skill IDs below zero are skipped; the rest become level 1 entries placed ahead of
			// the passive entries, filling result from index 0.
			int[] skill = Info.skill.GetArray();
			for (int i=0; i<skill.Length; i++) {
				if (skill[i] < 0) {
					continue;
				}
				
				SSkillData skillData = SkillTbl.Instance.GetData(skill[i]);
				result[index] = new SkillDispData(skillData.SkillID, 1);
				++index;
			}
		}

		if (Passive != null )
		{
			for (int i = 0; i < Passive.Length; i++)
			{
				result[index] = Passive[i];
				++index;
			}
		}

		return result;
	}
	
	//入力チェック
	public void InputCheck()
	{
		// Does nothing until showSkillList has created the close button.
		if( m_ExitButton != null )
		{
			m_ExitButoonDown = false;
			if( m_ExitButton.HitCheck() ){
				m_ExitButoonDown = true;
			}
		}
	}
	public bool IsButtonDown(){
		return m_ExitButoonDown;
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		if( m_ExitButton != null ){
			m_ExitButton.Exec(Time.deltaTime);	
		}
	}
}
