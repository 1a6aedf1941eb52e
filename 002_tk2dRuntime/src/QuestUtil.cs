/*
 * Holds the current quest number as static state and puts quest text on tk2d text meshes. Setting
 * the number also updates the battle map motif ID from the quest table. The text helpers return
 * false on a null mesh or missing text.
 */
using UnityEngine;

/// <summary>
/// クエストに関する便利関数群
/// </summary>
public class QuestUtil
{
	private static int m_QuestNo = 0;

	public static int GetQuestNo()
	{
		return m_QuestNo;
	}

	public static void SetQuestNo(int questNo)
	{
		m_QuestNo = questNo;

		// マップモチーフID更新
		BattleSetting.mapMotifID = QuestDataTbl.Instance.GetMotifID(questNo);
	}

	public static bool SetTextQuestName(GameObject textMesh , int questNo)
	{
		if( null == textMesh ) {
			return false;
		}
		
		string text = QuestDataTbl.Instance.GetQuestName(questNo);
		if( null == text ) {
			return false;
		}
		
		Tk2dUtil.SetText(textMesh , text);
		return true;
	}

	public static bool SetTextClearCondition(GameObject textMesh , int questNo , int questDifficulty)
	{
		if( null == textMesh ) {
			return false;
		}
		
		string text = QuestClearConditionTextTbl.GetText(questNo , questDifficulty);
		if( null == text ) {
			return false;
		}
		
		Tk2dUtil.SetText(textMesh , text);
		return true;
	}
}
