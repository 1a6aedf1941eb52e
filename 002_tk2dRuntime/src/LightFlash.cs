/*
 * Fades a light by a fixed intensity step per frame length, using the colour and rate that Setting
 * supplies, and destroys its GameObject once the intensity reaches zero or below.
 */
using UnityEngine;

public class LightFlash : MonoBehaviour {

	private bool m_Setting;
	
	private Color m_Color;
	private float m_Intensity;
	private float m_IntensityD;
	private Light m_Light;

	public LightFlash()
	{
		m_Setting = false;
	}
	
	public void Setting( Color BaseColor, float Intensity, float IntensityD )
	{
		m_Color = BaseColor;
		m_Intensity = Intensity;
		m_IntensityD = IntensityD;
		m_Setting = true;
		
		m_Light = (Light)this.gameObject.GetComponent( "Light" );
		if( m_Light != null ){
			m_Light.color = BaseColor;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if( !m_Setting ){
			return;
		}
		if( m_Light == null ){
			return;
		}
		
		// The step does not depend on frame rate: Intensity 2 with IntensityD -0.25 is gone after
		// 8 frame lengths.
		float Now = Time.deltaTime / GameDefine.FrameLen;
		
		m_Intensity += m_IntensityD*Now;
		
		if( m_Intensity <= 0.0f ){
			Destroy( this.gameObject );
		}
		
		m_Light.color = m_Color;
		m_Light.intensity = m_Intensity;
	}
}
