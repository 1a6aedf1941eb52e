using UnityEngine;
using System.Collections;

/// <summary>
/// Draws a downloaded item or trap icon on the mesh of the sprite it replaces (quest event cards).
/// </summary>
public class RenderDLTex : Render2DTex
{
	public enum eAdjustType
	{
		Original,	// 元スプライトのメッシュの形のまま (the only layout)
	}

	private const string ItemIconDir = "Icon/Item/";
	private const string TrapIconDir = "Icon/Trap/";

	public void InitItem( Mesh parent_mesh, string icon_name, eAdjustType adjust )
	{
		Init( parent_mesh, ItemIconDir + icon_name );
	}

	public void InitTrap( Mesh parent_mesh, string icon_name, eAdjustType adjust )
	{
		Init( parent_mesh, TrapIconDir + icon_name );
	}

	private void Init( Mesh parent_mesh, string path )
	{
		// A card is reused for the next event, so a load still running for the previous icon is dropped.
		StopAllCoroutines();
		Initialize( parent_mesh );
		StartCoroutine( TexLoad( path ) );
	}

	private IEnumerator TexLoad( string path )
	{
		int load_id = TextureDownloader.instance.AddLoadData( path, TextureDownloader.GetVersion( path ), eServerType.DLServer );
		while( TextureDownloader.instance.GetTexture( load_id ) == null )
		{
			yield return 0;
		}
		Renderer renderer = GetComponent<Renderer>();
		if( null != renderer )
		{
			renderer.material.mainTexture = TextureDownloader.instance.GetTexture( load_id, true );
		}
	}
}
