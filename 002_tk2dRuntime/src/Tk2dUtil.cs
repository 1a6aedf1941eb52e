/// <summary>
/// Static helpers for tk2d text meshes and sprites, found either on a GameObject or on one of its
/// named children. Each setter returns quietly when the child or component is missing. Text changes
/// are pushed to the mesh with Commit.
/// </summary>
public class Tk2dUtil : UnityEngine.MonoBehaviour {
	public static void SetText(UnityEngine.GameObject obj, string child_name, string text) {
		UnityEngine.GameObject obj2 = CommonFunc.SearchChild(obj, child_name);

		if (null == obj2) {
			return;
		}
		
		SetText(obj2, text);
	}

	public static void SetText(UnityEngine.GameObject obj, string text) {
		tk2dTextMesh txt = obj.GetComponent<tk2dTextMesh>();

		if (null == txt) {
			return;
		}

		// maxChars is set to the new length so the whole string fits the character limit; because
		// of this, text must not be null.
		txt.text = text;
		txt.maxChars = text.Length;
		txt.Commit();
	}

	public static void SetSpriteColor(UnityEngine.GameObject obj, UnityEngine.Color color) {
		tk2dSprite comp = obj.GetComponent<tk2dSprite>();
		if (null == comp) {
			return;
		}

		comp.color = color;
	}

	public static void SetTextAndColor(UnityEngine.GameObject obj, string child_name, string text, UnityEngine.Color color) {
		UnityEngine.GameObject obj2 = CommonFunc.SearchChild(obj, child_name);

		if (null == obj2) {
			return;
		}
		
		SetTextAndColor(obj2, text, color);
	}
	public static void SetTextAndColor(UnityEngine.GameObject obj, string text, UnityEngine.Color color) {
		tk2dTextMesh txt = obj.GetComponent<tk2dTextMesh>();

		if (null == txt) {
			return;
		}

		txt.text = text;
		txt.color = color;
		txt.maxChars = text.Length;
		txt.Commit();
	}

	public static void SetTextColor(UnityEngine.GameObject obj, UnityEngine.Color color) {
		tk2dTextMesh txt = obj.GetComponent<tk2dTextMesh>();

		if (null == txt) {
			return;
		}

		txt.color = color;
		txt.Commit();
	}

	public static int GetSpriteIdByName(tk2dBaseSprite base_sprite, string sprite_name) {
		// Linear search of the sprite's collection that returns the first index whose definition
		// name matches. It returns -1 when nothing matches or base_sprite is null.
		if (null != base_sprite) {
			int count = base_sprite.Collection.Count;
			for (int i = 0; i < count; ++i) {
				if (sprite_name == base_sprite.Collection.spriteDefinitions[i].name) {
					return i;
				}
			}
		}
		return -1;
	}

	public static void SetActiveRecursively(UnityEngine.GameObject obj, bool flag, string ignore_obj_name=null) {
		if (null == obj) {
			return;
		}
		// Only an object with exactly the ignored name keeps its state, and its children are still
		// visited. When no name is given, every object is set.
		if (!obj.name.Equals(ignore_obj_name)) {
		    CommonFunc.SetActive(obj, flag);
		}

		int child_num = obj.transform.childCount;
		// Recurses depth-first through all descendants.
		for (int i = 0; i < child_num; i++) {
			UnityEngine.Transform child = obj.transform.GetChild(i);
			if (null == child) {
				continue;
			}
			
			UnityEngine.GameObject child_obj = child.gameObject;
			if (null == child_obj) {
				continue;
			}
				
			SetActiveRecursively(child_obj, flag, ignore_obj_name);
		}
	}
}
