/*
 * Asks the server for the player's current and maximum act points and copies them into
 * UserStatus.gameInfo. The request posts only user_id; on success the JSON is mapped onto
 * ActPointData, and failures are only logged.
 */
using System;
using LitJson;

public class AppWebActPoint : AppWeb
{
	public AppWebActPoint()
	{
	}

	public void RequestUpdateActPoint()
	{
		CodePath = "Game2/UpdateActPoint.php";

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);

		SetWWWForm(form);

		ExecRequest(UpdateSuccess, UpdateError);
	}

	private void UpdateSuccess(string text)
	{
		ActPointData actpoint_data = JsonMapper.ToObject<ActPointData>(text);
		
		UserStatus.BeginEdit();
		UserStatus.gameInfo.ActPoint = actpoint_data.ActPoint;
		UserStatus.gameInfo.ActPointMax = actpoint_data.ActPointMax;
		UserStatus.EndEdit();
	}
	
	private void UpdateError(int error_no)
	{
		Util.Log( error_no );
	}

	public class ActPointData {
		/// <summary>
		/// The default -1 is kept when the JSON lacks the key and is then copied into gameInfo as
		/// is.
		/// </summary>
		public Int32 ActPoint = -1;
		public Int32 ActPointMax = -1;

        public ActPointData()
        {
        }
    };
};
