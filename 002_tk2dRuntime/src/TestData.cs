using UnityEngine;

//*******************************************************
// テストデータ用クラス // Test Data Class
//*******************************************************
public class TestData
{
	//*******************************************************
	// コンストラクタ
	public TestData()
	{
	}

	//*******************************************************
	// メンバ変数群の宣言
    public int ZakoBattleHP;		// Zakoモンスターの体力。
	/// <summary>
	/// Read by HUDFPS; TestDataManage sets it to true by default.
	/// </summary>
	public bool DebugGUIDisp;
	public bool BattleMovieRec;		//バトルムービーを記録するときの記録開始終了の処理を有効にするかどうか。
	public bool ZakoTest;
	/// <summary>
	/// Cleared by TestDataManage once it finds a monster registered to home.
	/// </summary>
	public bool IsDebugBattle;		//このシーンはデバッグで起動したので終了したらホーム画面に戻らなくちゃいけない場合（2013/06/18追加）

// end Of Class
}
