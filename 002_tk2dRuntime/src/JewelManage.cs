/*
 * Turns jewels from hidden to shown, one per request, with a light sprite that fades out as each
 * appears. Initialize finds a jewel and a light for each name pair and hides both. SetOnReq raises
 * a flag, and Exec, which the owner calls each frame, lets the first jewel still Off take it and
 * then runs that jewel's fade.
 */
using UnityEngine;

public class JewelManage
{
	private enum eState
	{
		Off = 0,
		OffToOn,
		On,
	}
	
	private GameObject			m_Base = null;					// ベース
	private GameObject[]		m_ObjectArray_Jewel = null;		// 宝石オブジェクト（実玉、抜け殻両方）
	private tk2dSprite[]		m_SpriteArray_JewelLight = null;	// 光
	
	private eState[]			m_StateArray = null;
	
	private int					m_JewelNum = 9;					// 宝石個数
	private float				m_ChangeSec = 1.5f;				// 抜け殻→実物遷移時間
	
	/// <summary>
	/// One countdown shared by every jewel in OffToOn; each of them subtracts the frame time from
	/// it.
	/// </summary>
	private float				m_CntFlt = 0;					// タイマー
	
	private bool				m_OnReq = false;				// 実物化リクエスト
	
	public void SetOnReq()
	{
		m_OnReq = true;
	}
	
	public bool Initialize( GameObject inst, string[] jewelName, string[] lightName )
	{
		if( inst == null )
		{
			return false;
		}
		
		// Names are paired by index, so both arrays must be the same length; any object not found
		// fails the whole setup.
		if( jewelName.Length != lightName.Length )
		{
			return false;
		}
		
		// ベース
		m_Base = CommonFunc.SearchChild( inst, "tama_base" );
		if( m_Base != null )
		{
			CommonFunc.SetActive( m_Base, false );
		}
		
		// The count comes from the names and replaces the default of 9.
		m_JewelNum = jewelName.Length;
		
		// 全部のオブジェクト
		m_ObjectArray_Jewel = new GameObject[m_JewelNum];
		if( m_ObjectArray_Jewel == null )
		{
			return false;
		}
		
		// ライト
		m_SpriteArray_JewelLight = new tk2dSprite[m_JewelNum];
		if( m_SpriteArray_JewelLight == null )
		{
			return false;
		}
		
		m_StateArray = new eState[m_JewelNum];
		if( m_StateArray == null )
		{
			return false;
		}
		
		for( int i = 0; i < m_JewelNum; i++ )
		{
			// オブジェクト
			m_ObjectArray_Jewel[i] = CommonFunc.SearchChild( inst, jewelName[i] );
			if( m_ObjectArray_Jewel[i] == null )
			{
				return false;
			}
			CommonFunc.SetActive( m_ObjectArray_Jewel[i], false );
			
			// ライト
			m_SpriteArray_JewelLight[i] = TansakuUtil.SearchChildSprite( inst, lightName[i] );
			if( m_SpriteArray_JewelLight[i] == null )
			{
				return false;
			}
			CommonFunc.SetActive( m_SpriteArray_JewelLight[i].gameObject, false );
			
			// ステート
			m_StateArray[i] = eState.Off;
		}
		
		return true;
	}
	
	public void Exec()
	{
		if( m_StateArray == null )
		{
			return;
		}
		
		for( int i = 0; i < m_JewelNum; i++ )
		{
			switch( m_StateArray[i] )
			{
				case eState.Off:
					Exec_Off( i );
					break;
				
				case eState.OffToOn:
					Exec_OffToOn( i );
					break;
				
				case eState.On:
					break;
			}
		}
	}
	
	private void Exec_Off( int idx )
	{
		// The first Off jewel that sees the flag clears it, so each request turns on just one
		// jewel: the lowest-index one still Off.
		if( m_OnReq == true )
		{
			m_CntFlt = m_ChangeSec;
			m_OnReq = false;
			CommonFunc.SetActive( m_ObjectArray_Jewel[idx], true );
			CommonFunc.SetActive( m_SpriteArray_JewelLight[idx].gameObject, true );
			m_StateArray[idx] = eState.OffToOn;
		}
	}
	
	private void Exec_OffToOn( int idx )
	{
		m_CntFlt -= Time.deltaTime;
		
		// タイマー
		if( m_CntFlt < 0.0f )
		{
			CommonFunc.SetActive( m_ObjectArray_Jewel[idx], true );
			CommonFunc.SetActive( m_SpriteArray_JewelLight[idx].gameObject, false );
			m_StateArray[idx] = eState.On;
		}
		else
		{
			if( m_SpriteArray_JewelLight[idx] != null )
			{
				Color col = m_SpriteArray_JewelLight[idx].color;
				// Light alpha falls from 1 to 0 with the time left, e.g. 0.75 s of 1.5 s gives
				// 0.5.
				col.a = m_CntFlt / m_ChangeSec;
				m_SpriteArray_JewelLight[idx].color = col;
			}
		}
	}
}
