// Stand-in for the Mobage platform SDK: the people API's user record and the error record that every
// SDK callback hands back.

/// <summary>A platform user as the people API hands it back.</summary>
public class MobageUser
{
	public string id;
	public string displayName;
	public string nickname;
	public string aboutMe;
	public int age;
	public string birthday;
	public string gender;
	public bool hasApp;
	public string thumbnailUrl;
	public string jobType;
	public string bloodType;
	public bool ageRestricted;
	public int grade;

	internal MobageUser Copy()
	{
		return (MobageUser)MemberwiseClone();
	}
}

/// <summary>What an SDK call hands to its error callback.</summary>
public class MobageError
{
	public int code;
	public string description;

	public MobageError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public override string ToString()
	{
		return "MobageError " + code + ": " + description;
	}
}
