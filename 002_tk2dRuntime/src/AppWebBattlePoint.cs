/*
 * Fetches the event battle point and its maximum and copies them into UserStatus.gameInfo; any
 * request error goes to the shared handler that returns to the home scene.
 */
using System;
using LitJson;

public class AppWebBattlePoint : AppWeb
{
	/// <summary>
	/// True from ExecRequest until the callback has run, so callers can poll it before starting
	/// another request.
	/// </summary>
	public bool isExecRequest { get { return IsExecRequest(); } }

	public AppWebBattlePoint()
	{
	}

	public void RequestUpdateBattlePoint()
	{
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		// The key here is "UserID", not the "user_id" posted by the other requests.
		form.AddField("UserID", UserStatus.systemInfo.UserID);
		CodePath = "Game2/EventBattle/GetBattlePoint.php";
		FormInfo = form;
		ExecRequest(UpdateBattlePointSuccess, CommonCallbackErrorToReturnHome);
	}

	public void UpdateBattlePointSuccess( string text )
	{
		BattleData data = LitJson.JsonMapper.ToObject<BattleData>(text);
		UserStatus.BeginEdit();
		UserStatus.gameInfo.BattlePoint = data.point;
		UserStatus.gameInfo.BattlePointMax = data.max;
		UserStatus.EndEdit();
	}

    public class BattleData
    {
		public Int32 user_id		= 0;
		public Int32 point			= 0;
		public Int32 max			= 0;
		public Int32 last_recover_time = 0;
    }
}
