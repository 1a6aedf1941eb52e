/// <summary>
/// 共通リスト
/// </summary>
public class CommonList
{

	/// <summary>
	/// Vertical spacing between panels; panel i sits at the base position minus i times this.
	/// </summary>
	private float					m_PanelHeight = 1.0f;						// パネル間の高さ.
	
	//表示を判定する縦軸基準位置.
	private float					m_BasePos;
	
	//パネル数
	private int						m_PanelNum;
	
	//表示を判定する範囲
	private float					m_DispRangeMin;
	private float					m_DispRangeMax = 1.0f;
	
	//フラグ管理
	private bool[]					m_ActiveFlag; //!NULLで初期化済み判定
	
	//コールバック
	private OnSwitchActivePanel		m_CallbackSwitchActivePanel;
	public delegate void OnSwitchActivePanel( int panel_no, bool active );
	
	public CommonList()
	{
	}
	
	/// <summary>
	/// 初期化
	/// base_pos		縦軸の基準位置(最上位パネルのY座標)
	/// panel_height	パネル間の高さ
	/// panel_num		リストパネルの総数
	/// range_min		縦軸の表示範囲（Min)
	/// range_max		縦軸の表示範囲（Max)
	/// callback_switch_active パネルのアクティブ状態切り替えコールバック
	/// </summary>
	public void Init( float base_pos, float panel_height, int panel_num, float range_min, float range_max, OnSwitchActivePanel callback_switch_active )
	{
		m_BasePos = base_pos;
		m_PanelHeight = panel_height;
		m_PanelNum = panel_num;
		m_DispRangeMin = range_min;
		m_DispRangeMax = range_max;
		m_CallbackSwitchActivePanel = callback_switch_active;
		
		// All flags start false, so the first Update reports every panel inside the range as
		// activated and none outside it.
		m_ActiveFlag = new bool[ panel_num ];
		for( int i = 0; i < panel_num; i ++ ) m_ActiveFlag[ i ] = false;
	}
	
	
	/// <summary>
	/// 更新
	/// base_pos		縦軸の基準位置(最上位パネルのY座標)
	/// </summary>
	public void Update( float base_pos )
	{
		m_BasePos = base_pos;
		
		// Before Init only the base position is stored.
		if( m_ActiveFlag == null ) return;
		
		
		for( int i = 0; i < m_PanelNum; i ++ ){
			float pos = m_BasePos - ( i * m_PanelHeight );
			bool active = false;
			// Both range ends are exclusive. With base 0.5, height 0.2 and range -1..1, panel 0
			// sits at 0.5 (active) and panel 8 at -1.1 (inactive).
			if( m_DispRangeMin < pos && m_DispRangeMax > pos ) active = true;
			// The callback fires only when a panel's state changes.
			if( m_ActiveFlag[ i ] != active ){
				if( m_CallbackSwitchActivePanel != null ){
					m_CallbackSwitchActivePanel( i, active );
				}
				m_ActiveFlag[ i ] = active;
			}
		}
	}
}
