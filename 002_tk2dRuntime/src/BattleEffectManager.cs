/*
 * Loads battle effect prefabs from asset bundles by label, plays each label's sound, instantiates
 * the prefabs, and attaches the behaviour that runs each kind: BattleEffectFireBall,
 * BattleEffectThunder, BattleEffectBreath or BattleEffectShield. A label indexes EffectFileName,
 * EffectPrefab and EffectLoadID in parallel. Loading has two phases: the first request only queues
 * a bundle load, so creation returns null until a later call finds the prefab.
 */
using UnityEngine;

public class BattleEffectManager : MonoBehaviour 
{
	public string[]		EffectFileName;
	
	private GameObject[]	EffectPrefab;
	/// <summary>
	/// -1 means no load is queued for that label; any other value is the id from AddLoadData, used
	/// for GetPrefab and Dispose.
	/// </summary>
	private int[]			EffectLoadID;
	
	// 鳴らすSE
	private eBattleSE[]			EffectSE = new eBattleSE[]{
		eBattleSE.PlayerAtk,
		eBattleSE.None,
		
		eBattleSE.SkillFireBallSmall,
		eBattleSE.None,
		eBattleSE.None,
		
		eBattleSE.SkillFireBallSmall,eBattleSE.SkillFireBallBig,
		eBattleSE.SkillIceBall,eBattleSE.SkillIceBall,eBattleSE.SkillIceBall,
		eBattleSE.SkillThunderBall,eBattleSE.SkillThunderBall,eBattleSE.SkillThunderBall,
		eBattleSE.SkillPoisonBall,eBattleSE.SkillPoisonBall,eBattleSE.SkillPoisonBall,
		eBattleSE.None,eBattleSE.None,eBattleSE.None,
		eBattleSE.SkillFireBallBreath,eBattleSE.SkillFireBallBreath,eBattleSE.SkillFireBallBreath,
		eBattleSE.SkillIceBreath,eBattleSE.SkillIceBreath,eBattleSE.SkillIceBreath,
		eBattleSE.SkillPoisonBreath,eBattleSE.SkillPoisonBreath,eBattleSE.SkillPoisonBreath,
		eBattleSE.SkillDarkBreath,eBattleSE.SkillDarkBreath,eBattleSE.SkillDarkBreath,
		eBattleSE.HitTuno,eBattleSE.HitTume,eBattleSE.HitKiba,
		eBattleSE.HitFire,eBattleSE.HitIce,eBattleSE.HitThunder,eBattleSE.HitPoison,eBattleSE.HitDark,
		eBattleSE.HitTossin,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.SkillShield,
		eBattleSE.None,
		
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.SkillLightning,
		
		eBattleSE.None,
		eBattleSE.SkillFireBallBig,
		eBattleSE.SkillIceBall,
		eBattleSE.SkillThunderBall,
		eBattleSE.SkillPoisonBall,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		eBattleSE.None,
		
		eBattleSE.None,
	};
	
	public void LoadEffectPrefab( int Label )
	{
		// The arrays are created lazily and recreated when EffectFileName has grown, which
		// discards any stored prefabs and load ids.
		if( EffectPrefab == null ){
			EffectPrefab = new GameObject[EffectFileName.Length];
			EffectLoadID = new int[EffectFileName.Length];
			for( int i = 0; i < EffectFileName.Length; ++i ){
				EffectLoadID[i] = -1;
			}
		}
		else if( EffectPrefab.Length < EffectFileName.Length ){
			EffectPrefab = new GameObject[EffectFileName.Length];
			EffectLoadID = new int[EffectFileName.Length];
			for( int i = 0; i < EffectFileName.Length; ++i ){
				EffectLoadID[i] = -1;
			}
		}
		// 番号チェック
		if( Label < 0 || EffectPrefab.Length <= Label ){
			return;
		}
		
		// すでにローディングされてる場合
		if( EffectPrefab[Label] != null ){
			return;
		}
		
		// ローディングが可能か
		if( EffectFileName[Label] == null ){
			return;
		}
		
		// ローディング開始
		if( 0 <= EffectLoadID[Label] ){
			EffectPrefab[Label] = AssetBundleManager_Local.instance.GetPrefab( EffectLoadID[Label] );
			return;
		}
		EffectLoadID[Label] = AssetBundleManager_Local.instance.AddLoadData( "Effect/Battle/" + EffectFileName[Label] + ".asb", true );
	}
	
	/// <summary>
	/// Needs the arrays from an earlier LoadEffectPrefab call. Labels never queued are ignored, and
	/// after unloading the label can be queued again.
	/// </summary>
	public void UnloadEffectPrefab( int Label )
	{
		if( Label < 0 || EffectPrefab.Length <= Label ){
			return;
		}
		if( EffectLoadID[Label] < 0 ){
			return;
		}
		EffectPrefab[Label] = null;
		AssetBundleManager_Local.instance.Dispose( EffectLoadID[Label] );
		EffectLoadID[Label] = -1;
	}
	public GameObject CreateEffect( Vector3 Pos, Vector3 Rot, eBattleEffect Label )
	{
		// The sound plays before the load check, so it is heard even on calls that return null
		// while the prefab is still loading.
		if( (int)Label < 0 || 68 <= (int)Label ){
			return null;
		}
		
		PlaySE( Label );
		
		LoadEffectPrefab( (int)Label );
		if( EffectPrefab[(int)Label] == null ){
			return null;
		}
		
		GameObject Obj = GameObject.Instantiate( EffectPrefab[(int)Label], Pos, Quaternion.Euler(Rot) ) as GameObject;
		
		return Obj;
	}
	
	public GameObject CreateBallet( BattleChara Fgt, float Wait, float Move, eBattleEffect Label )
	{
		// The ball spawns at the GetAgoTransform point with its rotation and is parented to it, so
		// it follows that point during the wait step. Setting copies the position of the enemy's
		// hit effect transform as the target.
		BattleEffectManager instance = BattleCommon.Instance.GetBattleEffectManage();
		// まずはエフェクト出す場所から
		Transform st = Fgt.GetMonster().GetAgoTransform();
		if( st == null ){
			return null;
		}
		
		PlaySE( Label );
			
		// 火球生成だす位置でかす
		GameObject Ball = instance.CreateEffect( st.position, st.eulerAngles, Label);
		if( Ball == null ){
			return null;
		}
		Ball.transform.parent = st;
		Ball.AddComponent<BattleEffectFireBall>();
		
		BattleEffectFireBall Comp = (BattleEffectFireBall)Ball.GetComponent( "BattleEffectFireBall");
		
		Comp.Setting( 
			Fgt.GetEnemy().GetMonster().GetHitEffectTransform(),
			Wait, Move, Fgt.FgtNo );
		
		return Ball;
	}
	
	// 雷
	public GameObject CreateThunder( BattleChara Fgt, float Wait, eBattleEffect Label, Vector3 Pos, bool PosYIsPrefabPos )
	{
		if( (int)Label < 0 || 68 <= (int)Label ){
			return null;
		}
		
		PlaySE( Label );
		// まずはエフェクト出す場所から
		BattleEffectManager instance = BattleCommon.Instance.GetBattleEffectManage();
		
		// 高さは自分で出すPosを指定するよ
		if( PosYIsPrefabPos ){
			LoadEffectPrefab( (int)Label );
			if( EffectPrefab[(int)Label] == null ){
				return null;
			}
			// The height comes from the prefab's authored position, so this path needs the prefab
			// loaded and returns null until it is.
			Pos.y = EffectPrefab[(int)Label].transform.position.y;
		}
		GameObject Ball = instance.CreateEffect( Pos, Vector3.zero, Label);
		if( Ball == null ){
			return null;
		}
		
		BattleEffectThunder Comp = Ball.AddComponent<BattleEffectThunder>();
		
		Comp.Setting( 
			Wait, Fgt.FgtNo );
		
		return Ball;
	}
	
	
	public GameObject CreateBreath( BattleChara Fgt, float Frame, eBattleEffect Label )
	{
		// まずはエフェクト出す場所から
		BattleEffectManager instance = BattleCommon.Instance.GetBattleEffectManage();
		Transform st = Fgt.GetMonster().GetAgoTransform();
		if( st == null ){
			return null;
		}
		
		// Yaw is the negated move angle minus this manager's own yaw, turned a further 180 degrees
		// for side 1.
		Vector3 Rot = new Vector3( 0.0f, -Fgt.GetMove().Move - transform.eulerAngles.y, 0.0f );
		if( Fgt.side == 1 ){
			Rot.y -= 180.0f;
		}
		PlaySE( Label );
		GameObject Breath = instance.CreateEffect( st.position, Rot, Label );
		if( Breath == null ){
			return null;
		}
		BattleEffectBreath X = Breath.AddComponent<BattleEffectBreath>();
		// The breath gets the owner's side value as the index it passes to GetFgt. After parenting
		// to the spawn point, only the yaw of the local rotation is kept, which drops pitch and
		// roll.
		X.Setting( Fgt.side );
		// 親つける
		Breath.transform.parent = st;
		
		// 角度だけヘンなことになるから補正
		Breath.transform.localRotation = Quaternion.Euler( 0.0f, Breath.transform.localRotation.eulerAngles.y, 0.0f );
		
		return Breath;
	}
	
	public GameObject CreateShield( BattleChara Fgt, float Frame, eBattleEffect Label )
	{
		
		// まずはエフェクト出す場所から
		BattleEffectManager instance = BattleCommon.Instance.GetBattleEffectManage();
		Transform st = Fgt.GetMonster().GetAgoTransform();
		if( st == null ){
			return null;
		}
		
		Vector3 Rot = new Vector3( 270.0f, -Fgt.GetMove().Move - transform.eulerAngles.y, 0.0f );
		if( Fgt.side == 1 ){
			Rot.y -= 180.0f;
		}
		PlaySE( Label );
		
		// 女神と敵の間に
		Vector3 pos = st.position - Fgt.transform.position;
		// Places the shield 1.5 times as far from the character's root as the spawn point, at the
		// spawn point's height. For example, root (0,0,0) and spawn (0,2,1) give (0,2,1.5).
		pos *= 1.5f;
		pos += Fgt.transform.position;
		pos.y = st.position.y;
		
		GameObject Shild = instance.CreateEffect( pos, Rot, Label);
		if( Shild == null ){
			return null;
		}
		BattleEffectShield X = Shild.AddComponent<BattleEffectShield>();
		X.Setting( Fgt.side );
		// 角度だけヘンなことになるから補正
		Shild.transform.localRotation = Quaternion.Euler( 270.0f, Shild.transform.localRotation.eulerAngles.y, 0.0f );
		
		// Parenting comes after the rotation fix here, unlike CreateBreath; BattleEffectShield
		// keeps resetting the position each frame.
		Shild.transform.parent = st;
		
		return Shild;
	}
	
	/// <summary>
	/// Labels past the end of EffectSE play nothing; its entries line up with eBattleEffect values.
	/// </summary>
	private void PlaySE( eBattleEffect Label )
	{
		if( (int)Label < 0 || EffectSE.Length <= (int)Label ){
			return;
		}
		BattleCommon.Instance.PlaySE( EffectSE[(int)Label] );
	}
}
