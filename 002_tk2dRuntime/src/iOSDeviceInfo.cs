using UnityEngine;

/// <summary>
/// Keeps the first instance and stores device flags in static fields for use without a reference.
/// </summary>
public class iOSDeviceInfo : MonoBehaviour {
	
	public static iOSDeviceInfo instance = null;
	// 0: iPhoneアプリ以外
	// 1: iPhoneアプリ
	public static int iPhoneApp;
	// 0: iPad以外
	// 1: iPad
	public static int iPad;
	// 0: retinaでない
	// 1: retina
	public static int Retina;
	
	public bool DontDestroy = false;		// DontDestroy = true, this object will never destroy!		
	
	
    void Awake() {
    	//DontDestroyObject
    	if (instance == null) {
        	instance = gameObject.GetComponent<iOSDeviceInfo>();
			if (DontDestroy)
            	DontDestroyOnLoad(gameObject);
        } else {
			// Later copies are destroyed and return before touching the static flags.
			DestroyObject(gameObject);
			return;
		}

		Retina = 0;
		// Any screen wider than 480 pixels is treated as retina.
		if (Screen.width > 480) Retina = 1;
		iPhoneApp = 0;
		iPad = 0;

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			iPhoneApp = 1;
		}
		// An iPhone player build with a screen at least 768 by 1024 counts as an iPad, and retina
		// is cleared for it.
		if(iPhoneApp == 1 && Mathf.Min(Screen.width, Screen.height) >= 768 && Mathf.Max(Screen.width, Screen.height) >= 1024) {
			Retina = 0;
			iPad = 1;
		}
		
	}

	//! @method IsiPad
	//
	// @brief  iPadかどうかを取得
	//
	// @retval bool iPad: true, iPhone: false
	//
	//
	public static bool IsiPad() {
		if (0 < iPad) {
			return true;
		}
		return false;
	}
	
	//! @method IsiPhone
	//
	// @brief  iPhone（iPod）かどうかを取得
	//
	// @retval bool iPhone: true, iPad: fase
	//
	public static bool IsiPhone() {
		if (iPhoneApp == 1 && 0 >= iPad) {
			return true;
		}
		return false;
	}

	//! @method GetMajorVersion
	//
	// @brief  OSバージョンを取得する。
	//
	// @retval int  3: 3.xx
	// @retval int  5: 5.xx
	// @retval int  6: 6.xx
	// @retval int -1: 取得できない（多分エディタのみ）
	//
	public static int GetMajorVersion() {
		return iOSHard.GetMajorVersion();
	}

	//! @briefe 初期化用
	// @note 特に意味はありません。
	void Start () {
		
	}
	
	//! @briefe 更新用
	// @note 特に意味はありません。
	void Update () {
	}
	
	void OnDestroy() {
		if (instance == this)
			instance = null;
	}
	
}
