/*
 * Removes the THUMNAIL layer from the culling mask of every Light on an object and its
 * descendants, either on Start for this object or for any object through DisableRecursively.
 */
using UnityEngine;

public class DisableThumnailLayerLight : MonoBehaviour {
	public static void DisableRecursively(GameObject obj)
	{
		int thumnail_layer = LayerMask.NameToLayer("THUMNAIL");
		SetCullingMaskRecursively(obj, thumnail_layer);
	}

	void Start () {
		int thumnail_layer = LayerMask.NameToLayer("THUMNAIL");
		SetCullingMaskRecursively(this.gameObject, thumnail_layer);
	}

	private static void SetCullingMaskRecursively(GameObject obj, int layer)
	{
		Light l = obj.GetComponent<Light>();
		if (l) {
			int bit = 1 << layer;
			// A light whose mask is exactly the THUMNAIL bit is left unchanged.
			if (bit != l.cullingMask) {
				l.cullingMask &= ~bit;
			}
		}
		foreach (Transform t in obj.transform) {
			SetCullingMaskRecursively(t.gameObject, layer);
		}
	}
}
