/*
 * Offers a review bonus on Google Play builds. Start opens a cancelable dialog, Update polls its
 * result, and OK posts the user ID to the review-bonus endpoint through an AppWeb component.
 * Success opens the store review page and removes this component; cancel, a non-Google Play build
 * or repeated failure also remove it.
 */
using UnityEngine;

public class StoreReviewPage : MonoBehaviour {
	private enum State {
		Dialog,
		SendBonus,
		Retry,
	};
	
	/// <summary>
	/// Holds a State value; the default 0 is Dialog.
	/// </summary>
	private int		m_State;
	private AppWeb	m_Web;
	private int		m_RetryCnt;
	private Camera	m_GuiCam;
	
	public void SetGuiCam(Camera cam) {
		m_GuiCam = cam;
	}
	
	private Camera GetGuiCam() {
		return m_GuiCam;
	}


	// Use this for initialization
	void Start () {
		if( GameGlobalObj.IsGooglePlay() ) {
			string[] str = AllText.GetString(AllText.ReviewPageDialogGooglePlay);
			SystemDialog.OpenCancelable(str[0], str[1]);
		}
		else	{
			Destroy(this);
		}
	}
	
	void OnDestroy() {
		if( null != m_Web ) {
			// The AppWeb sits on the same GameObject, so it has to be removed explicitly when this
			// component goes away.
			Destroy(m_Web);
		}
	}

	// Update is called once per frame
	void Update () {
		if( false == GameGlobalObj.IsGooglePlay() ) {
			CircleIndicator.SetEnable(false);
			
			Destroy(this);
			return;
		}
		
		switch( m_State ) {
		case (int)State.Dialog:
			UpdateDialog();
			break;
			
		case (int)State.SendBonus:
			UpdateSendBonus();
			break;
			
		case (int)State.Retry:
			// The retry request is built here in Update, one frame after ReviewBonusError, so
			// m_Web is not replaced from inside the AppWeb callback.
			InitSendBonus();
			m_State = (int)State.SendBonus;
			break;
		}
	}
	
	
	
	private void UpdateDialog() {

		switch( SystemDialog.GetResult() ) {
		case SystemDialog.RESULT.OK:
			InitSendBonus();
			m_State = (int)State.SendBonus;
			break;
		
		case SystemDialog.RESULT.CANCEL:
			Destroy(this);
			break;
		}
	}
	
	
	
	/// <summary>
	/// Nothing to poll here; the AppWeb callbacks move the state on.
	/// </summary>
	private void UpdateSendBonus() {
	}
	
	
	
	
	private void InitSendBonus() {
		// A retry replaces the previous request component.
		if( m_Web != null) {
			Destroy(m_Web);
			m_Web = null;
		}
		
		//Web通信でボーナス送信
		m_Web	= gameObject.AddComponent<AppWeb>();
		if( null == m_Web ) {
			Destroy(this);
			return;
		}
		
		CircleIndicator.SetEnable(true);
		
		m_Web.CodePath	= "Game2/ReviewBonus/SendReviewBonus.php";
		WWWForm request = new WWWForm();
		request.AddField("user_id", UserStatus.systemInfo.UserID);
		m_Web.SetWWWForm(request);
		m_Web.ExecRequest(ReviewBonusSuccess, ReviewBonusError, true);
		
		Util.Log("InitSendBonus");
	}
	
	private void ReviewBonusSuccess(string text) {
		Util.Log("SendBonus Success");
		
		CircleIndicator.SetEnable(false);
		
		GameGlobalObj.OpenReviewPage();
		
		Destroy(this);
	}
	
	private void ReviewBonusError(int err_no) {
		Util.Log("SendBonus Error");
		
		CircleIndicator.SetEnable(false);
		
		// Post-increment: errors seen at counts 0 to 3 retry, and the fifth error (count 4) gives
		// up, so at most five requests are sent.
		if( 3 < m_RetryCnt++ ) {
			Destroy(this);
			return;
		}
		
		
		
		Util.Log( err_no );
		
		
		m_State	= (int)State.Retry;
		return;
	}

}
