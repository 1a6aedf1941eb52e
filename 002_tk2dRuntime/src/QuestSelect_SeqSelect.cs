/*
 * Turns mouse input on a quest map into scrolling, using a two-state machine driven by the
 * caller's Exec each frame. In Wait, a press over a quest pin is recorded and the state stays
 * Wait. A press anywhere else starts Drag. Drag forwards each frame's pointer delta to
 * QuestMap.SetMouseMove and keeps recent deltas in a small ring buffer. On release it averages
 * them into a fling velocity, which Wait then decays frame by frame. Initialize must run first,
 * because it allocates the buffer and supplies the camera used for pin raycasts.
 */
using UnityEngine;


public class QuestSelect_SeqSelect
{
	enum eState
	{
		Wait,		//キーウェイト
		Drag,		//ドラッグ中
	}
	
	private Camera m_GuiCam = null;
	
	//ドラッグ処理
	private Vector3 m_PosPrev = Vector3.zero;			//前フレームでのマウス描画座標
	private	eState m_State = eState.Wait;				//ステート
	private Vector3 m_PosSpd = Vector3.zero;			//マウススピード( 慣性適用 )
	private Vector3[] m_DeltaPosBuf = null;							//マウススピードサンプリング用バッファ
	private int m_DeltaPosCnt = 0;										//有効データ数
	private int m_DeltaPosIdx = 0;										//書き込みインデックス
	
	private int m_TapQuestNo = -1;		//クエスト選択のタップ状況を記録しておく
	
	public void Initialize( Camera guiCam )
	{
		m_GuiCam = guiCam;
		
		m_TapQuestNo = -1;
		
		m_PosSpd = Vector3.zero;
		
		// Three samples (2+1). With the current frame's delta, a release averages at most four
		// values.
		m_DeltaPosBuf = new Vector3[2+1];
		m_DeltaPosCnt = 0;
		m_DeltaPosIdx = 0;
	}
	
	public int CheckTapPlaceNo()
	{
		QuestPoint tapPin = CheckTapPin();
		
		// The Unity object's bool conversion is false when no pin was hit.
		return (( tapPin )? tapPin.GetPlaceId() : -1 );
	}
	
	public int CheckTapQuestNo()
	{
		QuestPoint tapPin = CheckTapPin();
		
		return (( tapPin )? tapPin.GetQuestId() : -1 );
	}

	//実行部
	public void Exec()
	{
		switch( m_State )
		{
		case eState.Wait:
			Exec_Wait();
			break;
			
		case eState.Drag:
			Exec_Drag();
			break;
			
		default:
			break;
		}
	}

	private void Exec_Wait()
	{
		//入力チェック
		if( GameInput.GetMouseButton( 0, GameInput.Layer.GAME ) == false ) {
			
			// Decays the fling by 5% per frame. A speed of 10 falls below the 0.1 cutoff after
			// about 90 frames.
			m_PosSpd *= 0.95f;
			
			float speed = m_PosSpd.magnitude;
			// Below the threshold the leftover velocity stays stored but is no longer applied.
			if( speed > 0.1f ) {
				QuestMap.SetMouseMove( m_PosSpd );
			}
			
			return;
		}
		
		//各クエストの入力チェック
		m_TapQuestNo = CheckTapQuestNo();
		
		//該当クエストでない場合はドラッグ状態へ
		if( m_TapQuestNo < 0 ) {
			// Recording the press point makes the first Drag delta measure from where the press
			// began. Clearing the buffer keeps samples from an earlier drag out of this fling.
			m_PosPrev = GameInput.mousePosition;
			m_State = eState.Drag;
			
			m_PosSpd = Vector3.zero;
			
			for( int i = 0;i < m_DeltaPosBuf.Length;++i ) {
				m_DeltaPosBuf[i] = Vector3.zero;
			}
			
			m_DeltaPosIdx = 0;
			m_DeltaPosCnt = 0;
		}
	}

	private void Exec_Drag()
	{
		//マウス描画位置の移動量からスクロールをかけていく
		Vector3 before = m_PosPrev;
		
		m_PosPrev = GameInput.mousePosition;
		
		// before now holds this frame's pointer movement.
		before = m_PosPrev - before;
		
		
		//下ボタンが押されている?
		if( GameInput.GetMouseButton(0,GameInput.Layer.GAME ) == false ) {
			//ドラッグ状態解除
			
			//移動値は過去N回のサンプリングデータからマウス移動物理値算出
			
			m_State = eState.Wait;
			
			m_PosSpd = before;
			
			for( int i = 0;i < m_DeltaPosCnt;++i ) {
				m_PosSpd += m_DeltaPosBuf[i];
			}
			
			// Averages the release delta with the buffered ones. For a release delta of 4 and
			// buffered 6, 8 and 10: (4+6+8+10)/4 = 7.
			m_PosSpd /= (float)(m_DeltaPosCnt+1);
			
			//フレームレート補正
			float rate = 0.016f / (Time.smoothDeltaTime);
			
			if( rate > 1.0f ) {
				rate = 1.0f;
			}
			
			m_PosSpd *= rate;
			
			QuestMap.SetMouseMove( m_PosSpd );
		}
		else {
			// While the button is held, the map follows the raw delta.
			QuestMap.SetMouseMove( before );
		}
		
		//今回の移動座標はサンプリングバッファに記録
		m_DeltaPosBuf[m_DeltaPosIdx++] = before;
		
		if( m_DeltaPosIdx >= m_DeltaPosBuf.Length ) {
			m_DeltaPosIdx = 0;
		}
		
		if( m_DeltaPosCnt < m_DeltaPosBuf.Length ) {
			m_DeltaPosCnt++;
		}
	}

	private QuestPoint CheckTapPin()
	{
		if( m_GuiCam == null ) {
			return null;
		}

		Ray ray = m_GuiCam.ScreenPointToRay( GameInput.mousePosition );
		
		RaycastHit hit;
		
		// Only the first collider within 100 units of the camera ray is considered.
		if( Physics.Raycast( ray, out hit, 100 ) == true ) {
			GameObject obj;
			obj = hit.collider.gameObject;
			if( obj == null ) {
				return null;
			}

			return CheckObjectIsPin( obj );
		}
		
		return null;
	}
	
	
	private QuestPoint CheckObjectIsPin( GameObject obj )
	{
		if( obj == null ) {
			return null;
		}
		
		QuestPoint pin = ( obj.GetComponent("QuestPoint" ) as QuestPoint );

		//このオブジェクトにスクリプトが残っていた
		if( pin != null ) {
			return pin;
		}

		//2階層上も探す
		Transform trans = obj.transform;
		
		// After the hit object itself, only its grandparent is checked; the direct parent is
		// skipped.
		for( int i = 0;i < 2;++i ) {
			trans = trans.parent;
			
			if( trans == null ) {
				return null;
			}
		}

		if( trans.gameObject == null ) {
			return null;
		}

		GameObject parent_obj = trans.gameObject;

		pin = ( parent_obj.GetComponent( "QuestPoint" ) as QuestPoint );
		
		if( pin == null ) {
			return null;
		}
		
		//1專有オブジェクトにスクリプトが載っていた
		return pin;
	}	
}
