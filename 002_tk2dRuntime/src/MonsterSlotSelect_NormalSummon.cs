/*
 * Opens the normal-summon choice window when this object wakes. It has two entries, the single and
 * the combo lot, each enabled only if MonsterLotManager allows that lot. Each shows the lot's name
 * and its cost with the summon-point label. The window is built without the box-summon rest button
 * and handed to the required input component.
 */
using UnityEngine;

[RequireComponent (typeof(MonsterSlotSelectChoiceInput))]
public class MonsterSlotSelect_NormalSummon : MonoBehaviour
{
	public GameObject prefWindow = null ;
	public GameObject prefButton = null ;
	
	void Awake()
	{
		GameObject obj = Instantiate( prefWindow ) as GameObject ;
		obj.transform.parent = transform ;

		LotTblData[] data_list = new LotTblData[]
		{
			MonsterLotManager.lotTbl.GetNormalSummon(),
			MonsterLotManager.lotTbl.GetNormalComboSummon()
		};
		
		int num = data_list.Length ;
		MonsterSlotSelectChoiceWindow.ButtonParam[] btn_prm = new MonsterSlotSelectChoiceWindow.ButtonParam[ num ] ;
		for( int i = 0; i < num; i++ )
		{
			LotTblData lot_data = data_list[ i ] ;
			// A lot that CanLot refuses becomes a greyed, unpressable button.
			bool flg = MonsterLotManager.instance.CanLot( lot_data.ID ) ;
			string top_str = lot_data.Name ;
			string under_str = lot_data.Cost + AllText.GetString( AllText.CommonSummonPoint );
			
			btn_prm[ i ] = new MonsterSlotSelectChoiceWindow.ButtonParam( prefButton, flg, top_str, under_str ) ;
		}

		MonsterSlotSelectChoiceWindow wnd = obj.GetComponent<MonsterSlotSelectChoiceWindow>() ;
		wnd.Create( MonsterSlotSelect.guiCamera, AllText.GetString( AllText.SummonNormalTitle ), false, btn_prm, 3 ) ;
		
		MonsterSlotSelectChoiceInput input = gameObject.GetComponent<MonsterSlotSelectChoiceInput>() ;
		input.SetGUI( wnd ) ;
	}
}
