/*
 * One row of a tutorial list. Create instantiates ListPrefab under this object, offsets it by its
 * list index, reads the entry for id from TutorialData.Tbl, and sets the icon and title. Update
 * polls a flashing CommonUIButton and passes the tutorial id to the callback on a hit. Tbl must be
 * loaded before Create.
 */
using UnityEngine;

/// <summary>
/// チュートリアルリストパネル
/// </summary>
public class TutorialListPanel : MonoBehaviour
{
	public delegate void CallbackBtnPush( int index );

	public GameObject ListPrefab;

	private CommonUIButton	m_Btn;

	private Camera			m_Camera;

	private GameObject m_UI = null;

	private CallbackBtnPush m_Callback;
	private int m_TutorialID;

	private TutorialData		m_Data;
	private TutorialAchieve.State 	m_State;

	void Start ()
	{
	
	}

	/**
	 * @brief 作る
	 * @param in_cam  使用カメラ
	 * @param id      チュートリアルID
	 * @param callback ボタン押されたらコールバスするもの
	 */
	public void Create( int idx,
	                    Camera cam,
	                    int id,
						TutorialAchieve.State state,
	                    CallbackBtnPush callback_btn ) {

		m_UI = Instantiate( ListPrefab ) as GameObject;
		if(m_UI) {
			m_UI.transform.parent = this.transform;

			// 配置はペーパーレスカタログから
			m_UI.transform.localPosition += new Vector3( 0.0f, 0.1f - idx * 0.16f, -4.0f );
		}

		m_Camera     = cam;
		m_TutorialID = id;
		m_Callback   = callback_btn;

		// id indexes the table directly, so it must equal the entry's array position.
		this.m_Data = TutorialData.Tbl[id];
		this.m_State = state;

		CreateBtn();

		TutorialUtil.SetIconSprite( CommonFunc.SearchChildNameStrict(m_UI, "Icon"), CommonFunc.SearchChildNameStrict(m_UI, "Icon_Anim"), this.m_Data, this.m_State);
		Tk2dUtil.SetText(CommonFunc.SearchChild(m_UI, "Text_01"), m_Data.TitleText);
	}

	// チュートリアルのアイコンのセット
	public void SetIconSprite() {
		// Redraws with the state captured in Create.
		TutorialUtil.SetIconSprite( CommonFunc.SearchChildNameStrict(m_UI, "Icon"), CommonFunc.SearchChildNameStrict(m_UI, "Icon_Anim"), this.m_Data, this.m_State);
	}


	void Update ()
	{
		UpdateBtn();
	}
	
	/** ボタンの更新処理 */
	private void UpdateBtn() {
		if( m_Btn == null ) {
			return;
		}

		//ボタンの処理は無条件で実行する.
		m_Btn.Exec( Time.deltaTime );

		if( m_Btn.HitCheck(false) ) {
			if( m_Callback != null ) {
				// The callback receives the tutorial id, not the row index.
				m_Callback( m_TutorialID );
			}
		}
	}

	private void CreateBtn(){
		m_Btn	 = new CommonUIButton();
		if(m_Btn == null){
			return;
		}

		GameObject btn = CommonFunc.SearchChild(m_UI, "Btn_Arrow");
		GameObject rect_btn   = CommonFunc.SearchChild(btn, "Btn_Push");

		CommonFunc.SetActiveRecursively(rect_btn, false);


		// 念のため
		GameObject[] pObjJdg = {
			btn,
			CommonFunc.SearchChild(m_UI, "WindowB_Base01"),
			CommonFunc.SearchChild(m_UI, "Waku"),
		};
		
		GameObject[] pObjRct = {   // 当たり判定は1個だけ!!!
			rect_btn,
		};

		// 素材ボタンは全て 中央揃え・点滅型
		m_Btn.Create(m_Camera, null, pObjRct, pObjJdg, CommonUIButton.eType.Flash);
	}
}
