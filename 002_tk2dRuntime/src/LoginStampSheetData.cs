/// <summary>
/// Plain data holder for one stamp sheet's numeric fields and its bonus items.
/// </summary>
public class LoginStampSheetData
{
	public int				sht_no;
	public int				sht_rare;
	public int				sht_day_max;
	public int				row_day_num;
	public int				day_sum;
	public int				sht_day;
	public int				is_limited;
	public LoginItemData[]	bonus_list;
}
