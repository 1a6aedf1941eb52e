using UnityEngine;

/// <summary>
/// レベルアップ時の情報
/// </summary>
public class LevelUpInfo
{
	public class AddVal
	{
		public int	HP;					// 最大HP
		public int	Attack;				// こうげき
		public int	Guard;				// しゅび
		public int	Speed;				// すばさ
		public int	Critical;			// かいしんのいちげき
	}
	public AddVal	AddVal_Main;		// メインのモンスターの上がったステータス

	public int	LvUpNum_Main;			// メイン：上がってるレベル数
	public int	LvUpNum_Sub_0;			// サブ０：上がってるレベル数
	public int	LvUpNum_Sub_1;			// サブ１：上がってるレベル数

	public int	Gold;

	/// <summary>
	/// サブのモンスターのレベルが上がったか
	/// </summary>
	public bool CheckSubLevelUp()
	{
		if( LvUpNum_Sub_0 <= 0 && LvUpNum_Sub_1 <= 0 )
		{
			return false;
		}
		return true;
	}
}
