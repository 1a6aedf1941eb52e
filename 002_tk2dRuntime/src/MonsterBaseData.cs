/// <summary>
/// モンスターの基本データ
/// </summary>
public class MonsterBaseData
{
    public float BaseY;
    public float PlayerRadius;
    public float CameraRadius;
    public float ShadowScale;
    public float EnemyBaseY;
    public float EnemyScale;
    public float EnemyShadowScale;
}

/// <summary>
/// モンスタが持つ基本State
/// </summary>
public class MonsterBaseState
{
    public int				Level;				// （エキストラ）レベル
    public int				HP;					// ＨＰ
    public float			Critical;			// クリティカル率
    /// <summary>
    /// The move animation rate is derived from Speed.
    /// </summary>
    public float			Speed;				// 素早さ(将来へ）
    public float			AtkBase;			// 攻撃力ベース
    public float			GrdBase;			// 守備力ベース
};
