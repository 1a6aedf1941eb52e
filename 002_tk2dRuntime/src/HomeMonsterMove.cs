/*
 * Runs the idle behaviour of one home-screen monster as a state machine. Create must run before
 * Start and Exec because both use the monster it stores. The owner then calls Exec each frame;
 * Exec runs the current state and then checks for a tap. Wait alternates with Move, and time spent
 * waiting builds up in m_SleepCnt. Once that total passes TO_SLEEP_TIME, the monster sleeps,
 * either where it stands or after walking in front of the home camera. m_WaitAnimIndex carries the
 * idle animation chosen when one state exits into the next Wait.
 */
using UnityEngine;

public class HomeMonsterMove : StateBehaviour
{
	private enum eMode
	{
		Wait,
		Move,
		Sleep,
		SleepEnd,
		MoveToCameraSleep,
		TouchAnim,
	};

	/// <summary>
	/// Ground-plane distance from m_BasePos within which the first monster may still do the camera
	/// sleep; CheckCameraSleep rejects distances of 2 or more.
	/// </summary>
	private static float s_MoveRadius = 2;
	/// <summary>
	/// Seconds of Wait time, summed across Wait visits in m_SleepCnt, after which an expiring Wait
	/// leads to sleep instead of Move.
	/// </summary>
	private const float TO_SLEEP_TIME = 30;

	private static Camera s_Camera = null;
	private HomeMonster m_Monster = null;
	private bool m_Create = false;
	private Vector3 m_BasePos = Vector3.zero;
	private Vector3 m_TargetPos = Vector3.zero;
	private bool m_IsMoveOK;
	private float m_Timer = 0f;
	private float m_StateTime = 0f;
	private float m_MoveSpeed = 0f;
	private int m_Index = 0;
	/// <summary>
	/// Only Init_Sleep resets this, so several Wait visits add up; with waits of 10, 12 and 9
	/// seconds the total reaches 31 on the third expiry, which passes 30 and leads to sleep.
	/// </summary>
	private float m_SleepCnt = 0;
	private int m_WaitAnimIndex;
	/// <summary>
	/// Set by a press over the monster and needed before a release counts as a tap; cleared when a
	/// window is open or the pointer leaves the monster.
	/// </summary>
	private bool m_TouchDownFlag;
	/// <summary>
	/// Init_MoveToCameraSleep is entered only while this is false and flips it to true, so the
	/// camera sleep happens at most once per instance.
	/// </summary>
	private bool m_CameraSleepSw;

	/// <summary>
	/// Indexed by the cast of deformMonster.type in Create, so that value must lie in 0 to 5.
	/// </summary>
	private static float[] s_MoveSpeed = new float[]{
		8.33f,	// ウェルヴ
		2.1f,	// ハナバエ
		3.0f,	// クレベ
		4.0f,	// アステル
		1.6f,	// マスカ
		4.0f,	// レツドリ
	};

	private static Vector3 s_RayVec = new Vector3(0.5f, 0.5f, 0);	// 画面中心

	public HomeMonsterMove()
	{
		m_Create = false;
	}

	public static void SetHomeCamera(Camera camera)
	{
		s_Camera = camera;
	}

	void Start ()
	{
		// With HP 40 of a maximum 100, 40 is below 50 and the first Wait uses index 13; otherwise
		// the field keeps its default 0.
		MonsterInfo ownInfo = UserStatus.gameInfo.GetOwnMonsterInfoByID(m_Monster.OwnID);
		if( (ownInfo != null) && (ownInfo.state_now.HP < ((float)ownInfo.state_max.HP * 0.5f)) ){	// 瀕死状態は息荒い
			m_WaitAnimIndex = 13;	// 息荒い限定待機は灰色で赤クタクタ
		}

		SetStateFuncs (
			new StateFuncs ((int)eMode.Wait, new InitFunc (Init_Wait), new ExecFunc (Exec_Wait), new ExitFunc (Exit_Wait)),
			new StateFuncs ((int)eMode.Move, new InitFunc (Init_Move), new ExecFunc (Exec_Move), new ExitFunc (Exit_Move)),
			new StateFuncs ((int)eMode.Sleep, new InitFunc (Init_Sleep), new ExecFunc (Exec_Sleep), new ExitFunc (Exit_Sleep)),
			new StateFuncs ((int)eMode.SleepEnd, new InitFunc (Init_SleepEnd), new ExecFunc (Exec_SleepEnd), new ExitFunc (Exit_SleepEnd)),
			new StateFuncs ((int)eMode.MoveToCameraSleep, new InitFunc (Init_MoveToCameraSleep), new ExecFunc (Exec_MoveToCameraSleep), new ExitFunc (Exit_MoveToCameraSleep)),
			new StateFuncs ((int)eMode.TouchAnim, new InitFunc (Init_TouchAnim), new ExecFunc (Exec_TouchAnim), new ExitFunc (Exit_TouchAnim))
		);
		InitStateMachine ((int)eMode.Wait);
	}

	public void Create(int index, HomeMonster Monster)
	{	
		m_Timer = 0.0f;
		m_Monster = Monster;
		m_BasePos = transform.position;
		m_Index = index;
		// The converted speed is used in MoveToTarget as a per-second distance scaled by
		// Time.deltaTime.
		m_MoveSpeed = Util.CMPF30_TO_MPS(s_MoveSpeed[(int)m_Monster.deformMonster.type]);
		m_IsMoveOK = true;
		m_Create=true;
	}

	public void Exec()
	{
		// Nothing runs until Create sets m_Create, and SetMoveOK(false) pauses both the states and
		// tap checks.
		if(m_Create == false || m_IsMoveOK == false){
			return;
		}
		UpdateState ();
		// Runs after UpdateState, so Exec_TouchAnim clears m_TouchDownFlag before this frame's
		// release check.
		CheckTouch ();
	}

	private void CheckTouch()
	{
		if(m_Monster == null){
			return;
		}
		if(WindowManage.CheckOpen()){
			m_TouchDownFlag = false;
			return;
		}
		if(m_Monster.CheckRayHit(GameInput.mousePosition) == false){
			m_TouchDownFlag = false;
			return;
		}
		// A tap needs both the press and the release over the monster; the flag carries the press
		// across the frames in between.
		if(GameInput.GetMouseButtonDown(0, GameInput.Layer.GAME) == true)
		{
			m_TouchDownFlag = true;
		}
		if(m_TouchDownFlag && GameInput.GetMouseButtonUp(0, GameInput.Layer.GAME) == true)
		{
			ChangeState((int)eMode.TouchAnim);
		}
	}

	/*--------------------------*/
	// 待機ステート
	/*--------------------------*/
	private void Init_Wait()	// 開始時に１回だけ実行
	{
		m_Timer=0;
		// Each Wait lasts a random 5 to 15 seconds.
		m_StateTime=5.0f + Random.Range(0.0f,10.0f);
		m_Monster.PlayAnim(m_WaitAnimIndex, true, true);
	}
	
	private void Exec_Wait()	// 毎フレーム実行
	{
		m_Timer += Time.deltaTime;
		m_SleepCnt += Time.deltaTime;
		if( m_StateTime < m_Timer ){
			if(m_SleepCnt <= TO_SLEEP_TIME){
				ChangeState((int)eMode.Move);
			}else{
				// Only the first monster, near its base and before its first camera sleep, walks
				// to the camera; every other case sleeps in place.
				if(this.CheckCameraSleep()){
					ChangeState((int)eMode.MoveToCameraSleep);
				}else{
					ChangeState((int)eMode.Sleep);
				}
			}
			return;
		}
	}
	
	private void Exit_Wait()	// 終了時に１回だけ実行
	{
		// 待機から移動に行く場合はここでアニメを乱数処理
		if(Random.value < 0.5f){
			m_WaitAnimIndex = 0;
		}else{
			// 移動することがある場合は通常立ち待機
			MonsterInfo ownInfo = UserStatus.gameInfo.GetOwnMonsterInfoByID(m_Monster.OwnID);
			if(ownInfo != null){
				if(ownInfo.state_now.HP < ((float)ownInfo.state_max.HP * 0.5f)){	// 瀕死状態は息荒い
					m_WaitAnimIndex = 13;	// 息荒い限定待機は灰色で赤クタクタ
				}else{
					m_WaitAnimIndex = 12;	// 通常　立ち待機
				}
			}else{
				m_WaitAnimIndex = 12;	// 通常　立ち待機
			}
		}
	}

	/*--------------------------*/
	// 移動ステート
	/*--------------------------*/
	private void Init_Move()	// 開始時に１回だけ実行
	{
		// Move changes no position: it may play Tired_Start, at 30 percent odds and only while the
		// Wait animation is current, and then returns to Wait.
		if(m_Monster.GetAnimNo() == (int)eDeformMonsterAnim.Wait){
			if(UnityEngine.Random.value < 0.3f){
				m_Monster.PlayAnim((int)eDeformMonsterAnim.Tired_Start, false, true);	// 移動前にトボトボ
			}
		}
	}
	
	private void Exec_Move()	// 毎フレーム実行
	{
		// While Tired_Start plays, the state holds until it ends; with any other animation it goes
		// back to Wait on the first frame.
		if(m_Monster.GetAnimNo() == (int)eDeformMonsterAnim.Tired_Start){
			if(!m_Monster.IsAnimEnd()){
				return;
			}
			m_WaitAnimIndex = 0;	// トボトボ待機以外から
		}
		ChangeState((int)eMode.Wait);
	}
	
	private void Exit_Move()	// 終了時に１回だけ実行
	{
	}
	
	/*--------------------------*/
	// 眠るステート
	/*--------------------------*/
	private void Init_Sleep()	// 開始時に１回だけ実行
	{
		m_Timer=0;
		m_SleepCnt = 0;
		// Sleep lasts a random 13 to 18 seconds, and clearing m_SleepCnt means another 30 seconds
		// of waiting is needed before the next sleep.
		m_StateTime=13.0f + Random.Range(0.0f,5.0f);
		m_Monster.PlayAnim((int)eDeformMonsterAnim.Sleep_Start, false, true);
	}
	
	private void Exec_Sleep()	// 毎フレーム実行
	{
		m_Timer += Time.deltaTime;
		// When the start animation ends, the looping sleep animation takes over; the end timer is
		// checked only on frames without that switch.
		if(m_Monster.GetAnimNo() == (int)eDeformMonsterAnim.Sleep_Start && m_Monster.IsAnimEnd()){
			m_Monster.PlayAnim((int)eDeformMonsterAnim.Sleep_Wait, true, false);
		}else if( m_StateTime < m_Timer ){
			ChangeState((int)eMode.SleepEnd);
			return;
		}
	}
	
	private void Exit_Sleep()	// 終了時に１回だけ実行
	{
		m_WaitAnimIndex = 0;
	}

	/*--------------------------*/
	// 起床ステート
	/*--------------------------*/
	private void Init_SleepEnd()	// 開始時に１回だけ実行
	{
		m_Monster.PlayAnim((int)eDeformMonsterAnim.Sleep_End, false, false);
	}
	
	private void Exec_SleepEnd()	// 毎フレーム実行
	{
		if(m_Monster.IsAnimEnd()){
			ChangeState((int)eMode.Wait);
		}
	}
	
	private void Exit_SleepEnd()	// 終了時に１回だけ実行
	{
	}

	/*--------------------------*/
	// 寝る準備　ステート
	/*--------------------------*/
	private void Init_MoveToCameraSleep()	// 開始時に１回だけ実行
	{
		m_Monster.PlayAnim((int)eDeformMonsterAnim.Tired_Walk, true, true);	// トボトボ歩き
		m_Timer=0;
		m_CameraSleepSw = !m_CameraSleepSw;	// 画面寝てるフラグオンに
		// 移動先(カメラの手前2m)設定
		if(s_Camera){
			Ray camray = s_Camera.ViewportPointToRay(s_RayVec);	// 画面中心から伸びる線
			// The target lies 2 units along the ray from the viewport centre and is dropped to y
			// 0, so the walk and the distance check stay in the ground plane.
			m_TargetPos = camray.origin + (camray.direction*2.0f);
			m_TargetPos.y = 0;
		}else{
			m_TargetPos = transform.position;	// どうしてもカメラ取れていない場合はその場にいるという扱いにして、そのあと画像寝てるへ
		}
	}
	
	private void Exec_MoveToCameraSleep()	// 毎フレーム実行
	{
		MoveToTarget();	// 移動先へ移動
		// Arrival is judged in the ground plane within 1 unit; without a camera the target is the
		// start position, so the distance is 0 and this passes on the first frame.
		if(1.0f > CommonFunc.GetDist2D(transform.position, m_TargetPos)){	// ターゲットまで１メートル切ったら
			ChangeState((int)eMode.Sleep);	// 画面寝てるへ
		}
	}
	
	private void Exit_MoveToCameraSleep()	// 終了時に１回だけ実行
	{
	}

	/*--------------------------*/
	// タッチ　ステート
	/*--------------------------*/
	private void Init_TouchAnim()	// 開始時に１回だけ実行
	{
		// A tap during any sleep animation plays a surprise; otherwise it plays a jump or a
		// stretch, each chosen at even odds.
		switch((eDeformMonsterAnim)m_Monster.GetAnimNo()){
		case eDeformMonsterAnim.Sleep_Start:
		case eDeformMonsterAnim.Sleep_Wait:
		case eDeformMonsterAnim.Sleep_End:
			if(UnityEngine.Random.value < 0.5f){
				m_Monster.PlayAnim((int)eDeformMonsterAnim.Surprise_R1, false, true);		// びっくり右1
			}else{
				m_Monster.PlayAnim((int)eDeformMonsterAnim.Surprise_R2, false, true);		// びっくり右2
			}
			break;
		default:
			if(UnityEngine.Random.value < 0.5f){
				m_Monster.PlayAnim((int)eDeformMonsterAnim.Jump, false, true);		// ジャンプ
			}else{
				m_Monster.PlayAnim((int)eDeformMonsterAnim.Stretch, false, true);	// 伸び
			}
			break;
		}
	}
	
	private void Exec_TouchAnim()	// 毎フレーム実行
	{
		if(m_Monster.IsAnimEnd()){
			ChangeState((int)eMode.Wait);	// 待機へ
		}
		// Cleared each frame before CheckTouch runs, so a press made during the animation is
		// dropped before its release is checked, unless both fall in the same frame.
		m_TouchDownFlag = false;
	}
	
	private void Exit_TouchAnim()	// 終了時に１回だけ実行
	{
		m_WaitAnimIndex = 0;
	}

	/*--------------------------*/
	// ターゲットに向く
	/*--------------------------*/
	private void MoveToTarget()
	{
		// まずはターゲットの方向に首をまわす
		Vector3 vec = m_TargetPos - transform.position;
		vec = new Vector3(vec.x,0,vec.z);
		vec = Vector3.Normalize(vec);	// ターゲット方向ベクトル正規化
		// forWard is flattened like vec, so FromToRotation gives a turn about the vertical axis.
		Vector3 forWard = transform.rotation * Vector3.forward;
		forWard = new Vector3(forWard.x,0,forWard.z);
		if(vec.Equals(Vector3.zero) == false){
			Quaternion qAngle = Quaternion.FromToRotation(forWard, vec);	//	正規化ベクトルの方向へ回転
			// Turns at most 55 degrees per second toward the target.
			transform.rotation= Quaternion.RotateTowards(transform.rotation, transform.rotation*qAngle, (55 * Time.deltaTime));
		}
		// 次にターゲットのほうに進む. 直線距離ではなく行きたい方向の前にしか進まない
		Vector3 pos = transform.position;
		// Movement follows the current facing, not the target direction. The dot factor is 1 when
		// facing the target and is clamped to 0.7 at right angles or facing away, so the path
		// curves in; a zero vec also moves at the 0.7 factor.
		Vector3 velocity = transform.rotation*Vector3.forward * m_MoveSpeed * Time.deltaTime * Mathf.Max(0.7f,Vector3.Dot(vec,forWard));	// 移動速度と経過時間とターゲットに向いている時は早く且つ直線はにぶる
		velocity.y = 0;	// 傾いた時に垂直に上下しないように
		transform.position = pos + velocity;
	}

	public void SetMoveOK(bool isMoveOK)
	{
		m_IsMoveOK = isMoveOK;
		if(isMoveOK == false){
			// Uses the monster stored by Create; pausing shows a looping Wait animation while Exec
			// stops updating.
			m_Monster.PlayAnim((int)eDeformMonsterAnim.Wait, true);
		}
	}

	/// <summary>
	/// True only for index 0, while it stands less than s_MoveRadius from m_BasePos in the ground
	/// plane, and before its first camera sleep.
	/// </summary>
	private bool CheckCameraSleep(){
		// 一匹目のみ条件を満たしたら画面寝てるへ
		if(0 != m_Index) return false;	// インデックスが一体目じゃなければ何もしない
		if(s_MoveRadius <= CommonFunc.GetDist2D(transform.position, m_BasePos)){	// 移動範囲外だったら何もしない
			return false;
		}
		if(m_CameraSleepSw) return false;	// 画面寝るをやってからじゃないとだめ
		return true;
	}
}
