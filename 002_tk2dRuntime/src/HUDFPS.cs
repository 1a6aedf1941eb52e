/*
 * Shows a frames-per-second readout in the GUIText, averaged over updateInterval seconds and
 * coloured red below 10, yellow below 30 and green otherwise. The object deactivates itself when
 * TestDataManage.Data.DebugGUIDisp is false.
 */
using UnityEngine;

//エディタ上でフレームレート表示するやつ
[RequireComponent(typeof(GUIText))]
public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
	private float accum;
	private int frames;
    private float timeleft  = 0;
	private GUIText m_GuiText;
	
	void Start()
	{
		if( false == TestDataManage.Data.DebugGUIDisp ){
			CommonFunc.SetActive( this.gameObject , false );	//指定フラグじゃ無いときは表示しない
			return;
		}
		m_GuiText = this.GetComponent< GUIText >();
		if(!m_GuiText){
			Util.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Adds each frame's instantaneous rate, scaled by timeScale: at deltaTime 0.02 and
		// timeScale 1 that is 50. The readout is the mean of these values.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		//十分な時間が経過したら態勢を判定
		if(timeleft <= 0.0)
		{
			float fps = accum / frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			m_GuiText.text = format;
			
			//色判定
			if(fps < 10){
				m_GuiText.material.color = Color.red;
			}else{
				if(fps < 30){
					m_GuiText.material.color = Color.yellow;
				}else{
					m_GuiText.material.color = Color.green;
				}
			}
		
	        //Interval秒おきに
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
