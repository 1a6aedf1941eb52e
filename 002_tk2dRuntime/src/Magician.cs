using UnityEngine;

//==========================================================
// 召喚ステージの魔術師
//	AnimList / AnimNameList are laid out in eAnimName order.

public class Magician : AnimCharacter
{
	public enum eAnimName
	{
		stay,			// 待機
		summon,			// 召喚 (通常)
		summon_high,	// 召喚 (高難度)
	}

	//==================================
	// 作成
	//==================================
	public void Create()
	{
		CreateModel( 0 );
	}

	// 召喚演出 (summon_effect_type : 0 通常, 1 高難度)
	public void PlayAnim( int summon_effect_type )
	{
		PlayAnim( (int)eAnimName.summon + summon_effect_type, false, false );
	}

	public void PlayAnim( eAnimName anim, bool loop, bool cross_fade )
	{
		PlayAnim( (int)anim, loop, cross_fade );
	}

	public void AnimSample()
	{
		SampleAnim();
	}
}
