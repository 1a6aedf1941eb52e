/*
 * Builds one row of a scrolling skill list. Create clones a name panel and a summary panel under
 * the row, fills them from a SkillDispData and wraps both panels in one tap button. Exec drives
 * that button, and HitCheck reports taps only while both panels are active. DispCheck switches
 * each panel on or off by its world Y, so a row scrolled out of the visible band is hidden. Create
 * must run before DispCheck, because DispCheck reads the panels and data that Create stores.
 */
using UnityEngine;

public class SkillListItem : MonoBehaviour
{
	private GameObject		m_NameDisp = null;								//!<	発動タイミング表示
	private GameObject		m_SummaryDisp = null;							//!<	効果性能表示
	private CommonUIButton	m_Button = null;								//!<	ボタン
	private SkillDispData	m_Data = null;									//!<	表示用データの格納

	public	GameObject		NameDispPrefab			= null;
	public	GameObject		SummaryDispPrefab		= null;

	public SkillDispData	Data	{	get{	return m_Data;	}	}			//!<	Dataプロパティ

	//! 生成
	public void Create( Camera camera, SkillDispData Data )
	{
		m_Data		= Data;

		//名前	b_RemakeMenu_SkillListを複製
		//効果	b_RemakeMenu_SkillList_Windowを複製
		{
			Vector3	ins_pos;
			ins_pos = NameDispPrefab.transform.position;
			ins_pos.y = this.transform.position.y;
			m_NameDisp		= Instantiate( NameDispPrefab, ins_pos, Quaternion.identity ) as GameObject;
			m_NameDisp.transform.parent		= this.transform;
			// The summary panel sits 0.18090001 below the name panel, and its X is fixed at
			// 0.009181447 instead of taken from the name prefab.
			ins_pos.y -= 0.18090001f;
			ins_pos.x = 0.009181447f;
			m_SummaryDisp	= Instantiate( SummaryDispPrefab, ins_pos, Quaternion.identity ) as GameObject;
			m_SummaryDisp.transform.parent	= this.transform;
		}

		// Line breaks are stripped and the text is split on '$'. The first piece becomes the name
		// panel's detail text. The second and third pieces are joined by a newline into the
		// summary, and any further pieces are dropped: "A$B$C$D" gives detail "A" and summary
		// "B\nC". Text with no '$' leaves the summary empty.
		string str = Data.GetSkillInfo();
		str =  str.Replace( "\r", string.Empty );
		str = str.Replace( "\n", string.Empty );
		string[] str_set = str.Split( '$' );
		Tk2dUtil.SetText( m_NameDisp, Data.GetSkillName() );
		Tk2dUtil.SetText( m_NameDisp, "Status_SkillSyousai", str_set[ 0 ] );
		string str2 = string.Empty;
		if ( str_set.Length < 2 )
		{
			//nothing
		}
		else
		if ( str_set.Length == 2 )
		{
			str2 = str_set[ 1 ];
		}
		else
		{
			str2 = str_set[ 1 ] + "\n" + str_set[ 2 ];
		}
		Tk2dUtil.SetText( m_SummaryDisp, "Status_SkillSyousai2", str2 );

		// The "Mark" child shows the skill icon only for attack skills.
		tk2dSprite	skill_mark	= CommonFunc.SearchChild( m_NameDisp, "Mark" ).GetComponent< tk2dSprite >();
		if ( true == Data.m_IsAttack )
		{
			skill_mark.spriteId = CommonFunc.SearchSpriteID( skill_mark.Collection.spriteDefinitions, Data.IconName() );
		}
		else
		{	//攻撃マークでない場合は消す
			CommonFunc.SetActive( skill_mark.gameObject, false );
		}

		//タップスプライトを登録する
		GameObject[] hit_collision = {	CommonFunc.SearchChildNameStrict( m_NameDisp, "Window_WhiteBaseA01" ),
										m_SummaryDisp	};
		// The name panel's base window and the whole summary panel are hit areas of one button, so
		// tapping either one counts as a tap on this row.
		m_Button				= new CommonUIButton();
		m_Button.Create( camera, null, null, hit_collision, CommonUIButton.eType.Flash );

		//最初の開きっぱなしを防ぐのに、最初から
		DispCheck();
	}

	void Start()
	{
	}

	//! 更新
	public void Exec( float deltaTime )
	{
		if ( null != m_Button )
		{
			m_Button.Exec( Time.deltaTime );
		}
	}

	//! タップ判定
	/*
		@param		JdgObjIsActive	: 自身のGameObjectをいじるタイプのものでは、自分のGameObjectが有効か確認をするかどうか
		@retval		true			: ヒット
		@retval		false			: ヒットせず
	 */
	public bool HitCheck( bool JdgObjIsActive )
	{
		// A panel hidden by DispCheck never reports a hit, so rows scrolled out of view cannot be
		// selected.
		if ( null != m_Button && true == CommonFunc.IsActive( m_NameDisp ) && true == CommonFunc.IsActive( m_SummaryDisp ) )
		{
			return m_Button.HitCheck( JdgObjIsActive, true );
		}
		return false;
	}

	//! 描画制限
	public void DispCheck()
	{
		// The visible band is Y from -0.6871403 to 0.7917947 inclusive. A panel is switched on
		// only when it is inside the band and inactive, and switched off only when it is outside
		// and active, so SetActiveRecursively runs only on a change; for example, an active panel
		// at y 0.8 is turned off once.
		if ( -0.6871403f <= m_NameDisp.transform.position.y && m_NameDisp.transform.position.y <= 0.7917947
				&&	false == CommonFunc.IsActive( m_NameDisp ) )
		{
			CommonFunc.SetActiveRecursively( m_NameDisp, true );
			// Recursive activation also turns the Mark back on, so it has to be hidden again for
			// non-attack skills.
			if ( false == m_Data.m_IsAttack )
			{	//攻撃じゃない場合は表示不要
				CommonFunc.SetActive( CommonFunc.SearchChild( m_NameDisp, "Mark" ), false );
			}
		}
		else
		if ( ( !( -0.6871403f <= m_NameDisp.transform.position.y ) || !( m_NameDisp.transform.position.y <= 0.7917947 ) )
				&&	true == CommonFunc.IsActive( m_NameDisp ) )
		{
			CommonFunc.SetActiveRecursively( m_NameDisp, false );
		}

		if ( -0.6871403f <= m_SummaryDisp.transform.position.y && m_SummaryDisp.transform.position.y <= 0.7917947
				&&	false == CommonFunc.IsActive( m_SummaryDisp ) )
		{
			CommonFunc.SetActiveRecursively( m_SummaryDisp, true );
		}
		else
		if ( ( !( -0.6871403f <= m_SummaryDisp.transform.position.y ) || !( m_SummaryDisp.transform.position.y <= 0.7917947 ) )
				&&	true == CommonFunc.IsActive( m_SummaryDisp ) )
		{
			CommonFunc.SetActiveRecursively( m_SummaryDisp, false );
		}
	}
}
