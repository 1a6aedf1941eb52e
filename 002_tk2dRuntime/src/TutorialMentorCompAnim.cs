/*
 * Drives a completion banner. Start plays the second clip, parks the object at y 100 and fills the
 * fixed texts. In moves it to y 0, sets the title and plays the first clip, and Out plays the
 * second clip. IsAnimEnd reports when no clip is playing. In and Out reset speed to 1, so
 * AnimSkip's tenfold speed lasts only until the next call.
 */
using UnityEngine;

public class TutorialMentorCompAnim : MonoBehaviour {

	public GameObject compAnim;
	
	private const string ANIM_NAME_1 = "MenterCompAnim01";
	private const string ANIM_NAME_2 = "MenterCompAnim02";
	
	private Animation m_Anim;

	// Use this for initialization
	void Start () {
		// compAnim must carry an Animation component before Start; the other methods use m_Anim
		// set here.
		m_Anim = compAnim.GetComponent<Animation>();

		// モンスター強化アニメーションからイン
		m_Anim.Play(ANIM_NAME_2);
		
		Vector3 pos = this.transform.position;
		// Parks the banner at y 100; In moves it back to y 0.
		pos.y = 100.0f;
		this.transform.position = pos;


		GameObject obj2 	= CommonFunc.SearchChild(compAnim, "Text_02");
		GameObject obj2s	= CommonFunc.SearchChild(compAnim, "Text_02S");
		if(obj2 && obj2s) {
			Tk2dUtil.SetText(obj2,  AllText.GetString(AllText.TutorialMentorComp_Complete));
			Tk2dUtil.SetText(obj2s, AllText.GetString(AllText.TutorialMentorComp_Complete));
		}

		GameObject obj3 = CommonFunc.SearchChild(compAnim, "Text_03");
		if(obj3){
			Tk2dUtil.SetText(obj3, AllText.GetString(AllText.TutorialMentorComp_Title));
		}


		GameObject obj4 = CommonFunc.SearchChild(compAnim, "Text_04");
		if(obj4){
			Tk2dUtil.SetText(obj4, AllText.GetString(AllText.CompleteAnim_Touch));
		}


	}
	
	public void In(string title){

		// 画面中央に移動
		Vector3 pos = this.transform.position;
		pos.y = 0.0f;
		this.transform.position = pos;

		// 指定された文字列を設定
		GameObject obj1 = CommonFunc.SearchChild(compAnim, "Text_01");
		GameObject obj1s = CommonFunc.SearchChild(compAnim, "Text_01S");

		if( obj1 && obj1s ) {
			Tk2dUtil.SetText(obj1,  title);
			Tk2dUtil.SetText(obj1s, title);
		}

		// アニメーションを開始
		m_Anim.Play(ANIM_NAME_1);
		m_Anim[ANIM_NAME_1].speed = 1.0f;
	}

	public void Out(){
		m_Anim.Play(ANIM_NAME_2);
		m_Anim[ANIM_NAME_2].speed = 1.0f;
	}

	public bool IsAnimEnd(){
		return !m_Anim.isPlaying;
	}
	
	// アニメスキップ
	public void AnimSkip()
	{
		m_Anim[ANIM_NAME_1].speed = 10.0f;
		m_Anim[ANIM_NAME_2].speed = 10.0f;
	}
}
