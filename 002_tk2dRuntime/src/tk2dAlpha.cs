using UnityEngine;

/// <summary>
/// Applies Alpha to the sprite colour every frame, so any other change to the sprite's alpha is
/// overwritten.
/// </summary>
public class tk2dAlpha : MonoBehaviour {
	private tk2dSprite m_Sprite;
	public float Alpha = 1.0f;
	
	// Use this for initialization
	void Start () {
		m_Sprite = gameObject.GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if (m_Sprite)
		{
			Color spriteColor = m_Sprite.color;
			spriteColor.a = Alpha;
			m_Sprite.color = spriteColor;
		}
	}
}
