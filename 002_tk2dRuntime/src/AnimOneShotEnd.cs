/*
 * Keeps an object hidden until PlayAnim is called. PlayAnim shows it and plays its first animation
 * clip once, and Update hides the whole object tree again as soon as that clip stops. Init, run
 * from Awake, stores the Animation component and clip name; PlayAnim before Init does nothing.
 */
using UnityEngine;

/// <summary>
/// アニメーションがOneShotフラグになっている場合、
/// アニメーション終了時に自動で非アクティブ化
/// </summary>
public class AnimOneShotEnd : MonoBehaviour
{
	
	private string			m_AnimName = null;
	private Animation		m_Anim = null;
	
	void Awake()
	{
		Init();
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		if( m_Anim != null )return;
		
		m_Anim = (Animation)gameObject.GetComponent("Animation");
		m_Anim.cullingType = AnimationCullingType.AlwaysAnimate;
		
		// Only the first state is read. The object is hidden inside the loop, so an Animation with
		// no states leaves it visible and m_AnimName null.
		foreach( AnimationState info in m_Anim )
		{
			m_AnimName = info.name;
			//最初は非アクティブにしておく
			CommonFunc.SetActiveRecursively( this.gameObject, false );
			
			//トリガーの設定を行う
			info.wrapMode = WrapMode.Once;
			
			
			//現在最初のアニメーションのみ利用可能
			break;
		}
	}
	
	/// <summary>
	/// アニメ開始
	/// </summary>
	public void PlayAnim()
	{
		if( null == m_Anim )return;
		
		//アクティブにする
		CommonFunc.SetActiveRecursively( this.gameObject, true );
		
		//アニメーション開始
		m_Anim.Play( m_AnimName );
	}
	
	void  Update()
	{
		//アニメーションが終了した場合は非アクティブ化
		if( IsAnimPlaying() == false ){
			CommonFunc.SetActiveRecursively( this.gameObject, false );
		}
	}
	
	/// <summary>
	/// アニメが再生中かを返す
	/// </summary>
	/// <returns>true:再生中 , false:再生終了</returns>
	public bool IsAnimPlaying()
	{
		if( null == m_Anim )return false;
		
		//WrapModeがClampForeverになっている場合は
		//アニメの再生状況に関わらずアニメの長さを計算して再生中かを判定する
		foreach( AnimationState info in m_Anim ){
			if( info.wrapMode == WrapMode.ClampForever ){
				if( info.length > info.time ){
					return true;
				}
				return false;
			}
		}
		
		//WrapModeがClampForever以外の場合は
		//公式の関数からアニメのステータスを判定する
		return m_Anim.IsPlaying( m_AnimName );
	}
}
