/*
 * Copies a sprite's alpha onto a text mesh every frame so the text fades with the sprite. Nothing
 * happens until SetUp has found both components.
 */
using UnityEngine;

public class Tk2dSpriteSyncAlpha_Text : MonoBehaviour
{
	tk2dSprite			m_Sprite;
	tk2dTextMesh		m_TextMesh;

	public void SetUp(GameObject baseObj, GameObject tgtObj)
	{
		if (baseObj != null)
		{
			// A null object leaves the earlier reference unchanged, so SetUp can update one side
			// alone.
			m_Sprite = baseObj.GetComponent("tk2dSprite") as tk2dSprite;
		}

		if (tgtObj != null)
		{
			m_TextMesh = tgtObj.GetComponent("tk2dTextMesh") as tk2dTextMesh;
		}
	}

	private void Start()
	{
	
	}
	
	private void Update()
	{
		// 準備が整っていない
		if (m_Sprite == null || m_TextMesh == null)
		{
			return;
		}
		
		float alpha = GetSpriteAlpha(m_Sprite);
		SetTextAlpha(m_TextMesh, alpha);
	}

	/// <summary>
	/// スプライトのアルファ値を取得。
	/// </summary>
	private float GetSpriteAlpha(tk2dSprite sprite)
	{
		return sprite.color.a;
	}

	/// <summary>
	/// テキストのアルファ値をセット
	/// </summary>
	private void SetTextAlpha(tk2dTextMesh mesh, float alpha)
	{
		Color color = mesh.color;
		color.a = alpha;
		mesh.color = color;
		mesh.Commit();
	}
}
