/*
 * Runs one sale of items or monsters as a per-frame state machine driven by StateBehaviour. None
 * waits for data from ReqStart, and ConfirmSell can ask yes or no through WindowManage. UpdateSell
 * then runs the sell request in a coroutine. WaitSell reloads game status, owned monsters, the
 * stored item count and craft user items, and End holds the result. Callers poll IsEnd and read
 * result, and craftDataMgr exposes the manager reloaded during the wait.
 */
using UnityEngine;
using System.Collections;

public class StorageSell : StateBehaviour
{
	private enum State {
		None = 0,
		ConfirmSell,
		UpdateSell,
		WaitSell,
		End,
	}

	public enum Result {
		None = 0,
		Success,
		Cancel,
		Error
	}

	public enum eType{
		Item = 0,
		Monster,
	}

	public Camera GUICamera;

	private Result					m_Result = Result.None;
	/// <summary>
	/// Set to false through DispConfirm to skip the yes/no window and go straight to selling.
	/// </summary>
	private bool					m_Confirm = true;
	/// <summary>
	/// True while a sell coroutine runs; UpdateSell moves on to WaitSell once it turns false.
	/// </summary>
	private bool					m_ExecSell = false;

	private AppWebGameStatus		m_AppWebGameStatus = null;
	private AppWebUserOwnMonster	m_AppWebOwnMonster = null;
	private AppWeb					m_AppWebHome = null;
	private CraftDataManager		m_CraftDataMgr = null;

	public class Data{
		public eType type;
		public string item_name;
		public int price;
		public int[] sell_data_id;
	}
	private Data					m_Data = null;
	
	public void ReqStart(Data data){
		// Requests are taken only while the machine is in None. In any later state, End included,
		// the call is ignored and the earlier data stays.
		if(0 < m_State){
			return;
		}

		m_Data = data;
		m_Result = Result.None;
	}

	public bool IsEnd(){
		return (m_State == (int)State.End);
	}

	public Result result{
		get{return m_Result;}
	}

	public CraftDataManager craftDataMgr{
		get{return m_CraftDataMgr;}
	}

	public bool DispConfirm{
		set{m_Confirm = value;}
	}


	void Start()
	{
		//コールバック関数を登録
		SetStateFuncs(new StateFuncs[]{
			new StateFuncs((int)State.None, InitState_None, ExecState_None, null),
			new StateFuncs((int)State.ConfirmSell, InitState_ConfirmSell, ExecState_ConfirmSell, ExitState_ConfirmSell),
			new StateFuncs((int)State.UpdateSell, InitState_UpdateSell, ExecState_UpdateSell, ExitState_UpdateSell),
			new StateFuncs((int)State.WaitSell, InitState_WaitSell, ExecState_WaitSell, ExitState_WaitSell),
		}, 0);
	}

	void OnDisable()
	{
		// Closes the shared window so a yes/no prompt is not left open when this component is
		// disabled.
		WindowManage.ReqClose();
	}
	
	// Update is called once per frame
	void Update()
	{
		UpdateState();
	}


	///-----------------------------------------------
	/// ステート：なし
	///-----------------------------------------------
	private void InitState_None()
	{
	}

	private void ExecState_None()
	{
		//データが無かったら何もしない
		if(m_Data == null){
			return;
		}

		if(m_Confirm){
			ChangeState((int)State.ConfirmSell);
		}else{
			ChangeState((int)State.UpdateSell);
		}
	}


	///-----------------------------------------------
	/// ステート：売る確認中
	///-----------------------------------------------
	private void InitState_ConfirmSell()
	{
		WindowManage.SetText_YesNo(string.Format(AllText.GetString(AllText.StorageSellInfo), m_Data.item_name, CommonUIText.Price(m_Data.price)), GUICamera, false);
		WindowManage.ReqOpen();
	}

	private void ExecState_ConfirmSell()
	{
		int ret = WindowManage.CheckBtnOn();
		// CheckBtnOn returns 0 for yes and 1 for no; any other value keeps the state waiting for
		// the next frame.
		if(ret == 0){ // yes
			ChangeState((int)State.UpdateSell);
		}else if(ret == 1){ // no
			m_Result = Result.Cancel;
			ChangeState((int)State.End);
		}
	}

	private void ExitState_ConfirmSell()
	{
		WindowManage.ReqClose();
	}


	///-----------------------------------------------
	/// ステート：売却中
	///-----------------------------------------------
	private void InitState_UpdateSell()
	{
		if(m_Data.type == eType.Monster){
			// Unity runs a started coroutine up to its first yield at once, so m_ExecSell is
			// already true when ExecState_UpdateSell first checks it.
			StartCoroutine(UpdateSellMonster(m_Data.sell_data_id));
		}else{
			StartCoroutine(UpdateSellItem(m_Data.sell_data_id));
		}

		CircleIndicator.SetEnable(true);
	}

	private void ExecState_UpdateSell()
	{
		if(!m_ExecSell){
			ChangeState((int)State.WaitSell);
		}
	}

	private void ExitState_UpdateSell()
	{
		CircleIndicator.SetEnable(false);
	}


	///-----------------------------------------------
	/// ステート：データ更新待ち
	///-----------------------------------------------
	private void InitState_WaitSell()
	{
		CircleIndicator.SetEnable(true);

		m_AppWebGameStatus = gameObject.AddComponent<AppWebGameStatus>();
		if(m_AppWebGameStatus != null){
			m_AppWebGameStatus.RequestGameStatus(UserStatus.systemInfo.UserID);
		}

		m_AppWebOwnMonster = gameObject.AddComponent<AppWebUserOwnMonster>();
		if(m_AppWebOwnMonster != null){
			m_AppWebOwnMonster.RequestMonsterList(true);
		}

		// m_AppWebHome is destroyed on success or error, and the wait below blocks until it is null.
		m_AppWebHome = gameObject.AddComponent<AppWeb>();
		m_AppWebHome.CodePath = "Game2/Storage/GetItemNum.php";
		WWWForm form = new WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID); 
		m_AppWebHome.SetWWWForm(form);
		m_AppWebHome.ExecRequest(
			HomeInformationSuccess,
			HomeInformationError,
			true
		);

		// Any manager left from an earlier wait is removed first, so only the new one is reachable
		// through craftDataMgr.
		if(null != m_CraftDataMgr){Destroy(m_CraftDataMgr);}
		m_CraftDataMgr = gameObject.AddComponent<CraftDataManager>();
		m_CraftDataMgr.StartUserItemDL();
	}

	private void HomeInformationSuccess(string text)
	{
		// The response body is parsed as an integer and stored in HomeMenu.Info.item_num, the
		// total that StorageTopMenu shows under Text_AllItem.
		HomeMenu.Info.item_num = int.Parse(text);

		Destroy(m_AppWebHome);
	}

	private void HomeInformationError(int err_no)
	{
		Destroy(m_AppWebHome);
	}

	private void ExecState_WaitSell()
	{
		// Each request is polled once per frame, and a component that could not be added is
		// treated as done.
		if(null != m_AppWebGameStatus && !m_AppWebGameStatus.IsDone()){
			return;
		}
		
		if(null != m_AppWebOwnMonster && !m_AppWebOwnMonster.IsDone()){
			return;
		}

		if(null != m_AppWebHome){
			return;
		}

		if(m_CraftDataMgr.isExec){
			return;
		}

		if(null != m_AppWebGameStatus){Destroy(m_AppWebGameStatus);}
		if(null != m_AppWebOwnMonster){Destroy(m_AppWebOwnMonster);}

		ChangeState((int)State.End);
		m_Result = Result.Success;
	}

	private void ExitState_WaitSell()
	{
		CircleIndicator.SetEnable(false);
	}

	private IEnumerator UpdateSellMonster(int[] own_id)
	{
		m_ExecSell = true;
		
		//もしcontainer_parentが居たら非アクティブにする
		GameObject obj = CommonFunc.SearchChild(gameObject, "ContainerParent");
		if(obj){
			CommonFunc.SetActiveRecursively(obj, false);
		}
		
		AppWebStorageMonster sell = gameObject.AddComponent<AppWebStorageMonster>();
		// If the request component cannot be added, no request is sent and the flag clears at
		// once, which still moves the machine on to WaitSell.
		if(sell){
			sell.RequestSellMonster(own_id);

			while(!sell.IsDone()){
				yield return null;
			}

			Destroy(sell);
		}

		m_ExecSell = false;
	}

	private IEnumerator UpdateSellItem(int[] item_id)
	{
		m_ExecSell = true;
		
		//もしcontainer_parentが居たら非アクティブにする
		GameObject obj = CommonFunc.SearchChild(gameObject, "ContainerParent");
		if(obj){
			CommonFunc.SetActiveRecursively(obj, false);
		}
		
		AppWebStorageItem sell = gameObject.AddComponent<AppWebStorageItem>();
		if(sell){
			sell.RequestSellItem(item_id);
			
			while(!sell.IsDone()){
				yield return null;
			}
			
			Destroy(sell);
		}
		
		m_ExecSell = false;
	}
}
