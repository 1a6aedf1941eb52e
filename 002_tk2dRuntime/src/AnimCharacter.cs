//----------------------------------------------------------------------
// AnimCharacter.cs
//	アニメーション専用キャラクターデータ
//----------------------------------------------------------------------
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Owns one model instantiated as a child of this object and drives that model's legacy Animation
/// component. The clips it plays are supplied through AnimList and AnimNameList rather than taken
/// from the prefab. It also keeps a smoothed, clamped head-turn angle that subclasses can apply to
/// bones.
/// </summary>
public class AnimCharacter : MonoBehaviour
{
	//	キャラクター名
	public	string			TypeName;
	
	//	モデルデータリスト
	public	GameObject[]	ModelList;
	
	//	アニメーションデータリスト
	public	AnimationClip[]	AnimList;
	
	//	アニメーション名リスト
	public	string[]		AnimNameList;
	
	//	モデル番号（外部から設定するため変数名の制約あり）(設定用)
	protected	int				m_ModelNo;
	
	//	アニメーションデータ
	protected	Animation		m_Anim;
	
	//	モデルデータ
	protected	GameObject		m_Model;
	
	//	再生アニメーション番号
	protected	int				m_AnimNo;
	
	//	アニメーションループ
	protected	bool			m_AnimLoop;

	//	モデル顔面方向のパラメータ
	protected	float			m_HeadRot;
	
	//	モデル顔面方向
	protected	float			m_NowHeadRot;
	
	//	モデル顔回転スピード
	protected	float			m_HeadRotSpeed = 1.0f;
	
	//	顔回転タイプ
	protected	eHeadRotType	m_HeadRotType = eHeadRotType.RotY;
	
	//	アニメーションの最初
	protected	bool			m_AnimFirstFrame;
	
	//	アップデートをストップできる
	protected	bool			m_Stop;
	
	//	データができているか
	protected	bool			m_Create;

	//	読み込んでいるデータのＩＤ
	private		int				m_LoadID = -1;

	private CallbackAnimCharacterCreate m_CallbackCreate;

	/// <summary>
	/// Chooses the local axis and sign HeadRotExec turns each head bone around; PlayerRotX also
	/// re-samples the animation before each rotation.
	/// </summary>
	public enum eHeadRotType
	{
		RotX,		//	X軸
		RotY,		//	Y軸
		RotZ,		//	Z軸
		RotMinusY,	//	マイナスY軸
		RotMinusZ,	//	マイナスZ軸
		
		PlayerRotX,	//	プレイヤーをX軸回転(アニメと加算される為アニメ抜いたデータで使用する)
	}

	//----------------------------------------------------------------------
	//関数名：OnDestroy
	//	引　数：なし
	//	戻り値：なし
	//  関　数：OnDestroy
	//----------------------------------------------------------------------
	void OnDestroy()
	{
		// Releases any asset bundle that CreateModelFromStreamingAsset loaded, when this component
		// is destroyed.
		UnloadModel();
	}

	//----------------------------------------------------------------------
	//関数名：UnloadModel
	//	引　数：なし
	//	戻り値：なし
	//  関　数：UnloadModel
	//----------------------------------------------------------------------
	protected void UnloadModel()
	{
		// m_LoadID stays -1 when nothing was loaded or the prefab came from ResidentManager, so
		// only positive IDs are handed back for disposal.
		if( 0 < m_LoadID){
			AssetBundleManager_Local.UseCheckAndDispose( m_LoadID);
		}
	}


	//----------------------------------------------------------------------
	//関数名：CreateModel
	//	引　数：なし
	//	戻り値：なし
	//  関　数：モデルを生成
	//----------------------------------------------------------------------
	public void CreateModel( int ModelNo)
	{
		// ModelNo indexes ModelList, so a value past its end throws IndexOutOfRangeException
		// before anything is created.
		m_ModelNo = ModelNo;
		m_Model = Instantiate( ModelList[m_ModelNo],
							   transform.position,
							   transform.rotation) as GameObject;
		// SetupAnim must come after this, since it reads m_Model; m_Create is set last so isCreate
		// turns true only once the clips are registered.
		m_Model.transform.parent = transform;
		SetupAnim();
		m_Create = true;
	}

	//----------------------------------------------------------------------
	//関数名：CreateModelFromResource
	//	引　数：なし
	//	戻り値：なし
	//  関　数：Resourceからモデルを生成
	//----------------------------------------------------------------------
	public void CreateModelFromResource( string path)
	{
		// Resources.Load returns null when no GameObject exists at the path; the message is logged
		// and creation continues.
		GameObject prefab = Resources.Load( path, typeof(GameObject)) as GameObject;
		if( null == prefab)
		{
			Util.Log("monster prefab is null: " + path);
		}
		m_Model = Instantiate( prefab, transform.position, transform.rotation) as GameObject;
		m_Model.transform.parent = transform;
		SetupAnim();
		m_Create = true;
	}

	//----------------------------------------------------------------------
	//関数名：CreateModelFromPrefab
	//	引　数：なし
	//	戻り値：なし
	//  関　数：Prefabからモデルを生成
	//----------------------------------------------------------------------
	public void CraeteModelFromPrefab( GameObject prefab)
	{
		m_Model = Instantiate( prefab, transform.position, transform.rotation) as GameObject;
		m_Model.transform.parent = transform;
		SetupAnim();
		m_Create = true;
	}

	//----------------------------------------------------------------------
	//関数名：CreateModelFromStreamingAsset
	//	引　数：なし
	//	戻り値：なし
	//  関　数：StreamingAssetからモデルを生成
	//----------------------------------------------------------------------
	public IEnumerator CreateModelFromStreamingAsset( string path)
	{
		GameObject prefab = ResidentManager.GetPrefab( path);
		// A resident prefab needs no bundle, so -1 keeps UnloadModel from disposing anything for
		// this object.
		if( null != prefab){
			m_LoadID = -1;
		} else {
			// Otherwise the load is queued and the coroutine yields one frame at a time until
			// GetPrefab stops returning null. The caller must start this through StartCoroutine,
			// and isCreate stays false meanwhile.
			m_LoadID = AssetBundleManager_Local.instance.AddLoadData( path, true);
			while( AssetBundleManager_Local.instance.GetPrefab( m_LoadID) == null)
			{
				yield return 0;
			}
			prefab = AssetBundleManager_Local.instance.GetPrefab( m_LoadID, true);
		}
		
		m_Model = Instantiate( prefab, transform.position, transform.rotation) as GameObject;
		m_Model.transform.parent = transform;
		SetupAnim();
		m_Create = true;
	}

	//----------------------------------------------------------------------
	//関数名：SetupAnim
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーションのセットアップ
	//----------------------------------------------------------------------
	private void	SetupAnim()
	{
		// The model's root must carry an Animation component; every clip is then switched to
		// AlwaysAnimate so it keeps evaluating off screen.
		m_Anim = m_Model.GetComponent<Animation>();
		m_Anim.cullingType = AnimationCullingType.AlwaysAnimate;
		// Strips every clip the prefab came with. Clips are removed while the states are being
		// enumerated, so the outer loop repeats until the count reaches zero, or until a pass
		// finds no state holding a clip.
		while( 0 < m_Anim.GetClipCount())
		{
			bool reserve = false;
			foreach( AnimationState anim in m_Anim)
			{
				if( anim && anim.clip)
				{
					reserve = true;
					m_Anim.RemoveClip( anim.clip);
				}
			}
			if( !reserve)
			{
				break;
			}
		}
		// AnimList and AnimNameList are parallel arrays: clip i is registered under name i. Null
		// clips are skipped, so later indices still line up with their names.
		for( int i = 0; i < AnimList.Length; i++)
		{
			if( AnimList[i] == null)
			{
				continue;
			}
			m_Anim.AddClip( AnimList[i], AnimNameList[i]);
		}
		// Plays and samples entry 0 at once, so the model shows that clip's pose from the first
		// frame.
		if( 0 < AnimList.Length)
		{
			m_Anim.Play( AnimNameList[0]);
			m_Anim.Sample();
		}
	}

	//----------------------------------------------------------------------
	//関数名：isCreate
	//	引　数：なし
	//	戻り値：なし
	//  関　数：生成中フラグ
	//----------------------------------------------------------------------
	public bool	isCreate
	{
		get
		{
			return m_Create;
		}
	}
	
	//----------------------------------------------------------------------
	//関数名：PlayAnim
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーション再生
	//----------------------------------------------------------------------
	public void		PlayAnim( string AnimName, bool Loop, bool CrossFade)
	{
		if( AnimNameList == null)
		{
			Util.LogError( "AnimList Is Null");
			return;
		}
		// Maps the name to the first index whose entry compares equal, then plays by index; an
		// unknown name only logs an error.
		for( int i = 0; i < AnimNameList.Length; i++)
		{
			if( AnimNameList[i].CompareTo( AnimName) == 0)
			{
				PlayAnim( i, Loop, CrossFade);
				return;
			}
		}
		Util.LogError( "Not Found Anim:" + AnimName);
	}

	//----------------------------------------------------------------------
	//関数名：PlayAnim
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーション再生
	//----------------------------------------------------------------------
	public void		PlayAnim( int AnimNo, bool Loop, bool CrossFade = true)
	{
		// Returns silently if there are no clips, the index is past the end, the slot is null, or
		// no model has been set up yet.
		if( AnimList == null)
		{
			return;
		}
		if( AnimList.Length <= AnimNo)
		{
			return;
		}
		if( AnimList[AnimNo] == null)
		{
			return;
		}
		if( null == m_Anim)
		{
			return;
		}
		m_AnimNo = AnimNo;
		m_AnimLoop = Loop;
		if( m_AnimLoop == true)
		{
			m_Anim.wrapMode = WrapMode.Loop;
		}
		else
		{
			m_Anim.wrapMode = WrapMode.Once;
		}
		if( CrossFade)
		{
			// CrossFade blends from the current pose over 0.3 seconds; the other branch stops
			// every state and starts the clip without blending.
			m_Anim.CrossFade( AnimNameList[m_AnimNo], 0.3f);
		}
		else
		{
			m_Anim.Stop();
			m_Anim.Play( AnimNameList[m_AnimNo]);
		}
		// Stays true until this object's next Update calls AnimCheck, which lets callers detect
		// the frame a clip was started.
		m_AnimFirstFrame = true;
	}
	
	/// <summary>
	/// A ClampForever state keeps playing its last frame, so the first such state found decides the
	/// result by comparing time against length. For example, with length 2.0 and time 2.0 it
	/// returns false. Without such a state, Animation.IsPlaying is asked about the current clip
	/// name.
	/// </summary>
	public bool IsAnimPlaying()
	{
		if( AnimList == null || null == m_Anim)
		{
			return false;
		}
		if( AnimList.Length <= m_AnimNo)
		{
			return false;
		}
		if( AnimList[m_AnimNo] == null)
		{
			return false;
		}
		foreach (AnimationState anim in m_Anim)
		{
			if( anim.wrapMode == WrapMode.ClampForever) 
			{
				if (anim.length > anim.time)
				{
					return true;
				} else {
					return false;
				}
			}
		}
		return m_Anim.IsPlaying( AnimNameList[m_AnimNo]);
	}


	
	//----------------------------------------------------------------------
	//関数名：AnimCheck
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーションの必要情報設定
	//----------------------------------------------------------------------
	protected void	AnimCheck()
	{
		m_AnimFirstFrame = false;
	}
	
	
	//----------------------------------------------------------------------
	//関数名：Update
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アップデート
	//----------------------------------------------------------------------
	void Update ()
	{
		// m_Stop freezes both the first-frame reset here and the head turning in FixedUpdate.
		if( m_Stop)
		{
			return;
		}
		AnimCheck();
	}
	
	//----------------------------------------------------------------------
	//関数名：SetHeadRot
	//	引　数：なし
	//	戻り値：なし
	//  関　数：顔向き設定
	//----------------------------------------------------------------------
	public void		SetHeadRot( float Rot)
	{
		m_HeadRot = Rot;
	}

	//----------------------------------------------------------------------
	//関数名：ClearHeadRot
	//	引　数：なし
	//	戻り値：なし
	//  関　数：顔向きクリア
	//----------------------------------------------------------------------
	public void		ClearHeadRot()
	{
		m_HeadRot = 0.0f;
		m_NowHeadRot = 0.0f;
	}
	
	//----------------------------------------------------------------------
	//関数名：FixedUpdate
	//	引　数：なし
	//	戻り値：なし
	//  関　数：頭等の動きの為
	//----------------------------------------------------------------------
	public void FixedUpdate()
	{
		if( m_Stop == true)
		{
			return;
		}
		// Moves the current angle toward the target by m_HeadRotSpeed per fixed step, and snaps
		// once within one step. For example, from 0 toward 10 at speed 1 takes ten steps.
		if( m_HeadRotSpeed < Mathf.Abs( m_NowHeadRot - m_HeadRot))
		{
			if (CommonFunc.AtoBIsTrunLeftIsFast (m_NowHeadRot, m_HeadRot) == true)
			{
				m_NowHeadRot += m_HeadRotSpeed;
			} else {
				m_NowHeadRot -= m_HeadRotSpeed;
			}
		}
		else
		{
			m_NowHeadRot = m_HeadRot;
		}
		// Clamps to ±60 degrees. With a target of 90, each step pushes the angle to 61 and it is
		// clamped back to 60, so it holds there.
		if( 60.0f < m_NowHeadRot)
		{
			m_NowHeadRot = 60.0f;
		}
		if( m_NowHeadRot < -60.0f){
			m_NowHeadRot = -60.0f;
		}

	}

	//----------------------------------------------------------------------
	//関数名：HeadRotExec
	//	引　数：なし
	//	戻り値：なし
	//  関　数：顔の回転実行
	//----------------------------------------------------------------------
	protected void	HeadRotExec( Transform[] Head)
	{
		if( !m_Create)
		{
			return;
		}
		if( null == m_Model || Head == null) { return; }
		// Splits the angle evenly across the bones; for example, 30 degrees over three bones gives
		// 10 each. Transform.Rotate adds to each bone's current local rotation, so every call
		// stacks on top of the existing pose.
		float RotSpeed = m_NowHeadRot / Head.Length;
		for( int i = 0; i < Head.Length; i++)
		{
			switch( m_HeadRotType)
			{
			case eHeadRotType.PlayerRotX:
				// Sampling re-applies the animated pose before each bone's rotation is added.
				SampleAnim();
				Head[i].Rotate( RotSpeed, 0, 0);
				break;
			case eHeadRotType.RotX:
				Head[i].Rotate( RotSpeed, 0, 0);
				break;
			case eHeadRotType.RotY:
				Head[i].Rotate( 0, RotSpeed, 0);
				break;
			case eHeadRotType.RotZ:
				Head[i].Rotate( 0, 0, RotSpeed);
				break;
			case eHeadRotType.RotMinusY:
				Head[i].Rotate( 0, -RotSpeed, 0);
				break;
			case eHeadRotType.RotMinusZ:
				Head[i].Rotate( 0, 0, -RotSpeed);
				break;
			}
		}
	}
	
	//----------------------------------------------------------------------
	//関数名：IsAnimFirstFrame
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーションの最初かどうか
	//----------------------------------------------------------------------
	public bool	IsAnimFirstFrame()
	{
		return m_AnimFirstFrame;
	}
	
	//----------------------------------------------------------------------
	//関数名：SetAnimationSpeed
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーションスピード
	//----------------------------------------------------------------------
	public void SetAnimationSpeed( float Speed)
	{
		// Applies to every state, not only the playing one; does nothing before a model exists.
		if( m_Anim != null)
		{
			foreach( AnimationState anim in m_Anim)
			{
				anim.speed = Speed;
			}
		}
	}

	//----------------------------------------------------------------------
	//関数名：SampleAnim
	//	引　数：なし
	//	戻り値：なし
	//  関　数：サンプル
	//----------------------------------------------------------------------
	public void SampleAnim()
	{
		if( m_Anim)
		{
			m_Anim.Sample();
		}
	}

	//----------------------------------------------------------------------
	//関数名：StopUpdate
	//	引　数：なし
	//	戻り値：なし
	//  関　数：ＵＰＤＡＴＥ処理を止める
	//----------------------------------------------------------------------
	public void	StopUpdate( bool Stop)
	{
		m_Stop = Stop;
	}

	//----------------------------------------------------------------------
	//関数名：SetAnimationTime
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーションの時間を指定
	//----------------------------------------------------------------------
	public void SetAnimationTime( float AnimTime)
	{
		if( m_Anim != null)
		{
			// Sets the same time on every state, including ones that are not playing.
			foreach( AnimationState anim in m_Anim)
			{
				anim.time = AnimTime;
			}
		}
	}

	//	アニメーションのタイプ
	public int animNo{
		// The index last accepted by PlayAnim; 0 before any call, which matches the clip SetupAnim
		// starts.
		get{
			return m_AnimNo;
		}
	}
}
