/*
 * Builds the player character. It loads one animation bundle per name for the chosen type, waits
 * for every clip, then creates the model from a resource path chosen by model number and sex. Each
 * LateUpdate turns a single head bone unless the character is stopped or has no model yet.
 */
using UnityEngine;
using System.Collections;

//==========================================================
// プレイヤー

public class Player : AnimCharacter
{
	// 種族ディレクトリ名
	string[] m_TypeDirName = { "WV", "WO", "HR", "BD", "BF", "DR",
																		"WV", "WO", "HR", "BD", "BF", "DR", };

	public string[]	PrefabName;
	int[]			m_AnimLoadID = null;

	void OnDestroy()
	{
		if(null != m_AnimLoadID)
		{
			for(int i = 0; i < m_AnimLoadID.Length; ++i)
			{
				AssetBundleManager_Local.UseCheckAndDispose(m_AnimLoadID[i]);
			}
		}

		UnloadModel();
	}

	//==================================
	// 作成
	//==================================
	IEnumerator UseAnimSetting(int ModelNo, bool isMale, int MonsterType, string[] AnimName)
	{
		m_AnimLoadID = new int[AnimName.Length];
		
		AnimNameList = AnimName;

		// アニメリスト
		AnimList = new AnimationClip[AnimName.Length];

		string path = string.Empty;
		for(int i = 0; i < AnimNameList.Length; ++i)
		{
			// MonsterType indexes the same 12-entry table as Monster, so it must be 0 to 11. The
			// file name gets a "PL" prefix.
			path = "Motion/PL/" + m_TypeDirName[MonsterType] + "/"
					 					 + "PL" + m_TypeDirName[MonsterType] + "@" + AnimNameList[i]
					 					 + ".asb";
			
			m_AnimLoadID[i] = AssetBundleManager_Local.instance.AddLoadData(path, true);
		}
		
		for(int i = 0; i < AnimNameList.Length; ++i)
		{
			// The clips are collected in list order, so AnimList[i] matches AnimNameList[i].
			while(null == AssetBundleManager_Local.instance.GetAnimationClip(m_AnimLoadID[i]))
			{
				yield return 0;
			}
			AnimList[i] = AssetBundleManager_Local.instance.GetAnimationClip(m_AnimLoadID[i], true);
		}

		// Sex is 0 for male and 1 for female, and picks both the folder and the file suffix.
		int Sex = 0;
		if(!isMale)	Sex = 1;

		string[] SexDir	 = { "Male", "Female" };
		string[] SexFile = { "M", "F" };

		// Player/Male/Player_A01_M
		path = "Player/" + SexDir[Sex] + "/"
				 + PrefabName[ModelNo] + "_"
				 + SexFile[Sex];

		// The model is created only after all clips are in AnimList. PrefabName must have an entry
		// at ModelNo.
		CreateModelFromResource(path);

		base.m_HeadRotType	= eHeadRotType.RotX;
		base.m_HeadRotSpeed	= 5.0f;
	}

	//==================================
	// 作成
	//==================================
	public void Create(int ModelNo, bool isMale, int MonsterType, string[] AnimName)
	{
		this.StartCoroutine(this.UseAnimSetting(ModelNo, isMale, MonsterType, AnimName));
	}

	void LateUpdate()
	{
		if(this.m_Stop)	return;

		if(null == m_Model)	return;	// モデルがない場合戻る

		// The array is built on every frame, and it holds the one head bone found by its path.
		Transform[] trs = {
		  m_Model.transform.Find("T/mune/atama")
    };

    HeadRotExec(trs);
	}
}
