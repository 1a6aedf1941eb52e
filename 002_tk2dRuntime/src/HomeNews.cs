/*
 * Shows a one-line news ticker that slides each entry in from the right, holds it, then scrolls it
 * off to the left before moving to the next entry. Init finds the text mesh and hides the ticker.
 * UpdateInfo loads the entries and starts the cycle, and Update runs the MoveIn, Wait, MoveOut
 * states. All distances and speeds scale with the text mesh's x scale, captured in Init.
 */
using UnityEngine;

public class HomeNews : MonoBehaviour
{
	/// <summary>
	/// Scroll speed in local units per second per unit of x scale. MoveIn uses ten times this.
	/// </summary>
	private const float VEL = 0.1f;
	GameObject m_Base;
	OneLineNewsData[] m_Data;
	tk2dTextMesh m_TextMesh;
	int m_Iter;
	float m_SrcX;
	float m_DstX;
	eMoveState m_MoveState;
	float m_CntF;

	/// <summary>
	/// Stays zero if Init finds no Text_News, which makes every distance and speed zero.
	/// </summary>
	Vector3 m_PosScl = Vector3.zero;

	enum eMoveState
	{
		MoveIn,
		Wait,
		MoveOut,
	};
	
	//-----------------------------------------------------
	// 初期化
	public void Init(GameObject ui_obj)
	{
		m_Base = CommonFunc.SearchChild(ui_obj,"Base_News");
		
		GameObject obj = CommonFunc.SearchChild(m_Base,"Text_News");

		if(obj){
			m_TextMesh = obj.GetComponent<tk2dTextMesh>();
			m_PosScl = m_TextMesh.transform.localScale;
		}
		CommonFunc.SetActiveRecursively(m_Base,false);
	}

	//-----------------------------------------------------
	// 情報の更新
	public void UpdateInfo(HomeMenuInfo menu_info)
	{
		// Hidden until the intro sequence has finished. In that case m_Data is not loaded, so
		// Update stays idle.
		if( IntroSequence.CheckFinish() == false ){
			if(m_Base){ CommonFunc.SetActiveRecursively(m_Base,false); }
			return;
		}
		m_Data = menu_info.oneline_news;
        // An empty or missing list becomes one placeholder with empty text, so m_Iter 0 is always
        // valid in ResetText.
        if(null == m_Data || 0 == m_Data.Length) {
            OneLineNewsData data = new OneLineNewsData();
			data.news_id= "0";
			data.text = string.Empty;
			m_Data = new OneLineNewsData[] {
                data
            };
        }

        CommonFunc.SetActiveRecursively(m_Base, true);

		m_Iter = 0;
		// Start x is 2/3 of the x scale. For example, at scale 1 the text starts at 0.667 and
		// MoveIn stops at -0.667.
		var base_ratio = 2.0f / 3.0f;
		m_SrcX = 1.0f*base_ratio*m_PosScl.x;
		ResetText();
    }

	void ResetText()
	{
		// Width is estimated as the font's largestWidth times the character count. For example,
		// 0.5 × 10 characters gives 5, so at scale 1 DstX = -0.667 - 5 = -5.667, far enough that
		// the whole string leaves view.
		string str = m_Data[m_Iter].text;
		
		m_TextMesh.text = str;
		m_TextMesh.maxChars = str.Length;
		m_TextMesh.Commit();
		float width = m_TextMesh.font.largestWidth * str.Length * 1.0f; 
		m_DstX = -m_SrcX - width*m_PosScl.x;
		Vector3 pos = m_TextMesh.transform.localPosition;
		pos.x = m_SrcX;
		m_TextMesh.transform.localPosition = pos;
	}

	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update()
	{
		if( null == m_Data || 0 == m_Data.Length){
			return;
		}
		Vector3 pos;
		// At scale 1 MoveIn moves 1 unit per second, so it crosses the 1.333 span in about 1.33 s;
		// MoveOut moves 0.1 unit per second.
		float dt = Time.deltaTime * VEL * m_PosScl.x;
		switch (m_MoveState)
		{
		case eMoveState.MoveIn:
			pos = m_TextMesh.transform.localPosition;
			pos.x -= (dt*10);
			m_TextMesh.transform.localPosition = pos;
            if(pos.x <= -m_SrcX) {
				m_MoveState = eMoveState.Wait;
				m_CntF = 0;
			}
			break;
		case eMoveState.Wait:
			m_CntF += Time.deltaTime;
            // Holds for two seconds after MoveIn stops.
            if(m_CntF >= 2.0f) {
				m_MoveState = eMoveState.MoveOut;
			}
			break;
		case eMoveState.MoveOut:
			pos = m_TextMesh.transform.localPosition;
			pos.x -= dt;
			m_TextMesh.transform.localPosition = pos;
            if(pos.x <= m_DstX) {
				++m_Iter;
                // Wraps to the first entry after the last one, so the entries repeat without end.
                if(m_Data.Length <= m_Iter) {
					m_Iter = 0;
				}
				ResetText();
				m_MoveState = eMoveState.MoveIn;
			}
			break;
		}
	}
};
