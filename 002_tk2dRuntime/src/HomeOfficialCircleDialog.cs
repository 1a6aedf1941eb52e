/*
 * Opens a cancelable system dialog and polls its result each frame; OK opens the official
 * community, and either OK or cancel destroys this component, which ends the polling.
 */
using UnityEngine;

public class HomeOfficialCircleDialog : MonoBehaviour
{	
	void Start ()
	{
		// システムダイアログ表示
		SystemDialog.OpenCancelable(AllText.GetString(AllText.DialogueInfo), AllText.GetString(AllText.OfficialCircleDialog));
	}
	
	void Update ()
	{
		bool endFlg = false;
		
		SystemDialog.RESULT dlg_result = SystemDialog.GetResult();
		switch(dlg_result) {
		case SystemDialog.RESULT.CANCEL:
			endFlg = true;
			break;
			
		case SystemDialog.RESULT.OK:	// プラットフォームの公開コミュニティに移動
			endFlg = true;
			BMApplication.OpenOfficialCommunity();
			break;
			
		default:
			break;
		}
		
		// 終了処理
		if(endFlg){
			Destroy( this );
		}
	}
}
