/*
 * Drives an area-select panel with one button and a frame marker. Initialize wires the button and
 * finds the frame transform. Each Update polls the button and moves the frame so its local x/y
 * follow QuestMap.GetViewPos, scaled across the extents of the position table. SetArea only
 * records a zero-based area index, and moves the frame only when force is set. CheckTapBtn returns
 * the button result sampled in the last Update, and OnEnable clears it so an old press is not
 * reported after the panel is shown again.
 */
using UnityEngine;

public class QuestSelect_SelectUI : MonoBehaviour {
	private Transform m_TransFrame = null;
	private CommonUIButton m_Btn = null;
	
	/// <summary>
	/// Zero-based index into m_FramePosTbl. Its starting value 0 already means area 1, so a first
	/// SetArea(1, true) returns early and does not move the frame.
	/// </summary>
	private int m_AreaNo = 0;
	
	private bool m_BtnOn = false;

	//ステージ選択時のFrameの表示位置
	
	private Vector2[] m_FramePosTbl = {
		new Vector2(-0.165f,-0.156f),	//Area1
		new Vector2(-0.165f,-0.049f),	//Area2
		new Vector2(-0.165f,0.059f),	//Area3
		new Vector2(-0.081f,-0.156f),	//Area4
		new Vector2(-0.081f,-0.049f),	//Area5
		new Vector2(0.0f,-0.156f),		//Area6
		new Vector2(0.0f,-0.049f),		//Area7
		new Vector2(-0.165f,0.165f),	//Area8
		new Vector2(-0.081f,0.165f),	//Area9
		new Vector2(-0.081f,0.059f),	//Area10
		
		new Vector2(0.081f,-0.156f),	//Area11
		new Vector2(0.165f,-0.156f),	//Area12
		new Vector2(0.0f,0.059f),		//Area13
		new Vector2(0.165f,-0.049f),	//Area14
		new Vector2(0.081f,-0.049f),	//Area15
		new Vector2(0.0f,0.165f),		//Area16
		new Vector2(0.081f,0.165f),		//Area17
		new Vector2(0.165f,0.165f),		//Area18
		new Vector2(0.165f,0.059f),		//Area19
		new Vector2(0.081f,0.059f),		//Area20
	};
	
	// Use this for initialization
	public bool Initialize( Camera guiCam )
	{
		m_Btn = TansakuUtil.SetUpCommonUIButton( this.gameObject,guiCam,"Btn_01","Btn_Push" );
		if( m_Btn == null ) {
			return false;
		}
		
		GameObject waku_obj = CommonFunc.SearchChild( this.gameObject, "Waku_PCstay" );
		if( waku_obj == null ) {
			return false;
		}
		
		m_TransFrame = waku_obj.transform;
		
		Tk2dUtil.SetText( this.gameObject, "TextTitle",		AllText.GetString( AllText.QuestSelectTitle ) );
		Tk2dUtil.SetText( this.gameObject, "Text_Btn",		AllText.GetString( AllText.QuestSelectMapBtn ) );

		return true;
	}
	
	public void SetArea( int areaId, bool force = false )
	{
		if( m_TransFrame == null ) {
			return;
		}

		// areaId is one-based: 1 to 20 (the table length) are accepted, and 0, negatives or values
		// above 20 are ignored.
		if( areaId <= 0 || areaId > m_FramePosTbl.Length ) {
			return;
		}
		
		int nextAreaNo = areaId - 1;
		
		// Asking again for the current area does nothing, even with force set.
		if( m_AreaNo == nextAreaNo ) {
			return;
		}
		
		m_AreaNo = nextAreaNo;
		
		// Without force only the index changes. Update rewrites the frame's x/y every frame, so a
		// forced position lasts only until the next Update.
		if( force == true ) {
			Vector3 pos = m_TransFrame.localPosition;
			pos.x = m_FramePosTbl[m_AreaNo].x;
			pos.y = m_FramePosTbl[m_AreaNo].y;
			m_TransFrame.localPosition = pos;
		}
	}
	
	
	//ボタン入力のチェック
	public bool CheckTapBtn()
	{
		return m_BtnOn;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//入力部
		if( m_Btn != null ) {
			m_Btn.Exec( Time.deltaTime );
			// The hit result is stored every frame, so CheckTapBtn reflects only the most recent
			// frame.
			m_BtnOn = m_Btn.HitCheck(true);
		}
		
		if( m_TransFrame == null ) {
			return;
		}

		//更新部
		Vector2 frame_pos = QuestMap.GetViewPos();
		
		Vector3 frame_pos_now = m_TransFrame.localPosition;
		
		// Entries 0 and 11 span x from -0.165 to 0.165, and entries 0 and 7 span y from -0.156 to
		// 0.165. For a view position of (0.5, 0.5), x = -0.165 + 0.33*0.5 = 0.0 and y = -0.156 +
		// 0.321*0.5 ≈ 0.0045. Local z is kept.
		frame_pos_now.x = m_FramePosTbl[0].x+(m_FramePosTbl[11].x - m_FramePosTbl[0].x)*frame_pos.x;
		frame_pos_now.y = m_FramePosTbl[0].y+(m_FramePosTbl[7].y - m_FramePosTbl[0].y)*frame_pos.y;
		
		m_TransFrame.localPosition = frame_pos_now;
	}
	
	void OnEnable()
	{
		m_BtnOn = false;
	}

}
