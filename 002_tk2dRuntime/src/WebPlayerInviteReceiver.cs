/*
 * Receives the result of an asynchronous invite dialog through two callbacks and exposes it for
 * polling. The state starts at WAIT in Start and becomes SUCCESS with the parsed ids, or ERROR.
 */
using UnityEngine;

public class WebPlayerInviteReceiver : MonoBehaviour {

	private enum State{
		WAIT,
		SUCCESS,
		ERROR,
	}
	
	private State m_State;
	private int[] m_Ids;

	public bool isSuccess(){
		return State.SUCCESS == m_State;
	}
	public bool isError(){
		return State.ERROR == m_State;
	}
	public int[] GetInviteSentIds(){
		return m_Ids;
	}

	// Use this for initialization
	void Start () {
		m_State = State.WAIT;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//非同期ダイアログで使用(成功)
	// msg : "id,id"みたいな招待したアイディが文字列で入っています。
	public void callbackWebPlayerInviteSuccess(string msg){
		// For example, "12,34" yields {12, 34}. int.Parse throws on an empty or non-numeric entry,
		// and the state is then left unchanged.
		string[] strs = msg.Split(',');
		int i=0;
		m_Ids = new int[strs.Length];
		foreach(var str in strs){
			m_Ids[i++] = int.Parse(str);
		}
		m_State = State.SUCCESS;
	}

	//非同期ダイアログで使用(失敗)
	public void callbackWebPlayerInviteError(string msg){
		Util.Log(msg);
		m_State = State.ERROR;
	}
}
