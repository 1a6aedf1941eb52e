/*
 * Static front end to one shared CommonWindow message box. Awake creates the window from
 * Prefab_CommonWindow under this object unless a MsgWindowCtrl already exists, and OnDestroy
 * destroys it. Each static call forwards to that window. Without the window, a call does nothing
 * to it and returns false, null, -1 or eMode.None as its type requires.
 */
using UnityEngine;

public class WindowManage : MonoBehaviour
{
	/// <summary>
	/// These are the indices CheckBtnOn returns for the Yes/No pair, which SetText_YesNo and
	/// SetText_YesNoC build with Yes first.
	/// </summary>
	public const int BUTTON_YES = 0;
	public const int BUTTON_NO = 1;

	public CommonWindow Prefab_CommonWindow;

	public enum eMode
	{
		Normal,	// OKボタン不使用（一定時間で表示が落ちる）
		Button,	// OKボタン使用
		None = -1,
	};
	
	/// <summary>
	/// Static, so every WindowManage shares the window created by whichever one last woke without
	/// finding a MsgWindowCtrl.
	/// </summary>
	static private CommonWindow g_Inst = null;
	
	// テキストの設定
	static public bool SetText(string text)
	{
		if (g_Inst == null){ return false; }
		if (!g_Inst.Initialize(text)){ return false; }
		return true;
	}

	// OKボタン付き
	static public CommonWindow SetText_OK(string text, Camera guiCamera,bool isBig=false)
	{
		string[] arrayBtn = {
			AllText.GetString(AllText.CommonOK)
		};
		
		return SetText_TextBtn(text, arrayBtn, guiCamera, isBig);
	}
	
	// YESNOボタン付き
	static public CommonWindow SetText_YesNo(string text, Camera guiCamera, bool isBig=false)
	{
		string[] arrayBtn = {
			AllText.GetString(AllText.CommonYes),
			AllText.GetString(AllText.CommonNo),
		};

		return SetText_TextBtn(text, arrayBtn, guiCamera, isBig);
	}
	
	// とりあえず、ここからCommonWindow.csの機能を利用する。
	static public CommonWindow SetText_TextBtn(string text, string[] btnText, Camera guiCamera, bool isBig=false)
	{
		if (g_Inst == null){ return null; }
		// The window is moved to the world origin before each text-and-button setup.
		g_Inst.transform.position = Vector3.zero;
		
		// 呼び出し方や、テキストやボタンの内部処理が違うので、
		// テキストとボタン両方の呼び出しの中に記載する。
		if (!g_Inst.Initialize(text, btnText, guiCamera, isBig)){ return null; }
		
		return g_Inst;
	}
	
	// YESNOボタン付き C誘導エリアでの使用限定。
	static public bool SetText_YesNoC(string text, Camera guiCamera)
	{
		string[] arrayBtn = {};
		// The Yes/No order matches BUTTON_YES and BUTTON_NO.
		arrayBtn = new string[]{
			AllText.GetString(AllText.CommonYes),
			AllText.GetString(AllText.CommonNo),
		};

		if (g_Inst == null){ return false; }
		if (!g_Inst.InitializeYesNoC(text, arrayBtn, guiCamera)){ return false; }
		
		return true;
	}

	// メッセージウィンドウ表示要求
	// 引数：なし
	static public bool ReqOpen()
	{
		if (g_Inst == null){ return false; }
		return g_Inst.ReqOpen();
	}

	// メッセージウィンドウ消去要求
	// 引数：なし
	static public bool ReqClose()
	{
		if (g_Inst == null){ return false; }
		return g_Inst.ReqClose();
	}

	// YesNoボタン確定チェック
	// 戻り値：0: Yes, 1: No, -1: 未確定
	// 引数：なし
	static public int CheckBtnOn()
	{
		// The value comes straight from CommonWindow.GetPushedBtnIdx, documented above as 0 for
		// Yes, 1 for No and -1 while undecided.
		if (g_Inst == null){ return -1; }
		return g_Inst.GetPushedBtnIdx();
	}

	// 開いているかどうかを調べる
	// 引数なし
	static public bool CheckOpen()
	{
		if (g_Inst == null){ return false; }
		return g_Inst.isActive;
	}
	
	// ボタンを無効にする
	static public void SetButtonDisable(int index)
	{
		if (g_Inst == null){ return; }
		g_Inst.SetButtonDisable(index);
	}
	
	// モード取得
	static public eMode GetWindowMode()
	{
		if (g_Inst == null){ return eMode.None; }
		return g_Inst.GetMode();
	}

	// 最新ボタン押下値取得
	// 戻り値：index
	// 引数：なし
	static public int GetLatestPushedBtn()
	{
		if (g_Inst == null){ return -1; }
		return g_Inst.GetLatestPushedBtnIdx();
	}
	
	static public GameObject GetInstance()
	{	
		if (g_Inst == null){ return null; }
		return g_Inst.gameObject;
	}

	void Awake()
	{
		// If a MsgWindowCtrl already exists, no window is created here and g_Inst keeps whatever
		// value it had.
		MsgWindowCtrl msgCtrl = UnityEngine.Object.FindObjectOfType(typeof(MsgWindowCtrl))as MsgWindowCtrl;

		//「ぶつぶつエスケープ用メッセージ」オブジェクトが存在していないか?
		//※戻るボタンでゲームを終了するための仕組み用
		if(msgCtrl==null)
		{
			// Each WindowManage that finds no MsgWindowCtrl creates its own window and overwrites
			// g_Inst.
			g_Inst = Instantiate(Prefab_CommonWindow) as CommonWindow;
			g_Inst.transform.parent = transform;
		}
	}
	
	void OnDestroy()
	{
		// The field is not cleared, but Unity's null comparison treats the destroyed window as
		// null afterwards.
		if (null != g_Inst)
			Destroy (g_Inst.gameObject);
	}
};
