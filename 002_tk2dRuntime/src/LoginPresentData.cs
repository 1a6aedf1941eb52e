/// <summary>
/// Plain data holders for login rewards: LoginPresentData groups the normal, consecutive-day and
/// cumulative-day reward lists, and LoginItemData describes one reward.
/// </summary>
public class LoginPresentData
{
	public int day_cont;
	public int day_sum;
	
	public LoginItemData[] present_normal;
	public LoginItemData[] present_cont;
	public LoginItemData[] present_sum;			
	
	public string limit_date;
		 
	public int day_cont_trg;
	public int item_id_cont;	
	public int bonus_type_cont;
	
	public int day_sum_trg;
};

public class LoginItemData 
{
	public int type;
	public int item_id;
	public int num;
	public int rank;
	public string note;
	
	public enum Type
	{
		Item,
		Money,
		Monster,
		SummonPoint,
	}

	public enum Rank
	{
		Bronze,
		Silver,
		Gold,
	}
	
	/// <summary>
	/// rank defaults to 0, which is Rank.Bronze.
	/// </summary>
	public void Set(int type, int item_id, int num, int rank = 0, string note = "")
	{
		this.type = type;
		this.item_id = item_id;
		this.num = num;
		this.rank = rank;
		this.note = note;
	}
}
