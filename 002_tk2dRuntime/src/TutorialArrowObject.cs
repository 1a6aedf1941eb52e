/*
 * A per-instance tutorial arrow, unlike the static singleton. It hides itself in Awake. On
 * reparents the arrow under a target, either the child "Tutorial_Arrow00" or the object itself.
 * The arrow is placed at defPos with no rotation, so the hierarchy moves it along with the target
 * without any per-frame code. OldOn instead copies the target's world position once, takes z from
 * the GUI camera when one is set, applies a z rotation, and then shows the arrow.
 */
using UnityEngine;

// チュートリアルの矢印オブジェクト
public class TutorialArrowObject : MonoBehaviour {
	
	public GameObject arrowObj;
	
	Camera m_GUICamera = null;
	float m_CameraZOffset = 0.1f;
	UnityEngine.Vector3 m_DefPos = new UnityEngine.Vector3( 0.0f, 0.0f, -10.0f );
	
	public Camera guiCamera {
		get{ return m_GUICamera; }
		set{ m_GUICamera = value; }
	}
	public float cameraZOffset {
		get{ return m_CameraZOffset; }
		set{ m_CameraZOffset = value; }
	}
	public UnityEngine.Vector3 defPos {
		get{ return m_DefPos; }
		set{ m_DefPos = value; }
	}
		
	// 表示しているのか
	public bool isEnable { get {
			return CommonFunc.IsActive(gameObject); } }

	// 大きさを変える時
	public Vector3 arrowScale {
		get{ return transform.localScale; }
		set{ transform.localScale = value; }
	}
		
	/// <summary>
	/// オブジェクトの生成。
	/// </summary>
	void Awake () {
		Off ();
	}
	
	/// <summary>
	/// チュートリアル矢印オン。
	/// </summary>
	public void On( GameObject obj, string child_name = null ){
		if( null == obj ) {
			return ;
		}
		Transform t = GetParent( obj, child_name );

		transform.parent 		= t;
		// After reparenting, defPos is relative to the target. The default (0,0,-10) moves the
		// arrow 10 units along -z from it.
		transform.localPosition = defPos;
		transform.localRotation = Quaternion.identity;
		
		CommonFunc.SetActiveRecursively( this.gameObject, true );
	}

	/// <summary>
	/// チュートリアル矢印オン。
	/// </summary>
	public void OldOn( GameObject obj, string child_name = null, float RotZ = 0.0f ){
		if( null == obj ) {
			return ;
		}		

		Transform t = GetParent( obj, child_name );
		Vector3 pos = t.transform.position;

		// 位置を変える
		if( null != guiCamera ) {	// カメラがあればいい感じに位置を変えます
			pos.z = guiCamera.transform.position.z + cameraZOffset;
		}
		else {	// 0で
			pos.z = 0.0f;
		}
		
		// The world position is written as a local position, relative to whatever parent the arrow
		// currently has. Without a camera, z falls to 0.
		transform.localPosition = pos;
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, RotZ);
		
		// オブジェクト表示
		CommonFunc.SetActiveRecursively( this.gameObject, true );
	}

	//　矢印の位置をセットするオブジェクトを取得
	private Transform GetParent(GameObject obj, string child_name = null) {
		Transform t = obj.transform;
		
		// 子供の名前を探す
		if ( null == child_name ) {
			child_name = "Tutorial_Arrow00";
		}
		GameObject c_obj = CommonFunc.SearchChild( obj, child_name );
		if( null != c_obj ) {
			t = c_obj.transform;
		}
		
		return t;
	}

	/// <summary>
	/// チュートリアル矢印オフ。
	/// </summary>
	public void Off(){
		// オブジェクト非表示
		CommonFunc.SetActiveRecursively( this.gameObject, false );
	}
}
