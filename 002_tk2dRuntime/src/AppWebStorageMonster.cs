/*
 * Posts a sell request for stored monsters, adding one own_ids[] entry per ID; with null or empty
 * own_ids only the user ID is sent. No callbacks are passed to ExecRequest.
 */
using UnityEngine;


//================================================================================
// 倉庫のモンスター
//================================================================================
public class AppWebStorageMonster : AppWeb
{
	//--------------------------------------------------------------------------------
	// 売却
	public void RequestSellMonster(int [] own_ids = null)
	{
		CodePath = "Game2/Storage/SellMonster.php";

		WWWForm form = new WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);

		if(own_ids != null){
			foreach(int own_id in own_ids){
				form.AddField("own_ids[]", own_id);
			}
		}

		SetWWWForm(form);

		ExecRequest();
	}

}
