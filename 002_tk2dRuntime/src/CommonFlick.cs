/*
 * Turns press-and-drag input into a scrolled 2D position with inertia and a rubber-band edge.
 * While the button is held inside the hit rectangle, MoveFlick moves the target m_Pos by the
 * pointer delta. After release the last delta keeps it moving and decays each frame. InputCheck
 * eases the displayed position toward the target and derives a list row from it, while Update
 * tracks drag distance for IsFlicking.
 */
using UnityEngine;

/// <summary>
/// 共通フリック
/// </summary>
public class CommonFlick : MonoBehaviour
{
	private bool			m_Down;
	private Vector3			m_SrcPos = Vector3.zero;
	private Vector3			m_InputPos;
	private Vector2			m_Min;
	private Vector2			m_Max;
	private Vector2			m_Pos;
	private Vector2			m_Pos2;
	private Vector2			m_DPos;
	/// <summary>
	/// Amount taken off each speed component per frame during inertia; 0.02 by default.
	/// </summary>
	private Vector2			m_DDPos;
	
	/// <summary>
	/// Area in GameInput.GetGameScreenMousePos coordinates where a held press drags; the 0..1
	/// square until SetRect.
	/// </summary>
	private Rect			m_HitRect;
	
	private float			m_Adj = 1.0f;
	private float			m_PosToOfsY;	// posの移動量をリストオフセットに反映する値
	private int				m_ListOfsY;	
	private int				m_ListOfsYMax;
	
	private bool			m_MoveOK;
	private float			m_TotalMove;	// 総合移動量
	
	private float			m_FlickingTimer;// 指を離した後もまだ動いているかを調べるためのタイマー
	
	private bool			m_CalcOfsPosMin;

	public CommonFlick()
	{
		m_Down = false;
		m_Min = Vector2.zero;
		m_Max = Vector2.zero;
		
		m_Pos = Vector2.zero;
		
		m_DPos = Vector2.zero;
		m_DDPos = new Vector2(0.02f, 0.02f);
		
		m_HitRect = new Rect(  0.0f, 0.0f, 1.0f, 1.0f );
	}

	public bool calcOfsPosMin {
		get { return m_CalcOfsPosMin; }
		set { m_CalcOfsPosMin = value; }
	}
	
	public Vector2 min {
		get { return m_Min; }
		set { m_Min = value; }
	}
	
	public Vector2 max {
		get { return m_Max; }
		set { m_Max = value; }
	}
	
	/// <summary>
	/// Setting jumps both the target and the displayed position; reading returns the eased
	/// displayed one.
	/// </summary>
	public Vector2 pos {
		get { return m_Pos2; }
		set { m_Pos = value; m_Pos2 = value; }
	}
	
	/// <summary>
	/// Moves only the target, so the displayed position eases over to it in InputCheck.
	/// </summary>
	public void SetTarget(Vector3 pos){ m_Pos = pos; }
	
	public Vector2 dPos {
		get { return m_DPos; }
		set { m_DPos = value; }
	}
	public Vector2 dDPos {
		get { return m_DDPos; }
		set { m_DDPos = value; }
	}
	public float posToOfsY {
		get { return m_PosToOfsY; }
		set { m_PosToOfsY = value; }
	}
	public int listOfsY {
		get { return m_ListOfsY; }
		set { m_ListOfsY = value; }
	}
	
	public int listOfsYMax {
		get { return m_ListOfsYMax; }
		set { m_ListOfsYMax = value; }
	}
	
	public bool isRectOK{
		get{ 	
			Vector3 input = GameInput.GetGameScreenMousePos();
			if( m_HitRect.xMin <= input.x &&
				m_HitRect.xMax >= input.x && 
				m_HitRect.yMin <= input.y &&
				m_HitRect.yMax >= input.y ){
				
				return true;
			}
			return false;
		}
	}
	
	public float totalMove{
		get{ return m_TotalMove; }
	}
	
	/// <summary>
	/// Halves movement while outside min..max, which gives the rubber-band drag past the edges.
	/// </summary>
	private float CheckLimit( float n, float Min, float Max )
	{
		if( n < Min || Max < n ){
			return 0.5f;
		}
		return 1.0f;
	}
	private bool IsLimitOver( float n, float Min, float Max )
	{
		if( n < Min || Max < n ){
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Reduces the speed's magnitude by SpeedD, keeps its sign and stops at zero: 0.05 with 0.02
	/// gives 0.03, then 0.01, then 0.
	/// </summary>
	private float Slowdown( float Speed, float SpeedD )
	{
		float Sign = 1.0f;
		if( Speed < 0.0f ){
			Sign = -1.0f;
		}
		
		Speed = Mathf.Abs( Speed );
		SpeedD = Mathf.Abs( SpeedD );
		Speed -= SpeedD * m_Adj;
		if( Speed <= 0.0f ){
			return 0.0f;
		}
		return( Speed * Sign );
	}
	
	private float CheckPos( float n, float DD, float Min, float Max )
	{
		if( n < Min ){
			n = n + DD * m_Adj;
			if( Min <= n ){
				return Min;
			}
		}
		if( Max < n ){
			n = n - DD * m_Adj;
			if( n <= Max ){
				return Max;
			}
		}
		return n;
	}

	public void InputCheck()
	{
		//入力
		MoveFlick();

		// 通常の場合は滑らかに戻す
		m_Pos2 = Vector3.Lerp( m_Pos2, m_Pos, ( 1.0f - Mathf.Pow( .5f, 60f * Time.deltaTime ) ) );
		
		this.CheckMoveFlick();
	}
	
	/// <summary>
	/// update fligkcing Timer
	/// </summary>
	void Update ()
	{
		//非入力中ならタイマーリセット
		if( GameInput.GetButtonUp("Fire1",GameInput.Layer.GAME)){
			m_MoveOK = false;
			m_TotalMove = 0;
			m_FlickingTimer = 0;
		}
		
		// The timer is held at 0.1 s while total drag distance exceeds posToOfsY and counts down
		// otherwise. Release clears it, so IsFlicking turns false.
		if( m_PosToOfsY < m_TotalMove ){
			m_FlickingTimer = 0.1f;
		}
		else{
			//入力が終了していればタイマー減算
			m_FlickingTimer -= Time.deltaTime;
		}
	}

	private void MoveFlick()
	{
		//押した時
		if( GameInput.GetButtonDown("Fire1",GameInput.Layer.GAME) ){
			m_MoveOK = true;
			//入力座標の補正
			m_SrcPos = GameInput.mousePosition; 
			// Puts the press point in half-screen-height units with y flipped, the same space as
			// the drag input below, so totalMove compares like with like.
			m_SrcPos.x /= ( Screen.height * 0.5f );
			m_SrcPos.y /= -( Screen.height * 0.5f );
			m_SrcPos.z /= ( Screen.height * 0.5f );
			
			m_TotalMove = 0;
		}
		
		bool isOK = false; 
		if(m_MoveOK)
		{
			//タッチ中
			if(GameInput.GetButton("Fire1",GameInput.Layer.GAME))
			{
				//座標変換
				Vector3 pos = GameInput.mousePosition; 
				pos.x /= Screen.height ;
				pos.y = 1.0f - ( pos.y / Screen.height ) ;
				pos.z /= Screen.height ;

				if( this.isRectOK )
				{
					isOK = true;
				}
			}
		}
		
		m_Adj = 1.0f;
		if( isOK ){
			Vector3 input = GameInput.mousePosition;
			
			//入力座標の補正
			input.x /= ( Screen.height * 0.5f );
			input.y /= -( Screen.height * 0.5f );
			input.z /= ( Screen.height * 0.5f );
			
			// The delta is the previous point minus the current one. On a 1000-pixel-high screen,
			// moving up 50 pixels changes input.y by -0.1 and adds 0.1 to m_Pos.y. The first held
			// frame only records the point.
			if( m_Down ){
				
				m_DPos.x = ( m_InputPos.x - input.x ) / m_Adj;
				m_DPos.y = ( m_InputPos.y - input.y ) / m_Adj;
				
				m_Pos.x += m_DPos.x * CheckLimit( m_Pos.x, m_Min.x, m_Max.x );
				m_Pos.y += m_DPos.y * CheckLimit( m_Pos.y, m_Min.y, m_Max.y );
			}
			
			m_InputPos = input;
			m_Down = true;
			
			// 総合スクロールの計算
			m_TotalMove = CommonFunc.ReturnBig( m_TotalMove, Vector3.Distance( m_SrcPos, input ) );
		}else{
			m_Down = false;
			
			// 制限外を超えている場合はスピードを０にする
			if( this.IsLimitOver( m_Pos.x, m_Min.x, m_Max.x ) ){
				m_DPos.x = 0.0f;
			}
			if( this.IsLimitOver( m_Pos.y, m_Min.y, m_Max.y ) ){
				m_DPos.y = 0.0f;
			}
			// スクロールスピードが０でない場合
			if( m_DPos.x != 0.0f || m_DPos.y != 0.0f ) {
				m_Pos.x += m_DPos.x * CheckLimit( m_Pos.x, m_Min.x, m_Max.x ) * m_Adj;
				m_Pos.y += m_DPos.y * CheckLimit( m_Pos.y, m_Min.y, m_Max.y ) * m_Adj;
				
				m_DPos.x = Slowdown( m_DPos.x, m_DDPos.x);
				m_DPos.y = Slowdown( m_DPos.y, m_DDPos.y);
			}else{
				m_Pos.x = Mathf.Clamp(m_Pos.x, m_Min.x, m_Max.x);
				m_Pos.y = Mathf.Clamp(m_Pos.y, m_Min.y, m_Max.y);
			}
		}
	}
	
	// List計算
	public void CheckMoveFlick()
	{
		if(m_PosToOfsY != 0){
			if( m_CalcOfsPosMin ){
				// The row is the offset divided by posToOfsY, truncated, then passed through
				// ReturnSmall with listOfsYMax and ReturnBig with 0. For example, pos.y 0.36,
				// min.y 0.05 and step 0.1 give 3.
				m_ListOfsY = (int)((pos.y - m_Min.y) / m_PosToOfsY);
			}else{
				m_ListOfsY = (int)(pos.y / m_PosToOfsY);
			}
			m_ListOfsY = (int)CommonFunc.ReturnSmall(m_ListOfsYMax, m_ListOfsY);
			m_ListOfsY = (int)CommonFunc.ReturnBig(0 , m_ListOfsY);
		}
	}
	
	public void SetRect( float Left, float Top, float Right, float Bottom )
	{
		m_HitRect = new Rect(  Left, Top, Right - Left, Bottom - Top );
	}
	
	/// <summary>
	/// カレントリストを決定するスクロールが動いているかどうか
	/// </summary>
	public bool IsFlicking()
	{
		return ( 0 < m_FlickingTimer );
	}
	
	public bool isMove(){
		return( m_DPos != Vector2.zero 
			|| IsLimitOver( m_Pos.x, m_Min.x, m_Max.x ) 
			|| IsLimitOver( m_Pos.y, m_Min.y, m_Max.y ) );
	}
}
