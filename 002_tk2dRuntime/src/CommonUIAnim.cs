/*
 * Plays one of the object's animation clips by index, either normally or as a one-shot that hides
 * the object tree when the clip ends. Init, run from Awake, stores the Animation component and the
 * list of its state names, which PlayAnim indexes with AnimNo.
 */
using UnityEngine;
using System.Collections;

public class CommonUIAnim : MonoBehaviour
{
	public enum ANIM_NAME
	{
		AN_FLASH,
	}

	private string[]		m_AnimName;
	private Animation		m_Anim = null;
	private bool 			m_OneShotEnd = false;
	private int 			m_AnimNo = 0;
	private bool 			m_AnimLoop = false;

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
		
		System.Collections.ArrayList array = new System.Collections.ArrayList();
		foreach( AnimationState info in m_Anim )
		{
			array.Add( info.name );
		}
		// The array keeps the component's state order, so AnimNo 0 is the first state enumerated.
		m_AnimName = (string[])array.ToArray( typeof( string ) );
	}
	
	/// <summary>
	/// ワンショットアニメ開始
	/// </summary>
	public void PlayAnimOneShot( int AnimNo, bool Loop )
	{
		PlayAnim( AnimNo, Loop );
		// Set after PlayAnim because PlayAnim clears it; a later plain PlayAnim therefore cancels
		// the automatic hiding.
		m_OneShotEnd = true;
	}
	
	/// <summary>
	/// アニメ開始
	/// </summary>
	public void PlayAnim( int AnimNo, bool Loop = false )
	{
		if( m_AnimName.Length <= AnimNo )return;
		if( null == m_Anim )return;
		
		m_OneShotEnd = false;
		m_AnimNo = AnimNo;
		m_AnimLoop = Loop;
		
		if( m_AnimLoop ){
			m_Anim.wrapMode = WrapMode.Loop;
		}else{
			m_Anim.wrapMode = WrapMode.Once;
		}
		
		// Stop resets all states, so the chosen clip starts from the beginning.
		m_Anim.Stop();
		//アニメーション開始
		m_Anim.Play( m_AnimName[ m_AnimNo ] );
	}
	
	public void Sample()
	{
		m_Anim.Sample();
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
		return m_Anim.IsPlaying( m_AnimName[ m_AnimNo ] );
	}
	
	void Update()
	{
		//ワンショットアニメーションが終了した場合は非アクティブ化
		if( m_OneShotEnd == false )return;
			
		// Deactivation also stops this Update until the object is shown again.
		if( IsAnimPlaying() == false ){
			CommonFunc.SetActiveRecursively( this.gameObject, false );
		}
	}
}
