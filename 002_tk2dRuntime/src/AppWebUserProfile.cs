/*
 * UserProfile is the JSON shape of one user's profile. AppWebUserProfile fetches a profile,
 * several by ID, other users, or matches by name, and can change the user's name, all through
 * ExecRequest. Single-profile and name-change replies copy the name and gender into UserStatus.
 * List replies replace m_ProfileArray, which GetProfileArray returns. m_UserID remembers the
 * requested user, so an empty reply can still yield a profile carrying that ID.
 */
using UnityEngine;
using System;
using LitJson;

public class UserProfile
{
	/// <summary>
	/// These defaults show up when ConvJsonUserProfile builds a profile from an empty reply: name
	/// "no name" and gender 0, which is Male.
	/// </summary>
	public int		user_id		= -1;
	public int		platform_id		;
	public int		is_temp			;
	public string	name		= "no name";
	public int		gender		= 0;
	public int		rank			;
	public string	monster_name	;
	public int		monster_rank	;
	public MonsterInfo	monster_info;

	public enum Gender
	{
		Male		= 0,
		Female		= 1
	};
	
	public bool isTemporaryUser
	{
		// Any is_temp above 0 marks a temporary user; 0 or a negative value does not.
		get{ return 0 < is_temp; }
	}
}

public class AppWebUserProfile : AppWeb
{
	private UserProfile[]	m_ProfileArray;
	
	private int				m_UserID		= 0;
	
    public AppWebUserProfile() 
	: base()
	{
	}
	
	// ------------------------------
	public void RequestGetProfile(int user_id)
	{
		CodePath				= "Game2/Profile/GetProfile.php";
		
        WWWForm form			= new WWWForm();
        form.AddField("user_id", user_id);
		SetWWWForm(form);
		
		// Kept for GetProfileSuccess, which needs it if the reply is empty.
		m_UserID				= user_id;
				
		ExecRequest(GetProfileSuccess, GetProfileError, true);
	}
	
	private void GetProfileSuccess(string text)
	{
		UserProfile result	= ConvJsonUserProfile(text, m_UserID);
		
		UserStatus.BeginEdit();
		// On an empty reply, "no name" and Male are written into UserStatus.
		UserStatus.systemInfo.UserName	= result.name;
		UserStatus.systemInfo.Gender	= (UserProfile.Gender)result.gender;
		UserStatus.EndEdit();
	}
	
	private void GetProfileError(int err_no)
	{
		Util.Log(err_no);
	}
	
	
	// ------------------------------
	public void RequestGetProfileArray(int[] id_array)
	{
		CodePath				= "Game2/Profile/GetProfileArray.php";
		
        WWWForm form			= new WWWForm();
		foreach(int id in id_array) {
        	// Every ID goes under the same repeated key "id_array[]", so {3, 7} sends two fields.
        	// An empty array sends a form with no fields.
        	form.AddField("id_array[]", id);
		}
		SetWWWForm(form);
		
		ExecRequest(GetProfileArraySuccess, GetProfileArrayError, true);
	}
	
	private void GetProfileArraySuccess(string text)
	{
		Util.Log(text);
		// All three list requests write this one field, so GetProfileArray returns whichever reply
		// arrived last.
		m_ProfileArray		= JsonMapper.ToObject< UserProfile[] >(text);
	}
	
	private void GetProfileArrayError(int err_no)
	{
		Util.Log(err_no);
	}


	// ------------------------------
	public void RequestGetOtherProfileArray(int my_id, int num)
	{
		CodePath				= "Game2/Profile/GetOtherProfileArray.php";
		
        WWWForm form			= new WWWForm();
	    form.AddField("my_id", my_id);
     	form.AddField("num", num);
		SetWWWForm(form);
		
		ExecRequest(GetOtherProfileArraySuccess, GetOtherProfileArrayError, true);
	}
	
	private void GetOtherProfileArraySuccess(string text)
	{
		m_ProfileArray		= JsonMapper.ToObject< UserProfile[] >(text);
	}
	
	private void GetOtherProfileArrayError(int err_no)
	{
		Util.Log(err_no);
	}


	// ------------------------------
	public void RequestGetByName(string name)
	{
		CodePath				= "Game2/Profile/GetByName.php";
		
        WWWForm form			= new WWWForm();
	    form.AddField("name", name);
		SetWWWForm(form);
		
		ExecRequest(GetByNameSuccess, GetByNameError, true);
	}
	
	private void GetByNameSuccess(string text)
	{
		m_ProfileArray		= JsonMapper.ToObject< UserProfile[] >(text);
	}
	
	private void GetByNameError(int err_no)
	{
		Util.Log(err_no);
	}
	
	// ------------------------------
	
	// 名前変更
	public void RequestChangeName(int user_id, string name, int gender)
	{
		CodePath				= "Game2/Profile/ChangeProfileName.php";
		
        WWWForm form			= new WWWForm();
     	form.AddField("user_id", user_id);
	    form.AddField("name", name);
     	form.AddField("gender", gender);
		
		m_UserID				= user_id;
		
		SetWWWForm(form);
		
		ExecRequest(ChangeNameSuccess, ChangeNameError, true);
	}

	private void ChangeNameSuccess(string text)
	{
		UserProfile result	= ConvJsonUserProfile(text, m_UserID);
		
		UserStatus.BeginEdit();
		UserStatus.systemInfo.UserName	= result.name;
		UserStatus.systemInfo.Gender	= (UserProfile.Gender)result.gender;
		UserStatus.EndEdit();
		
	}
	
	private void ChangeNameError(int err_no)
	{
		Util.Log(err_no);
	}

	// ------------------------------
	public UserProfile[] GetProfileArray()
	{
		return m_ProfileArray;
	}
	
	// ------------------------------
	
	private UserProfile ConvJsonUserProfile(string json, int user_id)
	{
		// Trimming first means a reply of only whitespace counts as empty and yields a default
		// profile carrying the requested user_id.
		json	= json.Trim();
		if(0 >= json.Length)
		{
			return new UserProfile(){ user_id = user_id };
		}
		
		return JsonMapper.ToObject< UserProfile >(json);
	}
}
