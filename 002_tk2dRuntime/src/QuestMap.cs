/*
 * Positions the scrollable quest-select map. It lays out the chapter maps and their clouds,
 * creates quest pins, hides pins for areas that are not open, clamps the map position to computed
 * limits and tracks which area is centred. Other code talks to it through static setters that only
 * raise flags or store values (drag vector, save request, focus area, open-area table), and Update
 * consumes each flag on the live instance. Apart from cloud updates, nothing happens until the
 * static Initialize has been called and the pins are set up, because UpdateChapter returns true
 * until then. The map position is saved to and restored from PlayerPrefs.
 */
using UnityEngine;

/// <summary>
/// クエスト選択のマップ
/// </summary>
public class QuestMap : MonoBehaviour
{
	/// <summary>
	/// 雲のオブジェクト.
	/// </summary>
	public GameObject[] Croud;

	public GameObject Prefab_Pin;

	public Vector3[] ChapterBasePos;

	/// <summary>
	/// The chip size and both limits are replaced in Start, and SetPos clamps against the limits.
	/// </summary>
	private Vector2	m_ChipSize	= new Vector2(1,1);
	private Vector2	m_LimitMin	= new Vector2(1,1);
	private Vector2	m_LimitMax	= new Vector2(1,1);

	/// <summary>
	/// メインカメラのHeight
	/// </summary>
	private	float	m_Target2DHeight	= 1024f;	// 1024にしないとマップのサイズが変更される

	/// <summary>
	/// マップのチップの基礎縦サイズ(このサイズに対してのタテの割合を算出する)
	/// </summary>
	private float m_MapChip_BaseHeight = 1024;

	/// <summary>
	/// マップのチップの基礎横サイズ(このサイズに対しての横の割合を算出する)
	/// </summary>
	private float m_MapChip_BaseWidth = 768.00006f;

	/// <summary>
	/// 地面の位置補正
	/// </summary>
	public Vector2 PosCorrect = new Vector2( 0.004f,0.003f );

	private bool m_SetupChapterDone = false;	// このフラグで章を見せ始めるかを抑制する

	private bool m_MoveChapterPos	= false;	// マップの位置の変更を行うかのフラグ

	private bool m_CreatePin		= false;	// ピンを作成したか！

	/// <summary>
	/// 雲の状態(雲が出たときに、光の前にそれ用にテクスチャ状態が固まってしまうので、出すオブジェクトと固めるオブジェクトはわけないとだめ)
	/// </summary>
	private static int[] g_OpenAreaTbl	= null;

	/// <summary>
	/// These statics are shared by every QuestMap and persist across scene changes. The setters
	/// write them, and Update reads and clears them.
	/// </summary>
	private static Vector3 g_DragVec		= new Vector2(0,0);

	private static int g_AreaNo				= 0;

	private static bool g_Drag				= false;

	/// <summary>
	/// Set by the static Initialize and cleared in OnDestroy, so each new map waits for another
	/// Initialize call before it creates pins.
	/// </summary>
	private static bool m_Initialize = false;

	private static bool m_PosSaveReq = false;

	private static bool m_SetPosReq = false;

	private static bool g_ChangeAreaOpen	= false;

	private static Vector2 m_ViewPosition	= Vector2.zero;

	/// <summary>
	/// シングルトンの実態
	/// </summary>
	static QuestMap g_Instance;

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize(){
		m_Initialize	= true;
	}
	/// <summary>
	/// マウスで地面を移動させる処理を配置.
	/// </summary>
	/// <param name="vec">Vec.</param>
	public static void SetMouseMove( Vector3 move_vec  ) {

		// クエスト地面の移動処理
		g_DragVec	= move_vec;
		g_DragVec.z		= 0;
		g_Drag = true;
	}
	/// <summary>
	/// 現在のマップの位置を保存します
	/// </summary>
	public static void SetSavePos() 
	{
		m_PosSaveReq = true;
	}
	/// <summary>
	/// 指定したエリアに移動させる(シーン間の移動時に使用)
	/// </summary>
	public static void SetForcusArea( int areaNo )
	{
		m_SetPosReq = true;
		// Area numbers given to and returned by the public API start at 1, while g_AreaNo holds
		// the 0-based index; area 3 is stored as 2.
		g_AreaNo = areaNo - 1;
	}
	/// <summary>
	/// 現在のエリアの番号を取得する.
	/// </summary>
	/// <returns>The area no.</returns>
	public static int GetAreaNo(){
		return g_AreaNo + 1;
	}

	/// <summary>
	/// 開けてよい場所
	/// </summary>
	public static void SetOpenArea( int[] openAreaTbl ){
		g_OpenAreaTbl = openAreaTbl;
		g_ChangeAreaOpen = true;
	}
	public static Vector2 GetViewPos()
	{
		return m_ViewPosition;
	}
	public static QuestMap Instance{
		get{
			return g_Instance;
		}
	}

	void Awake()
	{
		// Each chapter position is shrunk slightly by PosCorrect and overwritten in place. With
		// the default (0.004, 0.003), x is scaled by 1.496/1.5 and y by 1.997/2, so (3, 2) becomes
		// about (2.992, 1.997). The Map_NN child and its cloud, placed 5 units further along -z,
		// are moved to the result.
		for(int areaIndex = 0; areaIndex<ChapterBasePos.Length; areaIndex++){
			float x = 1.5f;
			float y = 2.0f;
			float widthDiffPer  = x-PosCorrect.x;
			float heightDiffPer = y-PosCorrect.y;
			Vector3 pos	= ChapterBasePos[areaIndex];
			pos.x	= pos.x / x * widthDiffPer;
			pos.y	= pos.y / y * heightDiffPer;
			ChapterBasePos[areaIndex]	= pos;

			int no = areaIndex+1;
			string name = string.Format("Map_{0:D2}",no);
			GameObject map = CommonFunc.SearchChild(gameObject,name);
			if(map != null) {
				map.transform.localPosition = ChapterBasePos[areaIndex];
			}
			if(Croud[areaIndex] != null) {
				Vector3 posCroud = ChapterBasePos[areaIndex];
				posCroud.z-=5;
				Croud[areaIndex].transform.localPosition = posCroud;
			}
		}
		// シングルトンの設定.
		g_Instance = this;
	}


	void Start()
	{
		// With a 1024 target height, a chip is 768.00006/512 ≈ 1.5 wide and 1024/512 = 2 high, so
		// the whole map of 5 by 4 chips is about 7.5 by 8.
		m_ChipSize.x	= m_MapChip_BaseWidth / (m_Target2DHeight * 0.5f);
		m_ChipSize.y	= m_MapChip_BaseHeight  / (m_Target2DHeight * 0.5f);

		Vector2 AreaMapSize = new Vector2( m_ChipSize.x * 5f, m_ChipSize.y * 4f);
		// Half the visible width, in map units; on a 768x1024 screen with no blind it is (768 +
		// 1)/1024 ≈ 0.751.
		float widthHalf = ((float)Screen.width - (Blind.GetBlindWidth() * 2.0f) + 1)/ Screen.height;
		// 判定部分のサイズ計算
		Vector2 PinSize	= new Vector2( m_ChipSize.x * 2f, m_ChipSize.y * 1.5f );
		// 判定部分のリミットセット
		m_LimitMax.x	= (AreaMapSize.x * 0.5f) - widthHalf - PinSize.x;
		m_LimitMin.x	= (-AreaMapSize.x * 0.5f) + widthHalf - PinSize.x;
		m_LimitMax.y	= (AreaMapSize.y * 0.5f) - 1 - PinSize.y;
		m_LimitMin.y	= (-AreaMapSize.y * 0.5f) + 1 - PinSize.y;

		// 最終位置の取得
		float posX 	= PlayerPrefs.GetFloat("LastMapPos_X");
		float posY 	= PlayerPrefs.GetFloat("LastMapPos_Y");
		Vector3 pos = new Vector3(posX, posY, 0);
		// 座標のセット
		SetPos( pos );
	}

	void Update()
	{
		// 雲の状態を設定.
		if(g_ChangeAreaOpen && g_OpenAreaTbl != null){
			// A table entry above 0 hides that area's cloud, and any other value shows it; the
			// table is applied once and then dropped.
			for(int i=0; i<g_OpenAreaTbl.Length; i++){
				if(Croud[i] == null) {
					continue;
				}
				if(g_OpenAreaTbl[i] > 0){
					CommonFunc.SetActive(Croud[i],false);
				}
				else {
					CommonFunc.SetActive(Croud[i],true);
				}
			}
			g_OpenAreaTbl = null;
			g_ChangeAreaOpen = false;
		}

		// Until the pins are set up, drag, save and focus requests are not cleared, so they stay
		// pending for a later frame.
		if( UpdateChapter() ) 
		{	// 章を変更させる.
			return;
		}

		// A drag of 512 pixels on a 1024-pixel-high screen moves the map by 1 unit; each drag is
		// applied once and then cleared.
		if(g_Drag) {
			// ドラッグの解除
			g_Drag = false;
			// 移動量を分割して高さで割って座標にセット.
			// 画面の高さは2が基準.
			Vector3 nextpos = transform.position + (g_DragVec / Screen.height) * 2.0f;
			// マウスで移動させる
			SetPos(nextpos);
		}
		// シーン間の移動時に現在の情報を記憶する
		if( m_PosSaveReq )
		{
			m_PosSaveReq 		= false;
			// Saves the clamped position so that Start restores it the next time a map is created.
			PlayerPrefs.SetFloat("LastMapPos_X",transform.position.x);
			PlayerPrefs.SetFloat("LastMapPos_Y",transform.position.y);
		}

		if( m_SetPosReq ) 
		{
			m_SetPosReq 	= false;
			// The focus area is clamped into the chapter table, then the map is moved to the
			// negated chapter position, which SetPos still clamps to the limits.
			if( g_AreaNo < 0 )
			{
				g_AreaNo = 0;
			}
			if( g_AreaNo >= ChapterBasePos.Length)
			{
				g_AreaNo = ChapterBasePos.Length -1;
			}
			Vector3 tgtPos		= ChapterBasePos[ g_AreaNo ];
			tgtPos.x 			*= -1.0f;
			tgtPos.y 			*= -1.0f;
			SetPos( tgtPos ); 
		}

	}

	void OnDestroy()
	{
		m_Initialize	= false;
	}

	/// <summary>
	/// 章のセットアップがされたかを確認する
	/// </summary>
	/// <returns></returns>
	private bool UpdateChapter()
	{
		// Returns true, which stops Update early, on every frame until SetupQuestPin succeeds, and
		// on any frame that makes a chapter move.
		if( !m_SetupChapterDone ) 
		{
			if( SetupQuestPin() ) 
			{
				m_SetupChapterDone = true;
			}
			return true;
		}

		// 章の位置の変更
		if( m_MoveChapterPos ) 
		{
			// とりあえず1章
			int idx = 0;

			Vector3 tgtPos		= ChapterBasePos[ idx ];
			tgtPos.x 			*= -1.0f;
			tgtPos.y 			*= -1.0f;
			SetPos( tgtPos ); 
			m_MoveChapterPos	= false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// クエストのピンをセットアップします
	/// </summary>
	/// <returns></returns>
	private bool SetupQuestPin()
	{
		// 初期化の完了を確認する
		if( !m_Initialize ) 
		{
			return false;
		}

		// ピンの生成を行う(終了時に行いたいので判定で使用)
		if( !m_CreatePin ) 
		{
			// Pins are created only while m_CreatePin is false, and a failed creation leaves it
			// false.
			m_CreatePin		= CreateQuestPins();
		}

		int AreaNum = QuestClearData.GetOpenAreaNum();	//解放しているエリアの数を取得.
		// One area beyond the opened count is kept: with 2 areas open, pins with area IDs up to 3
		// pass this check and are then judged by their open level.
		AreaNum++;
		// ゲットしてきたピンをさをすよー
		foreach(Transform child in transform){
			QuestPoint QuestPoint = child.gameObject.GetComponent<QuestPoint>();
			if( null == QuestPoint )
			{
				continue;
			}
			// タイプを判断して表示させるか決める.クエストID
			int questid		= QuestPoint.GetQuestId();
			// エリアIDを取得する
			int area_id 	= QuestDataTbl.Instance.GetAreaID( questid );
			// エリアIDが、開いているエリアより大きいものは、表示させない.
			if(area_id > AreaNum) {
				CommonFunc.SetActive(child.gameObject,false);
				continue;
			}

			// 開いているかをチェックするためのタイプ.
			int questOpenType = QuestDataTbl.Instance.GetQuestType( questid );
			// チャレンジ
			if( questOpenType == 1 ) {
				if( QuestClearData.GetOpenLv_SP( area_id ) < 0 ) {
					// 開いていない
					CommonFunc.SetActive(child.gameObject,false);
				}
			}
			else {
				if( QuestClearData.GetOpenLv_Nrml( area_id ) < 0 ) {
					// 開いていない
					CommonFunc.SetActive(child.gameObject,false);
				}
			}
		}// foreach

		return true;
	}

	/// <summary>
	/// 座標のセット処理
	/// </summary>
	/// <param name="tgtPos"></param>
	private void SetPos( Vector3 tgtPos )
	{
		// Each axis is clamped into its [min, max] range and z is forced to 0 before the position
		// is applied.
		Vector3 pos	= tgtPos;

		// 補正処理
		if(pos.x > m_LimitMax.x) {
			pos.x = m_LimitMax.x;
		}
		else if(pos.x < m_LimitMin.x) {
			pos.x = m_LimitMin.x;
		}
		if(pos.y > m_LimitMax.y) {
			pos.y = m_LimitMax.y;
		}
		else if(pos.y < m_LimitMin.y) {
			pos.y = m_LimitMin.y;
		}
		pos.z = 0;
		
		// 座標のセット
		transform.position		= pos;
		// プレイヤーの視点として保存しておく(オフセット付き)
		m_ViewPosition.x	= 1.0f - ( pos.x - m_LimitMin.x ) / ( m_LimitMax.x - m_LimitMin.x );
		m_ViewPosition.y	= 1.0f - ( pos.y - m_LimitMin.y ) / ( m_LimitMax.y - m_LimitMin.y );

		// 現在のエリアNoを更新
		CalcNowArea();
	}

	/// <summary>
	/// ピンを生成する
	/// </summary>
	/// <returns></returns>
	private bool CreateQuestPins()
	{

		// プレハブのロードに失敗していたらエラー
		if( null == Prefab_Pin ) 
		{
			return false;
		}

		int	max	= QuestSelectPinTbl.GetQuestNum();
		for( int i = 0 ; i < max ; i++ ) 
		{
			QuestPinData pinData	= QuestSelectPinTbl.GetData(i);

			// 取得したデータを変数にセット
			int placeId			= pinData.PlaceID;
			int questId			= pinData.QuestID;

			// v33以降は地名情報を取得するテーブルを使用する
			if( 33 > GameGlobalObj.SERVER_VERSION ) {
				placeId 				= questId;
			}

			// ピンの座標
			Vector3 position	= new Vector3((float)pinData.PosX,(float)pinData.PosY,15f);

			// 不正なデータは飛ばす
			if( placeId < 0 || questId < 0 || position.z == 0 ) 
			{
				Util.Log("quest pin data is failed.");
				continue;
			}

			// クエストピンの生成
			GameObject questPinObj	= Instantiate( Prefab_Pin ) as GameObject;
			// A failed instantiate or a missing QuestPoint ends the loop with false, and pins
			// created before that point stay in place.
			if( null == questPinObj ) 
			{	// 失敗
				Util.Log("cant create ");
				return false;
			}

			// マップを親にして座標を入れる
			questPinObj.transform.parent		= transform;
			// Parenting the pin to the map makes it move with the map and lets SetupQuestPin find
			// it among this object's children.
			questPinObj.transform.localPosition = position;
			// コンポーネントの取得
			QuestPoint questPoint	= questPinObj.GetComponent("QuestPoint") as QuestPoint;
			if( null == questPoint ) 
			{
				Util.Log("cant get QuestPoint component.");
				return false;
			}

			// クエストポイントの初期化
			questPoint.Initialize( placeId,questId );
		}
		// ピンの生成が完了した
		return true;
	}

	/// <summary>
	/// 現在の視点から、描画中のエリアNoを更新する
	/// </summary>
	private void CalcNowArea()
	{
		// 現在の視点を取得する
		Vector3 nowPos		= transform.position;

		const float maxX	= 1.0f;
		const float maxY	= 0.75f;
		const float offset	= 0.1f;

		// The current area is kept inside a wider window (0.85 on x, 1.1 on y) than a new area
		// must meet (0.75 on x, 1.0 on y), so small moves near a border do not switch the area
		// back and forth.
		float x				= maxY + offset;
		float y				= maxX + offset;

		// 今見ているエリアがまだ判定に引っかかっている時はこのままでおいておく
		if( CheckAreaIn( nowPos.x, -ChapterBasePos[ g_AreaNo ].x, x ) && 
			CheckAreaIn( nowPos.y, -ChapterBasePos[ g_AreaNo ].y, y ) ) 
		{
			return;
		}
			
		// レイアウトをしているすべてのエリアが中央にあるかを確認
		for( int i = 0 ; i < ChapterBasePos.Length; i++ ) 
		{
			// 一つ前にチェックして
			if( i == g_AreaNo ) 
			{
				continue;
			}
			// X軸判定
			if( !CheckAreaIn( nowPos.x, -ChapterBasePos[ i ].x, maxY ) ) 
			{
				continue;
			}
			// Y軸判定
			if( !CheckAreaIn( nowPos.y, -ChapterBasePos[ i ].y, maxX ) ) 
			{
				continue;
			}
			// 現在のエリアとして保持しておく
			g_AreaNo		= i;
		}

		// Keeps the index inside the chapter table; when no area matched, the previous area stays
		// current.
		g_AreaNo 		= Mathf.Clamp(g_AreaNo,0,ChapterBasePos.Length -1);
	}

	/// <summary>
	/// 指定された範囲内かを確認する
	/// </summary>
	private bool CheckAreaIn( float val, float targetCenter ,float targetLenHalf )
	{
		// 中心点
		float centerX			= targetCenter + targetLenHalf;
		// The check is true when val lies in [targetCenter - targetLenHalf, targetCenter +
		// targetLenHalf]; for a centre of -3 and a half-length of 0.75, that range is
		// -3.75..-2.25.
		float centerY			= targetCenter - targetLenHalf;
		// 判定
		bool result 			= false;
		if( val <= centerX && val >= centerY )
		{
			result			= true;
		}
		return result;
	}
};
