/*
 * Turns each object under this one whose name starts with "Btn_" into a CommonUIButton and
 * dispatches its presses to callbacks keyed by name. Start runs Init on this object with
 * GuiCamera, which walks the hierarchy and builds one ButtonItem per button. Update then calls
 * Exec every frame; Exec updates each button, hit-tests them in list order and invokes at most one
 * callback. Callbacks are attached afterwards by button name or to all buttons, and the lookups
 * search by that same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EasyButton : MonoBehaviour {
	// 外部から指定するもの
	public Camera GuiCamera;		// GUIカメラ

	// 個別変数
	private const string g_Keyword_Button = "Btn_";
	private const string g_Keyword_Push = "_Push";
	private const string g_Keyword_Unpush = "_Unpush";

	// 内部変数
	private GameObject m_RootObject = null;
	private Camera m_GUICamera = null;
	private List<ButtonItem> m_ButtonList = null;
	private bool m_IsPush = false;

	/// <summary>
	/// Pairs a button's object name with its CommonUIButton and an optional callback. The name is
	/// the key for every lookup and is also the argument passed to the callback.
	/// </summary>
	private class ButtonItem {
		public string						m_Name = null;
		public GameObject					m_Object = null;
		public CommonUIButton				m_Button = null;
		public Callback_Pushed				m_Pushed = null;
		public ButtonItem(string name, GameObject obj) {
			m_Name = name;
			m_Object = obj;
			m_Button = new CommonUIButton();
			m_Pushed = null;
		}
		~ButtonItem() {
			m_Pushed = null;
			m_Button = null;
			m_Object = null;
			m_Name = null;
		}
		public override string ToString() {
			return string.Format("<ButtonItem> m_Name[{0}], m_Button[{1}], m_Pushed_Func[{2}]", m_Name, m_Button, (m_Pushed == null ? "null" : m_Pushed.ToString()));
		}
	}

	void Start() {
		// 初期化
		Init(gameObject.transform.gameObject, GuiCamera);
	}

	/// <summary>
	/// Keeps this frame's press result for CheckPushed.
	/// </summary>
	void Update() {
		// 実行
		m_IsPush = Exec(Time.deltaTime);
	}

	// 初期化
	public bool Init(GameObject rootObject, Camera guiCamera) {
		// On failure the button list stays null, which CheckInit reports.
		if ((null == rootObject) || (null == guiCamera)) {
			return false;
		}

		m_RootObject = rootObject;
		m_GUICamera = guiCamera;

		m_ButtonList = new List<ButtonItem>();
		if (null == m_ButtonList) {
			return false;
		}

		SearchButton(m_RootObject);
		return	true;
	}

	// 実行
	public bool Exec(float dt) {
		bool is_push = false;
		foreach (ButtonItem bit in m_ButtonList) {
			if (null == bit.m_Button) {
				continue;
			}
			bit.m_Button.Exec(dt);
			// After the first hit, later buttons still get Exec but are not hit-tested. At most
			// one callback fires per frame, and the button found earlier in the scan wins.
			if (is_push) {
				continue;
			}
			if (false == (is_push = bit.m_Button.HitCheck(false))) {
				continue;			// ヒットしていないので何もしない。
			}
			if (null == bit.m_Pushed) {
				continue;			// 関数アドレスが登録されていない。
			}
			bit.m_Pushed(bit.m_Name);		// 関数呼び出し 引数指定あり
		}

		return	is_push;
	}

	// 初期化チェック
	public bool CheckInit() {
		return	!(null == m_ButtonList);
	}

	// ボタン押下チェック
	public bool CheckPushed() {
		return	m_IsPush;
	}

	// デリゲートの登録
	public bool EntryDelegate(string btn_name, Callback_Pushed func) {
		if (null == btn_name) {
			return	false;
		}
		foreach (ButtonItem bit in m_ButtonList) {
			// Only the first button with this name is changed. Passing a null func clears its
			// callback.
			if (btn_name == bit.m_Name) {
				bit.m_Pushed = func;
				return	true;
			}
		}
		return	false;
	}

	// 全てのボタンにデリゲートの登録
	public void EntryDelegate(Callback_Pushed func) {
		if (null == func) {
			return;
		}
		// Overwrites any callback that was set earlier by name.
		foreach (ButtonItem bit in m_ButtonList) {
			bit.m_Pushed = func;
		}
	}

	// デリゲートの解除
	public void ReleaseDelegate(string btn_name) {
		if (null == btn_name) {
			return;
		}
		foreach (ButtonItem bit in m_ButtonList) {
			if (btn_name == bit.m_Name) {
				bit.m_Pushed = null;
				return;		// 特定のボタンが見つかったら抜ける
			}
		}
	}

	// ボタン取得
	public CommonUIButton GetCommonUIButton(string btn_name) {
		if (null == btn_name) {
			return null;
		}
		foreach (ButtonItem bit in m_ButtonList) {
			if (btn_name == bit.m_Name) {
				return	bit.m_Button;
			}
		}
		return	null;
	}

	// オブジェクト取得
	public GameObject GetObject(string btn_name) {
		if (null == btn_name) {
			return null;
		}
		foreach (ButtonItem bit in m_ButtonList) {
			if (btn_name == bit.m_Name) {
				return	bit.m_Object;
			}
		}
		return	null;
	}

	// ボタン検索
	private void SearchButton(GameObject obj) {
		if (null == obj) {
			return;
		}
		string object_name = obj.name;
		// A matching object becomes a button and its children are not searched, so nested "Btn_"
		// objects under it are ignored.
		if (object_name.StartsWith(g_Keyword_Button)) {
			CreateButton(object_name, obj);
			return;
		}

		foreach (Transform t in obj.transform) {
			SearchButton(t.gameObject);
		}
	}

	// 生成
	private void CreateButton(string root_name, GameObject root_obj) {
		List<GameObject> push_objs = new List<GameObject>();
		List<GameObject> unpush_objs = new List<GameObject>();
		
		// 直属の子しか見ない。
		foreach (Transform t in root_obj.transform) {
			GameObject c = t.gameObject;
			// Uses Unity's object truth test, which skips children that have been destroyed.
			if (false == c) {
				continue;
			}
			string c_name = c.name;
			if (c_name.EndsWith(g_Keyword_Push)) {			// ＊＊．．．＿Push で終わっているか。
				push_objs.Add(c);
				continue;
			}
			if (c_name.EndsWith(g_Keyword_Unpush)) {		// ＊＊．．．＿Unpush で終わっているか。
				unpush_objs.Add(c);
				continue;
			}
		}
		
		// An object without a "_Push" child is logged and not registered, so no callback can be
		// attached to it.
		if (0 == push_objs.Count) {
			Util.Log("Nothing \"_Push\" node from "+root_name);
			return;
		}

		ButtonItem bit = new ButtonItem(root_name, root_obj);
		
		bool is_ok = false;
		GameObject[] push_arr = push_objs.ToArray();
		// With no "_Unpush" child the button is a Flash button. Otherwise it is a FlipFlop button
		// that uses only the first "_Unpush" child; all "_Push" children are passed in either
		// case.
		if (0 >= unpush_objs.Count) {		// ボタン動作タイプ判定（点滅・OnOff）
			is_ok = bit.m_Button.Create(m_GUICamera, null, push_arr, root_obj, CommonUIButton.eType.Flash);
		} else {
			GameObject[] unpush_arr = unpush_objs.ToArray();
			is_ok = bit.m_Button.Create(m_GUICamera, unpush_arr[0], push_arr, root_obj, CommonUIButton.eType.FlipFlop);
		}
		// A failed Create is logged and the item is dropped, so lookups by this name return null.
		if (is_ok) {
			m_ButtonList.Add(bit);
		} else {
			Util.LogError("CommonUIButton Create Failed by "+root_name);
		}
	}

	// Delegate
	public delegate void Callback_Pushed(string btn_name);
}
