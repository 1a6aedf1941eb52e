/// <summary>
/// One history entry read from JSON; type holds a CommunityData.Type value as an int.
/// </summary>
public class CommunityData
{
	public enum Type
	{
		Friend,
		SendYell,
		RecvYell,
		SendHappy,
		RecvHappy,
		Invited,
		FriendSupport,
	};

	public int id;
	public string name;
	public int type;
	public string d;
}
