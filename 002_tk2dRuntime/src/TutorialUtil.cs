/*
 * Picks a tutorial icon from its achievement state: Icon_Wakaba for None only when BeginnerLv is 0
 * or more, Icon_Present with the effect lit for BonusExist, and CheckMark01 for Finish. When no
 * sprite name applies, the icon is hidden.
 */
using UnityEngine;

public class TutorialUtil : MonoBehaviour {
	public static void SetIconSprite( GameObject IconObject, GameObject effect, TutorialData data, TutorialAchieve.State state ) {
		tk2dSprite sprite = IconObject.GetComponent<tk2dSprite>();
		// Without a tk2dSprite, the effect is also left untouched.
		if( null == sprite ) {
			return;
		}
		
		bool  effect_enb = false;
		string tex = null;

		//ステートにより見た目を変える
		switch( state ) {
			case TutorialAchieve.State.None:
				if( 0 <= data.BeginnerLv ) {
					tex = "Icon_Wakaba";
				}
				break;
			case TutorialAchieve.State.BonusExist:
				effect_enb = true;
				tex = "Icon_Present";
				break;
			case TutorialAchieve.State.Finish:
				tex = "CheckMark01";
				break;
		}

		// エフェクトを点灯するかどうかの設定
		CommonFunc.SetActiveRecursively(effect, effect_enb);

		// 画像設定
		if(tex == null){
			CommonFunc.SetActive(IconObject, false);
			return;
		}


		int id;
		id = sprite.GetSpriteIdByName(tex);
		sprite.spriteId =  id;
	}
}
