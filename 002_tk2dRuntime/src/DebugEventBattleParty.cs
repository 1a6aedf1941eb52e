/*
 * Debug screen for editing an event-battle party of ten owned-monster IDs. It fetches the party
 * from the server and lists each slot with a Change button. Change opens a MonsterSelect list for
 * that slot, and a tap writes the picked ID, or -1 on unselect, into the slot. The whole array is
 * then posted back, and the server's reply replaces the local party. Nothing is drawn or handled
 * until the owned-monster list request is done.
 */
using UnityEngine;
using LitJson;

public class DebugEventBattleParty : MonoBehaviour {
	public MonsterSelect	MonsterSelectPrefab;
	public Camera			GUICamera;

	private MonsterSelect	m_MonsterSelect;
	private int[]			m_Party;
	private int				m_NowList;
	/// <summary>
	/// True from sending a GetParty or SetParty request until either callback runs; OnGUI and
	/// Update skip party editing meanwhile.
	/// </summary>
	private bool			m_Reload;
	private AppWeb			m_AppWeb;
	private EventBattlePartyData	m_Data;
	private AppWebUserOwnMonster m_AppWebMonster;
	
	// Use this for initialization
	void Start () {
		// With debug auto-login active no request is sent, so m_Party stays null and OnGUI draws
		// nothing.
		if(DebugAutoLogin.CheckDebugAutoLogin()) {
			return;
		}
		Reload();
		m_AppWebMonster = gameObject.AddComponent< AppWebUserOwnMonster >();
		if( m_AppWebMonster ){
			m_AppWebMonster.RequestMonsterList(true);
		}
	}

	void Reload() {
		m_Reload = true;
		
		AppWeb aw = gameObject.AddComponent<AppWeb>();
		aw.CodePath = "Game2/EventBattle/GetParty.php";
		WWWForm args = new WWWForm();
		args.AddField("UserID", UserStatus.systemInfo.UserID);
		aw.SetWWWForm(args);
		aw.ExecRequest(new AppWebBase.CallbackSuccessBase(CallbackSuccess), 
			new AppWebBase.CallbackErrorBase(CallbackError), true);
		
	}

	void SetParty() {
		m_Reload = true;
		
		AppWeb aw = gameObject.AddComponent<AppWeb>();
		aw.CodePath = "Game2/EventBattle/SetParty.php";
		
		// The party goes up as a JSON array, and the reply is parsed by the same success callback
		// used after GetParty.
		string data = JsonMapper.ToJson(m_Party);
		WWWForm args = new WWWForm();
		args.AddField("UserID", UserStatus.systemInfo.UserID);
		args.AddField("Party", data);
		aw.SetWWWForm(args);
		aw.ExecRequest(new AppWebBase.CallbackSuccessBase(CallbackSuccess), 
			new AppWebBase.CallbackErrorBase(CallbackError), true);
	}

	
	// 成功
	public void CallbackSuccess(string text)
	{
		Util.Log(text);
		// OnGUI and CreateList read Party, Cost, State and StateIcon from this reply directly, so
		// it must carry all of them.
		m_Data = JsonMapper.ToObject<EventBattlePartyData>(text);
		m_Party = m_Data.Party;
		
		// 破棄
		Object.Destroy(m_AppWeb);
		m_AppWeb = null;
		m_Reload = false;
	}
	
	// 失敗
	public void CallbackError(int error_no)
	{
		Util.Log(error_no);
		
		Object.Destroy(m_AppWeb);
		m_AppWeb = null;
		m_Reload = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(m_AppWebMonster != null) {
			if(m_AppWebMonster.IsDone()) {
				Destroy(m_AppWebMonster);
				m_AppWebMonster = null;
			}
			return;
		}
		if(m_MonsterSelect == null || m_Reload == true) {
			return;
		}
		if(m_MonsterSelect.IsPushUnselectButton()) {
			// -1 marks an empty slot; CreateList offers unselect only for slots other than 0, the
			// leader.
			m_Party[m_NowList] = -1;
			
			Destroy(m_MonsterSelect.gameObject);
			m_MonsterSelect = null;

			SetParty();
			return;
		}
		int no = m_MonsterSelect.CheckTap(GUICamera);
		if( no < 0 ) {
			return;
		}
		// A monster already in another slot is rejected and the list stays open; e.g. editing slot
		// 3 with the tapped ID in slot 1 returns at i = 1.
		for(int i=0; i<10; ++i) {
			if( i == m_NowList ) {
				continue;
			}
			if( m_Party[i] == no) {
				return;
			}
		}
		m_Party[m_NowList] = no;
		
		Destroy(m_MonsterSelect.gameObject);
		m_MonsterSelect = null;
		
		SetParty();
	}
	
	void CreateList(int No)
	{
		m_NowList = No;
		m_MonsterSelect = Instantiate(MonsterSelectPrefab) as MonsterSelect;
		m_MonsterSelect.UseUnselectButton(No != 0);
		m_MonsterSelect.Initialize(UserStatus.gameInfo.MonsterTbl, GUICamera, 0.0f, 0.0f,4, 4, 2);
		// Other slots are marked in the list, skipping the one being edited: slot 0 as leader, 1–2
		// as selected, 3–9 with icon StateIcon[i - 3], so StateIcon needs seven entries.
		if(No != 0){
			m_MonsterSelect.SetLeader(m_Party[0]);
		}
		if(No != 1) {
			m_MonsterSelect.SetSelect(m_Party[1]);
		}
		if(No != 2) {
			m_MonsterSelect.SetSelect(m_Party[2]);
		}
		for(int i=3; i<10; ++i) {
			if(No != i){
				m_MonsterSelect.SetState(m_Party[i], true, (MonsterStateInfoCard.eIconType)m_Data.StateIcon[i - 3]);
			}
		}
		m_MonsterSelect.SortOwnMonsterInfo();
	}
	Rect GetRect(float x, float y, float w, float h)
	{
		return new Rect(x*Screen.width, y*Screen.height, w*Screen.width, h*Screen.height);
	}
	
	void OnGUI()
	{
		if(m_Party == null || m_MonsterSelect != null || m_Reload || m_AppWebMonster != null) {
			return;
		}
		string[] tag = {"Main", "Sub1", "Sub2", 
			"State1 HP\n", "State2 ATK\n", "State3 GRD\n", "State4 SPD\n", "State5 CRI\n", 
			"State6 ALL10%\n", "State7 ALL5%\n"};
		int cost_total = 0;
		for(int i=0; i<10; ++i) {
			MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID(m_Party[i]);
			string str = tag[i] + "OwnID:" + m_Party[i].ToString();
			if(info != null) {
				str += " Name:" + info.GetMonsterName();
				str += " Cost:" + info.home_cost.ToString();
				cost_total += info.home_cost;
			}
			// Rows are 7.5% of screen height from 5%, so ten rows end at 80%, where the summary
			// label starts.
			GUI.Label(GetRect(0.05f, 0.05f+0.075f*i, 0.9f, 0.075f), str);
			if(GUI.Button(GetRect(0.85f, 0.05f+0.075f*i, 0.1f, 0.05f), "Change")) {
				CreateList(i);
			}
		}
		GUI.Label(GetRect(0.05f, 0.8f, 0.9f, 0.1f),
			"Cost:" + cost_total.ToString() + "/" + m_Data.Cost.ToString()  
			+ "\n" + "HP:" + m_Data.State.HP.ToString() + " Atk:" + m_Data.State.Attack.ToString() + " Grd:" + m_Data.State.Guard.ToString() 
			+ "\n" + "Spd:" + m_Data.State.Speed.ToString() + " Cri:" + m_Data.State.Critical.ToString()
			);
		if(GUI.Button(GetRect(0.85f, 0.9f, 0.1f, 0.05f), "Back")) {
			BMApplication.LoadPrevLevel();
		}
		
	}
}
