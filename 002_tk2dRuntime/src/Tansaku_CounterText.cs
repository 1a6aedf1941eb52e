/*
 * Shows a number on a tk2dTextMesh and slides it toward a new value. SetUp binds the main text
 * mesh and an optional second text mesh, and InitVal sets the value at once. SetTgtVal starts a
 * linear tween from the current value to a target over moveSec seconds, and Update advances it
 * each frame. The second text shows the signed change since the tween started.
 */
using UnityEngine;

// 指定した数字が、だんだん増えたり減ったりする。
public class Tansaku_CounterText : MonoBehaviour
{
	private tk2dTextMesh m_Text;
	private tk2dTextMesh m_TextSub;

	/// <summary>
	/// m_CntBase is the full tween time and m_CntFlt the time left; the tween runs while m_CntFlt
	/// is above zero.
	/// </summary>
	private float m_CntBase;
	private float m_CntFlt;
	private bool m_SetUp = false;

	private float m_ValNow	= 100.0f;
	private float m_ValStart= 100.0f;
	private float m_ValTgt	= 100.0f;

//--------------------------------------------------------------------------
	//　tk2dTextMeshのテキスト系
	public bool SetUp( GameObject layoutInst, string textMeshName, string textMeshSubName )
	{
		if( layoutInst == null ) return false;

		tk2dTextMesh textMesh		= TansakuUtil.SearchChildTextMesh( layoutInst, textMeshName );
		tk2dTextMesh textMeshSub	= TansakuUtil.SearchChildTextMesh( layoutInst, textMeshSubName );
		return SetUp( textMesh, textMeshSub );
	}

	public bool SetUp(  tk2dTextMesh textMesh, tk2dTextMesh textMeshSub )
	{
		// Only the main text mesh is required; the second one may be null.
		if( textMesh == null ) return false;

		m_Text	= textMesh;
		m_TextSub	= textMeshSub;

		m_SetUp = true;
		return true;
	}

	//----------------------------------------------------------
	/**
	 */
	public bool InitVal( int nowVal )
	{
		if( !m_SetUp )
		{
			Util.Log( "this gage is not set up" );
			return false;
		}

		m_ValNow	= nowVal;		// 現在値
		m_ValStart= m_ValNow;		// 開始値
		m_ValTgt	= m_ValNow;		// 最終値

		UpdateText();
		return true;
	}

	/**
	 */
	public void SetTgtVal( int tgtVal, float moveSec=6.0f )
	{
		// A target already set or already reached is ignored, so a tween that is running is not
		// restarted.
		if( tgtVal == m_ValTgt ) return;
		if( tgtVal == m_ValNow  ) return;

		m_ValTgt = tgtVal;
		m_ValStart = m_ValNow;

		m_CntBase = moveSec;
		m_CntFlt = m_CntBase;
	}

	public bool CheckZero()
	{
		return ( m_ValNow <= 0.0f );
	}

	/**
	 */
	void Update()
	{
		if( !m_SetUp ) 		return;

		// 動く時間はだいじょぶか？
		if( m_CntFlt <= 0.0f ) return;

		// 目的と現在地が同じ値のときには、まわす必要ありません
		if( m_ValNow == m_ValTgt ) { m_CntFlt = 0.0f; }

		// 補間時間を引いて
		m_CntFlt -= Time.deltaTime;

		// amari is the fraction of time gone. With moveSec 6 and 1.5 seconds left it is 0.75, so a
		// tween from 100 to 200 shows 175.
		float amari = 1.0f - (m_CntFlt / m_CntBase);

		// 時間が残っていない場合は、即終了してしまうです。
		if( m_CntFlt <= 0.0f ){
			// When time runs out the value lands on the target, so the last step does not stop
			// short of it.
			m_ValNow = m_ValTgt;
		}else{
			m_ValNow = Mathf.Lerp( m_ValStart, m_ValTgt, amari );
		}
		UpdateText();
	}

	//-------------------------
	void UpdateText()
	{
		if( (bool)m_Text ){													// テキストメッシュバージョン
			// The cast drops the fraction toward zero, so 174.9 shows as 174.
			int	num = (int)m_ValNow;
			string text = num.ToString();
			TansakuUtil.ChangeTextMeshText( m_Text, text );
		}
		if( (bool)m_TextSub ){
			// Starting from 100 and now at 175 this shows "+75". A drop shows its minus sign from
			// ToString, and no change shows nothing.
			int	num = (int)m_ValNow - (int)m_ValStart;
			string text = num.ToString();
			if( num > 0 )		text = "+" + num.ToString();
			else if( num == 0 )	text = "";

			TansakuUtil.ChangeTextMeshText( m_TextSub, text );
		}
	}
}
