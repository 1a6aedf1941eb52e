/*
 * Draws an integer as a row of per-digit sprite objects, each cloned from a prefab in
 * NumSpritePrefab. Create stores the settings, clones one object per digit and calls
 * SpriteDispNumCalc. That method splits the number into digits, picks each sprite, hides leading
 * zeros and positions the row; SetNum and SetPos rerun it. A sign sprite can take the slot to the
 * left of the first non-zero digit.
 */
using System;

using UnityEngine;

public class NumDisp : MonoBehaviour {
	protected GameObject[]	m_SpriteObj;			// 各桁オブジェクト格納配列
	protected tk2dSprite[]	m_Sprite;				// 各桁スプライト格納配列
	protected Vector3		m_Pos;					// 表示座標
	protected int			m_Digit;				// 表示桁数
	protected int			m_DispNum;				// 表示する数値
	protected int[]			m_DispNumList;			// 表示する数値リスト
	protected int			m_Type;					// 表示時のスプライトのタイプ	0 : 通常ダメージ　1 : クリティカルダメージ　2 : 状態異常
	protected bool			m_ZeroIsEnable;			// ０表示有効？
	protected eNumDispPos	m_PosType;				// 表示のポジションタイプ		
	protected Vector3		m_Scale;				// 表示する際のサイズアベレージ
	protected bool			m_Create;				// 生成中フラグ
	protected int			m_PrefabNo;				// 番号にあったプレハブを使用する
	protected bool			m_CodeDisp;				// 符号を見れるようにする
	/// <summary>
	/// Reset to -1 before each sign search, so only the current number's sign position is
	/// kept.
	/// </summary>
	protected int			m_FlagDigit = -1;		// 見れるようにする桁数

	public GameObject[] NumSpritePrefab;			// スプライトパック

	// パックの画像のようにファイルを準備
	protected static string[] NormalDmg = { "no0", "no1", "no2", "no3", "no4", "No5", "No6", "No7", "No8", "No9" };
	protected static string[] CritDmg = { "Critical_No0", "Critical_No1", "Critical_No2", "Critical_No3", "Critical_No4", "Critical_No5", "Critical_No6", "Critical_No7", "Critical_No8", "Critical_No9" };
	protected static string[] State = { "miss_text" };
	protected static string[] CodeSprite = { "NoMinuses", "NoPluses" };

	/// <summary>
	/// Indexed by m_Type: 0 is normal, 1 is critical and 2 is the single-entry State set.
	/// </summary>
	protected static string[][] NumSprite = new string[][] { NormalDmg, CritDmg, State };

	public NumDisp()
	{
		m_Create = false;
	}

	/// <summary>
	/// 桁ごとの表示する数値を求める
	/// </summary>
	protected void CalcDispNumList()
	{
		// 普通
		int HitNum = m_DispNum;

		for (int i = 0; i < m_Digit; i++)
		{
			// Fills digits most significant first and zero-pads them: a width of 4 and the number
			// 125 give [0,1,2,5]. Digits beyond the width are dropped, so 12345 gives [2,3,4,5].
			m_DispNumList[m_Digit - 1 - i] = HitNum % 10;							// 表示する数値帳にぶちこむ（逆順にいれていく）
			HitNum /= 10;															// 小数点以下を切り捨てる
		}

		// 符号表示が有効なら
		if ((m_Type != 2) && (m_CodeDisp == true))
		{
			m_FlagDigit = -1;
			// ゼロ以外の初めての場所を記録してそこから＋か－をつける
			for (int i = 0; (i < m_Digit); i++)
			{
				// The sign takes the slot just left of the first non-zero digit. It holds 0 for
				// the minus sprite, or 1 for plus when PrefabNo is 1, so [0,1,2,5] turns slot 0
				// into the sign. An all-zero list leaves m_FlagDigit at -1.
				if (m_DispNumList[i] != 0)
				{
					// 最初（上に）なら符号はなし
					if( i == 0)
					{
						m_FlagDigit = -1;
						break;
					}
					// 一個上に伸ばす
					m_FlagDigit = i - 1;

					// 記録した場所に初期値を入力
					m_DispNumList[m_FlagDigit] = 0;

					// 再生のときは＋をとりあえず入力
					if(m_PrefabNo == 1)
					{
						m_DispNumList[m_FlagDigit] = 1;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// 数字ごとの生成
	/// </summary>
	/// <param name="Pos"> 表示座標</param>
	/// <param name="Scale"> スプライトの基本サイズ</param>
	/// <param name="MaxDigit"> 最大桁数</param>
	/// <param name="DispNum"> 表示する数値</param>
	/// <param name="Type"> どのタイプの数値か（0 : 通常ダメージ　1 : クリティカルダメージ　2 : 状態異常</param>
	/// <param name="ZeroIsEnable"> ０表示は有効か（有効なら０でも桁を生成する</param>
	/// <param name="PosType"> 表示する際のポジションの取り方か（Center は中心取り、Right は１桁目を中心にする</param>
	public void Create(Vector3 Pos, Vector3 Scale, int MaxDigit, int DispNum, int Type, bool ZeroIsEnable, eNumDispPos PosType, int PrefabNo)
	{
		m_PrefabNo = PrefabNo;

		// 各桁オブジェクト格納配列の生成
		m_SpriteObj = new GameObject[MaxDigit];

		// 各桁スプライト格納配列の生成
		m_Sprite = new tk2dSprite[MaxDigit];

		// 表示する数値リストの生成
		m_DispNumList = new int[MaxDigit];

		m_Pos = Pos;
		m_Digit = MaxDigit;
		m_DispNum = DispNum;
		m_Type = Type;
		m_ZeroIsEnable = ZeroIsEnable;
		m_PosType = PosType;
		m_Scale = Scale;
		
		CreateSprite();

		SpriteDispNumCalc();

		m_Create = true;
	}

	/// <summary>
	/// 設定してある表示数値を再設定する（小数点以下は表示しない
	/// </summary>
	public void SetNum(int DispNum)
	{
		m_DispNum = DispNum;

		CalcDispNumList();

		SpriteDispNumCalc();
	}

	/// <summary>
	/// 表示する座標の再設定
	/// </summary>
	public void SetPos(Vector3 Pos)
	{
		m_Pos = Pos;

		SpriteDispNumCalc();
	}

	/// <summary>
	/// スプライトの生成
	/// </summary>
	protected void CreateSprite()
	{
		for (int i = 0; i < m_Digit; i++)
		{
			m_SpriteObj[i] = (GameObject)GameObject.Instantiate(NumSpritePrefab[m_PrefabNo]);							// Numオブジェクト生成
			// Each clone keeps its sprite component on its child named "1 ".
			GameObject ID = CommonFunc.SearchChild(m_SpriteObj[i], "1 ");												// 子をたどる
			m_Sprite[i] = ID.GetComponent<tk2dSprite>();																// スプライトが格納
		}
	}

	/// <summary>
	/// 桁のうち、表示する必要がない桁を判定する
	/// </summary>
	protected bool DigitDispCheck(int Digit)
	{
		// The ones digit and the sign slot always show. Any other digit shows when zero display is
		// on or when it or any digit to its left is non-zero, so only leading zeros are hidden:
		// [0,1,2,5] hides digit 0 only.
		if (m_ZeroIsEnable || Digit == m_Digit - 1 || Digit == m_FlagDigit)
		{
			return true;
		}

		for (int i = Digit; 0 <= i; i--)
		{
			if (m_DispNumList[i] != 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// スプライトの大きさで表示位置などの表示数値を計算する
	/// </summary>
	protected void SpriteDispNumCalc()
	{
		Vector3 AddVec = m_Pos;

		// 表示する数値を算定
		CalcDispNumList();

		// Spacing uses m_Scale times this object's world scale, while each sprite's own scale is
		// set to m_Scale alone.
		Vector3 Scale = Vector3.Scale(m_Scale, this.transform.lossyScale);

		// 各桁のスプライトをセット
		for (int i = 0; i < m_Digit; i++)
		{
			// Each digit is detached while its world position is set and is reparented to this
			// object at the end of the loop below.
			m_SpriteObj[i].transform.parent = null;
			if (m_FlagDigit == i)
			{
				m_Sprite[i].spriteId = CommonFunc.SearchSpriteID(m_Sprite[i].Collection.spriteDefinitions, CodeSprite[m_DispNumList[i]]);	// 数値と同じ桁の符号をセット		
			}
			else
			{
				m_Sprite[i].spriteId = CommonFunc.SearchSpriteID(m_Sprite[i].Collection.spriteDefinitions, NumSprite[m_Type][m_DispNumList[i]]);// 数値にあったスプライトをセット
			}
			m_Sprite[i].scale = m_Scale;
		}

		float NeedsVecY=0.0f;															// Yの位置補分用

		// 最もデカいスプライトの位置での半分を座標にいれる
		for (int i = 0; i < m_Digit; i++)
		{
			// Takes half the tallest sprite's height among the shown digits, or among all digits
			// when not centered, and lowers the row by that amount.
			if (DigitDispCheck(i) || m_PosType != eNumDispPos.Center)
			{
				tk2dSpriteDefinition SpriteSize = m_Sprite[i].Collection.spriteDefinitions[m_Sprite[i].spriteId];							// スプライトの大きさを格納
				if (NeedsVecY < (SpriteSize.boundsData[1].y - SpriteSize.boundsData[0].y) / 2.0f)											// スプライトの上半分の位置をＹ位置の比較に
				{
					NeedsVecY = (SpriteSize.boundsData[1].y - SpriteSize.boundsData[0].y) / 2.0f;											// ＹＭａｘなら補正変数に格納
				}
			}
		}
		NeedsVecY *= Scale.y;	// 倍率に応じたサイズを入れる

		AddVec.y -= NeedsVecY;			// Yをずらす

		// 設定を適応
		for (int i = 0; i < m_Digit; i++)
		{
			tk2dSpriteDefinition SpriteSize = m_Sprite[i].Collection.spriteDefinitions[m_Sprite[i].spriteId];							// スプライトの大きさを格納
			if (DigitDispCheck(i))
			{
				CommonFunc.SetActiveRecursively(m_SpriteObj[i], true);
				// Each shown digit advances x by a third of its width before and after placement,
				// so digit centres sit two thirds of a width apart. Three 30-wide digits starting
				// at x land at x+10, x+30 and x+50, and the row ends at x+60.
				AddVec.x += ((SpriteSize.boundsData[1].x - SpriteSize.boundsData[0].x) / 3.0f) * Scale.x;												// スプライトのXの補正
				m_SpriteObj[i].transform.position = AddVec;
				AddVec.x += ((SpriteSize.boundsData[1].x - SpriteSize.boundsData[0].x) / 3.0f) * Scale.x;												// スプライトのXの補正
			}
			else
			{
				CommonFunc.SetActiveRecursively(m_SpriteObj[i], false);
				// When not centered, hidden digits still take up their space, so the ones digit
				// stays in the same place.
				if (m_PosType != eNumDispPos.Center)
				{
					AddVec.x += ((SpriteSize.boundsData[1].x - SpriteSize.boundsData[0].x) / 3.0f) * Scale.x;												// スプライトのXの補正
				}
			}
			m_SpriteObj[i].transform.parent = this.transform;
		}

		// ポジションで補正
		if(m_PosType == eNumDispPos.Center)
		{
			for (int i = 0; i < m_Digit; i++)
			{
				if (DigitDispCheck(i))
				{
					Vector3 Pos = m_SpriteObj[i].transform.position;
					// Shifts every shown digit left by half the row's length and undoes the
					// earlier vertical lowering. The example becomes x-20, x and x+20 at the
					// original y.
					Pos.x -= (AddVec.x - m_Pos.x)/2.0f;
					Pos.y += NeedsVecY;
					m_SpriteObj[i].transform.position = Pos;
				}
			}
		}
	}
}
