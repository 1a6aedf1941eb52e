/*
 * Opens the ticket box-summon window, the ticket-paid twin of the coin box summon. It shows box
 * entries 0 and 1 from the ticket box data, then a reset button at index 2. The title adds the
 * remaining count on a new line. It is created as a box summon, so the rest button appears, and
 * the ticket rest page path is set on the input component.
 */
using UnityEngine;

[RequireComponent (typeof(MonsterSlotSelectChoiceInput))]
public class MonsterSlotSelect_TicketBoxSummon : MonoBehaviour
{
	public GameObject prefWindow = null ;
	public GameObject prefButton = null ;
	public GameObject prefButtonReset = null ;
	
	void Awake()
	{
		GameObject obj = Instantiate( prefWindow ) as GameObject ;
		obj.transform.parent = transform ;

		LotBoxSummonData bs_data_0 = MonsterLotManager.lotBoxSummon_Ticket.GetBoxSummonData( 0 ) ;
		LotBoxSummonData bs_data_1 = MonsterLotManager.lotBoxSummon_Ticket.GetBoxSummonData( 1 ) ;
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
			// For ticket lots, Cost holds an item ID. It names the ticket in ItemTbl and is the
			// key for the user's owned count, while CostNum is how many are needed.
			ItemData item_data = ItemTbl.GetData( lot_data.Cost ) ;
			bool flg = MonsterLotManager.instance.CanLot( lot_data.ID ) ;
			string top_str = lot_data.Name ;
			string under_str_1 = string.Format( AllText.GetString( AllText.SummonTicketNum ), MonsterLotManager.instance.userItemList.GetNum( lot_data.Cost ) ) ;
			string under_str_2 = string.Format( AllText.GetString( AllText.SummonNeedTicketNum ), item_data.Base.Name, lot_data.CostNum );
			
			// The empty third string clears a Text_02 child if the button prefab has one.
			btn_prm[ i ] = new MonsterSlotSelectChoiceWindow.ButtonParam( prefButton, flg, top_str, under_str_1, under_str_2, string.Empty ) ;
		}

		// Same reset rule as the coin box: negative means always enabled with no count, otherwise
		// enabled only above zero.
		int reset_num = MonsterLotManager.lotBoxSummon_Ticket.GetResetNum() ;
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
		string title = AllText.GetString( AllText.SummonTicketBoxTitle ) ;
		title += "\n" + string.Format( AllText.GetString( AllText.SummonBoxText_RemainNum ), MonsterLotManager.lotBoxSummon_Ticket.GetRemainNum() ) ;
		wnd.Create( MonsterSlotSelect.guiCamera,
					title, true, btn_prm, 3 ) ;
		
		MonsterSlotSelectChoiceInput input = gameObject.GetComponent<MonsterSlotSelectChoiceInput>() ;
		input.SetGUI( wnd ) ;
		input.SetRestPHPPath( "BoxSummon/UserBoxSummon_Ticket.php" ) ;
	}
}
