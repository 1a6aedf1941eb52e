/*
 * Keeps one shared tutorial arrow and exposes it only through static members. Awake keeps the
 * first instance whose arrowObj is set, hides it and keeps it across scene loads. Awake destroys
 * any later instance. On picks a target, either the named child or the object itself, shows the
 * arrow and records the target. LateUpdate then places the arrow on that target every frame until
 * Off hides the arrow and drops the target. Each static member does nothing, or returns a default,
 * while no instance exists.
 */
using UnityEngine;

// シングルトンにしたチュートリアルの矢印
public class TutorialArrow : MonoBehaviour {
	public GameObject arrowObj;
	static TutorialArrow sInst = null;
	
	Camera m_GUICamera = null;
	float m_CameraZOffset = 0.1f;
	/// <summary>
	/// The default offset added to the target's position. Its z of -10 moves the arrow along -z,
	/// away from the target's depth.
	/// </summary>
	static Vector3 DEF_POS = new Vector3( 0.0f, 0.0f, -10.0f );
	UnityEngine.Vector3 m_DefPos = DEF_POS;
	
	public static Camera guiCamera {
		get{ return (null==sInst)?(null):(sInst.m_GUICamera); }
		set{ if( null == sInst ){ return ; } sInst.m_GUICamera = value; }
	}
	public static float cameraZOffset {
		get{ return (null==sInst)?(0.0f):(sInst.m_CameraZOffset); }
		set{ if( null == sInst ){ return ; } sInst.m_CameraZOffset = value; }
	}
	public static Vector3 defPos {
		get{ return (null==sInst)?(DEF_POS):(sInst.m_DefPos); }
		set{ if( null == sInst ){ return ; } sInst.m_DefPos = value; }
	}
	
	// 表示しているのか
	public static bool isEnable { get {
			return (null==sInst)?(false):(CommonFunc.IsActive(sInst.gameObject)); } }
	// 大きさを変える時
	public static Vector3 arrowScale {
		get{ return (null==sInst)?(new Vector3(1.0f, 1.0f, 1.0f)):(sInst.transform.localScale); }
		set{ if( null == sInst ){ return ; } sInst.transform.localScale = value; }
	}

	/// <summary>
	/// オブジェクトの生成。
	/// </summary>
	void Awake () {
		// An instance without arrowObj destroys itself before any singleton check, so it can never
		// become the shared arrow.
		if( null == arrowObj ) {
			Util.Log ("Arrow Objct Is NULL!!!");
			Destroy( this.gameObject );
			return ;
		}
		
		if ( null == sInst ) {
			sInst = this;
			CommonFunc.SetActiveRecursively( this.gameObject, false );
			DontDestroyOnLoad( this ); // シーンまたがり防止
		}
		else {	// 既にインスタンスは存在してるから消去
			Destroy( this.gameObject );
		}
	}
	
	/// <summary>
	/// チュートリアル矢印オン。
	/// </summary>
	public static void On( GameObject obj, string child_name = null ){
		if( null == sInst ){ return ; }
		if( null == obj ) {
			return ;
		}
		Transform t = obj.transform;
		
		// 子供の名前を探す
		if ( null == child_name ) {
			// When the child "Tutorial_Arrow00" is missing, the arrow follows obj itself.
			child_name = "Tutorial_Arrow00";
		}
		Util.Log("ChildName = " + child_name);
		GameObject c_obj = CommonFunc.SearchChild( obj, child_name );
		if( null != c_obj ) {
			Util.Log("child_name OK!!!");
			t = c_obj.transform;
		}
		else {
			Util.Log("child_name NG!!!");
		}

		// 位置を変える。親オブジェクトの位置もちゃんと考慮するのであった
		sInst.SetParent( t );
		
		// オブジェクト表示
		CommonFunc.SetActiveRecursively( sInst.gameObject, true );
		// The rotation set here is overwritten straight away, because UpdateTransform copies the
		// target's rotation.
		sInst.transform.localRotation = Quaternion.identity;	// 回転はリセットする

		// 位置をセット
		sInst.UpdateTransform();
	}

	/// <summary>
	/// チュートリアル矢印オン。
	/// </summary>
	public static void OldOn( GameObject obj, string child_name = null, float RotZ = 0.0f ){
		if( null == sInst ){ return ; }
		if( null == obj ) {
			return ;
		}		
		// Places the arrow once, without a follow target. z comes from the GUI camera, for example
		// camera z -10 plus an offset of 0.1 gives -9.9. m_Parent is not cleared here. If an
		// earlier On set a target, LateUpdate keeps moving the arrow back onto it.
		Vector3 pos = obj.transform.position;
		
		// 子供の名前を探す
		if ( null == child_name ) {
			child_name = "Tutorial_Arrow00";
		}
		Util.Log("ChildName = " + child_name);
		GameObject c_obj = CommonFunc.SearchChild( obj, child_name );
		if( null != c_obj ) {
			Util.Log("child_name OK!!!");
			pos = c_obj.transform.position;
		}
		else {
			Util.Log("child_name NG!!!");
		}
		
		// 位置を変える
		if( null != guiCamera ) {	// カメラがあればいい感じに位置を変えます
			pos.z = guiCamera.transform.position.z + cameraZOffset;
		}
		else {	// 0で
			pos.z = 0.0f;
		}
		
		sInst.transform.localPosition = pos;

		// 回転
		sInst.transform.rotation = Quaternion.Euler(0.0f, 0.0f, RotZ);

		// オブジェクト表示
		CommonFunc.SetActiveRecursively( sInst.gameObject, true );
	}

	/// <summary>
	/// ローカルポジション完全クリア
	/// </summary>
	public static void LocalPosClear() {
		if( null == sInst ) {
			return ;
		}

		// World position is zeroed first. Then the local positions of the arrow and all its
		// descendants are zeroed recursively.
		sInst.transform.position = Vector3.zero;
		LocalPosClearCore( sInst.gameObject );
	}
	private static void LocalPosClearCore( GameObject Obj ) {
		Obj.transform.localPosition = Vector3.zero;
		
		foreach( Transform t in Obj.transform ) {
			LocalPosClearCore( t.gameObject );
		}
	}
	
	
	/// <summary>
	/// チュートリアル矢印オフ。
	/// </summary>
	public static void Off(){
		if( null == sInst ){ return ; }
		
		// オブジェクト非表示
		CommonFunc.SetActiveRecursively( sInst.gameObject, false );
		// Clearing the target stops LateUpdate from moving the hidden arrow.
		sInst.m_Parent = null;
	}
	
	/// <summary>
	/// 削除する
	/// </summary>
	public static void Delete() {
		if( null == sInst ) { return ; }
		Destroy( sInst.gameObject );
		// The static reference is cleared, so a later instance can become the shared arrow in its
		// Awake.
		sInst = null;
	}

	/// <summary>
	/// LateUpdate系の関数。UpdateはUIの後に動かんようや
	/// </summary>
	void LateUpdate() {
		// The arrow is placed in LateUpdate so that it reads the target's position after the
		// frame's Update calls have moved it.
		UpdateTransform();
	}
	
	private Transform m_Parent;
	/// <summary>
	/// 親の位置をセットする
	/// </summary>
	void SetParent( Transform obj ) { m_Parent = obj; }
	/// <summary>
	///　親がいれば追従させる ※LateUpdateの中で処理すること！！
	/// </summary>
	private void UpdateTransform() {
		if( null == m_Parent ) { return ; }
		
		// The target's world position plus defPos is written as a local position. For example, a
		// target at (1,2,0) with defPos (0,0,-10) gives (1,2,-10). The target's world rotation is
		// copied as well.
		transform.localPosition = m_Parent.position + defPos;
		transform.rotation 		= m_Parent.rotation;
	}
	
}
