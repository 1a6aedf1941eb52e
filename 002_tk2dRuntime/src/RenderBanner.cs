using UnityEngine;

/// <summary>
/// A downloaded banner texture drawn on a quad of the texture's size (BannerManager.CreateObj).
/// </summary>
public class RenderBanner : Render2DTex
{
	public void Initialize( Texture tex )
	{
		RenderSize = new Vector2( tex.width, tex.height );
		Initialize();

		Renderer renderer = GetComponent<Renderer>();
		if( null != renderer )
		{
			renderer.material.mainTexture = tex;
		}
	}
}
