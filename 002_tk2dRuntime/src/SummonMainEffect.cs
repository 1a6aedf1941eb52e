/*
 * Plays the main summon effect. Create instantiates each effect prefab under this object and
 * starts animation 0 once on all of them. Update switches all of them to looping animation 1 when
 * the first effect finishes animation 0.
 */
using UnityEngine;
/*
 * メイン召喚の画像描画クラス.
 */
public class SummonMainEffect : MonoBehaviour
{
	/*
	 * インスペクタ設定項目
	 */
	public GameObject[]		EffPrefab;
	
	/*
	 * メンバ変数.
	 */
	private AnimCharacter[]	m_Effect;
	
	/*
	 * 生成.
	 */
	public void Create(){
		m_Effect = new AnimCharacter[EffPrefab.Length];
		for (int i=0; i<EffPrefab.Length; i++) {
			// メインエフェクト.
			GameObject eff = Instantiate(EffPrefab[i], this.gameObject.transform.position, Quaternion.Euler(0.0f, 0.0f, 0.0f)) as GameObject;
			// The second effect is turned 270 degrees about X; every effect is scaled by 3.5.
			if (i == 1){ eff.transform.rotation = Quaternion.Euler(270.0f, 0.0f, 0.0f); }
			eff.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
			eff.transform.parent = this.gameObject.transform;
			m_Effect[i] = eff.GetComponent<AnimCharacter>();
			m_Effect[i].CreateModel(0);
		}
		
		PlayAnim(0, false, false);
	}
	
	/*
	 * 更新.
	 */
	private void Update()
	{
		// Does nothing until Create has run.
		if (m_Effect == null) return;
		
		if (m_Effect[0].animNo == 0)
		{
			if (!m_Effect[0].IsAnimPlaying())
			{
				PlayAnim(1, true, false);
			}
		}
	}
	
	/*
	 * アニメ再生.
	 */
	public void PlayAnim(int AnimNo, bool Loop, bool CrossFade)
	{
		for (int i=0; i<m_Effect.Length; i++) {
			m_Effect[i].PlayAnim(AnimNo, Loop, CrossFade);
		}
	}
}
