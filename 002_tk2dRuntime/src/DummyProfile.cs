/*
 * On Start, fills whichever text meshes are assigned with the player's values from
 * UserStatus.gameInfo, then commits each one so it redraws.
 */
using UnityEngine;

public class DummyProfile : MonoBehaviour
{
    public tk2dTextMesh Text_ActPoint;
	public tk2dTextMesh Text_SP;
	public tk2dTextMesh Text_J;
	public tk2dTextMesh Text_PlRank;
	public tk2dTextMesh Text_NextRank;
	public tk2dTextMesh Text_MonsterNum;
	public tk2dTextMesh Text_MaterialNum;
	public tk2dTextMesh Text_UnderKit;
	
	void Start()
	{
		if( Text_ActPoint)
		{
			// Appends "current/max" action points after the text already set, for example 12/30.
			Text_ActPoint.text += UserStatus.gameInfo.ActPoint.ToString()	
								+ "/" + UserStatus.gameInfo.ActPointMax.ToString();
			Text_ActPoint.Commit();
		}
		if( Text_SP)
		{
			// Puts the value in front of the existing text, so text set in the editor ends up
			// after the number.
			Text_SP.text = UserStatus.gameInfo.SummonPoint.ToString()+Text_SP.text;
			Text_SP.Commit();
		}
		if( Text_J)
		{
			Text_J.text = UserStatus.gameInfo.Gold.ToString()+Text_J.text;
			Text_J.Commit();
		}
		
		if( Text_MonsterNum)
		{
			Text_MonsterNum.text = "魔獣"+"\u3000"+UserStatus.gameInfo.GetOwnMonsterNum().ToString()+"匹";
			Text_MonsterNum.Commit();
		}
	}
	
    // Update is called once per frame
    void Update ()
    { 
    }
}
