/*
 * Builds a pair of children from two prefabs, one holding KeijibanKakiko and one holding
 * KeijibanListManager, and fetches entries for an owner id into the list. Make must run first,
 * since Update and Req use the instances and the owner id it sets. Each frame, Update re-requests
 * when KeijibanKakiko's IsKakiko flag is set and blocks HomeOtherMenu input while its keyboard is
 * open. A request still pending is cancelled in OnDestroy.
 */
using UnityEngine;

public class KeijibanHone : MonoBehaviour
{
	public GameObject Kakiko		= null;
	public GameObject ListManager	= null;

	public GameObject mKakiko		= null;
	public GameObject mListManager	= null;

	public Camera mKeijibanCam		= null;
	public Camera mWindowCam		= null;

	private GameObject m_OtherHome	= null;

	private int m_OwnerID			= 0;
	/// <summary>
	/// True from Req until the callback runs; OnDestroy uses it to cancel a request still in
	/// flight.
	/// </summary>
	private bool m_WaitCallback		= false;

	//キーボードを使えるようにする
	public void KeyEnable()
	{
		if( null != mKakiko )
			mKakiko.GetComponent<KeijibanKakiko>().KeyEnable();

		if( null != mListManager )
			mListManager.GetComponent<KeijibanListManager>().KeyEnable();
	}
	//キーボードを使えないようにする
	public void KeyDisable()
	{
		if( null != mKakiko )
			mKakiko.GetComponent<KeijibanKakiko>().KeyDisable();

		if( null != mListManager )
			mListManager.GetComponent<KeijibanListManager>().KeyDisable();
	}

	//! true = キーボードOpenの場合
	public bool IsOpen()
	{
		if( null == mKakiko )
			return false;

		return mKakiko.GetComponent<KeijibanKakiko>().IsKeyboard();
	}

	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if(   mKakiko != null
		   && mKakiko.GetComponent<KeijibanKakiko>().IsKakiko() == true )
		{
			// Clears the flag before requesting, so one set flag causes one refresh.
			mKakiko.GetComponent<KeijibanKakiko>().ClrKakiko();

			Req( m_OwnerID );
		}

		// Menu input is enabled only while the keyboard is closed.
		if( mKakiko.GetComponent<KeijibanKakiko>().IsKeyboard() == false )
			m_OtherHome.GetComponent<HomeOtherMenu>().SetMenuInputEnable(true);
		else
			m_OtherHome.GetComponent<HomeOtherMenu>().SetMenuInputEnable(false);

	}

	// 作成
	public void Make( int owner_id, Camera guicam, GameObject otherhome )
	{
		m_OwnerID			= owner_id;
		m_OtherHome			= otherhome;
		mKeijibanCam		= guicam;

		mKakiko				= GameObject.Instantiate( Kakiko ) as GameObject;
		mListManager		= GameObject.Instantiate( ListManager ) as GameObject;

		mKakiko.transform.parent     = this.gameObject.transform;
		mListManager.transform.parent = this.gameObject.transform;
		mListManager.GetComponent<KeijibanListManager>().SetCamDepth( -0.1f );

		KeijibanKakiko kakiko = mKakiko.GetComponent<KeijibanKakiko>();
		
		if( null != kakiko )
		{
			kakiko.SetCamera( mKeijibanCam, mWindowCam );
			kakiko.SetPosition( new Vector3( 0.0f , 0.0f , 0.0f ) );

			kakiko.ownerId = owner_id;	// 持ち主ID設定

			kakiko.Home();
		}

		// Keeps the window camera's world x and z but sets its local y to 0.5.
		mWindowCam.transform.localPosition = new Vector3( mWindowCam.transform.position.x, 0.500f, mWindowCam.transform.position.z );

		KeijibanListManager		manager = mListManager.GetComponent<KeijibanListManager>();
		manager.Cam = mWindowCam;
		manager.GuiCam = mKeijibanCam;
		manager.Make( 2, new Vector3( 0.0f, -0.158f, -0.200f ) );
		manager.SetCamePos( 0.075f );
		manager.SetReverseArrangement();
		
		manager.BatMake();
		
		// First fetch, run once both children are set up.
		Req( owner_id );
	}
	
	// データ要求
	public void Req( int owner_id )
	{
		// The indicator stays on until CallbackGetEntriesEnd, which also passes the data to the
		// list manager.
		CircleIndicator.SetEnable( true );
		
		// 掲示板情報を請求
		MobageMessageBox.GetEntries( owner_id, 0, 2, CallbackGetEntriesEnd );
		m_WaitCallback = true;
	}
	
	// 掲示板情報請求終了時のコールバック
	private void CallbackGetEntriesEnd( MobageMessageBox.Data data )
	{
		m_WaitCallback = false;
		
		CircleIndicator.SetEnable( false );
		
		KeijibanListManager manager = mListManager.GetComponent< KeijibanListManager >();
		manager.SetEntry( data, 1 );
	}
	
	void OnDestroy()
	{
		// Turns off the indicator Req enabled and cancels the pending request.
		if( m_WaitCallback ){
			CircleIndicator.SetEnable( false );
			MobageMessageBox.CancelRequest();
			m_WaitCallback = false;
		}
	}	
}
