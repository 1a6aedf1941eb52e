/*
 * Static angle and sprite helpers for battle code; GetAngleDiff builds on AdjustRot, and CheckCap
 * takes the sign that GetMoveDir returns.
 */
using UnityEngine;


//------------------------------------------------------------------------
// 戦闘で共通で使用する関数
//------------------------------------------------------------------------
public class BattleCommonFunc 
{
	// 角度を0〜360の間に収める
	public static float AdjustRot( float Rot )
	{
		// 正の数
		while( 360.0f < Rot ){
			// The result lies in 0 to 360 inclusive: 725 becomes 5, -30 becomes 330, and 360 stays
			// 360.
			Rot -= 360.0f;
		}
		// 負の数
		while( Rot < 0.0f ){
			Rot += 360.0f;
		}
		
		return Rot;
	}

	// 角度差を-180〜180の間に収めて返す
	public static float GetAngleDiff( float Now, float Dest )
	{
		// 正の数
		Dest = AdjustRot( Dest );
		Now  = AdjustRot( Now );

		// 現在の角度->目標角度
		float AngleDiff = Dest - Now;

		if( 180.0f < AngleDiff )
		{
			// Gives the shortest signed turn: from 350 to 10 the raw difference -340 becomes 20.
			AngleDiff -= 360.0f;
		}
		if( AngleDiff < -180.0f )
		{
			AngleDiff += 360.0f;
		}

		return AngleDiff;
	}


	//--------------------------------------------------------------------------------
	// スプライトの大きさを返す（スクリプト内でのXYZの大きさ)
	public static Vector3 GetSpriteSize( tk2dSprite sprite )
	{
		// Size is the extent of the definition's vertex positions, max minus min per axis; at
		// least one position is required.
		tk2dSpriteDefinition def = sprite.Collection.spriteDefinitions[sprite.spriteId];

		// 大きさ
		int num = def.positions.Length;

		Vector3 Min = def.positions[0];
		Vector3 Max = def.positions[0];

		for( int i=1 ; i<num ; ++i ){
			Min.x = CommonFunc.ReturnSmall( Min.x, def.positions[i].x );
			Min.y = CommonFunc.ReturnSmall( Min.y, def.positions[i].y );
			Min.z = CommonFunc.ReturnSmall( Min.z, def.positions[i].z );

			Max.x = CommonFunc.ReturnBig( Max.x, def.positions[i].x );
			Max.y = CommonFunc.ReturnBig( Max.y, def.positions[i].y );
			Max.z = CommonFunc.ReturnBig( Max.z, def.positions[i].z );
		}

		Max -= Min;

		return Max;
	}

	//--------------------------------------------------------------------------------
	// 更新処理

	// 移動方向を返す
	public static float GetMoveDir( float Move )
	{
		float Dir;
		if( 0.0f < Move ){
			Dir = 1.0f;
		}else{
			// Zero counts as negative and returns -1.
			Dir = -1.0f;
		}
		
		return Dir;
	}
	
	// 移動を、目標移動量以上にしていれば、目標移動量で返す
	public static float CheckCap( float CheckValue, float Cap, float Dir )
	{
		// Clamps toward the cap in the move direction: direction 1, value 7, cap 5 gives 5;
		// direction -1, value -7, cap -5 gives -5.
		if( (0.0f < Dir) && (Cap < CheckValue) )	return Cap;
		if( (Dir <= 0.0f) && (CheckValue < Cap) )	return Cap;
		return CheckValue;
	}
}
