/*
 * Links a login ID to a UUID through a server request and hands the resulting user ID to a caller,
 * driven by a state machine advanced once per frame. Request stores the ID, UUID and callback, and
 * RequestConnect reads them when the Connect state starts. Start registers the states and begins
 * at ConfirmConnectID, which moves straight on to Connect. Connect attaches an AppWeb component
 * that posts the form, and its success callback parses the reply into m_ResultID. After a reply
 * without error, BackID deletes the stored UUID and passes m_ResultID to the callback.
 */
using UnityEngine;

/// <summary>
/// ログインIDとUUIDを紐付けるアウトゲーム用モジュール.
/// </summary>
public class ObjConnectLoginIDUUID : StateBehaviour
{
	private enum State
	{
		ConfirmConnectID,
		Connect,
		ConfirmNewData,
		ConfirmNewDataFinal,
		InvalidConnect,
		BackID,
	}
	
	public delegate void Callback(int user_id);

	private int m_RequestID;
	private string m_UUID;
	private Callback m_Callback;

	/// <summary>
	/// Filled either by CallbackConnectSuccess from the server reply or by the final new-data
	/// dialog, which copies m_RequestID.
	/// </summary>
	private int m_ResultID;

	private AppWeb m_AppWeb;
	
	public void Request(int login_id, string uuid, Callback callback)
	{
		m_RequestID = login_id;
		m_UUID = uuid;
		m_Callback = callback;
	}
	
	// Use this for initialization
	void Start ()
	{
		StateFuncs[] stateFuncs = {
			new StateFuncs((int)State.ConfirmConnectID, InitState_ConfirmConnectID, ExecState_ConfirmConnectID, null),
			new StateFuncs((int)State.Connect, InitState_Connect, ExecState_Connect, null),
			new StateFuncs((int)State.ConfirmNewData, InitState_ConfirmNewData, ExecState_ConfirmNewData, null),
			new StateFuncs((int)State.ConfirmNewDataFinal, InitState_ConfirmNewDataFinal, ExecState_ConfirmNewDataFinal, null),
			new StateFuncs((int)State.InvalidConnect, InitState_InvalidConnect, ExecState_InvalidConnect, null),
			new StateFuncs((int)State.BackID, InitState_BackID, null, null),
		};
		// The machine starts at ConfirmConnectID, whose exec switches to Connect on the first
		// frame it runs.
		SetStateFuncs(stateFuncs, (int)State.ConfirmConnectID);
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateState();
	}

	private void InitState_ConfirmConnectID()
	{
	}

	private void ExecState_ConfirmConnectID()
	{
		ChangeState((int)State.Connect);
	}

	private void InitState_Connect()
	{
		RequestConnect();
	}
	
	private void ExecState_Connect()
	{
		// Polled every frame. On error the request is rebuilt and sent again instead of leaving
		// the state, so Connect exits only after a reply without error.
		if (m_AppWeb.IsDone())
		{
			if (m_AppWeb.IsError())
			{
				RequestConnect();
			}
			else
			{
				ChangeState((int)State.BackID);
			}
		}
	}

	private void InitState_ConfirmNewData()
	{
		var msg = AllText.GetString(AllText.LoginNewDataConfirmMsg);
		SystemDialog.OpenCancelable(AllText.GetString(AllText.DialogueInfo), msg);
	}
	
	private void ExecState_ConfirmNewData()
	{
		var result = SystemDialog.GetResult();
		switch (result)
		{
			case SystemDialog.RESULT.OK:
				ChangeState((int)State.ConfirmNewDataFinal);
				break;
			
			case SystemDialog.RESULT.CANCEL:
				ChangeState((int)State.ConfirmConnectID);
				break;
		}
	}

	private void InitState_ConfirmNewDataFinal()
	{
		var msg = AllText.GetString(AllText.LoginNewDataConfirmFinalMsg);
		SystemDialog.OpenCancelable(AllText.GetString(AllText.DialogueInfo), msg);
	}
	
	private void ExecState_ConfirmNewDataFinal()
	{
		var result = SystemDialog.GetResult();
		switch (result)
		{
			case SystemDialog.RESULT.OK:
				// Accepting the second dialog makes the requested login ID itself the result.
				m_ResultID = m_RequestID;
				ChangeState((int)State.BackID);
				break;
			
			case SystemDialog.RESULT.CANCEL:
				ChangeState((int)State.ConfirmConnectID);
				break;
		}
	}

	private void InitState_InvalidConnect()
	{
		var msg = AllText.GetString(AllText.LoginIDConnectError) + "\n" + m_UUID;
		SystemDialog.Open(AllText.GetString(AllText.CommonError), msg);
	}

	private void ExecState_InvalidConnect()
	{
		var result = SystemDialog.GetResult();
		// NONE means the dialog is still open. Any button result quits the application.
		if (result != SystemDialog.RESULT.NONE)
		{
			Application.Quit();
		}
	}
	
	private void InitState_BackID()
	{
		// Runs once on entry. BackID has no exec function, so the machine stays here after the
		// callback fires.
		DeleteUUID();
		if (m_Callback != null)
		{
			m_Callback(m_ResultID);
		}
	}

	private void RequestConnect()
	{
		// Destroys the AppWeb from the previous attempt so that only one request component is
		// attached to the object at a time.
		if (null != m_AppWeb)
		{
			Destroy(m_AppWeb);
		}
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		m_AppWeb.CodePath = "Game2/TemporaryUser/ConnectLoginIDUUID.php";

		WWWForm form = new WWWForm();
		form.AddField("req_login_id", m_RequestID);
		form.AddField("uuid", m_UUID);
		
		m_AppWeb.SetWWWForm(form);
		m_AppWeb.ExecRequest(CallbackConnectSuccess, null, true);
	}

	private void CallbackConnectSuccess(string text)
	{
		// int.Parse throws if the reply text is not a plain integer.
		m_ResultID = int.Parse(text);
	}

	private void DeleteUUID()
	{
		var storedUUID = new StoredUUID();
		if (storedUUID != null)
		{
			storedUUID.Delete();
		}
	}
}
