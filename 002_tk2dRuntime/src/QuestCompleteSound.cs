/*
 * Loads the quest-complete sound bank from an asset bundle and lets other code play its effects
 * through the static PlaySE. The first instance becomes the singleton. Start queues the bundle
 * load, and Update polls each frame until the prefab is ready; it then instantiates the prefab's
 * SoundManager, loads the SE bank and sets the static load flag. Until that happens, PlaySE does
 * nothing.
 */
using UnityEngine;

/// <summary>
/// サウンドマネージャラッパー
/// 管理が難しくなるのでシーン間でなるべく使用しないようにしてください
/// </summary>
public class QuestCompleteSound : MonoBehaviour {
	public enum eSE
	{
		Complete,
		RankUp,
	} 
	public enum eSoundBank
	{
		SE,
	}
	
	//------------------------------------------------------------------------------		
	public static void PlaySE( eSE se )
	{
		PlayCore( (int)eSoundBank.SE, (int)se );
	}
	public static bool isLoadEnd() { return m_LoadEnd; }
	//------------------------------------------------------------------------------
	// 以下privateメンバー
	//------------------------------------------------------------------------------
	private SoundManager	m_Snd     	= null;
	private static bool		m_LoadEnd	= false;
	/// <summary>
	/// Handle returned by AddLoadData; -1 means no load is pending, which stops Update's polling.
	/// </summary>
	private int m_LoadID    = -1;
	
	//------------------------------------------------------------------------------
	// シングルトン	
	//------------------------------------------------------------------------------
	private static QuestCompleteSound s_Instance=null;
	//------------------------------------------------------------------------------
	/// <summary>
	/// Awake this instance.
	/// インスタンス参照を更新します
	/// 他の場所で使用する場合はDEFINEで制御できるようにしてください
	/// </summary>
	void Awake()
	{	
		if( s_Instance != null ){
			// A second instance removes its own object, so only one sound bank is loaded.
			Destroy( gameObject );
		}else{
			s_Instance = this;
			//シーン切り替え、最初に画面遷移があるのでここでは常駐化はしない
		}
	}
	//------------------------------------------------------------------------------
	void Start () 
	{
		string bankPath = "Sound/Adv/SoundManage_QuestComplete.asb";
		m_LoadID        = AssetBundleManager_Local.instance.AddLoadData( bankPath, true );
		m_LoadEnd       = false;
	}
	//------------------------------------------------------------------------------
	void OnDestroy( )
	{
		if( m_Snd ) {
			// Unloads the bank when this object is destroyed; clearing the singleton afterwards
			// turns PlaySE into a no-op.
			m_Snd.UnLoadAll();
		}
		s_Instance	= null;
	}
	//------------------------------------------------------------------------------
	void Update()
	{
		if( m_LoadID < 0 ) {
			return;
		}
		GameObject	prefab	= AssetBundleManager_Local.instance.GetPrefab( m_LoadID );
		// The bundle is not ready yet, so the same handle is checked again next frame.
		if( !prefab ){
			return ;
		}
		GameObject obj 	= GameObject.Instantiate( prefab ) as GameObject;
		if( !obj ) {
			return;
		}
		m_Snd	= obj.GetComponent<SoundManager>();
		if( !m_Snd ) { 
			return ;
		}
		// 親の下に配置
		m_Snd.transform.parent	= transform;
		// 再生に必要なパラメータを設定
		m_Snd.Init();
		// データをロード
		m_Snd.Load((int)eSoundBank.SE );
		// Clearing the handle makes later Update calls return at the first check, so after a
		// successful setup the bank is not instantiated again.
		m_LoadID	= -1;
		// ロード完了準備
		m_LoadEnd	= true;
	}
	//------------------------------------------------------------------------------
	private static void PlayCore( int type , int se )
	{
		if( null == s_Instance) {
			return ;
		}
		if( null == s_Instance.m_Snd ) {
			return ;
		}
		s_Instance.m_Snd.PlaySE( type , se );
	}
}
