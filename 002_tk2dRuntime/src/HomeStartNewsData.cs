/*
 * Plain record of an ID, a jump URL and a priority.
 */
using UnityEngine;

public class HomeStartNewsData
{
	public int		ID;
	public string	JumpURL;
	public int		Priority;
}
