/*
 * Drives one side's HP gauge in the battle UI. Create, or CreateEventBattle (which fixes side 1
 * and stores its own HP values), finds the gauge sprites under a UI root, and Exec is then called
 * each frame. Exec reads the current HP ratio, and when it changes, SetDmgGauge either flashes a
 * red bar on a drop or hides it on a rise. While the shown rate differs from the target, the
 * normal bar steps toward it and the text shows an interpolated HP. Once they match, the red bar
 * fades and the text shows exact HP.
 */
using UnityEngine;
using Mobage;

public class BattleUILifeGauge
{
	// ▲メンバ変数▲
	private int m_Side;
	private GameObject m_Now;
	private tk2dSprite m_NowSprite;
	private GameObject m_Dmg;
	private tk2dSprite m_DmgSprite;
	private GameObject m_Flash;
	private GameObject m_HPTextObj;
	private Vector3 m_BaseScale;
	/// <summary>
	/// Fraction of full width currently drawn, while m_RateDest is the target HP ratio; both start
	/// at 1 in Create.
	/// </summary>
	private float m_Rate;
	private float m_RateDest;
	private bool m_MoveDmgGauge;
	private bool m_IsEventBattle;
	private int m_EventBattleHP;
	private int m_EventBattleMaxHP;
	
	private CommonUIAnim     m_GaugeAnim;
	// ▲メンバ変数▲
	

	// ▼定数▼
	private static float s_MoveRate = 0.01f;
	private static float s_MoveDmgGauge = 0.045f;
	/// <summary>
	/// Indexed by m_Side, so Side must be 0 or 1.
	/// </summary>
	private static string[] s_HPTextName = new string[] { "Text_PCHP ", "Text_EnemyHP " };
	// ▲定数▲
	

	// ▼コンストラクタ▼
	public BattleUILifeGauge()
	{
	}
	// ▲コンストラクタ▲
	
	#region パブリック関数
	public void CreateEventBattle(GameObject UIMainObj, int HP, int MaxHP)
	{
		m_IsEventBattle=true;
		m_EventBattleHP=HP;
		m_EventBattleMaxHP=MaxHP;
		Create(UIMainObj,1);
	}

	public void Create(GameObject UIMainObj, int Side)
	{
		m_Rate = 1f;
		m_RateDest = 1f;
		m_MoveDmgGauge = false;

		m_Side = Side;
		string sHeader = "p_.*";
		// Side 1 uses the e_ prefix; any other side keeps the p_.* prefix.
		if (m_Side == 1)
		{
			sHeader = "e_";
		}
		
		// ゲージ関連
		string sName = sHeader + "gage_dmg ";
		m_Dmg = CommonFunc.SearchChild(UIMainObj, sName);
		m_DmgSprite = m_Dmg.GetComponent<tk2dSprite>();
		sName = sHeader + "gage_nor";
		m_Now = CommonFunc.SearchChild(UIMainObj, sName);
		m_NowSprite = m_Now.GetComponent<tk2dSprite>();
		
		// Full-width scale captured here; every later width is this x times m_Rate, so the bar
		// must be at full width when Create runs.
		m_BaseScale = m_NowSprite.transform.localScale;

		// 回復時のゲージのみ描画用
		sName = sHeader + "gage_up";
		GameObject UPGageObj = CommonFunc.SearchChild(UIMainObj, sName);
		UPGageObj.SetActive(false);

		// ダメージ用ゲージ
		sName = sHeader + "gage_dmg_ligth";
		m_Flash = CommonFunc.SearchChild(UIMainObj, sName);
		
		// アニメーション処理
		m_GaugeAnim = m_Flash.AddComponent<CommonUIAnim>();
		m_GaugeAnim.Init();
		
		m_Flash.SetActive(false);
		
		// HPテキスト
		m_HPTextObj = CommonFunc.SearchChild(UIMainObj, s_HPTextName[m_Side]); 
	}

	public void Exec()
	{
		// ゲージを動かす
		float rHpRate=0;
		if(!m_IsEventBattle)
		{
			BattleChara fgt = BattleCommon.Instance.GetFgt(m_Side);
			// For example, HP 300 of BaseHP 1200 gives 0.25.
			rHpRate = (float)fgt.GetStatus().HP / (float)fgt.GetStatus().BaseHP;
		}
		else
		{
			rHpRate = (float)m_EventBattleHP / (float)m_EventBattleMaxHP;
		}
		if(m_RateDest != rHpRate)
		{
			// Compares with the drawn rate m_Rate, not the old target, so any ratio below the
			// bar's current width counts as damage.
			SetDmgGauge(m_Rate > rHpRate);
			m_RateDest = rHpRate;
		}
		
		if ( m_RateDest != m_Rate )
		{
			GaugeMove();
			GaugeUpdate();
			UpdateHPText(true);
		}
		else
		{
			MoveDmgGauge();
			UpdateHPText(false);
		}
	}
	#endregion

	#region プライベート関数
	/// <summary>
	/// ゲージ移動
	/// </summary>
	private void GaugeMove()
	{
		// イベントバトルであるならば、反映もっさせる
		if(m_IsEventBattle)
		{
			// Event battles jump straight to the target with no sliding.
			m_Rate=m_RateDest;
			return;
		}
		float MoveDir = BattleCommonFunc.GetMoveDir(m_RateDest - m_Rate);
		// Moves 0.01 of full width per elapsed frame; sliding from 1.0 to 0.25 at one frame per
		// call takes 75 calls.
		m_Rate += s_MoveRate * MoveDir * GameDefine.ElapsedFrame;

		m_Rate = BattleCommonFunc.CheckCap(m_Rate, m_RateDest, MoveDir);
	}

	/// <summary>
	/// ゲージ更新
	/// </summary>
	private void GaugeUpdate()
	{		
		Vector3 scale = m_NowSprite.transform.localScale;
		scale.x = m_BaseScale.x * m_Rate;
		m_NowSprite.transform.localScale = scale;
	}
	
	/// <summary>
	/// ダメージゲージのセット
	/// </summary>
	private void SetDmgGauge(bool IsDmg)
	{
		if (!IsDmg)
		{
			m_DmgSprite.color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
			m_MoveDmgGauge = false;
			return;
		}

		if (!m_MoveDmgGauge)
		{
			// The red bar is set to the width still drawn, before the normal bar shrinks, so the
			// lost part shows red behind it.
			Vector3 scale = m_NowSprite.transform.localScale;
			scale.x = m_BaseScale.x * m_Rate;
			m_DmgSprite.transform.localScale = scale;
		}

		m_Flash.SetActive(true);
		m_GaugeAnim.PlayAnim((int)CommonUIAnim.ANIM_NAME.AN_FLASH, false);
		m_GaugeAnim.Sample();
		m_DmgSprite.color = new Color( 0.8235294f, 0.0f, 0.0f, 1.0f );
	}

	/// <summary>
	/// ダメージゲージの移動
	/// </summary>
	private void MoveDmgGauge()
	{
		if(m_IsEventBattle)
		{
			m_MoveDmgGauge=false;
			m_DmgSprite.color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
			return;
		}
		if (0 < m_DmgSprite.color.a)
		{
			Color col = m_DmgSprite.color;
			// Alpha falls by 0.045 per elapsed frame, so a fully opaque red bar fades in about 23
			// frames.
			col.a -= s_MoveDmgGauge * GameDefine.ElapsedFrame;
			col.a = CommonFunc.ReturnBig( 0.0f, col.a ); 
			m_DmgSprite.color = col;
		}
		else
		{
			// 完全に透過したら終了
			m_MoveDmgGauge = false;
		}
	}
	
	/// <summary>
	/// HPテキストの更新
	/// </summary>
	private void UpdateHPText(bool Move)
	{
		if(m_IsEventBattle)
		{
			Tk2dUtil.SetText(m_HPTextObj,m_EventBattleHP.ToString()+"/"+m_EventBattleMaxHP.ToString());
			return;
		}
		BattleChara fgt = BattleCommon.Instance.GetFgt(m_Side);
		// While moving, the text follows the bar: m_Rate 0.5 with BaseHP 1200 shows 600, truncated
		// toward zero.
		int Hp = (int)(m_Rate * fgt.GetStatus().BaseHP);
		//止まってる場合は正確な値を入れる
		if(!Move)
		{
			Hp = fgt.GetStatus().HP;
		}
		Tk2dUtil.SetText(m_HPTextObj,Hp.ToString() + "/" + fgt.GetStatus().BaseHP.ToString());
	}
	#endregion
}
