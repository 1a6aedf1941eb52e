/*
 * Static front end for the result screen. Start instantiates PrefabResult under this object, keeps
 * its ResultCtrl in a static field and hands it the monster transform, and every static method
 * forwards to that single instance. Each forwarder returns false, null or does nothing when no
 * instance exists, and OnDestroy destroys the instance and clears the field.
 */
using UnityEngine;

public class ResultManage : MonoBehaviour {

	public GameObject PrefabResult;	//公開パラメータ
	public Transform MonsterSetTrans;

	/// <summary>
	/// Shared by all static calls; replaced on each Start and cleared in OnDestroy.
	/// </summary>
	private static ResultCtrl g_ResultCtrl = null;

	/// <summary>
	/// 状態初期化.
	/// </summary>
	public static bool InitVal()
	{
		// Uses the party's current HP as the gauge start.
		return ResultManage.InitVal( UserStatus.gameInfo.PartyStatus.now.HP );
	}

	/// <summary>
	/// 状態初期化.終了時使用
	/// </summary>
	public static bool InitVal(int startHP)
	{
		if (g_ResultCtrl == null) return false;
		return g_ResultCtrl.InitVal(startHP);
	}

	public static bool ReqOpen( int resultHP, LevelUpInfo levelUpInfo, bool foodOn = true ) {
		if ( g_ResultCtrl == null ) return false;
		// The arguments reach Open in a different order than ReqOpen takes them; returns true
		// whenever an instance exists, whatever Open does.
		g_ResultCtrl.Open( foodOn, levelUpInfo, resultHP );
		return true;
	}

	// 終了要求できるかをチェック
	public static bool CheckClose()
	{
		if (g_ResultCtrl == null) return false;
		return g_ResultCtrl.CheckClose();
	}
	
	// 「褒める」ボタンを有効にするか
	public static void SetDispFlag_BtnGoodJob(bool btnGJ)
	{
		if (g_ResultCtrl == null) return;
		g_ResultCtrl.DispFlag_BtnGoodJob = btnGJ;
	}

	// プレイズボタンを出してOKかどうか
	public static void SetDispFlag_BtnPraise(bool btnPraise)
	{
		if (g_ResultCtrl == null) return;
		g_ResultCtrl.DispFlag_BtnPraise = btnPraise;
	}

	// 入力許可フラグ
	public static void SetEnableFlag_Input(bool flag)
	{
		if (g_ResultCtrl == null) return;
		g_ResultCtrl.EnableFlag_Input = flag;
	}

	// GUIカメラ取得
	public static Camera GetGUICamera()
	{
		if (g_ResultCtrl == null) return null;
		return g_ResultCtrl.GetGuiCamera();
	}


	//先生ウィンドウ用設置位置取得
	public static Vector3 GetMentorWindowSetPos(Vector3 localPos){

		//カメラの基礎座標
		Camera cam = GetGUICamera();
		if(cam == null) return Vector3.zero;
		// Offsets the local position by the GUI camera's world position and moves it 4 units along
		// z; for example (1, 2, 0) with the camera at (0, 0, -10) gives (1, 2, -6).
		Vector3 p = localPos + cam.transform.position;
		p.z += 4.0f;

		return p;
	}

	/// <summary>
	/// 作成した「エサを与える」画面が開いているか
	/// </summary>
	public static bool isOpenFoodSelect
	{
		// Returns false when no instance exists.
		get { return g_ResultCtrl != null && g_ResultCtrl.isOpenFoodSelect; }
	}

	//プレイズ表示の更新
	public static void UpdatePraiseButtonDisp(){
		if(g_ResultCtrl == null)return;
		g_ResultCtrl.UpdatePraiseButtonDisp();
	}
	
	//「褒める」ボタンチュートリアル矢印
	public static void SetArrowGoodJob()
	{
		if(g_ResultCtrl == null) return;
		g_ResultCtrl.SetArrowGoodJob();
	}

	//「エサを与える」ボタンチュートリアル矢印
	public static void SetArrowFood()
	{
		if(g_ResultCtrl == null) return;
		g_ResultCtrl.SetArrowFood();
	}

	/// <summary>
	/// プレイズを狙えるかどうか。条件は現在値 >=　最大値
	/// </summary>
	/// <returns></returns>
	public static bool CheckState_PraiseSelect(){
		if(g_ResultCtrl == null) return false;
		return g_ResultCtrl.CheckState_PraiseSelect();
	}

	/// <summary>
	/// 褒めることが出来るか
	/// </summary>
	public static bool CheckState_GoodJob(){
		if(g_ResultCtrl == null) return false;
		return g_ResultCtrl.CheckState_GoodJob();
	}

	/// <summary>
	/// レイアウトインスタンス取得
	/// </summary>
	public static GameObject GetLayoutInst(){
		if(g_ResultCtrl == null) return null;
		return g_ResultCtrl.GetLayoutInst();
	}

	// Use this for initialization
	void Start () {
		// Destroys the previous instance and any ResultCtrl found in the scene before
		// instantiating a new one.
		if (g_ResultCtrl != null)
		{
			GameObject.Destroy(g_ResultCtrl.gameObject);
		}
		ResultCtrl find = Object.FindObjectOfType( typeof ( ResultCtrl ) ) as ResultCtrl;
		if ( find != null )
		{
			GameObject.Destroy( find.gameObject );
		}
		GameObject layer = Instantiate(PrefabResult) as GameObject;
		if (layer == null) return;
		layer.transform.parent = this.transform;
		layer.transform.localPosition = new Vector3 ( 0, 0, 0 );
		
		// Looked up by type name; if the prefab has no ResultCtrl the field is null, Initialize
		// fails and the instance is destroyed.
		g_ResultCtrl = layer.GetComponent("ResultCtrl") as ResultCtrl;

		if ( !Initialize() )
		{
			GameObject.Destroy(layer);
			return;
		}
	}

	void OnDestroy() {
		if ( g_ResultCtrl )
		{
			GameObject.Destroy( g_ResultCtrl.gameObject );
		}
		g_ResultCtrl = null;
	}

	// ★初期化処理
	bool Initialize()
	{
		if (g_ResultCtrl == null) return false;
		g_ResultCtrl.ResultModelTrans = MonsterSetTrans;
		return true;
	}
}
