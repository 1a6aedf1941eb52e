/*
 * Sends the IDs of invited friends to the game server, and keeps the IDs of any failed send in
 * PlayerPrefs so they can be resent later. Once added as a component, it either opens the player
 * inviter from Start or, after ForceSendInvite, skips the picker and posts the given IDs. Update
 * runs a small state machine. Open waits for the inviter callbacks, Invite posts the IDs through
 * an added AppWeb and moves to InviteWait, and the success or error callback moves to End. The
 * static PlayerPrefs helpers share one key scheme and need no instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvitePlatform : MonoBehaviour
{
    /// <summary>
    /// Starts as Open, the enum default, so a newly added component shows the picker unless
    /// ForceSendInvite set Invite before Start ran.
    /// </summary>
    private State m_State;
    private AppWeb m_Web;
    private int[] m_IDs;
    /// <summary>
    /// Set only by ForceSendInvite; when true the component destroys itself once it reaches End.
    /// </summary>
    private bool m_ForceSend;

    public bool IsEnd()
    {
        return ( State.End == m_State );
    }

    private enum State
    {
        Open,
        Invite,
        InviteWait,
        UpdateData,
        End
    };

    // 友達ひとりずつ保存してるよ、がんばってね
    private static int   NUM_MAX          = 100;
    /// <summary>
    /// Combined with the user ID and a slot index in GetLocalStorageKeyName; NUM_MAX caps the slots
    /// at 100, and every storage helper scans all of them.
    /// </summary>
    private static string failed_id_prefix = "Cz8pqQMu";

    // 強制的に送る
    public void ForceSendInvite( int[] ids )
    {
        m_IDs        = ids;
        m_State      = State.Invite;
        m_ForceSend  = true;
    }

    // localStorageから読んで強制的に送る
    public void ForceSendFromLocalStorage()
    {
        var ids = GetIDsLocalStorage();
        DeleteIDsLocalStorage();    // 始まる前に削除しておく
        // If this send fails again, UpdateInviteError writes m_IDs back, so the earlier delete
        // loses nothing.
        ForceSendInvite( ids );
    }

    // IDの保存とってし
    public static void DeleteIDsLocalStorage()
    {
        for( var i = 0; i < NUM_MAX; i++ )
        {
            var key = GetLocalStorageKeyName( i );
            if( PlayerPrefs.HasKey( key ) )
            {
                PlayerPrefs.DeleteKey( key );
            }
        }
    }

    // IDの保存がわいてるし
    public static bool CheckHasIDsLocalStorage()
    {
        for( var i = 0; i < NUM_MAX; i++ )
        {
            var key = GetLocalStorageKeyName( i );
            if( PlayerPrefs.HasKey( key ) )
            {
                return true;
            }
        }
        return false;
    }

    // 保存されてるIDをリストで返してくれるとうれしいな
    public static int[] GetIDsLocalStorage()
    {
        // Makes two passes over all slots. The first counts the keys so the array has the exact
        // size, and the second fills it in slot order, skipping gaps. With nothing saved the
        // result is an empty array.
        var num = 0;
        for( var i = 0; i < NUM_MAX; i++ )
        {
            var key = GetLocalStorageKeyName( i );
            if( PlayerPrefs.HasKey( key ) )
            {
                num++;
            }
        }
        var n   = 0;
        var ret = new int[ num ];

        for( int i = 0; i < NUM_MAX; i++ )
        {
            var key = GetLocalStorageKeyName( i );
            if( PlayerPrefs.HasKey( key ) )
            {
                ret[ n++ ] = PlayerPrefs.GetInt( key );
            }
        }
        return ret;
    }

    // IDをプレイヤーの保存領域に保存するよ
    private static void SaveIDsLocalStorage( int[] ids )
    {
        // Clearing first stops slots from an older, longer list from mixing in; saving {5, 9}
        // leaves only slots 0 and 1.
        DeleteIDsLocalStorage();
        var i = 0;
        foreach( var id in ids )
        {
            var key = GetLocalStorageKeyName( i );
            PlayerPrefs.SetInt( key, id );
            Util.Log( key + " : " + id.ToString() );

            i++;
            // IDs after the hundredth are dropped.
            if( NUM_MAX <= i )
            {
                break;
            }
        }
        PlayerPrefs.Save();
    }

    private static string GetLocalStorageKeyName( int i )
    {
        // Keys are per user, so IDs saved under one account are not read under another.
        return failed_id_prefix + UserStatus.systemInfo.UserID + "_" + i;
    }

    // Use this for initialization
    void Start()
    {
        if( State.Invite == m_State )
        {
            return;
        }

        showFriendPicker();
    }

    // Update is called once per frame
    void Update()
    {
        switch( m_State )
        {
            case State.Open:
                {
                }
                break;

            case State.Invite:
                {
                    UpdateInviteDate( m_IDs );
                }
                break;

            case State.UpdateData:
                {
                }
                break;

            case State.End:
                {
                    // Only the forced path removes itself; a picker-started instance stays in End
                    // so its caller can read IsEnd.
                    if( m_ForceSend )
                    {
                        Destroy( this );
                    }
                }
                break;
        }
    }

    private void onPicked( List<string> ids )
    {
        if( State.Open == m_State )
        {
            m_State  = State.End;
        }
    }

    private void onInviteSent( List<string> ids )
    {
        List<int> log = new List<int>();

        foreach( var s in ids )
        {
            Util.Log( s );

            // 数字になってるかチェック
            int id_num = 0;
            // Plain numbers are used directly. Any other string gives every run of digits in it as
            // a separate ID, so "ab12c34" yields 12 and 34.
            if( int.TryParse( s, out id_num ) )
            {
                log.Add( id_num );
            }
            else
            {
                // w multifriendselector は数字が入って無いので正規表現で抜く
                var regstrs = System.Text.RegularExpressions.Regex.Matches( s, @"\d+" );

                foreach( var reg in regstrs )
                {
                    log.Add( int.Parse( reg.ToString() ) );
                }
            }
        }

        m_IDs   = log.ToArray();
        // Update posts these IDs on the next frame.
        m_State = State.Invite;
    }

    private void onDismiss()
    {
        if( State.Open == m_State )
        {
            m_State  = State.End;
        }
    }

    private void showFriendPicker()
    {
        MobageService.openPlayerInviter
        (
            null,
            null,
            new PlayerInviterCallBackLib.onInviteSent( onInviteSent ),
            new PlayerInviterCallBackLib.onDismiss( onDismiss )
        );
    }

    // 招待通知
    private void UpdateInviteSuccess( string text )
    {
        EndUpdateInvite();
    }
    private void UpdateInviteError( int err_no )
    {
        // Keeps the unsent IDs for a later ForceSendFromLocalStorage.
        SaveIDsLocalStorage( m_IDs );

        Util.Log( err_no );
        EndUpdateInvite();
    }

    private void EndUpdateInvite()
    {
        if( null != m_Web )
        {
            Destroy( m_Web );
        }
        m_State = State.End;
        CircleIndicator.SetEnable( false );
    }

    private void UpdateInviteDate( int[] ids )
    {
        // An empty list ends without a request.
        if( 0 == ids.Length )
        {
            m_State = State.End;
            return;
        }
        m_Web   = gameObject.AddComponent<AppWeb>();
        if( null == m_Web )
        {
            m_State = State.End;
            return;
        }
        CircleIndicator.SetEnable( true );
        m_Web.CodePath = "Game2/Invite/EntryInvite.php";

        WWWForm form = new WWWForm();
        // One ids[] field is added per ID, next to user_id.
        form.AddField( "user_id", UserStatus.systemInfo.UserID );
        foreach( var id in ids )
        {
            form.AddField( "ids[]", id );
        }

        m_Web.SetWWWForm( form );
        m_Web.ExecRequest( UpdateInviteSuccess, UpdateInviteError, false );
        // InviteWait has no case in Update, so nothing runs until a request callback sets End.
        m_State = State.InviteWait;
    }
}
