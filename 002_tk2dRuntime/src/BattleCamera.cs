/*
 * Positions the 3D battle camera once per Exec call. Exec picks a mode from m_CameraType. Mode 0
 * orbits the world origin and looks at a weighted point between fighter 0 and fighter 1. Modes 1
 * and 2 place the camera near the owning fighter only on the first frame after SetCamera changes
 * mode or owner, then keep aiming at that fighter's monster until AtkCameraEndCheck returns to
 * mode 0. ShakeExe then adds a vertical offset. Create reads fighters from BattleCommon, so they
 * must be set first.
 */
using UnityEngine;


//------------------------------------------------------------------------
// 戦闘カメラ
//------------------------------------------------------------------------
public class BattleCamera : MonoBehaviour 
{
	//--------------------------------------------------------------------------------
	// カメラ座標計算系パラメータ

	// カメラの距離
	public float BaseDist;
	
	// Ｙの高さ
	public float BaseY;

	// 重心計算時パラメータ
	public float BaseStep;
	
	// 基準の移動方向からのオフセット
	public float MoveOfs;
	
	// ターゲットのＹ位置等の下限
	public float TargetMinY;
	
	// 基準の回転角
	public float RollBaseRot;
	
	// 回転するまでの基準スピード
	public float RollBaseMoveSpeed;



	//--------------------------------------------------------------------------------
	// カメラ座標更新に使う変数

	// カメラの移動方向
	private float	m_Move;
	
	// 波打ち
	private float	m_CamWave;
	


	//--------------------------------------------------------------------------------
	private BattleChara		m_Player;
	private BattleChara		m_Enemy;



	//--------------------------------------------------------------------------------
	private float	m_CamY;


	//--------------------------------------------------------------------------------
	// カメラタイプ

	private int m_CameraType;
	private int m_Owner;


	//--------------------------------------------------------------------------------
	// 演出系

	private eShakeType	m_ShakeType;

	/// <summary>
	/// Shake strength with its per-frame rate and that rate's own rate; ShakePowCalc integrates
	/// them each frame.
	/// </summary>
	private float	m_ShakePow;
	private float	m_ShakePowD;
	private float	m_ShakePowDD;

	private float	m_ShakeDec;
	private float	m_ShakeDecD;
	private float	m_ShakeDecDD;



	//--------------------------------------------------------------------------------
	private float[] m_BossYOfs = new float[]{ 2.0f, 3.0f, 13.0f, 2.0f, 10.0f, 15.0f };
	/// <summary>
	/// True only from a SetCamera call that changes mode or owner until the end of the next Exec,
	/// so the attack cameras place themselves once.
	/// </summary>
	private bool m_FirstFrame = false;
	/// <summary>
	/// Distance scale per monster base type in event battles; the six entries cover base types 0 to
	/// 5.
	/// </summary>
	private float[] m_DistScale = new float[]{ 1.5f, 1.1f, 1.3f, 1.5f, 1.3f, 1.3f };
	// 死んだときにワールド位置が変になるので、一応保管する
	private Vector3 m_PosPlayer;
	private Vector3 m_EnemyPlayer;


	//--------------------------------------------------------------------------------


	// 初期化
	public void Create () 
	{
		SetCamera( 0, 0 );

		if (this.gameObject.GetComponent<CameraScreenAdj3D>() == null)
		{
			this.gameObject.AddComponent<CameraScreenAdj3D>();
		}

		RollBaseRot = -10.0f;
		//==============↓================↓============================================
		BaseDist = (float)MonsterTbl.Instance.GetBaseData( BattleCommon.Instance.GetFgt(0).GetMonsterType() ).CameraRadius;

		if(BattleSetting.isEventBattle == true){
			// Example: base type 1 multiplies the monster's camera radius by 1.1.
			BaseDist = BaseDist * m_DistScale[BattleCommon.Instance.GetFgt(1).GetMonsterBaseType()];
		}
		//==============↑================↑============================================
	}

	// 毎フレーム処理
	public void Exec () 
	{
		switch( m_CameraType )
		{
		case 1: case 2:		// 攻撃方法によって異なるカメラを設定しているので、ダメージ演出後に終了させたいため。
			// Runs before the mode switch below, so a camera that ends here is drawn as the normal
			// camera in the same frame.
			this.AtkCameraEndCheck();
			break;
		}

		switch( m_CameraType )
		{
		case 0: this.NormalCamera();	break;
		case 1: this.Atk00_Camera();	break;
		case 2: this.Atk01_Camera();	break;
		}

		this.ShakeExe();

		// 最初のフレームか
		m_FirstFrame = false;
	}

	// 攻撃カメラの終了をチェック
	// ダメージ演出後に終了させたいので、モンスター側の演出に回ってくるのを待つ
	private void AtkCameraEndCheck()
	{
		BattleChara fgt = BattleCommon.Instance.GetFgt( m_Owner );
		// The attack camera stays only while the owner is in its attack condition and its enemy's
		// status reports stopped; otherwise it returns to mode 0 with owner 0.
		if( !(fgt.GetCond().CondIsAtk() && fgt.GetEnemy().GetStatus().CheckStop()) ){
			this.SetCamera( 0, 0 );
		}
	}

	// カメラを変更する
	public void SetCamera( int Type, int Owner )
	{
		// 違うカメラに変わった
		if( m_CameraType != Type || m_Owner != Owner ){
			m_FirstFrame = true;	// 最初のフレームを真に
		}

		m_CameraType = Type;
		m_Owner = Owner;
	}

	//==============↓================↓===========================================================
	//--------------------------------------------------------------------------------
	// 通常カメラ
	public void NormalCamera()
	{
		// 必要な変数
		BattleChara Player = BattleCommon.Instance.GetFgt( 0 );
		BattleChara Enemy = BattleCommon.Instance.GetFgt( 1 );
		
		// 2人の位置
		Vector3 PlayerPos = Player.transform.position;
		Vector3 EnemyPos = Enemy.transform.position;

		if(BattleSetting.isEventBattle == true){
			// ボスはデータからカメラの高さを調整する。
			int base_mon_no = Enemy.GetMonsterBaseType();
			// m_BossYOfs is also indexed by base type and has six entries; the raised point only
			// shifts where the camera looks.
			EnemyPos.y += m_BossYOfs[base_mon_no];
		}

		// 死んだときにワールド位置が変になるので、一応保管する
		if(Player.GetStatus().HP <= 0 || Enemy.GetStatus().HP <= 0)
		{
			// When either fighter is at zero HP or below, the last positions saved while both were
			// alive are used instead.
			PlayerPos = m_PosPlayer;
			EnemyPos = m_EnemyPlayer;
		}else{
			m_PosPlayer = PlayerPos;
			m_EnemyPlayer = EnemyPos;
		}

		// Weighted blend: with BaseStep 0.25 the target lies a quarter of the way from the enemy
		// toward the player.
		Vector3 TargetPos = PlayerPos * BaseStep + EnemyPos * ( 1.0f - BaseStep );

		// プレイヤーモンスターが破裂していた場合、カメラがバグッて映らないので、
		// ターゲットの位置が小さくならないように制限する
		if( TargetPos.y < TargetMinY )
		{
			TargetPos.y = TargetMinY;
		}
		
		// カメラのY
		m_CamY = m_PosPlayer.y + BaseY;
		
		// カメラ座標に反映
		transform.position = new Vector3( BaseDist * Mathf.Sin( Mathf.Deg2Rad * -m_Move ),
										  m_CamY,
										  BaseDist * Mathf.Cos( Mathf.Deg2Rad * -m_Move ));
		// The camera was placed on a circle of radius BaseDist about the world origin at angle
		// -m_Move, at the saved player height plus BaseY; m_Move is refreshed only after this, so
		// placement uses the previous frame's value.
		transform.LookAt(TargetPos);


		// 移動をお知らせ
		m_Move = Player.GetMove().Move - MoveOfs;

		if (0.0f != RollBaseMoveSpeed)
		{
			// 回転角計算
			float Rot = Player.GetMove().GetMoveD() / RollBaseMoveSpeed;
			// Roll scales with movement speed: GetMoveD of 2 with RollBaseMoveSpeed 4 and
			// RollBaseRot -10 rolls -5 degrees about the view axis; the zero check above avoids
			// dividing by zero.
			Rot *= RollBaseRot;
			
			// 回転させる
			transform.Rotate( new Vector3( 0.0f, 0.0f, Rot ) );
		}


		//--------------------------------------------------------------------------------
		// カメラが移動しているように見えるように波打ち

		// 時間カウント
		m_CamWave += GameDefine.ElapsedFrame * 1.5f;
		
		// 反映
		float MoveRad = Mathf.Deg2Rad * -m_Move;
		// The wave phase advances 1.5 degrees per elapsed frame; the offset bobs up to 0.2
		// vertically and up to 0.15 sideways, scaled by the sine of the move angle.
		Vector3 WavePos = new Vector3( Mathf.Sin( Mathf.Deg2Rad * m_CamWave ) * 0.15f * Mathf.Sin( MoveRad ),
									   Mathf.Cos( Mathf.Deg2Rad * m_CamWave ) * 0.2f,
									   Mathf.Cos( Mathf.Deg2Rad * m_CamWave ) * 0.15f * Mathf.Sin( MoveRad ));
		
		//==============↑================↑===========================================================
		transform.position += WavePos;
	}


	//--------------------------------------------------------------------------------
	// 攻撃カメラその１
	public void Atk00_Camera()
	{
		//==============↓================↓===========================================================
		BattleChara Fgt = BattleCommon.Instance.GetFgt( m_Owner );
		// On the first frame the camera starts at the fighter and moves by (2 × Dir, 5) rotated by
		// Move in the ground plane, scaled by McScaleOfs, plus 0.5 up; for the player with Move 0
		// this is (2, 0.5, 5). Later frames only re-aim.
		Monster Mnst = Fgt.GetMonster();
		//==============↑================↑===========================================================

		if( m_FirstFrame == true )
		{
			// プレイヤーのポジションにまずは設定している。
			transform.position = Fgt.transform.position;

			// 移動方向
			float Move = Fgt.GetMove().Move;
			// プレイヤーのときと敵のときの、モンスターのスケールに対応したオフセット
			float McScaleOfs = 1;
			// 横方向の向き
			float Dir = 1;

			// プレイヤーではないとき、敵のとき
			if( Fgt.FgtNo == 1 )
			{
				// 方向を左向きに反転
				Dir = -1;

				// モンスターの向きを取る必要がある
				// ※向きが足りない。
				// "Struggled(もがいた)結果、HPが閾値以下になってしまったので、"のときに、変なカメラになっていたから。
				Move = -Mnst.transform.localEulerAngles.z;


				// Fighter 1 is handled as the enemy: its facing comes from the monster's local Z
				// rotation, and its offsets scale by half its EnemyScale, so 3 gives 1.5.
				McScaleOfs = MonsterTbl.Instance.GetBaseData(Fgt.GetMonsterType()).EnemyScale / 2.0f;
			}
			// カメラ座標オフセット計算
			Vector3 CamOfs = new Vector3( Dir * 2.0f * Mathf.Cos( Mathf.Deg2Rad * Move ) * McScaleOfs - 5.0f * Mathf.Sin( Mathf.Deg2Rad * Move ) * McScaleOfs,
										  0.5f,
										  Dir * 2.0f * Mathf.Sin( Mathf.Deg2Rad * Move ) * McScaleOfs + 5.0f * Mathf.Cos( Mathf.Deg2Rad * Move ) * McScaleOfs );


			// カメラ座標オフセットを反映
			transform.position += CamOfs;
		}

		// モンスターのエージェントゲームオブジェクト(モンスターの中心座標として使っている)
		// を見るように
		transform.LookAt( Mnst.GetAgoTransform() );
	}

	//--------------------------------------------------------------------------------
	// 攻撃カメラその２
	public void Atk01_Camera()
	{
		//==============↓================↓===========================================================
		BattleChara Fgt = BattleCommon.Instance.GetFgt( m_Owner );
		Monster Mnst = Fgt.GetMonster();
		//==============↑================↑===========================================================

		if( m_FirstFrame == true )
		{
			// 相方のポジションにまずは設定している。
			transform.position = Mnst.GetAgoTransform().position;

			// プレイヤーから思い入れのあるかっこいい風カメラに見えるように回転させているように見せるため、
			// 移動方向を取る
			float Move = Fgt.GetMove().Move;


			float McScaleOfs = 1;

			// プレイヤーではないとき、敵のとき
			if( Fgt.FgtNo == 1 )
			{
				//==============↓================↓===========================================================
				// モンスターの向きを取る必要がある
				Move = -Mnst.transform.localEulerAngles.z;
				//==============↑================↑===========================================================

				McScaleOfs = MonsterTbl.Instance.GetBaseData(Fgt.GetMonsterType()).EnemyScale / 2.0f;
			}


			float Dist = 3.0f;
			// Start at the monster's agent transform and step back Dist along the move direction:
			// with Move 0 and scale 1 the offset is (0, 0, 3), or (0, 0, 5) for base type 5.
			if(Fgt.GetMonsterBaseType() == 5)
				Dist = 5.0f;	// ゲラが追加され更に距離と回転速度、プレイヤーを拡大で攻撃演出に対応
			
			// 後ろに下がった位置に設定
			Vector3 CamOfs = new Vector3( -Dist * Mathf.Sin( Mathf.Deg2Rad * Move ) * McScaleOfs,
										 0.0f,
										 Dist * Mathf.Cos( Mathf.Deg2Rad * Move ) * McScaleOfs );
			
			// カメラ座標オフセットを反映
			transform.position += CamOfs;
		}
		
		// モンスターのエージェントゲームオブジェクト(モンスターの中心座標として使っている)
		// を見るように
		transform.LookAt( Mnst.GetAgoTransform() );
	}

	//==============↑================↑===========================================================
	//--------------------------------------------------------------------------------


	//--------------------------------------------------------------------------------
	// 演出系

	// 揺れを設定
	public void SetShake( eShakeType Type, float Pow, float PowD, float PowDD, float DecD, float DecDD )
	{
		// 引数の値を設定
		m_ShakeType		= Type;

		m_ShakePow		= Pow;
		m_ShakePowD		= PowD;
		m_ShakePowDD	= PowDD;

		// 条件さえ満たせば、演出終了フレームになる値
		m_ShakeDec		= 0.0f;
		// m_ShakeDec restarts at 0, so each shake's angle builds up from zero through DecD and
		// DecDD.
		m_ShakeDecD		= DecD;
		m_ShakeDecDD	= DecDD;
	}


	//--------------------------------------------------------------------------------
	// 更新処理
	public void ShakeExe()
	{
		// 演出終了を壊さずに加速度に対応しているため、はみ出て少し動かすことにした
		this.ShakePowCalc();

		// タイプ別に実行
		switch( m_ShakeType )
		{
		// ダメージ時
		case eShakeType.Dmg_00:
			this.ShakeDmg_00();
			break;
		}
	}

	// 演出毎に使うための計算を行う
	public void ShakePowCalc()
	{
		// 経過フレーム
		float ElapsedFrame = GameDefine.ElapsedFrame;
		
		// 値を加算
		m_ShakePowD		+= ElapsedFrame * m_ShakePowDD;
		// Each rate is updated before the value it drives, so a change in acceleration shows in
		// the same frame. Example: pow 1, powD -0.1 and powDD 0 over one frame give 0.9.
		m_ShakePow		+= ElapsedFrame * m_ShakePowD;
		
		m_ShakeDecD		+= ElapsedFrame * m_ShakeDecDD;
		m_ShakeDec		+= ElapsedFrame * m_ShakeDecD;
	}

	//--------------------------------------------------------------------------------
	// ダメージ時カメラ1

	// 更新処理
	public void ShakeDmg_00()
	{
		// 演出終了
		if( m_ShakePow <= 0.0f ){
			// Shake ends once strength reaches zero or below. Otherwise the Y offset is pow times
			// the sine of m_ShakeDec degrees. The normal camera rebuilds its position every frame,
			// so there the offset lasts one frame; the attack cameras keep their position, so
			// successive offsets add up.
			m_ShakeType = eShakeType.Non;
			return;
		}

		// オフセット計算
		float Ofs = m_ShakePow * Mathf.Sin( Mathf.Deg2Rad * m_ShakeDec );
		
		// カメラ座標更新
		transform.position = new Vector3( transform.position.x,
									   transform.position.y + Ofs,
									   transform.position.z );
	}
}
