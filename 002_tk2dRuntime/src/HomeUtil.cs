/*
 * Helpers that gather the player's main monster and two sub monsters, spawn them in the home scene
 * and query their equipment. GetHomeMonsterInfo collects the owned monsters that exist.
 * CreateHomeMonster and GetHomeMonsterNum both walk that list and keep only entries with a nonzero
 * home_flag, so their slot counting matches. Positions come either from the camera's view ray
 * through GetAssignPos or from the fixed tables through GetAssignPosRot.
 */
using System.Collections;
using UnityEngine;

public class HomeUtil : MonoBehaviour
{
	/// <summary>
	/// Fixed positions for slots 0 to 2, paired index by index with s_AssignRot.
	/// </summary>
	static readonly Vector3[] s_AssignPos = {
		new Vector3(1.5f ,0,-40.5f)
		, new Vector3(3.085303f, 0, -36.74419f)
		, new Vector3(0.0f, 0, -37.0f)
	};
	static readonly Quaternion[] s_AssignRot = {
		Quaternion.Euler(0,160.0f,0)
		, Quaternion.Euler(0,178.7685f,0)
		, Quaternion.Euler(0,200.0f,0)
	};

	public static MonsterInfo[] GetHomeMonsterInfo()
	{
		ArrayList ret = new ArrayList();

		MonsterInfo[] info = {
			UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main)
			, UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Sub_A)
			, UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Sub_B)
		};
		for(int i=0; i< info.Length; ++i)
		{
			if(null == info[i])
			{
				continue;
			}
			ret.Add(info[i]);
		}

		// An empty list yields a zero-length array, never null.
		if(0 >= ret.Count)
		{
			return new MonsterInfo[0];
		}
		return (MonsterInfo[])ret.ToArray(typeof(MonsterInfo));
	}

	public static ArrayList CreateHomeMonster(HomeMonster prefab, Camera camera)
	{
		ArrayList ret = new ArrayList();

		MonsterInfo[] info = GetHomeMonsterInfo();


		int num = 0;
		for(int i=0; i< info.Length; ++i)
		{
			MonsterInfo monster_info = info[i];
			if(null == monster_info)
			{
				continue;
			}
			if(0 == monster_info.home_flag)
			{
				continue;
			}
			// The slot is num, not i, so a skipped entry leaves no gap: with Main hidden, Sub_A
			// takes slot 0.
			Vector3 pos = GetAssignPos(num, camera);

			// ホームでデカいモンスター
			HomeMonster monster = HomeUtil.CreateHomeMonsterOne(num, monster_info, pos, Quaternion.Euler(0,Random.Range(150.0f,210.0f),0), prefab, null);

			if(monster)
			{
				ret.Add(monster);
			}
			// num also advances when creation fails, so later monsters keep the slot they would
			// have had anyway.
			++num;
		}

		return ret;
	}
	
	/// ホームでデカいモンスター
	public static HomeMonster CreateHomeMonsterOne(int index, MonsterInfo Info, Vector3 pos, Quaternion rot, HomeMonster prefab, GameObject mdl_prefab = null)
	{
		// 生成
		HomeMonster mod = Instantiate(prefab, pos, rot) as HomeMonster;
		if(null == mod)
		{
			return null;
		}
		// スケール設定
		Vector3 scale = Vector3.one;

		// モンスターデータを取る
		MonsterData md = MonsterTbl.Instance.GetData(Info.type);
		// DR shrinks to 0.8 and BF grows to 1.2. Other base types, and a missing table entry, keep
		// scale 1.
		if(null != md)
		{
			eMonsterBaseType basetype = (eMonsterBaseType)(md.BaseType);
			switch(basetype)
			{
			case eMonsterBaseType.DR: // 植物
				scale.x = scale.y = scale.z = 0.8f;
				break;
			case eMonsterBaseType.BF: // 昆虫
				scale.x = scale.y = scale.z = 1.2f;
				break;
			case eMonsterBaseType.WV: // 水棲
			case eMonsterBaseType.WO: // 野獣
			case eMonsterBaseType.HR: // 鳥類
			case eMonsterBaseType.BD: // 両生類
				break;
			}
		}

		mod.gameObject.transform.localScale = scale;

		// 生成
		// ＩＤ設定
		// 武器生成
		mod.Create(index, Info.type, Info.own_id, mdl_prefab, scale.x, Info.equip.GetArray());

		return mod;
	}

	/// <summary>ホームに表示するモンスターの数</summary>
	public static int GetHomeMonsterNum()
	{
		MonsterInfo[] info = GetHomeMonsterInfo();
		int num = 0;
		for(int i=0; i< info.Length; ++i)
		{
			MonsterInfo monster_info = info[i];
			if(null == monster_info)
			{
				continue;
			}
			if(0 == monster_info.home_flag)
			{
				continue;
			}
			++num;
		}
		return num;
	}


	// ホームに表示するモンスターの位置
	public static Vector3 GetAssignPos(int index, Camera camera)
	{
		// 画面中央方向にカメラを向いた直線上においてます
		Ray ray = camera.ViewportPointToRay(new Vector3(0.5f,0.5f,0.0f));

		// 距離
		float dist = 8.0f;
		// With dist 8, slot 0 lies 8 units along the centre ray, slot 1 at 16 and slot 2 at 24; y
		// is then flattened to 0.
		Vector3 pos = ray.origin + (ray.direction * (dist * (index+1)));
		pos.y = 0;
		// The random sideways offset is multiplied by index, so slot 0 gets no x offset and later
		// slots spread wider.
		pos.x += dist * index * Mathf.Tan(camera.fieldOfView) * Random.Range(-0.8f,0.8f);

		return pos;
	}
	/// <summary>
	/// ホームに表示するモンスターの位置と向きを直接取得します
	/// </summary>
	/// <param name='index'>
	/// 何番目のモンスターか 0-2
	/// </param>
	public static bool GetAssignPosRot(int index, out Vector3 pos, out Quaternion rot)
	{
		// Indices of 3 or more fall back to slot 0's pose and report false.
		if(3 <= index)
		{
			pos = s_AssignPos[0];
			rot = s_AssignRot[0];
			return false;
		}
		pos = s_AssignPos[index];
		rot = s_AssignRot[index];

		return true;
	}

	/// <summary>
	/// Returns own_id when any equip slot is above -1, otherwise -1; an unknown own_id also gives
	/// -1.
	/// </summary>
	public static int HasEquip(int own_id)
	{
		MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID(own_id);
		if ( null == info ) {
			return -1;
		}
		int[] equip = info.equip.GetArray();
		for(int i=0; i < equip.Length; ++i)
		{
			if (-1 < equip[i])
			{
				return own_id;
			}
		}
		return -1;
	}
}
