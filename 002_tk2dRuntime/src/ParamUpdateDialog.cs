using UnityEngine;

/// <summary>
/// Made by ParamDataVersion.ExecCheck when the server's parameter data is newer than the local one:
/// tells the player the data will be updated, then goes back to login, which loads it again.
/// </summary>
public class ParamUpdateDialog : MonoBehaviour
{
	void Start()
	{
		string[] text = AllText.GetString( AllText.ParamDataUpdate );
		SystemDialog.Open( text[0], text[1] );
	}

	void Update()
	{
		if( SystemDialog.GetResult() == SystemDialog.RESULT.NONE )
		{
			return;
		}
		BMApplication.ReturnLogin();
		Destroy( gameObject );
	}
}
