/*
 * Turns mouse presses on a tk2d button into a held-and-released state while fading a pressed
 * sprite in and out. Update runs a four-state cycle. A press that hits the normal sprite's
 * collider starts a fade-in, the button stays On while held, and release or invalidation starts a
 * fade-out back to Off. CheckOn is true while held and, if the release was over the button,
 * through the fade-out.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
	enum eState
	{
		Off,
		OffToOn,
		On,
		OnToOff,
	}
	
	public GameObject SpriteBtn_Nrml;
	public GameObject SpriteBtn_Push;
	public tk2dTextMesh TextMesh;
	public Camera GuiCam;

	private tk2dSprite m_2DSprite;
	
	private eState m_State = eState.Off;
	private float m_ChangeSec = 0.0f;
	private float m_CntFlt = 0.0f;
	private float m_PrevTime = 0.0f;
	private bool m_On = false;
	
	/// <summary>
	/// When false, new presses are ignored and a held button is released.
	/// </summary>
	private bool m_Valid = true;//有効フラグ
	//--------------------------------------------
	//			外部メソッド
	//--------------------------------------------
	//有効フラグのセットと取得
	public bool Valid
	{
		get
		{
			return m_Valid;
		}
		set
		{
			m_Valid = value;
		}
	}
	
	// テキストを設定
	public void SetText( string text )
	{
		if( TextMesh == null )
		{
			return;
		}
		
		TansakuUtil.ChangeTextMeshText( TextMesh, text );
	}
	
	// クリア
	public void Clear()
	{
		m_State = eState.Off;
	}
	
	// On検知
	public bool CheckOn()
	{
		return m_On;
	}
	
	void Start ()
	{
		//コライダーを持っていなかった場合は付属させる
		if( SpriteBtn_Nrml.GetComponent<Collider>() == null )
		{
			BoxCollider BoxClldr = SpriteBtn_Nrml.AddComponent<BoxCollider>();
			if( BoxClldr != null )
			{
				// Only the depth changes: halving and doubling leave x and y as they were, and z
				// becomes 0.2.
				Vector3 BoxScale = BoxClldr.size / 2.0f;
				BoxScale.z = 0.1f;	// Zは取得したサイズが0判定になってしまうので、0でない代入で凌ぐ
				BoxClldr.size = BoxScale * 2.0f ;		// Colliderのサイズ初期に持たせたかったけど、持ってないみたい
			}
		}
		
		// Also caches the pressed sprite whose alpha the fades change.
		SetPushOff();
	}
	
	void Update ()
	{
		switch( m_State )
		{
			// 待機状態
			case eState.Off :
				Exec_Off();
				break;
			
			// 待機状態から入力状態
			case eState.OffToOn :
				Exec_OffToOn();
				break;
			
			// 入力状態
			case eState.On :
				Exec_On();
				break;
			
			// 入力状態から待機状態
			case eState.OnToOff :
				Exec_OnToOff();
				break;
		}
	}
	
	void OnDisable()
	{
		SetPushOff();
	}

	private void Exec_Off()
	{
		m_On = false;
		
		// タッチダウンチェック
		if(GameInput.GetMouseButtonDown(0, GameInput.Layer.GAME) == false || m_Valid==false )
		{
			return;
		}
		
		if( CheckTap() == true )
		{
			// m_ChangeSec is never changed from 0, so the fade-in ends on the next frame in which
			// time advances.
			m_CntFlt = m_ChangeSec;
			if( SpriteBtn_Push != null )
			{
				CommonFunc.SetActive( SpriteBtn_Push, true );
			}
			m_PrevTime = Time.time;
			m_State = eState.OffToOn;
		}
	}
	
	private void Exec_OffToOn()
	{
		// Counts down by the Time.time difference since the previous frame.
		m_CntFlt -= (Time.time - m_PrevTime);
		m_PrevTime = Time.time;
		
		// カウンタ0
		if( m_CntFlt < 0.0f )
		{
			TansakuUtil.SetSpriteAlpha(m_2DSprite, 1.0f);
			if( SpriteBtn_Push != null )
			{
				CommonFunc.SetActive( SpriteBtn_Push, true );
			}
			m_State = eState.On;
		}
		else	// 演出
		{
			TansakuUtil.SetSpriteAlpha(m_2DSprite, 1.0f - (m_CntFlt/m_ChangeSec));
		}
	}
	
	private void Exec_On()
	{
		m_On = true;
		// アップ検知
		if( GameInput.GetMouseButtonUp(0, GameInput.Layer.GAME) == true ||
			GameInput.GetMouseButton(0, GameInput.Layer.GAME) == false ||
			m_Valid==false )
		{
			// A release counts as a tap only if the pointer is still over the button; CheckOn then
			// reports it until the fade-out ends.
			m_On = CheckTap();
			m_CntFlt = m_ChangeSec;
			m_PrevTime = Time.time;
			m_State = eState.OnToOff;
			
			if( SpriteBtn_Push != null )
			{
				CommonFunc.SetActive( SpriteBtn_Push, false );
			}
		}
	}
	
	private void Exec_OnToOff()
	{
		// m_PrevTime is not advanced here, so each frame subtracts the whole time since release.
		m_CntFlt -= (Time.time - m_PrevTime);
		
		// カウンタ0
		if( m_CntFlt < 0.0f )
		{
			TansakuUtil.SetSpriteAlpha(m_2DSprite, 0.0f);
			if( SpriteBtn_Push != null )
			{
				CommonFunc.SetActive( SpriteBtn_Push, false );
			}
			m_On = false;
			m_State = eState.Off;
		}
		else	// 演出
		{
			TansakuUtil.SetSpriteAlpha(m_2DSprite, m_CntFlt/m_ChangeSec);
		}
	}
	
	// 黙々ボタンにタッチ判定
	private bool CheckTap()
	{
		if( SpriteBtn_Nrml == null )
		{
			return false;
		}
		
		return TansakuUtil.CheckTap( SpriteBtn_Nrml.GetComponent<Collider>(), GuiCam );
	}
	
	/**リアクションボタン*/
	private void SetPushOff()
	{
		if( SpriteBtn_Push != null )
		{
			CommonFunc.SetActive( SpriteBtn_Push, false );
			// Looked up by type name; when there is no pressed sprite, m_2DSprite keeps its
			// previous value.
			m_2DSprite = SpriteBtn_Push.GetComponent("tk2dSprite") as tk2dSprite;
			if( m_2DSprite != null )
			{
				Color col = m_2DSprite.color;
				col.a = 0.0f;
				m_2DSprite.color = col;
			}
		}
		m_State = eState.Off;
		m_On = false;
	}
}
