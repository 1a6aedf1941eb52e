/*
 * Drives an animated horizontal gauge. Create instantiates the bar prefab, keeps the base scale
 * and position of its Bar child, and sets both shown and target value. Add moves the target and
 * sets a speed so the shown value reaches it in the given seconds. FixedUpdate steps the shown
 * value toward the target and clamps so it never passes it, and CalcGauge redraws both bar sprites
 * from the resulting fraction.
 */
using UnityEngine;

public class CraftRTBar : MonoBehaviour {

	public GameObject		BarPrefab		= null;

    private GameObject 		m_BarObj 	= null;
	private Vector3			m_BaseLocalScale;
	private Vector3			m_BaseLocalPos;
    private float           m_Now       = 0.0f;
    private float           m_Speed     = 0.0f;
    private float           m_Dest      = 0.0f;
    private float           m_Max;



	//-------------------------------
    // 
    // ゲージ作成
    // 
    //------------------------------
	public void Create( float Now, float Max ){

		m_BarObj = Instantiate( BarPrefab ) as GameObject;
        m_BarObj.transform.parent = transform;

		//大きさ、位置保持しとく
		GameObject cgobj = CommonFunc.SearchChild(m_BarObj, "Bar ");

		m_BaseLocalScale  	= cgobj.transform.localScale;
		m_BaseLocalPos		= cgobj.transform.localPosition;


		//ゲージのデータセット
		m_Now   = Now;
		m_Dest  = Now;
		m_Max   = Max;
		
		m_Speed = 0;

		CalcGauge();
	}	
	

	//--------------------------------
    // 
    // ゲージの値変更
    // 
    //-------------------------------
    public void Add( float Add, float AnimSec ){

		m_Dest		+= Add;
		// Speed comes from the current shown value, so an Add during an animation still arrives in
		// AnimSec; now 20, target 50 and 0.5 s give 60 per second.
		m_Speed		 = ( m_Dest - m_Now ) / AnimSec;
		
	}

	
	
	//-----------------------------
    // 
    // ゲージ計算
    // 
    //----------------------------
	private void FixedUpdate(){

		m_Now += m_Speed * Time.fixedDeltaTime;

		// A falling value is held at or above the target and a rising one at or below, so a step
		// never overshoots.
		if( 0 > m_Speed ){
			m_Now = CommonFunc.ReturnBig( m_Now, m_Dest );
		}
		else {
			m_Now = CommonFunc.ReturnSmall( m_Now, m_Dest );
		}


		CalcGauge();
	}


	//-------------------------------
    // 
    // ゲージ計算
    // 
    //------------------------------
	private void CalcGauge(){

		// Capped at 1 so values above Max draw a full bar; 30 of 60 gives 0.5.
		float gauge = CommonFunc.ReturnSmall( 1.0f, ( m_Now / m_Max ) );


		GameObject cgobj = CommonFunc.SearchChild(m_BarObj, "Bar ");
		GameObject cgobjA = CommonFunc.SearchChild(m_BarObj, "Bar_L ");

		Vector3 v		 = m_BaseLocalScale;

		v.x = m_BaseLocalScale.x * gauge;

		cgobj.transform.localScale = v;
		cgobjA.transform.localScale = v;

		
		v		= m_BaseLocalPos;
		
		// x blends from a fixed position at empty to the base position at full, in step with the
		// width.
		v.x = -0.007693885f * (1.0f - gauge) + m_BaseLocalPos.x * gauge;
		
		cgobj.transform.localPosition  = v;		
		
		// Bar_L gets the same scale and x, at a z slightly below Bar's so the two sprites do not
		// share a depth.
		v.z = v.z - 0.01f;
		cgobjA.transform.localPosition  = v;

	}




}
