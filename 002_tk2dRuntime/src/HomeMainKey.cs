/*
 * Manages a horizontally scrolling strip of seven menu keys, four of them lit at a time. Create
 * parents keys 1 to 6 under key 0, so moving key 0 moves the whole strip, and m_ListNo, from 0 to
 * 3, is the index of the first lit key. Exec, called each frame by the owner, runs Wait, Flick or
 * Move. In Wait, a touch in the frame collider that drags far enough starts a flick, and in Flick
 * the strip follows the finger and steps m_ListNo as it crosses key widths. On release, Move eases
 * the strip to the slot for the final m_ListNo. PushKey loads a scene chosen from the pressed slot
 * plus m_ListNo.
 */
using UnityEngine;

public class HomeMainKey
{
	// ユーザーに表示される順番**
	private enum eType
	{
		Bouken,		// 冒険
		Shop,		// お店屋
		ReleaseMonster,	// 倉庫
		MonsterSlot,	// 召喚
		Alliance,		// 編成
		Friends,		// フレンド
		News,			// ニュース
		Max,
	};
	
	/// <summary>
	/// Indexed by eType; Create looks each of these up and fails on a missing one, since it uses
	/// the result right away.
	/// </summary>
	private static string[] s_MainKeyName =
	{
		"Main_MenuBtn01 ",		//冒険
		"Main_MenuBtn02 ",		//ショップ
		"Main_MenuBtn03 ",		//倉庫
		"Main_MenuBtn04 ",		//召喚
		"Main_MenuBtn05 ",		//編成
		"Main_MenuBtn06 ",		//フレンド
		"Main_MenuBtn07 ",		//ニュース
	};

	/// <summary>
	/// Largest m_ListNo: with seven keys and four lit, the lit window can start at 0 to 3.
	/// </summary>
	private static int s_ListMax = 3;			// きーの数－４

	int m_ListNo;
	GameObject[] m_Key = new GameObject[(int)eType.Max];	// keyの配列
	float m_MoveX;
	
	public enum eMode
	{
		Wait,
		Move,
		Flick,
	}
	
	eMode m_Mode;								// 現在のモード
	eMode m_OldMode;							// 前回のモード	
	
	Vector3 m_OriginalPos;						// 座標保存用
	Vector3 m_BasePos;	
	Vector3 m_DestPos;
	
	float m_Count;
	
	BoxCollider m_Collider;						// 当たり判定
	
	Camera m_GUICamera;							// カメラ情報保存用
	
	Vector3 m_StartMousePos;					// タッチした座標保存用

	// 初期化
	public void Create(GameObject parent, Camera guiCamera)
	{
		// 配列にオブジェクトをいれる
		for (int i = 0; i < (int)eType.Max; ++i) {
			m_Key[i] = CommonFunc.SearchChild(parent, s_MainKeyName[i]);

			if (i != 0) {
				m_Key[i].transform.parent = m_Key[0].transform;
			}
		}
		
		// 初期の座標を取っていておく
		m_OriginalPos = m_Key[0].transform.position;
		
		// 当たり判定をつける
		{
			GameObject wakuObj = CommonFunc.SearchChild(parent, "Main_waku01 ");
			m_Collider = wakuObj.AddComponent<BoxCollider>();

			// Halving, setting z, then doubling leaves x and y as added and makes the depth 0.4.
			Vector3 size = m_Collider.size / 2f;		// 大きく見えないようにする
			size.z = 0.2f;								// 少しタッチしないと有効にならない
			m_Collider.size = size * 2f;				// 2倍しているのは大きく見えているので戻す
		}
		
		// UIのカメラ
		m_GUICamera = guiCamera;
		
		// 小さな数字のKey番号
		m_ListNo = 0;
		
		// The spacing between the first two keys is used as the width of one step in every move
		// and flick calculation.
		m_MoveX = m_Key[1].transform.position.x - m_Key[0].transform.position.x;
		
		// ステータスを初期化
		m_Mode = eMode.Wait;
		m_OldMode = eMode.Wait;
		m_Count = 0f;
		
		KeyCheck();
	}

	// ボタンの上にあるKey達の点灯
	public void KeyCheck()
	{
		for (int i = 0; i < (int)eType.Max; ++i) {
			tk2dSprite sprite = m_Key[i].GetComponent<tk2dSprite>();
			
			// Example: with m_ListNo 2, keys 2 to 5 are white and keys 0, 1 and 6 are dimmed.
			if (i < m_ListNo || m_ListNo + s_ListMax < i) {
				sprite.color = new Color(1f, 1f, 1f, 0.5882353f); // 暗い
			} else {
				sprite.color = Color.white;	  // 明るい
			}
		}
	}
	
	// 右に動けるか
	public bool CanMoveRight()
	{
		// Moving right shows earlier keys, so it needs m_ListNo above 0.
		return 0 < m_ListNo;  // 右に動ける状態 
	}
	
	// 左に動けるか
	public bool CanMoveLeft()
	{
		return m_ListNo < s_ListMax;  // 左に動ける状態 
	}
	
	// ボタンを動かしていなければ true を返す
	public bool IsWait()
	{
		return m_Mode == eMode.Wait;
	}
	
	// フレーム処理
	public void Exec(float deltaTime)
	{
		// m_Count is reset on a mode change so Move's 0.2-second interpolation starts from zero.
		if (m_OldMode != m_Mode) {
			m_Count = 0f;
		}
		m_OldMode = m_Mode;
		
		m_Count += deltaTime;
		
		// 現在のモードで場合わけ
		switch (m_Mode) {
		case eMode.Wait:
			WaitExec();
			break;

		case eMode.Move:
			MoveExec();
			break;

		case eMode.Flick:
			FlickExec();
			break;

		default:
			break;
		}	
	}
	
		
	// 待機状態
	private void WaitExec()
	{
		// 指が押されたとき
		if (Input.GetButtonDown("Fire1")) {
			// The start point is recorded only for a press inside the area, and the drag distance
			// below is measured from it.
			if (IsFlickArea()) {				// フリック可能エリアの判定
				m_StartMousePos = Input.mousePosition;
			}
		}
		
		// フリック動作に入る
		if (Input.GetButton("Fire1")) {
			if (IsFlickArea()) {				// フリック可能エリアの判定
                float dis = Mathf.Abs (m_StartMousePos.x - Input.mousePosition.x);
				// A drag must reach half a key width in screen units before the flick starts.
				if( GetFlickStartX() <= dis ){								// 指でタッチした距離
					m_BasePos = m_Key[0].transform.position;

					m_Mode = eMode.Flick;
				}				
			}
		}		
	}
	
	// ボタンが動いている状態
	private void MoveExec()
	{
		// t runs from 0 to 1 over 0.2 seconds; at 0.1 seconds the strip is halfway between
		// m_BasePos and m_DestPos.
		float t = m_Count / 0.2f;
		if (t < 0f) {
			m_Count = 0f;
			t = 0f;
		} else if (1f <= t) {
			m_Key[0].transform.position = m_DestPos;
			m_Mode = eMode.Wait;
			
			KeyCheck();
			return;
		}

		m_Key[0].transform.position = Vector3.Lerp(m_BasePos, m_DestPos, t);
	}
	
	// フリック時の処理
	private void FlickExec()
	{
		if (!Input.GetButton("Fire1")) {
			if (SetFlickEndMove()) {
				m_Mode = eMode.Move;
			} else {
				m_Mode = eMode.Wait;
			}

			return;
		}
	
		// Dragging toward an end that cannot move is cancelled to zero, so the strip stays in
		// place there.
		float flickX = Input.mousePosition.x - m_StartMousePos.x;	// タッチした座標を保存
		
		//　動かせない状態でのflickを防ぐ
		if (!CanMoveLeft() && flickX < 0f) {
			flickX = 0f;
		} else if (!CanMoveRight() && 0f < flickX) {
			flickX = 0f;
		}
		
		// フリックでキーを送る仕様
		if (CommonFunc.Tk2DSizeToScreenSize(m_MoveX) < flickX) {
			// When the drag passes a full key width, m_ListNo steps by one, and the base and start
			// points shift by that width so the strip stays under the finger. Example: with a
			// width of 100 screen units and a drag of 130, m_ListNo drops by one and 30 remains.
			m_ListNo--;
			m_BasePos.x += m_MoveX;

			m_StartMousePos.x += CommonFunc.Tk2DSizeToScreenSize(m_MoveX);
			flickX -= CommonFunc.Tk2DSizeToScreenSize(m_MoveX);

			KeyCheck();
		}
		if (CommonFunc.Tk2DSizeToScreenSize(-m_MoveX) > flickX) {
			m_ListNo++;
			m_BasePos.x -= m_MoveX;

			m_StartMousePos.x -= CommonFunc.Tk2DSizeToScreenSize(m_MoveX);
			flickX += CommonFunc.Tk2DSizeToScreenSize(m_MoveX);

			KeyCheck();
		}
		
		Vector3 v = m_BasePos;
		v.x	+= CommonFunc.ScreenSizeToTk2DSize(flickX);
		
		m_Key[0].transform.position = v;	// 座標更新
	}

	// フリック遷移後動作
	private bool SetFlickEndMove()
	{
		// Move直前から大きく動いているかどうか
		float move = m_Key[0].transform.position.x - m_BasePos.x;
		// On release, a move of more than half a width from the base steps m_ListNo once more
		// before it is clamped to 0..3.
		if (m_MoveX*0.5f < Mathf.Abs(move)) {		//ちょっとだけフリックしても動かなくさせる
			if (move < 0f) {
				++m_ListNo;
			} else {
				--m_ListNo;
			}
		}

		// 配列の要素番号超えない
		if (m_ListNo < 0) {
			m_ListNo = 0;
		} else if (s_ListMax < m_ListNo) {
			m_ListNo = s_ListMax;
		}

		m_BasePos = m_Key[0].transform.position;
		
		// 動いた位置を算出
		m_DestPos = m_OriginalPos;
		// Example: m_ListNo 2 puts the strip two key widths left of where Create found it.
		m_DestPos.x -= m_MoveX * m_ListNo;
		
		return true;
	}
	
	// 外部からのタッチ入力初期化
	public void SetMove(bool isLeft)
	{
		// Unlike SetFlickEndMove, this does not clamp m_ListNo; it stays in 0..3 only when called
		// after CanMoveLeft or CanMoveRight returns true.
		m_DestPos = m_BasePos = m_Key[0].transform.position;
		if (isLeft) {
			m_DestPos.x -= m_MoveX;
			++m_ListNo;
		} else {
			m_DestPos.x += m_MoveX;
			--m_ListNo;
		}			
		
		m_Mode = eMode.Move;
	}	
	
	// ボタンを押したとき
	public void PushKey(int No)
	{
		// たまに数字間違えるのでなおしとく
		int tmp = No + m_ListNo;
		// The slot is offset by m_ListNo, so the same pressed key opens different scenes as the
		// strip scrolls; sums of 4, 6 or more do nothing.
		switch (tmp) {
		case 0:					// 冒険の書へ
			BMApplication.LoadLevel("QuestSelect");
			break;

		case 1:					// ショップ行く
			BMApplication.LoadLevel("SelectShop");
			break;

		case 3:					// 魔族保管庫（召喚も）
			BMApplication.LoadLevel("MonsterSlotSelect");
			break;

		case 5:					// フレンドリストへ
			BMApplication.LoadLevel("DebugFriendList");
			break;

		case 2:					// 合成新規追加
			BMApplication.LoadLevel("DebugMonsterHomeAsign");
			break;
			
		default:
			break;
		}
	}
	
	// カーソルを書くエリアにあるかを判定
	// ボタンによる移動範囲のboxcolliderに判定を任せる
	public bool IsFlickArea()
	{
		Vector3 tapPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
		// Only the frame collider is tested, with a ray cast from the GUI camera through the
		// current pointer position.
		Ray ray = m_GUICamera.ScreenPointToRay(tapPosition);
		RaycastHit hit;
		bool ret = m_Collider.Raycast(ray, out hit, 100000000.0f);
	
		return ret;
	} 	
	
	// フリック処理が開始となる幅を求める。
	public float GetFlickStartX()
	{
		return CommonFunc.Tk2DSizeToScreenSize(m_MoveX * 0.5f) ;
	}    
}
