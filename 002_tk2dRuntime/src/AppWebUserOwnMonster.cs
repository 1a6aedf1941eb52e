/*
 * Sends owned-monster requests: the list, lock, home placement, and equipment change or removal.
 * The list reply is written into UserStatus only when the request asked for it. Equip change and
 * removal replies are parsed into m_EquipChange and m_EquipRemove, which are reset to null as each
 * request starts. Callers poll isExecRequest, then read equipChange or equipRemove. Lock and home
 * placement pass no success callback, so their replies are not read.
 */
using UnityEngine;
using LitJson;

//【 所持モンスター 】
public class AppWebUserOwnMonster : AppWeb
{
	//【 ステータス 】
	EquipChangeReturnData m_EquipChange;
	EquipRemoveReturnData m_EquipRemove;
	/// <summary>
	/// Set by RequestMonsterList and read by its success callback; a second list request sent
	/// before the first answers overwrites it.
	/// </summary>
	bool m_UpdateUserStatus;

	//
	public EquipChangeReturnData equipChange{ get{ return m_EquipChange; } }
	public EquipRemoveReturnData equipRemove{ get{ return m_EquipRemove; } }
	/// <summary>
	/// Lets callers poll the request in progress and, once it ends, check whether it failed.
	/// </summary>
	public bool isExecRequest{ get{ return IsExecRequest(); } }
	public bool lastRequestIsError{ get{ return IsError(); } }


	//■ 所持モンスターリスト
	public void RequestMonsterList( bool isUpdateUserStatus )
	{
		m_UpdateUserStatus = isUpdateUserStatus;

		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );

		//フォーム送信
		CodePath = "Game2/UserOwnMonster/GetUserOwnMonsterList.php";
		FormInfo = form;
		// Callers check IsError / lastRequestIsError themselves, so an error does not leave the scene.
		ExecRequest( new CallbackSuccessBase( RequestMonsterListSuccess ), new CallbackErrorBase( RequestError ), true );
	}
	public void RequestMonsterListSuccess( string text )
	{
		OwnMonsterListData data = JsonMapper.ToObject<OwnMonsterListData>( text );
		// When false, the reply is parsed and then discarded.
		if( m_UpdateUserStatus == false )
		{
			return;
		}
		UserStatus.BeginEdit();
		// An empty list is stored as null, as the login reply does.
		if( data.own_monster != null && 0 < data.own_monster.Length )
		{
			UserStatus.gameInfo.SetMosterInfo( data.own_monster );
		}
		else
		{
			UserStatus.gameInfo.SetMosterInfo( null );
		}
		// Cleared only after the server's list has replaced the monsters in UserStatus.
		UserStatus.gameInfo.MonsterChangeFlag = false;
		UserStatus.EndEdit();
	}


	//■ ロック
	public void RequestMonsterLock( int OwnID, bool isLock )
	{
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "ID", OwnID );
		form.AddField( "Lock", isLock ? 1 : 0 );

		CodePath = "Game2/UserOwnMonster/ChangeMonsterLock.php";
		FormInfo = form;
		ExecRequest( null, new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}


	//■ ホーム配置 (in_out : StorageCategoryWindow.eInOut)
	public void RequestMosterAsignHome( int UserID, int OwnID, int in_out )
	{
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserID );
		form.AddField( "ID", OwnID );
		form.AddField( "InOut", in_out );

		CodePath = "Game2/UserOwnMonster/ChangeHomeAsign.php";
		FormInfo = form;
		ExecRequest( null, new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}


	//■ 装備変更 (UserItemIDs : 部位順のユーザーアイテムID、-1は空き)
	public void RequestEquipsChange( int OwnID, int[] UserItemIDs )
	{
		// Stays null until the reply arrives, so equipChange reads null while the request runs and
		// after an error.
		m_EquipChange = null;

		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "ID", OwnID );
		form.AddField( "EquipNum", UserItemIDs.Length );
		// Fields are numbered from 1. For UserItemIDs {5, -1, 8}, the form gets EquipNum=3,
		// Equip1=5, Equip2=-1 and Equip3=8.
		for( int i = 0; i < UserItemIDs.Length; ++i ) form.AddField( "Equip"+(1+i), UserItemIDs[i] );

		CodePath = "Game2/UserOwnMonster/ChangeEquips.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestEquipsChangeSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void RequestEquipsChangeSuccess( string text )
	{
		m_EquipChange = JsonMapper.ToObject<EquipChangeReturnData>( text );
	}


	//■ 装備解除 (Area : eEquipArea)
	public void RequestRemoveEquip( int OwnID, int Area )
	{
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "ID", OwnID );
		form.AddField( "Area", Area );

		RequestRemove( "Game2/UserOwnMonster/RemoveEquip.php", form );
	}

	//■ 全装備解除
	public void RequestRemoveAllEquip( int OwnID )
	{
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "ID", OwnID );

		RequestRemove( "Game2/UserOwnMonster/RemoveAllEquip.php", form );
	}

	void RequestRemove( string path, WWWForm form )
	{
		// Shared by single and full removal, so equipRemove holds whichever removal replied last.
		m_EquipRemove = null;

		CodePath = path;
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestRemoveSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void RequestRemoveSuccess( string text )
	{
		m_EquipRemove = JsonMapper.ToObject<EquipRemoveReturnData>( text );
	}


	/// <summary>
	/// Only logs the error number; the outcome reaches callers through lastRequestIsError.
	/// </summary>
	void RequestError( int error_no )
	{
		Util.Log( "AppWebUserOwnMonster error " + error_no );
	}

	/// <summary>
	/// Shape of the list reply; LitJson maps the JSON key own_monster onto this field.
	/// </summary>
	class OwnMonsterListData
	{
		public MonsterInfo[]	own_monster;
	}
}
