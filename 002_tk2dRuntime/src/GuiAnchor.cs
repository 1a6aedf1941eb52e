/*
 * Applies one anchor type to every object in SpriteArray once, at Start, via
 * TansakuUtil.SetAnchor.
 */
using UnityEngine;

public class GuiAnchor : MonoBehaviour {
	public GameObject[] SpriteArray;
	public TansakuUtil.eAnchorType anchorType = TansakuUtil.eAnchorType.None;
	
	// Use this for initialization
	void Start () {
		for( int i = 0; i < SpriteArray.Length; i++ )
		{
			TansakuUtil.SetAnchor( SpriteArray[i], anchorType );
		}
	}
}
