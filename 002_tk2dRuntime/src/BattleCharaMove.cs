/*
 * Holds one battle character's one-dimensional movement: a speed with per-frame acceleration
 * clamped between a minimum and maximum, a direction that sets the sign, and rotation rates. Each
 * MoveExec call advances speed, position and rotation rate by GameDefine.ElapsedFrame and passes
 * the position through BattleCommonFunc.AdjustRot.
 */
using UnityEngine;

public class BattleCharaMove
{
    float m_Radius;     //動ける半径

    float m_MoveDMax;    //移動速度
    float m_MoveDMin;   //最低移動速度
    float m_Move;       //行動座標
    float m_MoveD;       //現在の移動速度
    float m_MoveDD;      //移動速度の変化量

    Vector3 m_RotD;       //回転変化量
    Vector3 m_RotDD;      //回転変化量量

    eMoveDir m_MoveDir;   //動く方向

    public BattleCharaMove()
    {
        m_RotD = Vector3.zero;     //Ｚ回転変化量

        m_RotDD = Vector3.zero;    //回転変化量量
    }

    public void SetMoveRotZ(float Speed) { m_RotD.z = Speed; }              //移動回転

    /// <summary>
    /// 移動設定
    /// </summary>
    /// <param name="Speed">移動速度の設定</param>
    /// <param name="SpeedAdd">速度の変化量</param>
    /// <param name="SpeedMin">最小速度</param>
    /// <param name="SpeedMax">最大速度</param>
    public void SetMove(float Speed, float SpeedAdd, float SpeedMin, float SpeedMax)
    {
        m_MoveD = Speed;
        m_MoveDD = SpeedAdd;
        m_MoveDMin = SpeedMin;
        m_MoveDMax = SpeedMax;
    }

    /// <summary>
    /// 移動加速設定
    /// </summary>
    /// <param name="SpeedAdd"></param>
    /// <param name="SpeedMin"></param>
    /// <param name="SpeedMax"></param>
    public void SetMoveAdd(float SpeedAdd, float SpeedMin, float SpeedMax)
    {
        m_MoveDD = SpeedAdd;
        m_MoveDMin = SpeedMin;
        m_MoveDMax = SpeedMax;
    }

    /// <summary>
    /// 回転、加速移動処理
    /// </summary>
    public void MoveExec()
    {
        float ElapsedFrame = GameDefine.ElapsedFrame;

        //　速度
        m_MoveD += m_MoveDD * ElapsedFrame;
        // The minimum is checked before the maximum, so the maximum wins if they overlap. For
        // example, speed 2 plus 0.5 times 2 frames gives 3, which is clamped to a maximum of 2.5.
        if (m_MoveD < m_MoveDMin) m_MoveD = m_MoveDMin;
        if (m_MoveDMax < m_MoveD) m_MoveD = m_MoveDMax;
        // With Left and speed 2.5 over 2 frames, the position drops by 5 before AdjustRot.
        m_Move += m_MoveD * GetDir(true) * ElapsedFrame;
        m_Move = BattleCommonFunc.AdjustRot(Move);

        //　回転
        m_RotD += m_RotDD * ElapsedFrame;
    }

    /// <summary>
    /// In right-positive mode only Left gives -1; in left-positive mode only Right does;
    /// eMoveDir_Non gives +1 in both.
    /// </summary>
    public float GetDir(bool RightIsPuls)         //RightIsPulsで現在の方向を取得
    {
        if(RightIsPuls && m_MoveDir == eMoveDir.eMoveDir_Left)
            return -1.0f;
        
        if(!RightIsPuls && m_MoveDir == eMoveDir.eMoveDir_Right)
            return -1.0f;

        return 1.0f;
     }

    public float GetMoveD()
    {
        // Signed speed, negative when moving Left.
        return m_MoveD * GetDir(true);
    }

    public float Move { get { return m_Move; } set { m_Move = value; } }    //移動座標

    public float Radius { get { return m_Radius; } set { m_Radius = value; } }

    public eMoveDir MoveDir { get { return m_MoveDir; } set { m_MoveDir = value; } }

    public Vector3 RotD { get { return m_RotD; } }
}
