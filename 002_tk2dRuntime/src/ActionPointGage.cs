/*
 * Drives a tk2d gauge that shows a current value out of a maximum. It can also use overlay bars
 * for gains and losses, a light that rides the bar's moving end, and two text meshes. SetUpH or
 * SetUpV finds these parts under a layout object and passes them to SetUp, which records base
 * positions and bar length and enables Update. Val and ValMax redraw at once, while SetTgtVal
 * starts a timed animation that Update interpolates each frame. Update hands its progress to
 * UpdateGage and Exec_BarUpdate, which resize the bars and move the light, and then refreshes the
 * text.
 */
using UnityEngine;

public class ActionPointGage : MonoBehaviour
{
	public enum eType
	{
		Horizontal = 0,
		Vertical,
	}
	private GameObject		m_Light = null;			// 灯り
	private tk2dSprite		m_Bar = null;			// バー
	private tk2dSprite		m_BarAdd = null;		// バー(増加)
	private tk2dSprite		m_BarSub = null;		// バー(減少)
	private tk2dTextMesh	m_Text = null;			// テキスト
	private tk2dTextMesh	m_TextSub = null;		// テキスト(増減時)
	/// <summary>
	/// Full bar length in local units: sprite width times its local x scale, taken in SetUp and
	/// used by every scale and edge calculation.
	/// </summary>
	private float			m_Len = 0.0f;			// バー長さ
	
	/// <summary>
	/// Animation length in seconds set by SetTgtVal; m_CntFlt is the time left, counted down in
	/// Update.
	/// </summary>
	private float			m_CntBase = 0.0f;
	private float			m_CntFlt = 0.0f;
	
	private bool			m_SetUp = false;			// 初期化済み
	
	private Vector3			m_PosBase = Vector3.zero;	// バー基点位置
	/// <summary>
	/// Stored as Vector4 but filled from and passed back as Vector3 through implicit conversion, so
	/// w stays 0.
	/// </summary>
	private Vector4			m_PosBaseAdd = Vector3.zero;
	private Vector4			m_PosBaseSub = Vector3.zero;
	private Vector3			m_AbsPosBase = Vector3.zero;	// バー基点位置
	private Vector4			m_AbsPosBaseAdd = Vector3.zero;
	private Vector4			m_AbsPosBaseSub = Vector3.zero;
	
	private eType			m_Type = eType.Vertical;	// タイプ
	
	private float			m_ValMax = 100.0f;			// 最大値
	private int				m_ValMaxDisp = 100;			// 表示用最大値
	/// <summary>
	/// Values of 0 or less mean no separate maximum after wrapping; it is read only when m_UseRound
	/// is set.
	/// </summary>
	private float			m_ValMaxNext = -1;			// 超過後最大値
	private float			m_ValNow = 100.0f;			// 現在値
	private float			m_ValStart = 100.0f;		// 開始値
	private float			m_ValTgt = 100.0f;			// 目標値
	
	/// <summary>
	/// 0 before the first animated frame and 1 afterwards; SetTgtVal resets it to 0.
	/// </summary>
	private int				m_UpdateState = 0;			// バー更新ステート
	
	/// <summary>
	/// Added to the gain or loss shown in the sub text, outside experience mode.
	/// </summary>
	private int				m_ValSubCorrect = 0;		// 増減減算値
	
	private bool			m_UseRound = false;			// 最大値ループ使用
	
	/// <summary>
	/// When set, fill rates are measured from m_ExpValMin instead of 0, and the sub text shows the
	/// change from m_ExpValStart.
	/// </summary>
	public bool				m_ExpFlag = false;			// 経験値使用フラグ
	public float			m_ExpValStart = 0.0f;		// 経験値対応開始値
	public float			m_ExpValMin = 0.0f;			// 経験値対応最小値
	
	// 初期化(Horizontal)
	public bool SetUpH( GameObject layoutInst, string mainGageName, string addGageName, string subGageName, string lightName
				  , string textMeshName = null, string textMeshSubName = null )
	{
		if( layoutInst == null )
		{
			return false;
		}
		
		// Text meshes are stored before the sprite checks, so they stay set even if SetUp then
		// fails on a missing main bar.
		tk2dTextMesh textMesh = TansakuUtil.SearchChildTextMesh( layoutInst, textMeshName );
		tk2dTextMesh textMeshSub = TansakuUtil.SearchChildTextMesh( layoutInst, textMeshSubName );
		SetUpText( textMesh, textMeshSub );
		
		tk2dSprite mainGage = TansakuUtil.SearchChildSprite( layoutInst, mainGageName );
		tk2dSprite addGage = TansakuUtil.SearchChildSprite( layoutInst, addGageName );
		tk2dSprite subGage = TansakuUtil.SearchChildSprite( layoutInst, subGageName );
		GameObject light = CommonFunc.SearchChild( layoutInst, lightName );
		return SetUp( mainGage, addGage, subGage, light, eType.Horizontal );
	}
	
	// 初期化(Vertical)
	public bool SetUpV( GameObject layoutInst, string mainGageName, string addGageName, string subGageName, string lightName
				  , string textMeshName, string textMeshSubName )
	{
		if( layoutInst == null )
		{
			return false;
		}
		
		tk2dTextMesh textMesh = TansakuUtil.SearchChildTextMesh( layoutInst, textMeshName );
		tk2dTextMesh textMeshSub = TansakuUtil.SearchChildTextMesh( layoutInst, textMeshSubName );
		SetUpText( textMesh, textMeshSub );
		
		tk2dSprite mainGage = TansakuUtil.SearchChildSprite( layoutInst, mainGageName );
		tk2dSprite addGage = TansakuUtil.SearchChildSprite( layoutInst, addGageName );
		tk2dSprite subGage = TansakuUtil.SearchChildSprite( layoutInst, subGageName );
		GameObject light = CommonFunc.SearchChild( layoutInst, lightName );
		return SetUp( mainGage, addGage, subGage, light, eType.Vertical );
	}
	
	// 初期化
	public bool SetUp( tk2dSprite mainGage, tk2dSprite addGage, tk2dSprite subGage, GameObject light, eType type )
	{
		// アクションゲージ
		if( mainGage == null )
		{
			return false;
		}
		
		// The local position anchors rescaling; the world position is where the light is placed
		// from.
		m_PosBase = mainGage.transform.localPosition;
		m_AbsPosBase = mainGage.transform.position;
		Vector3 spriteSize = BattleCommonFunc.GetSpriteSize( mainGage );
		m_Len = spriteSize.x * mainGage.transform.localScale.x;
		m_Bar = mainGage;
		m_BarAdd = addGage;
		m_BarSub = subGage;
		
		m_Type = type;
		
		// 灯り
		if( light != null )
		{
			m_Light = light;
			// Puts the light at the bar's current moving end, then hides it until an animation
			// starts.
			m_Light.transform.position = GetBarMoveSidePos( m_Bar, m_AbsPosBase, m_Len );
			CommonFunc.SetActive( m_Light, false );
		}
		
		// 増加バー
		if( m_BarAdd != null )
		{
			m_PosBaseAdd = m_BarAdd.transform.localPosition;
			m_AbsPosBaseAdd = m_BarAdd.transform.position;
			CommonFunc.SetActive( m_BarAdd.gameObject, false );
		}
		
		// 減少バー
		if( m_BarSub != null )
		{
			m_PosBaseSub = m_BarSub.transform.localPosition;
			m_AbsPosBaseSub = m_BarSub.transform.position;
			CommonFunc.SetActive( m_BarSub.gameObject, false );
		}
		
		m_SetUp = true;
		
		return true;
	}
	
	// 初期化(テキスト)
	public void SetUpText( tk2dTextMesh textMesh, tk2dTextMesh textMeshSub )
	{
		m_Text = textMesh;
		m_TextSub = textMeshSub;
	}
	
	// 値増減用テキストのデフォルト化
	public void ResetTextSub()
	{
		if( m_TextSub != null )
		{
			TansakuUtil.ChangeTextMeshText( m_TextSub, string.Empty );
		}
	}
	
	// 目標値設定
	public void SetTgtVal( float tgtVal, float moveSec, int valSubCorrect = 0 )
	{
		// Both checks use the unclamped tgtVal; a target equal to the current value leaves any
		// running animation untouched.
		if( tgtVal == m_ValTgt )
		{
			return;
		}
		
		if( tgtVal == m_ValNow )
		{
			return;
		}
		
		m_ValTgt = tgtVal;
		if( m_ValTgt < 0 )
		{
			m_ValTgt = 0;
		}
		// The animation starts from the value shown now, so a new target mid-animation continues
		// from the interpolated point. A moveSec of 0 or less makes the next Update land on the
		// target at once.
		m_ValStart = m_ValNow;
		m_CntBase = moveSec;
		m_CntFlt = m_CntBase;
		m_UpdateState = 0;
		m_ValSubCorrect = valSubCorrect;
		
		// Only gains turn the light on here; losses turn it on later in Exec_BarUpdate.
		if( m_ValNow - tgtVal < 0 && m_Light != null )
		{
			CommonFunc.SetActive( m_Light, true );
		}
	}
	
	// 現在値
	public float Val
	{
		get
		{
			return m_ValNow;
		}
		set
		{
			// Sets the value without animation: start and target follow it, so any running
			// animation ends on the next Update. The redraw is skipped while the maximum is 0 or
			// less, since InitGage divides by it.
			m_ValNow = Mathf.Max( value, 0.0f );
			m_ValStart = m_ValNow;
			m_ValTgt = m_ValNow;
			m_ValSubCorrect = 0;
			
			if( m_ValNow < 0 )
			{
				m_ValNow = 0;
			}
			
			if( m_ValMax > 0 )
			{
				InitGage();
				UpdateText();
			}
		}
	}
	
	// 最大値
	public float ValMax
	{
		get
		{
			return m_ValMax;
		}
		set
		{
			m_ValMax = value;
			// The display maximum is truncated, e.g. 99.9 shows as 99; ValMaxDisp can later
			// override only the text.
			m_ValMaxDisp = (int)value;
			
			if( m_ValMax > 0 )
			{
				InitGage();
				UpdateText();
			}
		}
	}
	
	public int ValMaxDisp
	{
		set
		{
			m_ValMaxDisp = value;
			
			if( m_ValMaxDisp > 0 )
			{
				UpdateText();
			}
		}
	}
	                                            
	// 表示用の超過後最大値設定
	public float ValMaxNext
	{
		get
		{
			return m_ValMaxNext;
		}
		set
		{
			m_ValMaxNext = value;
		}
	}
	
	// ゼロチェック
	public bool CheckZero()
	{
		return( m_ValNow <= 0 );
	}
	
	// 表示物初期化呼び出し
	public void InitDisp()
	{
		if( m_Light != null )
		{
			CommonFunc.SetActive( m_Light, false );
		}
		
		if( m_BarAdd != null )
		{
			CommonFunc.SetActive( m_BarAdd.gameObject, false );
		}
		
		if( m_BarSub != null )
		{
			CommonFunc.SetActive( m_BarSub.gameObject, false );
		}
	}
	
	// ラウンドフラグセット
	public void SetUseRound( bool in_Flag )
	{
		m_UseRound = in_Flag;
	}
	
	// 更新
	private void Update()
	{
		if( m_SetUp == false )
		{
			return;
		}
		
		// Idle once the timer has run out and the value has arrived. If the value reaches the
		// target early, the timer is cut to 0 so this frame finishes the animation.
		if( m_CntFlt <= 0.0f && m_ValNow == m_ValTgt)
		{
			return;
		}
		
		if( m_ValNow == m_ValTgt )
		{
			m_CntFlt = 0.0f;
		}
		
		m_CntFlt -= Time.deltaTime;
		
		// Progress from 0 to 1; e.g. a 2 s animation with 0.5 s left gives 0.75, three quarters of
		// the way from m_ValStart to m_ValTgt.
		float timeRate = 1.0f - (m_CntFlt/m_CntBase);
		
		if( m_CntFlt <= 0.0f )
		{
			if( m_Light != null )
			{
				CommonFunc.SetActive( m_Light, false );
			}
			
			m_ValNow = m_ValTgt;
			timeRate = 1.0f;
		}
		else
		{
			m_ValNow = Mathf.Lerp( m_ValStart, m_ValTgt, timeRate );
		}
		
		UpdateGage(timeRate);
		
		UpdateText();
	}
	
	// 表示時ステート
	private void OnActive()
	{
		if( m_Light != null )
		{
			CommonFunc.SetActive( m_Light, false );
		}
	}
	
	// ゲージ初期化
	private void InitGage()
	{
		// All three bars get the same fill; e.g. 30 of 120 gives 0.25, and in experience mode with
		// min 20 it gives (30-20)/(120-20) = 0.1.
		float rate = m_ValNow / m_ValMax;
		
		if( m_ExpFlag )
		{
			rate = (m_ValNow - m_ExpValMin) / (m_ValMax - m_ExpValMin);
		}
		
		rate = Mathf.Clamp( rate, 0.0f, 1.0f );
		
		if( m_Bar != null )
		{
			SetBarScale( m_Bar, m_PosBase, m_Len, rate );
		}
		
		if( m_BarAdd != null )
		{
			SetBarScale( m_BarAdd, m_PosBaseAdd, m_Len, rate );
		}
		
		if( m_BarSub != null )
		{
			SetBarScale( m_BarSub, m_PosBaseSub, m_Len, rate );
		}
	}
	
	// ゲージ更新
	private void UpdateGage( float timeRate )
	{
		bool ret = false;
		
		// On a gain, the add bar is passed as the leading bar and the real bar as the follower, so
		// the add bar jumps to the target while the real bar grows into it. Without an add bar the
		// real bar animates alone.
		if( m_ValTgt > m_ValStart )
		{
			if( m_BarAdd != null )
			{
				CommonFunc.SetActive( m_BarAdd.gameObject, true );
			}
			if( m_BarSub != null )
			{
				CommonFunc.SetActive( m_BarSub.gameObject, false );
			}
			
			if( m_BarAdd != null )
			{
				ret = Exec_BarUpdate( m_BarAdd, m_Bar, m_PosBaseAdd, m_PosBase,
									  m_AbsPosBaseAdd, m_AbsPosBase, timeRate );
			}
			else
			{
				ret = Exec_BarUpdate( m_Bar, null, m_PosBase, m_PosBaseAdd,
									  m_AbsPosBase, m_AbsPosBaseAdd, timeRate );
			}
		}
		else
		{
			if( m_BarAdd != null )
			{
				CommonFunc.SetActive( m_BarAdd.gameObject, false );
			}
			if( m_BarSub != null )
			{
				CommonFunc.SetActive( m_BarSub.gameObject, true );
			}
			
			// On a loss, the real bar jumps down to the target while the sub bar shrinks from the
			// old length toward it, showing the part being lost. Without a sub bar the real bar
			// animates alone.
			ret = Exec_BarUpdate( m_Bar, m_BarSub, m_PosBase, m_PosBaseSub,
								  m_AbsPosBase, m_AbsPosBaseSub, timeRate );
		}
		
		// The overlay bars are hidden once the animation reports completion.
		if( ret == true )
		{
			if( m_BarAdd != null )
			{
				CommonFunc.SetActive( m_BarAdd.gameObject, false );
			}
			if( m_BarSub != null )
			{
				CommonFunc.SetActive( m_BarSub.gameObject, false );
			}
		}
	}
	
	// ゲージ更新実行
	private bool Exec_BarUpdate(	tk2dSprite mainBar, tk2dSprite subBar,
									Vector3 mainPos, Vector3 subPos,
									Vector3 mainAbsPos, Vector3 subAbsPos,
									float timeRate )
	{
		bool ret = false;
		
		// 必要オブジェクトがnullだと何もなかったようにセットアップ終了する
		if( mainBar == null )
		{
			return false;
		}
		
		switch( m_UpdateState )
		{
			// 徴収前ゲージ更新
			case 0:
				// Case 0 runs once per animation: with a follower it snaps the leading bar to the
				// target rate, and it turns the light on for either direction.
				if( subBar != null )
				{
					float rate = m_ValTgt / m_ValMax;
					
					if( m_ExpFlag )
					{
						rate = (m_ValTgt - m_ExpValMin) / (m_ValMax - m_ExpValMin);
					}
					
					rate = Mathf.Clamp( rate, 0.0f, 1.0f );
					
					SetBarScale( mainBar, mainPos, m_Len, Mathf.Clamp(rate, 0.0f, 1.0f) );
				}
				if( m_Light != null )
				{
					CommonFunc.SetActive( m_Light, true );
				}
				m_UpdateState++;
				// A finished or zero-length animation falls through, so the same frame also draws
				// the final state.
				if( timeRate >= 1.0f )
				{
					goto case 1;
				}
				break;
			
			// 本ゲージ増減
			case 1:
				if( timeRate >= 1.0f )
				{
					ret = true;
					if( m_Light != null )
					{
						CommonFunc.SetActive( m_Light, false );
					}
				}
				
				m_ValNow = Mathf.Lerp( m_ValStart, m_ValTgt, timeRate );
				
				float newValNow = m_ValNow;
				float newValMax = m_ValMax;
				
				if( m_UseRound == true )
				{
					// With wrapping, each full maximum is subtracted, and later laps use
					// m_ValMaxNext when set. E.g. max 100, next 150 and value 230 give 130 of 150;
					// without a next maximum, 230 wraps to 30 of 100.
					while( newValMax < newValNow )
					{
						newValNow -= newValMax;
						if( m_ValMaxNext > 0 )
						{
							newValMax = m_ValMaxNext;
						}
					}
				}
				
				float newRate = newValNow / newValMax;
				
				if( m_ExpFlag )
				{
					newRate = (newValNow - m_ExpValMin) / (newValMax - m_ExpValMin);
				}
				
				newRate = Mathf.Clamp( newRate, 0.0f, 1.0f );
				
				if( subBar != null )
				{
					SetBarScale( subBar, subPos, m_Len, newRate );
				}
				else
				{
					SetBarScale( mainBar, mainPos, m_Len, newRate );
				}
				
				if( m_Light == null )
				{
					break;
				}
				
				Vector3 lightPos = m_Light.transform.position;
				
				// The light follows whichever bar is actually animating.
				if( subBar != null )
				{
					lightPos = GetBarMoveSidePos( subBar, subAbsPos, m_Len );
				}
				else
				{
					lightPos = GetBarMoveSidePos( mainBar, mainAbsPos, m_Len );
				}
				
				m_Light.transform.position = lightPos;
				
				break;
		}
		
		return ret;
	}
	
	// バースケール設定
	public void SetBarScale( tk2dSprite barSprite, Vector3 basePos, float barLen, float newScale )
	{
		if( barSprite == null )
		{
			return;
		}
		
		Vector3 pos = barSprite.transform.localPosition;
		Vector3 scale = barSprite.scale;
		// Shifts the bar by half its lost length; e.g. length 200 at rate 0.25 moves it by
		// (50-200)/2 = -75, so a bar scaled about its centre keeps its negative-x end fixed.
		float newMove = ((newScale*barLen)-barLen) * 0.5f;
		switch( m_Type )
		{
			case eType.Horizontal:
				pos.x = basePos.x + newMove;
				// The sprite's x scale is replaced by the rate itself, for both types.
				scale.x = newScale;
				break;
			
			case eType.Vertical:
				pos.x = basePos.x + newMove;
				scale.x = newScale;
				break;
		}
		barSprite.transform.localPosition = pos;
		barSprite.scale = scale;
	}
	
	// ゲージ増減に合わせた横側座標設定
	private Vector3 GetBarMoveSidePos( tk2dSprite barSprite, Vector3 basePos, float barLen )
	{
		if( barSprite == null )
		{
			return Vector3.zero;
		}
		
		// 親の割合から基点の座標に掛ける割合を作る
		Vector3 rScale = Vector3.one;
		GameObject parent = barSprite.gameObject;
		// Multiplies the local scales of every ancestor, but not the sprite's own, to turn the
		// local length into world units.
		for( Transform entry = parent.transform.parent; entry != null; entry = entry.parent )
		{
			rScale.x *= entry.localScale.x;
			rScale.y *= entry.localScale.y;
		}
		
		Vector3 retPos = basePos;
		
		switch( m_Type )
		{
			case eType.Horizontal :
				// The offset runs from minus half to plus half the scaled length as the fill goes
				// from 0 to 1; e.g. length 200, scale 0.25 and unscaled parents put the light 50
				// left of the base.
				retPos.x = basePos.x + (rScale.x * barLen * ( barSprite.scale.x - 0.5f ));
				break;
			
			case eType.Vertical :
				// Vertical moves along y but still reads the sprite's x scale as the fill.
				retPos.y = basePos.y + (rScale.y * barLen * ( barSprite.scale.x - 0.5f ));
				break;
		}
		
		return retPos;
	}

	// テキスト更新
	private void UpdateText()
	{
		if( m_Text )
		{
			int valMax = m_ValMaxDisp;		// 最大値
			int valNow = (int)m_ValNow;			// 現在値
			
			// 現在値が最大値超過時
			if( valNow > valMax )
			{
				if( m_UseRound == true )
				{
					valNow -= valMax;
					if( m_ValMaxNext > 0 )
					{
						valMax = (int)m_ValMaxNext;
					}
				}
				else
				{
					valNow = valMax;
				}
			}
			
			string valText = valNow.ToString() + "/" + valMax.ToString();
			TansakuUtil.ChangeTextMeshText( m_Text, valText );
		}
		
		if( m_TextSub )
		{
			// 増減値計算
			int subVal = (int)m_ValNow - (int)m_ValStart + m_ValSubCorrect;
			
			if( m_ExpFlag )
			{
				subVal = ((int)m_ValNow - (int)m_ExpValStart);
			}
			
			string sSubVal = subVal.ToString();
			
			// Negative changes show in red with their minus sign, positive ones in green with a
			// plus, and zero clears the text.
			Color col = new Color( 145.0f/255.0f, 15.0f/255.0f, 0.0f/255.0f );
			
			if( subVal > 0 )
			{
				sSubVal = "+" + sSubVal;
				col = new Color( 15.0f/255.0f, 145.0f/255.0f, 0.0f/255.0f );
			}
			else if( subVal == 0 )
			{
				sSubVal = string.Empty;
			}
			
			m_TextSub.color = col;
			TansakuUtil.ChangeTextMeshText( m_TextSub, sSubVal );
		}
	}
}
