/*
 * Opens the special-summon choice window when this object wakes. It has three entries, the single
 * and two combo lots, each enabled only if MonsterLotManager allows that lot. Each is labelled
 * with the lot's name and its cost followed by the coin name. It has no rest button and no rest
 * path.
 */
using UnityEngine;

[RequireComponent (typeof(MonsterSlotSelectChoiceInput))]
public class MonsterSlotSelect_SPSummon : MonoBehaviour
{
	public GameObject prefWindow = null ;
	public GameObject prefButton = null ;
	
	void Awake()
	{
		GameObject obj = Instantiate( prefWindow ) as GameObject ;
		obj.transform.parent = transform ;

		LotTblData[] data_list = new LotTblData[]
		{
			MonsterLotManager.lotTbl.GetSplSummon(),
			MonsterLotManager.lotTbl.GetSplComboSummon(),
			MonsterLotManager.lotTbl.GetSplComboSummon2()
		};
		
		int num = data_list.Length ;
		MonsterSlotSelectChoiceWindow.ButtonParam[] btn_prm = new MonsterSlotSelectChoiceWindow.ButtonParam[ num ] ;
		for( int i = 0; i < num; i++ )
		{
			LotTblData lot_data = data_list[ i ] ;
			bool flg = MonsterLotManager.instance.CanLot( lot_data.ID ) ;
			string top_str = lot_data.Name ;
			// Cost is shown as a number followed by the coin name.
			string under_str = lot_data.Cost + MobagePurchase.GetCoinName();
			
			btn_prm[ i ] = new MonsterSlotSelectChoiceWindow.ButtonParam( prefButton, flg, top_str, under_str ) ;
		}

		MonsterSlotSelectChoiceWindow wnd = obj.GetComponent<MonsterSlotSelectChoiceWindow>() ;
		wnd.Create( MonsterSlotSelect.guiCamera, AllText.GetString( AllText.SummonSPTitle ), false, btn_prm, 3 ) ;
		
		MonsterSlotSelectChoiceInput input = gameObject.GetComponent<MonsterSlotSelectChoiceInput>() ;
		input.SetGUI( wnd ) ;
	}
}
