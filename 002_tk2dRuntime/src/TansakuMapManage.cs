/*
 * Runs the quest map screen. Initialize decodes the chip layout, creates a dedicated GUI camera
 * with a camera controller and a fader, builds the player icon and the map chip, point and arrow
 * managers, and places the icon at the start or resumed point. A caller checks taps through
 * CheckTapPoint, which commits a new target point, and then starts movement with SetMove. Update
 * is a two-state machine. Select waits for SetMove, launches the icon and an arrow, and switches
 * to Move. Move follows the icon with the camera, refreshes culling every half second and, on
 * arrival, marks the point passed and returns to Select.
 */
using UnityEngine;

public class TansakuMapManage : MonoBehaviour
{
	//*********************************************************************************************
	//定数
	//*********************************************************************************************
	public const float	ADD_Z_MAPCHIP_START = 30.0f;	// マップチップ

	public const float	ADD_Z_QUEST_POINT = 15.0f;	// クエストのポイント
	public const float	ADD_Z_ARROW_MARK = 13.0f;	// プレイヤー移動の残像
	
	//*********************************************************************************************
	//列挙体
	//*********************************************************************************************
	private enum eState
	{
		/// <summary>
		/// None is the state before Initialize succeeds; Update does nothing while in it.
		/// </summary>
		Select,
		Move,
		None,
	}
	//*********************************************************************************************
	//デザイン上設定する変数
	//*********************************************************************************************
	public	CameraFader		Prefab_Fader;

	public	Rect			CameraRect;

	public	GameObject		PlayerSprite;

	public	tk2dSpriteCollectionData[]	mapchipSpriteData;

	public	tk2dSpriteCollectionData[]	fieldSpriteData;
	public	tk2dSpriteCollectionData	pointSpriteData;

	// ナビゲーション上に表示するマスのアニメーションコントローラー
	public GameObject	Map_MasuBoss_AnimPrefab;
	public GameObject	Map_MasuGoal_AnimPrefab;
	public GameObject	Map_MasuNormal_AnimPrefab;

	public float		offset_scale_y = 0.5f;
	public float		offset_scale_h = 0.5f;
	//*********************************************************************************************
	//スクリプト内で設定する変数
	//*********************************************************************************************
	//PlayerSpriteを制御するスクリプト
	private	TansakuMap_PlayerIcon		m_IconPlayer;
	//矢印を管理するスクリプト
	private TansakuMap_ArrowMarkManage	m_ArrowManage;
	//カメラを制御するスクリプト
	private	TansakuMap_Camera			m_CamCtrl;	
	//マップチップを管理するスクリプト
	private	TansakuMap_MapChipManage	m_MapManage;
	//ポイントを管理するスクリプト
	private	TansakuMap_PointManage		m_PointManage;
	//メインカメラ
	private Camera						m_GuiCam;
	//投影カメラ
	private CameraFader					m_Fader;
	//マップ情報
	private	int[]						m_MapInfo;
	//プレイヤーの移動先
	private	Vector2						m_NextPointPos = Vector3.zero;
	//マップチップ数
	private	int							m_MapChipNumX;
	//状態
	private	eState						m_State = eState.None;
	//ポイントの種類
	private	ePointType					m_NextPointType = ePointType.Passed;
	//ポイント番号
	private int							m_PointIdx = -1;
	/// <summary>
	/// Index held before the last committed tap; PointInfoRollBack restores it.
	/// </summary>
	private int							m_PointIdxPrev = -1;
	/// <summary>
	/// Point under the press that started a tap, or -1 when there is none. A release commits only
	/// when it lands on this same point.
	/// </summary>
	private int							m_PointIdxDown = -1;
	//移動にかかる時間
	private	float						m_MoveSec;
	//カウント
	private	float						m_CntFlt;
	//移動したかどうか
	private bool						m_MoveFlag;
	//*********************************************************************************************
	//メソッド（外部操作）
	//*********************************************************************************************
	//---------------------------------------------------------------------------------------------
	//初期化
	//---------------------------------------------------------------------------------------------
	public bool Initialize( QuestMapData mapData )
    {
		// Returns false on missing map data or on any creation step that fails. The chip, point
		// and arrow managers are created only when absent, so calling Initialize again reuses them
		// with their earlier setup.
		if (mapData == null)
		{
			return false;
		}

		// Each character of chip_info becomes one chip value, and chip_num_x is passed alongside
		// it to the chip manager as the row width.
		m_MapInfo	 = ConvertStringToIntArray( mapData.ChipData.chip_info );
		m_MapChipNumX = mapData.ChipData.chip_num_x;

		//------------------
		// 描画カメラの生成
		//------------------
		m_GuiCam = TansakuUtil.CreateGuiCam( CameraRect, 5, 75.0f );
		if( m_GuiCam == null )
        {
			return false;
		}
		m_GuiCam.clearFlags	 = CameraClearFlags.SolidColor;
		m_GuiCam.transform.parent = transform;
		m_GuiCam.transform.localPosition = Vector3.zero;

		// カメラのコンポーネントを追加
		m_CamCtrl = m_GuiCam.gameObject.AddComponent<TansakuMap_Camera>();
		if( m_CamCtrl == null )
        {
			return false;
		}

		float yy = 0.0f;
		float rate = Blind.GetToDefaultRate();
		// Below a rate of 1 the viewport keeps its width, shrinks its height to rate times the
		// designed height and moves up by half the lost amount, which centers it. For example,
		// rate 0.8 gives yy 0.2, so y rises by 0.1 and the height becomes 0.8 of CameraRect's.
		if( rate < 1.0f )
		{
			yy = (1.0f - rate);
			m_GuiCam.rect = new Rect( CameraRect.x, CameraRect.y + yy * 0.5f, CameraRect.width, CameraRect.height * rate );
		}

		//------------------
		// エフェクトカメラの生成
		//------------------
		m_Fader = Instantiate( Prefab_Fader ) as CameraFader;
		if( m_Fader == null )
        {
			return false;
		}
		m_Fader.transform.parent			= transform;
		m_Fader.TargetCam					= m_GuiCam;
		// The default fade is quick and half dark; SetFadeOut and SetFadeIn overwrite these
		// values.
		m_Fader.FadeSec						= 0.1f;
		m_Fader.FadeAlphaMax				= 0.5f;

		GameObject iconObj = new GameObject( "PlayerIcon" );
		if( iconObj == null )
        {
			return false;
		}
		
		// プレイヤーアイコンの初期化
		m_IconPlayer = iconObj.AddComponent<TansakuMap_PlayerIcon>();
		if( m_IconPlayer == null )
        {
			return false;
		}
		m_IconPlayer.PlayerSprite			= PlayerSprite;
		m_IconPlayer.transform.parent		= transform;
		m_IconPlayer.transform.localPosition= Vector3.zero;
		
		//------------------
		// マップチップマネージャーの生成
		//------------------
		if( m_MapManage == null )
		{
			// The quest's motif id selects which entries of mapchipSpriteData and fieldSpriteData
			// the chip manager draws with, so both arrays need an entry at that index.
			int moID = QuestDataTbl.Instance.GetMotifID( QuestMapManage.QuestNo );

			m_MapManage = gameObject.AddComponent<TansakuMap_MapChipManage>();
			if( m_MapManage == null )
            {
				Util.Log( "can't add map manage." );
				return false;
			}

			// マップチップマネージャーの初期化
			if( !m_MapManage.Initialize( m_MapInfo, m_MapChipNumX, m_GuiCam, ADD_Z_MAPCHIP_START, mapchipSpriteData[moID], fieldSpriteData[moID] ) )
			{
				Util.Log( "MapManage initialize failed." );
				return false;
			}
		}
		Vector2 mapSize = m_MapManage.GetMapSize();

		//------------------
		// ポイントマネージャーの生成
		//------------------
		if( m_PointManage == null )
		{
			m_PointManage = gameObject.AddComponent<TansakuMap_PointManage>();
			if( m_PointManage == null )
            {
				Util.Log( "can't add point manage." );
				return false;
			}

			// ポイント管理マネージャーの初期化
			if( !m_PointManage.Initialize( ADD_Z_QUEST_POINT,
                                           pointSpriteData,
                                           Map_MasuNormal_AnimPrefab,
                                           Map_MasuBoss_AnimPrefab,
                                           Map_MasuGoal_AnimPrefab) )
			{
				Util.Log( "PointManage initialize failed." );
				return false;
			}
		}
		//------------------
		// Arrowマネージャーの生成
		//------------------
		if( m_ArrowManage == null )
		{
			m_ArrowManage = gameObject.AddComponent<TansakuMap_ArrowMarkManage>();
			if( m_ArrowManage == null )
            {
				Util.Log( "can't add arrow manage" );
			}

			// Arrowマネージャーの初期化
			if( !m_ArrowManage.Initialize( ADD_Z_ARROW_MARK, pointSpriteData ) )
			{
				Util.Log( "ArrowFactory initialize failed." );
				return false;
			}
		}

		//------------------
		// 初期位置の設定
		//------------------
		int idx = QuestDataTbl.Instance.GetMapStartIdx();

		// ポイント通過済み情報による開始位置の設定
		int lastIdx = QuestResumeData.GetLastPosIdx();
		// A non-negative index from the resume data replaces the table's start point, so a resumed
		// quest reopens where the player left off.
		if (lastIdx >= 0)
        {
			idx = lastIdx;
		}

		// 開始位置に各マネージャーを移動させる
		Vector3 start = m_PointManage.GetPos(idx);
		// Only x and y are taken from the point; the icon keeps its own depth.
		start.z = m_IconPlayer.transform.position.z;
		m_IconPlayer.transform.position	= start;

		//------------------
		// 初期位置の設定
		//------------------
		m_PointIdx							= idx;
		// Prev equals current at the start, so a rollback before any tap changes nothing.
		m_PointIdxPrev						= m_PointIdx;
		
		float height = m_MapManage.Target2DHeight;

		// The area comes from the map size and the chip manager's 2D height; the first SetPos then
		// centers the view on the icon's local position.
		m_CamCtrl.SetArea( mapSize, height );
		m_CamCtrl.SetPos( m_IconPlayer.transform.localPosition );

		// マップチップのカリングアップデート
		m_MapManage.UpdateCulling();

		// Select is entered only after every part exists, so Update starts reacting from here.
		m_State = eState.Select;
		m_MoveFlag = false;
		
		return true;
	}
	//---------------------------------------------------------------------------------------------
	//移動時間の設定
	//---------------------------------------------------------------------------------------------
	public void SetMove(float moveSec)
	{
		// Only arms the move. The next Update in Select state starts it, using the target stored
		// by CheckTapPoint.
		m_MoveSec = moveSec;
		m_MoveFlag = true;
	}
	public void SetMoveSkip()
    {
		if( m_IconPlayer != null )
		{
			m_IconPlayer.SetMoveSkip();
		}
		// Zeroing the counter makes the next Exec_Move refresh culling at once.
		m_CntFlt = 0.0f;
	}
	//---------------------------------------------------------------------------------------------
	//フェードアウト開始
	//---------------------------------------------------------------------------------------------
	public void SetFadeOut(float alphaMax, float sec = 0.3f)
    {
		if( m_Fader == null )
        {
			return;
		}
		// Duration and darkness are stored before starting, so they apply to this fade.
		m_Fader.FadeSec			= sec;
		m_Fader.FadeAlphaMax	= alphaMax;
		m_Fader.StartFadeOut();
	}
	public void SetFadeIn(float sec = 0.3f)
    {
		if( m_Fader == null )
        {
			return;
		}
		// Fade-in keeps the maximum alpha from the last fade-out or from Initialize.
		m_Fader.FadeSec			= sec;
		m_Fader.StartFadeIn();
	}


	//---------------------------------------------------------------------------------------------
	//ポイントの種類取得
	//---------------------------------------------------------------------------------------------
	public ePointType GetPointType()
    {
		return m_NextPointType;
	}
	//---------------------------------------------------------------------------------------------
	//ポイントのインデックスを取得
	//---------------------------------------------------------------------------------------------
	public int GetPointIdx()
    {
		return m_PointIdx;
	}

	//---------------------------------------------------------------------------------------------
	// タップされたマスの検査
	//---------------------------------------------------------------------------------------------
	public bool CheckTapPoint()
    {
		// A tap counts only when press and release land on the same point and that point is not
		// the current one. The press frame only records the point and returns false, and later
		// frames return false until the release. For example, with current point 3, pressing and
		// releasing on point 5 sets Prev to 3 and PointIdx to 5, stores point 5's position and
		// type, and returns true.
		TansakuMap_Point pointComponent = null;

		// 押したポイントを調べる処理
		if( GameInput.GetMouseButtonDown( 0, GameInput.Layer.GAME ) )
		{
			pointComponent = GetTapPointInfo();
			if( pointComponent != null )
			{
				m_PointIdxDown = pointComponent.PointIdx;
			}
			else
			{
				m_PointIdxDown = -1;
			}
			return false;
		}
		// ダウンしていないときは処理をしない
		if( m_PointIdxDown < 0 )
		{
			// Without a recorded press at -1, releases are ignored, so a tap that started off any
			// point never commits.
			return false;
		}

		// 離したポイントを調べる処理
		if( !GameInput.GetMouseButtonUp( 0, GameInput.Layer.GAME ) )
		{
			return false;
		}

		pointComponent = GetTapPointInfo();
		if( pointComponent == null )
        {
			return false;
		}

		int touchIdx = pointComponent.PointIdx;
		if( touchIdx == m_PointIdx )
		{
			m_PointIdxDown = -1;
			return false;
		}
		if( touchIdx != m_PointIdxDown )
		{
			m_PointIdxDown = -1;
			return false;
		}

		// ポイント情報の更新
		m_PointIdxPrev = m_PointIdx;
		m_PointIdx = touchIdx;
		m_NextPointPos = pointComponent.transform.position;
		m_NextPointType = pointComponent.Type;
		
		return true;
	}
	//---------------------------------------------------------------------------------------------
	//　移動中かどうか
	//---------------------------------------------------------------------------------------------
    public bool IsMove()
    {
        return m_State == eState.Move;
    }
	//---------------------------------------------------------------------------------------------
	//以前のポイント情報にずらす
	//---------------------------------------------------------------------------------------------
	public void PointInfoRollBack()
    {
		// Only the index is restored; m_NextPointPos and m_NextPointType keep the tapped point's
		// values.
		m_PointIdx = m_PointIdxPrev;
	}
	//---------------------------------------------------------------------------------------------
	//ポイントのオブジェクトの名前を作る
	//---------------------------------------------------------------------------------------------
	public string GetName_Point( int idx )
    {
		// For example, idx 4 gives "Point_4".
		string name = "Point_" + idx.ToString();
		
		return name;
	}
	public GameObject GetInst_PointRoot()
    {
		// Searches this object's children for "PointRoot" on every call.
		return CommonFunc.SearchChild( gameObject, "PointRoot" );
	}
	//---------------------------------------------------------------------------------------------
	//毎フレーム実行される処理
	//---------------------------------------------------------------------------------------------
	void Update()
    {
		switch( m_State )
		{
		case eState.Select:	Exec_Select();	break;
		case eState.Move:	Exec_Move();		break;
		}
	}
	//---------------------------------------------------------------------------------------------
	// 破棄されたときに呼ばれる
	//---------------------------------------------------------------------------------------------
	void OnDestroy()
	{
		// Removes any arrow still shown if the map is destroyed during a move.
		DeleteArrow();
	}
	//*********************************************************************************************
	//メソッド（内部操作）
	//*********************************************************************************************
	//---------------------------------------------------------------------------------------------
	//選択中
	//---------------------------------------------------------------------------------------------
	private void Exec_Select()
    {
		if( !m_MoveFlag )
        {
			return;
		}

		// Despite the names, start holds the destination point and target holds the icon's current
		// position. The icon is sent to start, and the arrow runs from the current position to the
		// destination over half the move time.
		Vector2 start;
		start.x = m_NextPointPos.x;
		start.y = m_NextPointPos.y;
		
		Vector2 target;
		target.x = m_IconPlayer.transform.position.x;
		target.y = m_IconPlayer.transform.position.y;
		
		// IconPlayerの状態設定
		if( m_IconPlayer )
		{
			m_IconPlayer.SetTargetPos( start );
			m_IconPlayer.SetMoveStart( m_MoveSec );
		}
		CreateArrow( target, start, m_MoveSec * 0.5f );
		
		// 選ぶ行為に対する演出
		m_PointManage.SetTouch( m_PointIdx );
		
		// 描いていないマップチップを検査
		m_CntFlt = 0.0f;

		m_State = eState.Move;
	}
	//---------------------------------------------------------------------------------------------
	//移動中の処理
	//---------------------------------------------------------------------------------------------
	private void Exec_Move()
    {
		m_CamCtrl.SetPos( m_IconPlayer.transform.localPosition );

		// Culling refreshes on the first move frame, because Exec_Select zeroed the counter, and
		// then every 0.5 seconds; a 2 second move refreshes about four times.
		if( m_CntFlt <= 0.0f )
		{
			m_MapManage.UpdateCulling();
			m_CntFlt = 0.5f;
		}
		m_CntFlt -= Time.deltaTime;
		
		// アイコンが目的地に設置していなければ実行しない
		if( !m_IconPlayer.CheckReachTarget() )
        {
			return;
		}
		
		// アイコンが目的地に設置したら実行
		m_PointManage.SetPass( m_PointIdx );
		DeleteArrow();

		// By now the point has been marked passed and the arrow removed. Clearing m_MoveFlag keeps
		// Exec_Select idle until the next SetMove.
		m_MoveFlag = false;
		m_State = eState.Select;
	}

	//---------------------------------------------------------------------------------------------
	//矢印作成
	//---------------------------------------------------------------------------------------------
	private void CreateArrow(Vector3 startPos, Vector3 tgtPos, float moveSec)
	{
		if( m_ArrowManage )
		{
			m_ArrowManage.CreateArrow( startPos, tgtPos, moveSec );
		}
	}
	//---------------------------------------------------------------------------------------------
	//矢印消去
	//---------------------------------------------------------------------------------------------
	private void DeleteArrow()
	{
		if( m_ArrowManage )
		{
			m_ArrowManage.DeleteArrow();
		}
	}

	//---------------------------------------------------------------------------------------------
	// 文字列を整数値の配列に変換
	//---------------------------------------------------------------------------------------------
    private int[] ConvertStringToIntArray( string text )
    {
        int max = text.Length;
        int[] array = new int[max];
        // Subtracting the character '0' maps the digits '0' to '9' onto 0 to 9, one entry per
        // character; for example, "102" becomes {1, 0, 2}.
        const char fix = (char)0x30;

		for( int i = 0 ; i < max ; i++ )
        {
			int word = text[i];
			word -= fix;
			array[i] = (int)word;
		}
		return array;
	}
	//---------------------------------------------------------------------------------------------
	// タップされたマスの検査
	//---------------------------------------------------------------------------------------------
	private TansakuMap_Point GetTapPointInfo()
    {
		// カメラチェック
		if( m_GuiCam == null )
		{
			return null;
		}
		
		// カメラ領域チェック
		Vector3 tapPos = GameInput.mousePosition;
		
		// A tap outside this camera's pixel rect returns null without a raycast, since the map
		// camera covers only part of the screen.
		if( !m_GuiCam.pixelRect.Contains( tapPos ) )
		{
			return null;
		}
		
		// チェック
		Ray ray = m_GuiCam.ScreenPointToRay(tapPos);
		RaycastHit hit;
		// The ray reaches only 100 units. The hit object itself must carry a TansakuMap_Point
		// component; otherwise the result is null.
		if (!Physics.Raycast(ray, out hit, 100.0f))
        {
			return null;
		}
		
		// オブジェクト名と情報ファクトリの名前が一致しなければ何もしない
		GameObject info_obj = hit.collider.gameObject;
		TansakuMap_Point info = info_obj.GetComponent( "TansakuMap_Point" ) as TansakuMap_Point;

		return info;
	}
}
