/*
 * Opens the box-summon window paid in coins. It shows the two box entries 0 and 1, looked up in
 * the lot table, plus a reset button as the last entry, so InputCheck returns index 2 for reset.
 * The title adds the box's remaining count on a second line. Creating it as a box summon adds the
 * rest button, whose page path is passed to the input component.
 */
using UnityEngine;

[RequireComponent (typeof(MonsterSlotSelectChoiceInput))]
public class MonsterSlotSelect_SPBoxSummon : MonoBehaviour
{
	public GameObject prefWindow = null ;
	public GameObject prefButton = null ;
	public GameObject prefButtonReset = null ;
	
	void Awake()
	{
		GameObject obj = Instantiate( prefWindow ) as GameObject ;
		obj.transform.parent = transform ;

		LotBoxSummonData bs_data_0 = MonsterLotManager.lotBoxSummon.GetBoxSummonData( 0 ) ;
		LotBoxSummonData bs_data_1 = MonsterLotManager.lotBoxSummon.GetBoxSummonData( 1 ) ;
		LotTblData[] data_list = new LotTblData[]
		{
			MonsterLotManager.lotTbl.SearchData( bs_data_0.ID ),
			MonsterLotManager.lotTbl.SearchData( bs_data_1.ID )
		};

		int num = data_list.Length ;
		MonsterSlotSelectChoiceWindow.ButtonParam[] btn_prm
			= new MonsterSlotSelectChoiceWindow.ButtonParam[ num + 1 ] ;
		for( int i = 0; i < num; i++ )
		{
			LotTblData lot_data = data_list[ i ] ;
			bool flg = MonsterLotManager.instance.CanLot( lot_data.ID ) ;
			string top_str = lot_data.Name ;
			string under_str = lot_data.Cost + MobagePurchase.GetCoinName();
			
			btn_prm[ i ] = new MonsterSlotSelectChoiceWindow.ButtonParam( prefButton, flg, top_str, under_str ) ;
		}

		int reset_num = MonsterLotManager.lotBoxSummon.GetResetNum() ;
		// A negative reset count means the reset button is always enabled and shows no count.
		// Otherwise, it is enabled only while the count is above zero, and the count is shown.
		if( reset_num < 0 )
		{
			btn_prm[ num ] = new MonsterSlotSelectChoiceWindow.ButtonParam( 
							prefButtonReset, true, AllText.GetString( AllText.SummonBoxResetText ), string.Empty ) ;
		}
		else
		{
			btn_prm[ num ] = new MonsterSlotSelectChoiceWindow.ButtonParam( 
							prefButtonReset, reset_num > 0, 
							AllText.GetString( AllText.SummonBoxResetText ),
							string.Format( AllText.GetString( AllText.SummonBoxResetNumText ), reset_num ) ) ;
		}
		
		MonsterSlotSelectChoiceWindow wnd = obj.GetComponent<MonsterSlotSelectChoiceWindow>() ;
		string title = AllText.GetString( AllText.SummonBoxTitle ) ;
		title += "\n" + string.Format( AllText.GetString( AllText.SummonBoxText_RemainNum ), MonsterLotManager.lotBoxSummon.GetRemainNum() ) ;
		wnd.Create( MonsterSlotSelect.guiCamera,
					title, true, btn_prm, 3 ) ;
		
		MonsterSlotSelectChoiceInput input = gameObject.GetComponent<MonsterSlotSelectChoiceInput>() ;
		input.SetGUI( wnd ) ;
		// Needed by OpenWebView; without it, pressing rest only logs an error.
		input.SetRestPHPPath( "BoxSummon/UserBoxSummon.php" ) ;
	}
}
