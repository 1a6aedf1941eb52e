/*
 * Fills a quest info panel already under this object and polls its Go button. Initialize sets the
 * name and clear condition from its arguments, but reads stamina and enemy level from
 * QuestMapManage's current quest number and difficulty. Update then records each frame whether Go
 * was hit, and CheckTapOK returns that result. Enable and Disable toggle the button and the
 * polling together.
 */
using UnityEngine;

public class QuestSelect_QuestInfo : MonoBehaviour {
	GameObject		m_QuestNameText;
	GameObject		m_ClearConditionText;
	
	CommonUIButton	m_GoBtn;
	
	bool			m_Enable;
	bool			m_Hit;
	
	// ====.
	
	public void Initialize(Camera guiCam, int questNo, int qusetDifficulty)
	{
		m_QuestNameText = CommonFunc.SearchChild(this.gameObject, "Text_QuestName");
		QuestUtil.SetTextQuestName(m_QuestNameText, questNo);
		
		m_ClearConditionText = CommonFunc.SearchChild(this.gameObject, "Text_A02");
		QuestUtil.SetTextClearCondition(m_ClearConditionText, questNo, qusetDifficulty);
	
		// 項目ボタン.
		m_GoBtn = TansakuUtil.SetUpCommonUIButtonBr(this.gameObject, guiCam, "Btn_Go", "Btn_Push_Go");
		
		Tk2dUtil.SetText(this.gameObject, "Text_A01", AllText.GetString(AllText.QuestSelectInfoCond));
		
		int index = QuestMapManage.QuestNo;
		int qsetDifficulty = QuestMapManage.QuestDifficulty;
		int stamina=QuestDataTbl.Instance.GetStamina(index, qsetDifficulty);
	
		Tk2dUtil.SetText(this.gameObject, "Text_Btn_Go", AllText.GetString(AllText.QuestSelectInfoStart));

		Tk2dUtil.SetText(this.gameObject, "Text_Level03", stamina.ToString());
		
		int[] Lv = QuestDataTbl.Instance.GetEnemyLvTbl(index);
		// The level label is written only when the difficulty indexes into the table; otherwise it
		// keeps its prefab text.
		if(Lv!=null && qsetDifficulty>=0 && qsetDifficulty<Lv.Length) {
			Tk2dUtil.SetText(this.gameObject, "Text_Level02", "Lv." + Lv[qsetDifficulty].ToString());
		}
		
		// 「スクロールバー」の表示を削除.
		GameObject scroll = CommonFunc.SearchChild(this.gameObject, "scroll_barB");
		if(scroll!=null) {
			CommonFunc.SetActive(scroll, false);
		}
		
		m_Enable = true;
		m_Hit    = false;
	}
	

	// その位置を選択してよければ押した判定が返ってくる.
	public bool CheckTapOK()
	{
		return m_Hit;
	}
	
	public void Enable()
	{
		// Skips repeat calls; Initialize leaves m_Enable true, so the first Enable after it does
		// nothing.
		if(m_GoBtn==null || m_Enable) {
			return;
		}
		
		m_GoBtn.Enable();
		m_Enable = true;
	}
	
	public void Disable()
	{
		if(m_GoBtn==null || !m_Enable) {
			return;
		}
		
		m_GoBtn.Disable();
		m_Enable = false;
	}
	
	public void SetBtnText(string text)
	{
		Tk2dUtil.SetText(this.gameObject, "Text_Btn_Go", text);
	}
	
	void Update()
	{
		// While disabled, Update returns early, so m_Hit keeps the value from the last polled
		// frame.
		if(m_GoBtn==null || !m_Enable) {
			return;
		}
		
		m_GoBtn.Exec(Time.deltaTime);
		m_Hit = m_GoBtn.HitCheck(true);
	}
}
