/*
 * Shows the other players for the chosen quest as scrollable plates and lets the user send them
 * friend requests or yells. Initialize stores the prefabs and camera, writes the AP bonus texts
 * and starts a web request. The success callback maps the JSON into UserList and builds one plate
 * per entry. Update is blocked while the list request, a friend request or a yell is pending;
 * otherwise it scrolls plates, handles taps and creates one portrait every few frames. m_UserList
 * is read by the plate, button and thumbnail code, and Close or a list error stops further use.
 */
using UnityEngine;
using System.Text;
using LitJson;

public class QuestSelect_UserList : MonoBehaviour {
	
	// プレートのアクティブ表示データ
	public class ListData {
		public int user_id;
		public string name;
		public int level;
		public int friend_state;
		public int yale_done;
		public string monster_name;
		public int monster_rank;
		public MonsterInfo monster_info;
	}
	
	// プレートのデータ
	public class UserList {
		public int act_point;
		public int yale_rest;
		public ListData[] list_data;
	}

	// サムネの生成要求
	enum eThumnailState : int {
		Init,
		Wait,
		End,
	}
	
	/// <summary>
	/// Plates that fit without scrolling; only entries beyond this count add flick range in
	/// Init_FlicK.
	/// </summary>
	private const int DISP_PLATE_NUM_MIN = 3;
	/// <summary>
	/// Passed to TansakuUtil.Calc_FlickPlate as the number of plate slots used for placement.
	/// </summary>
	private const int DISP_PLATE_NUM = 6;
	/// <summary>
	/// Yell cap used to derive how many yells were used, as this minus yale_rest.
	/// </summary>
	private const int YALE_COUNT_MAX = 5;
	private MonsterPortrait MonsterPortraitPrefab; // サムネ
	private QuestSelect_SendYell SendYellWindowPrefab; //エール・フレンドコメント送信ウィンドウのプレハブ

	private string m_BaseSpriteName="NameBase01";	// プレートの名前の位置決めに使用する名前のスプライト名
	private GameObject m_PrefabPlate=null;		// プレートのプレハブ
	private GameObject[] m_Plate=null;			// プレートのインスタンス
	private CommonUIButton[] m_YellBtn=null; 	// エールボタンのボタン情報配列
	private CommonUIButton[] m_PlateBtn=null; 	// プレートのボタン情報配列（土管ボタン兼用）
	private int[] m_UserIDTbl=null; 			// プレートに紐付いてるプレイヤーIDテーブルリスト側のIDが変わってくるんので、ボタンのタップイベント時に、返ってくるIDをチェック
	/// <summary>
	/// While true, Update returns at once; set when the list request starts and cleared in both
	/// callbacks.
	/// </summary>
	private bool m_JoinWeb = false; 			// 3点リーダ用システムから使用可能にするため
	private float m_PlateBaseY = -0.18f; 		// プレートのチラ見え用２枚目の位置調整位置
	private Camera m_GuiCam; 					// guiカメラ
	private CommonFlick m_Flick=null; 			// フリックマネージャ
	private int m_PlateNum=0;					// プレートの個数
	private float m_PlateHeight=0.0f; 			// プレートのy座標の長さ
	/// <summary>
	/// Cleared by the list error callback, so Update stops before flick, buttons and thumbnails.
	/// </summary>
	private bool m_Valid=true; 					// ロード後の動きを止める為に使用
	private MonsterPortrait[] m_Portrait; 		// サムネ
	private eThumnailState m_ThumnailState=eThumnailState.Init; // サムネイルの状態
	/// <summary>
	/// Index of the next plate to get a portrait; advanced once per Init pass.
	/// </summary>
	private int m_ThumnailIter=0; 				// サムネ制御用イテレータ
	private int m_ThumnailWaitCount=0; 			// サムネの生成のウェイト用カウント
	private UserList m_UserList=null; 			// サーバから返ってきたオトモリストの情報
	private FriendRequestSend m_FriendRequestSend=null; // フレンドリクエスト通信
	private string m_FriendName=string.Empty;		// リクエストを送った人の名前
	private int m_FriendIndex=0;				// リクエスト表示を更新するため位置を保存
	private YaleSend m_YaleSend=null; 			// エール通信用
	private string m_YaleName=string.Empty;		// エールを送った人いの名前
	private int m_YaleIndex=0;					// エールを送った人の位置
	/// <summary>
	/// Stamina of the current quest and difficulty; the bonus text shows it minus the yells used.
	/// </summary>
	private int m_BaeActPoint=100;				// エール未送信時のボーナスAP
	private GameObject m_ActPointBonusBase=null;// APボーナス表示用

	private QuestSelect_SendYell m_SendYellWindow=null; // エール・フレンドコメント送信ウィンドウのインスタンス

	private int m_ErrorNo=-1;		// エラー番号
	/// <summary>
	/// Normalized screen rect used both as the flick area and to reject plate taps outside the
	/// list.
	/// </summary>
	private Rect m_InputRect = new Rect( 0.0f , 0.55f , 1.0f , 0.36f );	// 入力可能な矩形領域（スクロールする欄をフリックするため）
	
	private AppWeb m_AppWeb=null;	// web通信用
	/// <summary>
	/// Entry count from the last response; sets the plate count and the flick range.
	/// </summary>
	private int m_DataNum = 0;      // サーバから返ってきたフレンドの数を保存

	/// <summary>
	/// Indexでやっていた初期化処理を、Create時にも呼ぶようにしました。
	/// </summary>
	public void Initialize( GameObject prefab , Camera guiCam , int questNo , MonsterPortrait portrait_prefab , QuestSelect_SendYell yellWindowPrefab )
	{
		// Must run before Start, which reads m_PrefabPlate to measure the plate height.
		m_PrefabPlate = prefab;
		m_GuiCam = guiCam;
		// Resetting the thumbnail cycle lets a reused instance rebuild portraits from index 0.
		m_ThumnailState = eThumnailState.Init;
		m_ThumnailIter = 0;
		m_ThumnailWaitCount = 0;
		this.MonsterPortraitPrefab = portrait_prefab;
		this.SendYellWindowPrefab = yellWindowPrefab;

		// APボーナス表示関連
		int questNo_tmp = QuestMapManage.QuestNo;
		int questDifficulty_tmp = QuestMapManage.QuestDifficulty;
		// Bonus AP is the quest's stamina for the current number and difficulty; SetYaleCountText
		// later lowers the shown value by the yells used.
		m_BaeActPoint = QuestDataTbl.Instance.GetStamina(questNo_tmp , questDifficulty_tmp);
		m_ActPointBonusBase = CommonFunc.SearchChild(base.gameObject , "Base_Text02");
		Tk2dUtil.SetText(m_ActPointBonusBase , "Text_04" , m_BaeActPoint.ToString());
		GameObject textMesh03 = CommonFunc.SearchChild(m_ActPointBonusBase , "Text_02");
		Tk2dUtil.SetText(textMesh03 , m_BaeActPoint.ToString());
		GameObject textMesh02 = CommonFunc.SearchChild(m_ActPointBonusBase , "Text_01");
		Tk2dUtil.SetText(textMesh02 , AllText.GetString(AllText.QuestSelectActPointBonus));

		// 仲間一覧を文字列テーブルにあるものに変更
		Tk2dUtil.SetText(base.gameObject , "Text_Midashi" , AllText.GetString(AllText.QuestSelectOtherPlayer)); 			// 仲間一覧
		Tk2dUtil.SetText(CommonFunc.SearchChild(base.gameObject , "Base_Text01") , "Text_01" , AllText.GetString(AllText.QuestSelectYellRestCount)); // エール残り回数
		Tk2dUtil.SetText(CommonFunc.SearchChild(base.gameObject , "Base_Text02") , "Text_03" , AllText.GetString(AllText.QuestSelectYellRestArrow)); 	// エール残り送信回数

		// リストの更新
		UpdateQuestUserList();
	}

	/// <summary>
	/// 閉じるときの処理（パーティ編成クローズから呼んで下さい）
	/// </summary>
	public void Close()
	{
		// Clearing the list makes UpdateYale drop a yell result that arrives after closing instead
		// of touching plates.
		m_UserList = null;
		if (m_Portrait == null) {
			return;
		}
		// Destroys each portrait and drops the array, so CreateThumnail allocates a fresh one next
		// time.
		for (int i = 0; i < m_Portrait.Length; ++i) {
			DestroyImmediate(m_Portrait[i]);
			m_Portrait[i] = null;
		}
		m_Portrait = null;
	}

	/// <summary>
	/// サブウインドウの表示確認（パーティ編成クローズ時の土管も含める）
	/// </summary>
	public bool CheckOpenSubWindow()
	{
		// A friend request counts only while its result window is open; a yell counts from sending
		// until its comment window closes.
		if( m_FriendRequestSend != null && WindowManage.CheckOpen() ) {
			return true;
		}
		if( m_YaleSend != null || m_SendYellWindow != null ) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 更新中か？
	/// </summary>
	public bool isUpdating()
	{
		// データがない、かつ、エラーでもない
		return ((null == m_UserList) && (-1 == m_ErrorNo));
	}

	// ↓プロパティ

	/// <summary>
	/// Validプロパティ
	/// </summary>
	public bool Valid {
		get {return m_Valid;}
		set {m_Valid=value;}
	}

	
	// ↓タイムライン関連
	void Start () 
	{
		// プレートの高さをスプライトにある長さで取ってくる	
		m_PlateHeight = TansakuUtil.GetSpriteHeihgt(m_PrefabPlate,m_BaseSpriteName);

		// APボーナス表示関連
		int questNo_tmp = QuestMapManage.QuestNo;
		int questDifficulty_tmp = QuestMapManage.QuestDifficulty;
		// Same AP bonus text setup as Initialize, redone with the quest number and difficulty
		// current at Start.
		m_BaeActPoint = QuestDataTbl.Instance.GetStamina(questNo_tmp , questDifficulty_tmp);
		m_ActPointBonusBase = CommonFunc.SearchChild(base.gameObject , "Base_Text02");
		Tk2dUtil.SetText(m_ActPointBonusBase , "Text_04" , m_BaeActPoint.ToString());
		GameObject textMesh03 = CommonFunc.SearchChild(m_ActPointBonusBase , "Text_02");
		Tk2dUtil.SetText(textMesh03 , m_BaeActPoint.ToString());
		GameObject textMesh02 = CommonFunc.SearchChild(m_ActPointBonusBase , "Text_01");
		Tk2dUtil.SetText(textMesh02 , AllText.GetString(AllText.QuestSelectActPointBonus));
	}
	
	/// <summary>
	/// Order matters: the list request, friend request and yell handlers each return early, so
	/// flicks and taps cannot start a second action while one is pending. m_Valid is checked after
	/// them, so pending sends still finish when it is false.
	/// </summary>
	void Update()
	{
		// web通信中は何もできない
		if(m_JoinWeb) {
			return;
		}
		// リクエスト送信中も何もできない
		if(UpdateFriendRequest()) {
			return;
		}
		// エール送信中も何もできない
		if(UpdateYale()) {
			return;
		}
		// ロード後の動きを押しとどめる為に使用
		if(!m_Valid) {	
			return;
		}
		
		Exec_Flick();		// フリック
		Exec_Exec();		// ボタン実行関係
		Exec_Thumnail();	// サムネ生成
	}
	
	/// <summary>
	/// フレンドリクエスト更新
	/// </summary>
	private bool UpdateFriendRequest()
	{
		// Returns true while the request owns the frame: during sending and while its result
		// window is open.
		if (null == m_FriendRequestSend) {
			return false;
		}
		// 通信中
		if( !m_FriendRequestSend.isEnd ) {
			return true;
		}
		// ウィンドウ表示
		if( !WindowManage.CheckOpen() ) {
			// リクエスト送信を完了
			if( m_FriendRequestSend.isSuccess ) {
				// メッセージ表示
				WindowManage.SetText_OK(string.Format(AllText.GetString(AllText.QuestSelectFriendRequest), m_FriendName), m_GuiCam, false);
				// Later frames then take the OK branch. The entry is marked as requested and its
				// plate redrawn in the requested style; further taps on it match no case in
				// OnHitButton.
				WindowManage.ReqOpen();
				// 仲間状態にチェックをつける
				m_UserList.list_data[m_FriendIndex].friend_state = (int)AppWebQuest.FriendState.Request;
				ChangePlateActive(ref m_Plate[m_FriendIndex], m_FriendIndex, ref m_YellBtn[m_FriendIndex], false);
			}
			else {
				// On failure the component is removed without a message, and the method still
				// returns true for this frame.
				Destroy(m_FriendRequestSend);
				m_FriendRequestSend = null;
			}
		}
		// 「OK」ボタン押下
		else if( 0 <= WindowManage.CheckBtnOn() ) {
			// Any button index of 0 or more closes the window and ends the request.
			WindowManage.ReqClose();
			Destroy(m_FriendRequestSend);
			m_FriendRequestSend = null;
		}
		return true;
	}
	
	/// <summary>
	/// エール処理
	/// </summary>
	private bool UpdateYale()
	{
		if (null == m_YaleSend) {
			return false;
		}
		// エール通信中
		if( !m_YaleSend.isEnd ) {
			return true;
		}
		// エール完了
		// 送信前に画面移行すると「Invalid value for "userObj" field in "lastEndedSession": Class with id -1 not found」
		// が出るので、画面に戻っていた場合は何もしない
		if( m_YaleName == null || m_UserList == null ) {
			// Close clears m_UserList, so a result that arrives after leaving the screen is
			// dropped without touching plates.
			Destroy(m_YaleSend);
			m_YaleSend = null;
			return false;
		}
		// エール・フレンドコメント完了
		if( m_SendYellWindow == null ) {
			if( m_YaleSend.isSuccess ) {
				// エール・フレンドコメント送信ウィンドウのインスタンス生成
				m_SendYellWindow = Instantiate(SendYellWindowPrefab) as QuestSelect_SendYell;
				// If instantiation fails, the yell ends without a window or a plate update.
				if( m_SendYellWindow == null ) {
					Destroy(m_YaleSend);
					m_YaleSend = null;
					return true;
				}
				m_SendYellWindow.Create(m_GuiCam, m_YaleName);
				// エールは送ったのでボタンの無効化
				m_UserList.list_data[m_YaleIndex].yale_done = 1;
				ChangePlateActive(ref m_Plate[m_YaleIndex], m_YaleIndex, ref m_YellBtn[m_YaleIndex], false);
			}
			else {
				// On failure, yale_rest stays decremented from OnHitButton.
				Destroy(m_YaleSend);
				m_YaleSend = null;
			}
		}
		else if( m_SendYellWindow.isClose ) {
			// エール・フレンドコメント送信ウィンドウ削除
			Destroy(m_YaleSend);
			m_YaleSend = null;
			Destroy(m_SendYellWindow.gameObject);
			m_SendYellWindow = null;
		}
		return true;
	}
	
	// ↓ 引数の少ない特殊関数（名前参照）
	
	/// <summary>
	/// プレート系の生成処理
	/// </summary>
	void CreateUserList()
	{	
		if(null == m_UserList) {
			return;
		}
		
		ListData[] list = m_UserList.list_data;
		if (list == null) {
			return;
		}
		// Example: ten entries give ten plates and ten IDs.
		m_DataNum = list.Length;
		
		// プレート設定
		CreatePlateTbl(m_DataNum);
		
		m_UserIDTbl = null;
		m_UserIDTbl = new int[m_DataNum];
		for( int i = 0; i < m_DataNum; ++i ) {
			InitPlate(m_Plate[i], i, ref m_Plate[i], ref m_YellBtn[i], list[i]);
			// A null entry keeps its plate but gets no text and ID 0.
			m_UserIDTbl[i] = (null != list[i]) ? list[i].user_id : 0;
		}
		
		// エール回数表示を反映
		SetYaleCountText(m_UserList.yale_rest);
		
		// フリック制御
		Init_FlicK();
	}
	
	/// <summary>
	/// エール回数表示セット
	/// </summary>
	void SetYaleCountText(int count)
	{
		// Writes the remaining yell count, then lowers the AP bonus shown by the number of yells
		// already used.
		GameObject textMesh = CommonFunc.SearchChild(base.gameObject , "Base_Text01");
		Tk2dUtil.SetText(textMesh , "Text_02" , string.Format(AllText.GetString(AllText.QuestSelectRestYellCount), count));
		
		// APボーナス表示変更
		int count_use = Mathf.Max(0 , YALE_COUNT_MAX - count);
		GameObject textMesh03 = CommonFunc.SearchChild(m_ActPointBonusBase , "Text_02");
		Tk2dUtil.SetText(textMesh03 , (m_BaeActPoint - count_use).ToString());
	}
	/// <summary>
	/// APボーナス表示セット
	/// </summary>
	void SetActPointBonusCountText(int count)
	{
	}

	/// <summary>
	/// このオブジェクトが非表示になった時に呼ばれます。
	/// </summary>
	void OnDisable()
	{
		// Destroys the plates whenever the object is disabled; the list data and the flick
		// component stay.
		DeleteAll();
	}
	
	// ↓タイムライン関連

	/// <summary>
	/// ボタン実行系
	/// </summary>
	void Exec_Exec()
	{
		ExecYellBtn();		// エールボタン処理
		ExecPlateBtn(); 	// プレートボタン処理（実質土管ボタン）
	}
	
	/// <summary>
	/// エールボタン処理
	/// </summary>
	void ExecYellBtn()
	{
		if(null == m_YellBtn) {
			return;
		}
		
		float deltaTime = Time.deltaTime;
		
		// Stops at the first hit, so only one friend request or yell starts per frame; null
		// entries are plates without a yell button.
		for( int i = 0; i < m_YellBtn.Length; ++i ) {
			if( m_YellBtn[i] == null ) {
				continue;
			}
			m_YellBtn[i].Exec(deltaTime);
			if( m_YellBtn[i].HitCheck(false) ) {
				OnHitButton(i);
				break;
			}
		}
	}

	/// <summary>
	/// プレートボタン処理（土管ボタン用）
	/// </summary>
	void ExecPlateBtn()
	{
		if(null == m_PlateBtn) {
			return;
		}
		
		float deltaTime = Time.deltaTime;
		
		for( int i = 0; i < m_PlateBtn.Length; ++i ) {
			if (null == m_PlateBtn[i])
				continue;
				
			m_PlateBtn[i].Exec(deltaTime);
			
			// タップ時
			if (m_PlateBtn[i].HitCheck(false)) {
				Vector3 mousePos = GameInput.GetGameScreenMousePos();
				// A hit counts only if the tap lies inside m_InputRect; otherwise the whole loop
				// ends for this frame.
				if(!m_InputRect.Contains(mousePos)) {
					return;
				}

				if (null == m_UserList.list_data[i]) {
					return;
				}
				int user_id=m_UserList.list_data[i].user_id;
				// Loads the other player's home scene with a fade only when the helper accepts the
				// user ID.
				if(FriendListUtil.CraeteOtherUserIdObj(user_id))
				{
					BMApplication.FadeoutLoadLevel("HomeOther", m_GuiCam);
				}
			}
		}
	}
	
	/// <summary>
	/// プレートタップ時処理
	/// </summary>
	void OnHitButton(int no)
	{
		if(null == m_UserList) {
			return;
		}
		// no is the button index, which equals the list index because buttons and plates are built
		// in list order.
		ListData data = m_UserList.list_data[no];
		if( null == data ) {
			return;
		}
		int user_id=data.user_id;
		string name=data.name;
		int friend_state = data.friend_state;
		int yale_done = data.yale_done;
		// エールを送ったならば何もしない
		if (yale_done == (int) AppWebQuest.YellState.PostDone) {
			return;
		}
		
		// 表示後タップ
		switch( friend_state )
		{
		// Entries in the requested state match no case, so their taps do nothing.
		case (int) AppWebQuest.FriendState.None: 		// 未フレンド
			// フレンドリクエスト送信がまだできる状態かチェック
			if( !MobageBucketTestLoginAny.RequestAny() ) {
				// フレンドリクエスト送信
				m_FriendRequestSend = gameObject.AddComponent< FriendRequestSend >();
				// The component is polled by UpdateFriendRequest, which blocks Update until its
				// window closes.
				m_FriendRequestSend.Send(UserStatus.systemInfo.UserID, user_id);
				m_FriendName = name;
				m_FriendIndex = no;
			}
			break;
		
		case (int) AppWebQuest.FriendState.IsFriend: 	// フレンド
			// エール回数を確認
			var count = m_UserList.yale_rest;
			// With no yells left, the tap is ignored.
			if (count <= 0) {
				break;
			}
			
			// エール送信
			m_YaleSend = gameObject.AddComponent<YaleSend>();
			m_YaleSend.Send(UserStatus.systemInfo.UserID, user_id);
			m_YaleName = name;
			m_YaleIndex = no;
			// 減らしてエール回数表示に反映
			--(m_UserList.yale_rest);
			SetYaleCountText(m_UserList.yale_rest);
			break;
		}
	}
	
	/// <summary>
	/// フリック制御初期化
	/// </summary>
	bool Init_FlicK()
	{
		// Replaces any previous flick component, so the scroll state restarts at offset 0 for the
		// new list.
		Destroy(m_Flick);
		m_Flick = this.gameObject.AddComponent< CommonFlick >();
		if (null == m_Flick) {
			return false;
		}

		float max_y = 0;
		// もらえるフレンドリストの数 - 一度に表示する数がプラスなら動く量が変わってくる
		if( m_DataNum - DISP_PLATE_NUM_MIN > 0 ) {
			// Example: with 10 entries and plate height h the list scrolls up to 7h; with 3 or
			// fewer entries max_y stays 0 and nothing scrolls.
			max_y = m_PlateHeight * (m_DataNum - DISP_PLATE_NUM_MIN);
		}
		// フリック範囲設定
		m_Flick.SetRect( m_InputRect.x , m_InputRect.y , m_InputRect.x + m_InputRect.width , m_InputRect.y + m_InputRect.height );
		m_Flick.posToOfsY = m_PlateHeight;	// 一回フリックするときの移動量
		m_Flick.max = new Vector2( 0 , max_y );
		m_Flick.listOfsY = 0;
		m_Flick.listOfsYMax = m_DataNum;

		return true;
	}
	
	/// <summary>
	/// フリック制御
	/// </summary>
	void Exec_Flick()
	{
		if(null == m_Flick) {
			return;
		}

		// Reads input first, so every plate is placed from this frame's offset.
		m_Flick.InputCheck();

		// リストのプレートに座標に入力したリストの座標と差分を足しこむ
		for (int i = 0 ; i < m_PlateNum; ++i)
		{
			if (m_Plate[i] == null) {
				continue;
			}
			bool activeBefore = CommonFunc.IsActive(m_Plate[i]);
			// The helper moves plate i by the flick offset and can change its active state.
			TansakuUtil.Calc_FlickPlate( m_Plate[i] , m_Flick , i , m_PlateBaseY , m_PlateHeight , DISP_PLATE_NUM , true );
			// Only an inactive-to-active change re-runs ChangePlateActive, in activate-only mode,
			// to re-apply child visibility without rewriting texts or creating buttons.
			if (CommonFunc.IsActive(m_Plate[i]) && activeBefore != CommonFunc.IsActive(m_Plate[i])) {
				// プレート入れ替えに合わせアクティブ表示を切り替える
				ChangePlateActive(ref m_Plate[i], i, ref m_YellBtn[i], true);
			}
		}
	}
	
	/// <summary>
	/// サムネイルの生成
	/// </summary>
	void Exec_Thumnail()
	{
		// Example with 3 plates: frame 1 makes portrait 0, frames 2 to 5 wait, and frame 6 makes
		// portrait 1. After portrait 2 the state is End. With 0 plates the first pass goes
		// straight to End.
		switch( m_ThumnailState )
		{
		case eThumnailState.Init:
			CreateThumnail();
			m_ThumnailIter += 1;
			if( m_ThumnailIter < m_PlateNum ) {
				m_ThumnailState = eThumnailState.Wait;
				m_ThumnailWaitCount = 0;
			}
			else {
				m_ThumnailState = eThumnailState.End;
			}
			break;
			
		case eThumnailState.Wait:
			m_ThumnailWaitCount += 1;
			if(4 <= m_ThumnailWaitCount)
			{
				m_ThumnailState = eThumnailState.Init;
			}
			break;
		}
	}
	
	/// <summary>
	/// サムネイルの生成
	/// </summary>
	void CreateThumnail()
	{
		// Skips when the index is past the list; the array is allocated at list size on first use.
		if (m_UserList == null || m_UserList.list_data.Length <= m_ThumnailIter) {
			return;
		}

		// サムネイルの生成
		MonsterInfo mon = (null != m_UserList.list_data[m_ThumnailIter]) ? m_UserList.list_data[m_ThumnailIter].monster_info : null;
		if (m_Portrait == null) {
			m_Portrait = new MonsterPortrait[m_UserList.list_data.Length];
		}
		m_Portrait[m_ThumnailIter] = Instantiate(MonsterPortraitPrefab) as MonsterPortrait;
		// Parented to the plate so the portrait scrolls with it.
		m_Portrait[m_ThumnailIter].transform.parent = m_Plate[m_ThumnailIter].transform;
		
		GameObject win = CommonFunc.SearchChild(m_Plate[m_ThumnailIter], "Friend_Waku1");
		GameObject bg = CommonFunc.SearchChild(win, "BG");
		
		// A null monster leaves the portrait uninitialized.
		if (mon != null) {
			m_Portrait[m_ThumnailIter].Init(win, bg, mon , MonsterPortrait.eType.Small);
		}
	}
	
	/// <summary>
	/// プレート配列の生成
	/// </summary>
	bool CreatePlateTbl(int num)
	{
		// 削除
		DeleteAll();
		
		// Old plates are destroyed first; m_PlateBtn is replaced here as well, since DeleteAll
		// does not clear it.
		m_PlateNum = num;
		m_Plate = new GameObject[num];
		m_YellBtn = new CommonUIButton[num];
		m_PlateBtn = new CommonUIButton[num];
		
		for(int i = 0; i < num; ++i) {
			CreatePlate(ref m_Plate[i]);
			// Each plate's tap button is built on its Win_01 child.
			CreatePlateBtn(CommonFunc.SearchChild(m_Plate[i], "Win_01"), i);
		}
		return true;
	}
	
	/// <summary>
	/// プレートの生成
	/// </summary>
	bool CreatePlate(ref GameObject btnObj)
	{
		// Every plate starts at the prefab's world position; Exec_Flick sets its real place.
		btnObj = Instantiate(m_PrefabPlate) as GameObject;
		if(null == btnObj) {
			return false;
		}
		
		btnObj.transform.parent = base.transform;
		btnObj.transform.position = m_PrefabPlate.transform.position;
		return true;
	}

	/// <summary>
	/// プレートのボタン生成（土管ボタン用）
	/// </summary>
	void CreatePlateBtn(GameObject obj, int no)
	{
		if( 0 > no || m_PlateBtn.Length <= no ) {
			return;
		}
		m_PlateBtn[no] = new CommonUIButton();
		if( null == m_PlateBtn[no] ) {
			return;
		}
		
		m_PlateBtn[no].Create(m_GuiCam , null , null , obj  );
		
		// ボタンの当たり判定コライダの幅を狭くする
		BoxCollider collider = obj.GetComponent<BoxCollider>();
		if( null == collider ) {
			return;
		}
		// Narrows the hit area by 30% and moves its center left by half the cut, so the right edge
		// comes in and the left edge stays. For example, width 1.0 becomes 0.7 with the center
		// moved by -0.15.
		float width_div = collider.size.x * 0.3f;
		collider.size = new Vector3( collider.size.x - width_div , collider.size.y , collider.size.z );
		collider.center -= new Vector3( width_div * 0.5f , 0.0f , 0.0f );	// 右に寄ってるのと移動量が多かったので、左に少しだけずらす
	}

	/// <summary>
	/// プレートの初期化
	/// </summary>
	bool InitPlate(GameObject inst , int no , ref GameObject btnObj , ref CommonUIButton yellBtn , ListData data )
	{
		// データがなかったらインスタンス持ってるだけ
		if( null == data ) {
			// Null entries keep an empty plate with no yell button.
			return true;
		}
		// 表示
		return ChangePlateActive(ref inst , no , ref yellBtn , false );
	}

	/// <summary>
	/// プレートのアクティブ表示切り替え
	/// </summary>
	/// <param name="activate_only">activate_only フレンドコメント更新とか文字変えたくない場合false</param>
	bool ChangePlateActive(ref GameObject inst , int no , ref CommonUIButton yellBtn , bool activate_only )
	{
		// 準備
		ListData data = m_UserList.list_data[no];
		// Reads entry no from m_UserList, so the list must be loaded. yellBtn is passed by
		// reference, so the slot in m_YellBtn is set or cleared here.
		if( null == data ) {
			return true;
		}
		// エール残りがあるか
		bool bEnCountZan = 0 < m_UserList.yale_rest;

		string name = data.name;					// 名前
		int level=data.level;						// レベル
		string monster_name=data.monster_name;		// モンスターの名前
		int monster_level=data.monster_rank;		// モンスターのレベル
		int friend_state = data.friend_state;		// 仲間状態
		int yale_done = data.yale_done;				// エール送信済み
		
		// プレートに情報を加える
		if( false == activate_only )
		{
			// テキストに情報を加える
			GameObject textMeshName = CommonFunc.SearchChild(inst, "Text_PC_Name02");
			Tk2dUtil.SetText(textMeshName, name);
			
			GameObject textMeshLevel = CommonFunc.SearchChild(inst, "Text_PC_Level02");
			Tk2dUtil.SetText(textMeshLevel, string.Format(AllText.GetString(AllText.CommonRank), level));
			
			GameObject textMeshMonName = CommonFunc.SearchChild(inst, "Text_Monster_Name");
			Tk2dUtil.SetText(textMeshMonName, monster_name);
			
			GameObject textMeshMonLv = CommonFunc.SearchChild(inst, "Text_Monster_Rank");
			Tk2dUtil.SetText(textMeshMonLv, "Lv." + monster_level);

			// レベルによってテキストやプレートの色を変える
			Color color = GetRankColor(level);
			Tk2dUtil.SetSpriteColor(CommonFunc.SearchChild(inst , "NameBase01") , color);
			Tk2dUtil.SetSpriteColor(CommonFunc.SearchChild(inst , "Win_01") , color);
			Tk2dUtil.SetSpriteColor(CommonFunc.SearchChild(inst , "Win_03") , color);
		}

		// エール済みの表示切り替え
		if( (int)AppWebQuest.YellState.PostDone == yale_done ) {
			// エール送信ボタン
			CommonFunc.SetActive(CommonFunc.SearchChild(inst , "Btn_Push_Sanka02") , true );
			CommonFunc.SetActive(CommonFunc.SearchChild(inst , "Cheak01") , true );
			// 各種設定
			CommonFunc.SetActive(CommonFunc.SearchChild(inst , "Btn_Sanka02") , false );
			GameObject textMeshRequest = CommonFunc.SearchChild(inst , "Text_Btn_Sanka02");
			Tk2dUtil.SetText(textMeshRequest, AllText.GetString(AllText.QuestSelectYellOK));
			// エール送信ボタン登録解除
			yellBtn = null;
		}
		else {
			// エール送信チェックボタンを表示解除
			CommonFunc.SetActive(CommonFunc.SearchChild(inst , "Btn_Push_Sanka02") , false );
			CommonFunc.SetActive(CommonFunc.SearchChild(inst , "Cheak01") , false );
			// 送信ボタン
			GameObject BtnObj = CommonFunc.SearchChild(inst , "Btn_Sanka02");
			// 各種アイコン
			GameObject textMeshRequest = CommonFunc.SearchChild(inst , "Text_Btn_Sanka02");
			GameObject iconObj = CommonFunc.SearchChild(inst , "Icon_SorF");
			// 送信ボタンの文字変更と、エール送信ボタン登録
			switch( friend_state )
			{
			// Requested and non-friend states hide the friend icon; only the non-friend case
			// creates a button here, labelled as a friend request.
			case (int) AppWebQuest.FriendState.None: 		// 未フレンド
				CommonFunc.SetActive(iconObj , false);
				CommonFunc.SetActive(BtnObj, true );
				
				if( false == activate_only ) {
					Tk2dUtil.SetSpriteColor(BtnObj , new Color(Util.ConvColor255ToFloat(255) , Util.ConvColor255ToFloat(165) , Util.ConvColor255ToFloat(0)));
					Tk2dUtil.SetText(textMeshRequest, AllText.GetString(AllText.QuestSelect_FriendRequest));
					// エール送信ボタン作成
					CreateYaleButton(ref inst , ref yellBtn);
				}
				break;
				
			// Requested entries get a translucent button at alpha 130 of 255, and the button slot
			// is left unchanged.
			case (int) AppWebQuest.FriendState.Request: 	// リクエスト済み
				CommonFunc.SetActive(iconObj , false);
				CommonFunc.SetActive(BtnObj, true );
				
				if( false == activate_only ) {
					Tk2dUtil.SetSpriteColor(BtnObj , new Color(Util.ConvColor255ToFloat(255) , Util.ConvColor255ToFloat(165) , Util.ConvColor255ToFloat(0) , Util.ConvColor255ToFloat(130)));
					Tk2dUtil.SetTextAndColor(textMeshRequest, AllText.GetString(AllText.QuestSelect_FriendReview) , new Color(1.0f , 1.0f , 1.0f , Util.ConvColor255ToFloat(130)));
				}
				break;
				
			case (int) AppWebQuest.FriendState.IsFriend: 	// フレンド
				CommonFunc.SetActive(iconObj , true);
				CommonFunc.SetActive(BtnObj, true );
				
				if( false == activate_only ) {
					// With yells left, a yell button is created; otherwise the label is dimmed to
					// alpha 130 and no button is created.
					if( bEnCountZan ) {
						Tk2dUtil.SetText(textMeshRequest, AllText.GetString(AllText.QuestSelectYell));
						// エール送信ボタン作成
						CreateYaleButton(ref inst , ref yellBtn);
					}
					else {
						Tk2dUtil.SetText(textMeshRequest, AllText.GetString(AllText.QuestSelectYellOK));
						// エール回数の表示を見易い
						Tk2dUtil.SetSpriteColor(BtnObj , new Color(1.0f , 1.0f , 1.0f , Util.ConvColor255ToFloat(130)));
						Tk2dUtil.SetTextAndColor(textMeshRequest, AllText.GetString(AllText.QuestSelectYell) , new Color(1.0f , 1.0f , 1.0f , Util.ConvColor255ToFloat(130)));
					}
				}
				break;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// レベルによってテキストやプレートの色を変える
	/// </summary>
	Color GetRankColor(int rank)
	{
		Color rev = new Color();
		// Thresholds are checked from highest down. For example, rank 120 fails 200 and 150 and
		// matches 100, giving white; anything below 50 gets the green tint.
		if( 200 <= rank ) {
			rev = new Color(1.0f , Util.ConvColor255ToFloat(90) , Util.ConvColor255ToFloat(90));
		}
		else if( 150 <= rank ) {
			rev = new Color(1.0f , Util.ConvColor255ToFloat(155) , Util.ConvColor255ToFloat(65));
		}
		else if( 100 <= rank ) {
			rev = new Color(1.0f , 1.0f , 1.0f);
		}
		else if( 50 <= rank ) {
			rev = new Color(Util.ConvColor255ToFloat(205) , 1.0f , Util.ConvColor255ToFloat(135));
		}
		else {
			rev = new Color(Util.ConvColor255ToFloat(135) , Util.ConvColor255ToFloat(220) , Util.ConvColor255ToFloat(135));
		}
		return rev;
	}
	
	/// <summary>
	/// エールボタンを生成
	/// </summary>
	void CreateYaleButton(ref GameObject btnObj , ref CommonUIButton yellBtn )
	{
		// Builds the button from the plate's Btn_Sanka02 and Btn_Push_Sanka02 children and gives
		// it the yell push sound.
		yellBtn = TansakuUtil.SetUpCommonUIButtonBr(btnObj, m_GuiCam, "Btn_Sanka02", "Btn_Push_Sanka02");
		yellBtn.PushSE = eCommonSE.Yell;
	}
	
	/// <summary>
	/// 削除
	/// </summary>
	void DeleteAll()
	{
		if (m_Plate != null) {
			// Loops only up to m_PlateNum, which is reset along with the array, so a second call
			// does nothing.
			for(int i = 0; i < m_PlateNum; ++i) {
				Destroy(m_Plate[i]);
			}
		}
		m_PlateNum = 0;
		m_Plate = null;
		m_YellBtn = null;
		m_UserIDTbl = null;
	}
	
	/// <summary>
	/// エールを送った回数を返す
	/// </summary>
	public int GetYellCount()
	{
		// 最大回数初期値
		var coutmax = YALE_COUNT_MAX;
		// Example: yale_rest 2 gives 3; before the list loads it returns 0.
		if (m_UserList == null) {
			return 0;
		}
		
		// 最大回数 - エール残り回数
		return coutmax - m_UserList.yale_rest;
	}
	
	private void UpdateQuestUserList()
	{
		// Clearing the list first makes isUpdating true until a callback arrives.
		m_UserList = null;
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if (m_AppWeb == null) {
			return;
		}
		
		// 通信情報のWWWForm生成
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField( "user_id" , UserStatus.systemInfo.UserID );			// プレイヤID
		wwwForm.AddField( "quest_id" , QuestMapManage.QuestNo );			// クエストID
		wwwForm.AddField( "max", 10 );										// 取得最大値
		m_AppWeb.SetWWWForm( wwwForm );
		
		m_AppWeb.CodePath = "Game2/ListQuestUser.php";
		// The success and error callbacks both clear m_JoinWeb and the indicator, which releases
		// Update.
		m_AppWeb.ExecRequest(this.UpdateQuestUserList_Success, this.UpdateQuestUserList_Error, true );
		
		// Reset so that isUpdating ignores an earlier error.
		m_ErrorNo = -1;
		CircleIndicator.SetEnable(true);
		m_JoinWeb = true;
	}
	
	private void UpdateQuestUserList_Success(string text)
	{
		Debug.Log(text);
		// LitJson maps keys to the UserList and ListData fields by name; the plates are built
		// before the AppWeb is removed.
		m_UserList = JsonMapper.ToObject<UserList>(text);
		CreateUserList();
		Destroy(m_AppWeb);
		CircleIndicator.SetEnable(false);
		m_JoinWeb = false;
	}
	private void UpdateQuestUserList_Error(int erro_no)
	{
		Util.Log(erro_no);
		
		// Clearing m_Valid stops flick, buttons and thumbnails, and setting m_ErrorNo to the code
		// ends isUpdating.
		m_Valid = false;
		m_ErrorNo = erro_no;
		Destroy(m_AppWeb);
		CircleIndicator.SetEnable(false);
		m_JoinWeb = false;
	}
}
