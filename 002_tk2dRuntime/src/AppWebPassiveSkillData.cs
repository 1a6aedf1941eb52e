/*
 * Loads the two passive skill tables, one per coroutine, from a cached copy when one exists and
 * otherwise from the server, then parses the JSON array with LitJson into the matching static
 * table. Each coroutine sets CodePath first. The success callback writes the response to the cache
 * under whatever CodePath holds, and stores it in m_Text, which the coroutine reads once the
 * request stops running.
 */
using UnityEngine;
using System.Collections;
using LitJson;


//================================================================================
// 特性スキルデータ
//================================================================================
public class AppWebPassiveSkillData : AppWeb 
{
	/// <summary>
	/// Response text shared between the coroutines and CallbackSuccess; a null value after
	/// ReadCacheText is treated as no cached copy.
	/// </summary>
	private string	m_Text;


    //--------------------------------------------------------------------------------
    // リクエスト中か
    public bool isExecRequest
    {
        get
        {
            return IsExecRequest();
        }
    }


	//--------------------------------------------------------------------------------
	// ↓【冒険スキル】

	// 【冒険スキル】の特性スキルをデータベースから取る
	public void GetPassiveAdvSkillTbl()
	{
		StartCoroutine(GetPassiveAdvSkillTblExec());
	}

	private IEnumerator GetPassiveAdvSkillTblExec()
	{
		CodePath = "Game2/Skill/GetPassiveAdvSkillTbl.php";

		m_Text = ReadCacheText(CodePath);
		if(m_Text == null)
		{
			ExecRequest(CallbackSuccess, CallbackError, false);
			// Polls once per frame until the request ends; on error the coroutine stops and the
			// table is left untouched.
			while (IsExecRequest()){yield return null;}
			if(IsError()){yield break;}
		}

		// jsonデータに書き込み
		if(m_Text != null){
			PassiveAdvSkillData[] pListBP = JsonMapper.ToObject<PassiveAdvSkillData[]>(m_Text);
			PassiveAdvTbl.SetData(pListBP);
		}
	}


	//--------------------------------------------------------------------------------
	// ↓【戦闘スキル】

	// 【戦闘スキル】の特性スキルをデータベースから取る
	public void GetPassiveBtlSkillTbl()
	{
		StartCoroutine(GetPassiveBtlSkillTblExec());
	}

	private IEnumerator GetPassiveBtlSkillTblExec()
	{
		CodePath = "Game2/Skill/GetPassiveBtlSkillTbl.php";

		m_Text = ReadCacheText(CodePath);
		if (m_Text == null)
		{
			ExecRequest(CallbackSuccess, CallbackError, false);
			while (IsExecRequest()){yield return null;}
			if (IsError()){yield break;}
		}

		// jsonデータに書き込み
		if(m_Text != null){
			PassiveBtlSkillData[] pListBP = JsonMapper.ToObject<PassiveBtlSkillData[]>(m_Text);
			PassiveBtlTbl.SetData( pListBP );
		}
	}


	//--------------------------------------------------------------------------------
    // 通信成功コールバック
	void CallbackSuccess(string text)
    {
		m_Text = text;

		WriteCacheText(CodePath, text);

        Done();
    }

    // 通信エラーコールバック
    void CallbackError(int err_no)
    {
        // Records the failure in a static flag on AppWebLogin rather than keeping the error
        // number.
        AppWebLogin.DownloadError = true;
        Done();
    }
}
