/*
 * Builds and drives a yes/no confirmation dialog that lists up to six entries from an
 * ItemContainerData array. ShowWindow instantiates the window and its base from the two prefabs
 * and parents both under this object. It wires a CommonUIButton to each of the two button
 * children, then fills in the heading, the question chosen by TitleTextType and one row per entry,
 * and hides the unused rows. Update advances both buttons every frame, and callers poll
 * HitCheckBtnYes and HitCheckBtnNo. Both buttons are created only in ShowWindow, so it must run
 * before Update or either hit check.
 */
using UnityEngine;

public class CraftAddCheckWindow : MonoBehaviour
{
	/// <summary>
	/// Number of row slots in the window prefab. Rows are found by the child names "1" up to this
	/// count, and a longer list shows an overflow text instead of extra rows.
	/// </summary>
	private const int   sNameListNum        = 6;
    private const int   sDisplayNameListNum = 6;
	
	public GameObject AddCheckWindowPrefab  = null;
	public GameObject AddCheckWindowBasePrefab  = null;
	/// <summary>
	/// Set by ShowWindow and null until it runs.
	/// </summary>
	private GameObject         m_AddCheckWindow;
	private GameObject         m_AddCheckWindowBase;
	
	private CommonUIButton     m_BtnYes;
	private CommonUIButton     m_BtnNo;
	
	/// <summary>
	/// GUIだけ使う奴だと MessageWindow.cs で使えないので
	/// 作り直し
	/// </summary>
	public enum TitleTextType
	{
		ShopCraftAddCheck = 0,
		StorageMonsterSellCheck   ,
		StorageSkillBookSellCheck ,
		FusionMonsterCheck        ,
	};
	
	public CraftAddCheckWindow ()
	{
	}
	
	public void ShowWindow( ItemContainerData[] RareMonsterList , TitleTextType title_type = 0 , Camera cam = null )
	{
		m_AddCheckWindow           = (GameObject )Object.Instantiate( AddCheckWindowPrefab );
		m_AddCheckWindowBase       = (GameObject )Object.Instantiate( AddCheckWindowBasePrefab );
		
		// Shifts each new instance by this object's position before parenting, so the instance
		// keeps the prefab's offset relative to this object.
		m_AddCheckWindow.transform.Translate( this.transform.position );

        m_AddCheckWindow.transform.parent     = this.transform;
			
		m_AddCheckWindowBase.transform.Translate( this.transform.position );

		m_AddCheckWindowBase.transform.parent     = this.transform;
		
        //create button
        GameObject objYes = CommonFunc.SearchChild( m_AddCheckWindow ,"Btn_0 " );
        GameObject objNo  = CommonFunc.SearchChild( m_AddCheckWindow ,"Btn_02 " );
        m_BtnYes          = new CommonUIButton();
        m_BtnNo           = new CommonUIButton();
		
		// The buttons hit-test against the camera passed in, if there is one, and otherwise
		// against NewCraftMain.guiCamera. The check uses Unity's object truth test, so a destroyed
		// camera also falls back.
		Camera camera     = NewCraftMain.guiCamera;
		if(cam) { camera = cam;}
		
        m_BtnYes.Create( camera, CommonFunc.SearchChild( objYes, "Btn_Push" ), null, objYes );
        m_BtnNo.Create ( camera, CommonFunc.SearchChild( objNo , "Btn_Push" ), null, objNo );

        // text
        string conditionQuestion = string.Empty;

        // Only the question text depends on title_type, and a value with no case leaves it empty.
        // The heading set below uses the same text for every type.
        switch ( title_type )
		{
			case TitleTextType.ShopCraftAddCheck:
				conditionQuestion = AllText.GetString(AllText.ShopCraftAddCheckMessage);
				break;
				
			case TitleTextType.StorageMonsterSellCheck:
				conditionQuestion = AllText.GetString(AllText.StorageMonsterSellCheckMessage);
				break;
				
			case TitleTextType.StorageSkillBookSellCheck:
				conditionQuestion = AllText.GetString(AllText.StorageSkillBookSellCheckMessage);
				break;
				
			case TitleTextType.FusionMonsterCheck:
				conditionQuestion = AllText.GetString(AllText.FusionMonsterCheckMessage);
				break;
		}
		
        Tk2dUtil.SetText ( m_AddCheckWindow, "Text_Midashi00"         ,AllText.GetString(AllText.ShopCraftAddCheckMidashi) );
        Tk2dUtil.SetText ( m_AddCheckWindow, "Text_00"           , conditionQuestion );
        
        // Row i is the child named i+1. Example: with 8 entries, rows 1-6 are filled and the
        // overflow text is shown. With 2 entries, rows 3-6 are hidden.
        for ( int i = 0; i < sNameListNum; i++ )
		{
            GameObject objName1 = CommonFunc.SearchChildNameStrict( m_AddCheckWindow, ( 1 + i ).ToString() );
            
			if ( i < sNameListNum && i < RareMonsterList.Length )
			{
				// A monster entry shows its level padded to width two (level 5 gives "Lv: 5"), its
				// name and a rarity tag from the monster table. Any other entry shows only its
				// name and clears the level and rarity fields.
				if( RareMonsterList[i].Type == ItemContainerData.eType.Monster)
				{
					MonsterData monsterData = MonsterTbl.Instance.GetData(RareMonsterList[i].MonsterInfo.type);
					Tk2dUtil.SetText ( objName1 ,"Text_Lv_01"   , string.Format("Lv:{0,2}", RareMonsterList[i].MonsterInfo.level ) );
	            	Tk2dUtil.SetText ( objName1 ,"Text_Name_01" , RareMonsterList[i].name                  );  // モンスター名
					Tk2dUtil.SetText ( objName1 ,"Text_Rarity_01" , Rarity(monsterData)                      );
				}
				else
				{
					Tk2dUtil.SetText ( objName1 ,"Text_Lv_01"   , string.Empty );
	            	Tk2dUtil.SetText ( objName1 ,"Text_Name_01" , RareMonsterList[i].name );  // モンスター名
					Tk2dUtil.SetText ( objName1 ,"Text_Rarity_01" , string.Empty);
				}
			}
			else 
			{
				CommonFunc.SetActiveRecursively(objName1,false);
				continue; 
			}
		}
		    GameObject objNo2 = CommonFunc.SearchChildNameStrict( m_AddCheckWindow, "Text_Ets" );
		// The overflow text appears only when the list is longer than the row count, so exactly
		// six entries hide it.
		if(sNameListNum < RareMonsterList.Length)
		{
			Tk2dUtil.SetText ( m_AddCheckWindow, "Text_Ets" , AllText.GetString(AllText.CraftAddCheckEts) );  
		}
		else
		{
			CommonFunc.SetActiveRecursively(objNo2,false);
		}
        
        Tk2dUtil.SetText ( objYes, "Text_Btn" , AllText.GetString(AllText.CommonYes) );
        Tk2dUtil.SetText ( objNo,  "Text_Btn" , AllText.GetString(AllText.CommonNo)  );
	}
	
	/// <summary>
	/// Maps a Rarity of 0 to 4 to a bracketed tag. Any other value yields an empty string.
	/// </summary>
	private string Rarity( MonsterData Data)
    {
    	switch(Data.Rarity)
		{
			case 0:return "【C】";
			case 1:return "【UC】";
			case 2:return "【R】";
			case 3:return "【SR】";
			case 4:return "【L】";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Valid only after ShowWindow has created the buttons.
	/// </summary>
	public bool HitCheckBtnYes()
	{
		return m_BtnYes.HitCheck(false);
	}
	
	public bool HitCheckBtnNo()
	{
		return m_BtnNo.HitCheck(false);
	}
	
	/// <summary>
	/// Advances each button by the frame time. The HitCheck results here are discarded; callers
	/// read them through the two HitCheckBtn methods.
	/// </summary>
	public void Update()
	{
		m_BtnYes.Exec( Time.deltaTime );
        m_BtnNo.Exec ( Time.deltaTime );
		
		m_BtnYes.HitCheck(false);
		m_BtnNo.HitCheck(false);
	}
}
