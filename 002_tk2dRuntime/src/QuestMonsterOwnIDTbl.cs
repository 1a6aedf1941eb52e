/*
 * Tracks the quest party as own IDs: one main monster, two subs and two friends, with -1 meaning
 * an empty slot. UserQuestMonsterOwnIDTbl is the raw record that SetData copies in.
 * QuestMonsterOwnID is a lazily created shared instance reached through Data. The property setters
 * keep one monster from sitting in two of the main and sub slots at once, and do the same for the
 * two friend slots, by emptying the other slot that held the same ID.
 */
using UnityEngine;

public class UserQuestMonsterOwnIDTbl
{
#region 変数
		public int main;       // メインモンスターのown_id
		public int suba;		// サブのown_id
		public int subb;		// サブのown_id
		public int frienda;	// フレンドのown_id
		public int friendb;	// フレンドのown_id
#endregion
}
#region クラス定義
/**
 * モンスターのリストを保持しているクラス
 */
public class QuestMonsterOwnID
{
    public QuestMonsterOwnID()
    {
        m_Main = -1;
        m_Sub_A = -1;
        m_Sub_B = -1;
        friend_own_id_a = -1;
        friend_own_id_b = -1;
    }

    private int m_Main;
    private int m_Sub_A;
    private int m_Sub_B;
    private int friend_own_id_a;
    private int friend_own_id_b;

    private static QuestMonsterOwnID s_Data = null;
    /// <summary>
    /// The setter ignores null, so Clear is the only way to drop the instance; the next read of
    /// Data then builds a fresh one with every slot at -1.
    /// </summary>
    public static QuestMonsterOwnID Data
    {
        set
        {
            if (value != null)
            {
                s_Data = value;
            }
        }
        get
        {
            if (s_Data == null)
            {
                s_Data = new QuestMonsterOwnID();
            }

            return s_Data;
        }
    }

    public static void Clear()
    {
        s_Data = null;
    }


    /// <summary>
    /// Both SetData overloads write all five slots directly, bypassing the duplicate checks in the
    /// property setters.
    /// </summary>
    public void SetData( UserQuestMonsterOwnIDTbl data )
    {
        m_Main = data.main;
        m_Sub_A = data.suba;
        m_Sub_B = data.subb;
        friend_own_id_a = data.frienda;
        friend_own_id_b = data.friendb;
    }

    public void SetData( int main_id, int sub_id_a, int sub_id_b, int friend_id_a, int friend_id_b )
    {
        m_Main = main_id;
        m_Sub_A = sub_id_a;
        m_Sub_B = sub_id_b;
        friend_own_id_a = friend_id_a;
        friend_own_id_b = friend_id_b;
    }

    public void SetClear_Sub()
    {
        m_Sub_A = -1;
        m_Sub_B = -1;
    }

    public void SetClear_Friend()
    {
        friend_own_id_a = -1;
        friend_own_id_b = -1;
    }

    public int Main
    {
        set
        {
            // Moving a monster into main empties whichever sub held it: with Sub_A at 12, setting
            // Main to 12 leaves Sub_A at -1. Friend slots are not checked against the own slots.
            if ( value == m_Sub_A )
            {
                m_Sub_A = -1;
            }
            if ( value == m_Sub_B )
            {
                m_Sub_B = -1;
            }

            m_Main = value;
        }
        get { return m_Main; }
    }

    public int Sub_A
    {
        set
        {
            if ( value == m_Main )
            {
                m_Main = -1;
            }
            if ( value == m_Sub_B )
            {
                m_Sub_B = -1;
            }

            m_Sub_A = value;
        }
        get { return m_Sub_A; }
    }

    public int Sub_B
    {
        set
        {
            if ( value == m_Main )
            {
                m_Main = -1;
            }
            if ( value == m_Sub_A )
            {
                m_Sub_A = -1;
            }

            m_Sub_B = value;
        }
        get { return m_Sub_B; }
    }

    public int Friend_A
    {
        set
        {
            if ( value == friend_own_id_b )
            {
                friend_own_id_b = -1;
            }

            friend_own_id_a = value;
        }
        get { return friend_own_id_a; }
    }

    public int Friend_B
    {
        set
        {
            if ( value == friend_own_id_a )
            {
                friend_own_id_a = -1;
            }

            friend_own_id_b = value;
        }
        get { return friend_own_id_b; }
    }
}
#endregion
