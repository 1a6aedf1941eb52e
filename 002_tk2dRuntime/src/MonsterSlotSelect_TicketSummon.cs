/*
 * Opens the ticket-summon window with one entry per lot from GetTicketSummon, so the count varies.
 * Each entry is a temporary copy of prefButton whose icon and banner sprites are chosen by the
 * lot's cost item ID. It also shows the owned and needed ticket counts. The window copies these
 * temporaries, which are then destroyed. It is created without the rest button.
 */
using UnityEngine;

[RequireComponent (typeof(MonsterSlotSelectChoiceInput))]
public class MonsterSlotSelect_TicketSummon : MonoBehaviour
{
	public GameObject prefWindow = null ;
	public GameObject prefButton = null ;

	void Start() 
	{
		GameObject obj = Instantiate( prefWindow ) as GameObject ;
		obj.transform.parent = transform ;

		LotTblData[] data_list = MonsterLotManager.lotTbl.GetTicketSummon() ;
		
		int num = data_list.Length ;
		MonsterSlotSelectChoiceWindow.ButtonParam[] btn_prm = new MonsterSlotSelectChoiceWindow.ButtonParam[ num ] ;
		for( int i = 0; i < num; i++ )
		{
			LotTblData lot_data = data_list[ i ] ;
			ItemData item_data = ItemTbl.GetData( lot_data.Cost ) ;
			GameObject button = Instantiate( prefButton ) as GameObject ;
			
			tk2dSprite ticket_spr = CommonFunc.SearchChild( button, "Icon_Ticket" ).GetComponent<tk2dSprite>() ;
			tk2dSprite btn_spr = CommonFunc.SearchChild( button, "Btn_List3" ).GetComponent<tk2dSprite>() ;

			// Icon and banner sprites are picked by name from each sprite's own collection.
			ticket_spr.spriteId = CommonFunc.SearchSpriteID( ticket_spr.Collection.spriteDefinitions, GetIconName( lot_data.Cost ) ) ;
			btn_spr.spriteId = CommonFunc.SearchSpriteID( btn_spr.Collection.spriteDefinitions, GetBannerName( lot_data.Cost ) ) ;
			
			bool flg = MonsterLotManager.instance.CanLot( lot_data.ID ) ;
			string top_str = lot_data.Name ;
			string under_str_1 = string.Format( AllText.GetString( AllText.SummonTicketNum ), MonsterLotManager.instance.userItemList.GetNum( lot_data.Cost ) ) ;
			string under_str_2 = string.Format( AllText.GetString( AllText.SummonNeedTicketNum ), item_data.Base.Name, lot_data.CostNum );
			
			btn_prm[ i ] = new MonsterSlotSelectChoiceWindow.ButtonParam( button,
																		  flg,
																		  top_str,
																		  under_str_1,
																		  under_str_2,
																		  string.Empty ) ;
			// Destroy only takes effect at the end of the frame, and Create below, with
			// btnIsPrefab defaulting to true, clones each configured temporary earlier in this
			// same Start. Moving Create to a later frame would hand it destroyed objects.
			Destroy( button ) ;
		}

		MonsterSlotSelectChoiceWindow wnd = obj.GetComponent<MonsterSlotSelectChoiceWindow>() ;
		wnd.Create( MonsterSlotSelect.guiCamera, AllText.GetString( AllText.SummonTicketButtonText1 ), false, btn_prm, 3 ) ;

		MonsterSlotSelectChoiceInput input = gameObject.GetComponent<MonsterSlotSelectChoiceInput>() ;
		input.SetGUI( wnd ) ;
	}
	string GetIconName( int costItemId )
	{
		switch( costItemId )
		{
			case 5000 :	return "Icon_Ticket" ;
			case 5001 :	return "Icon_TicketS" ;
			case 5002 :	return "Icon_TicketG" ;
			case 5005 :	return "Icon_TicketP" ;
			case 5006 :	return "Icon_TicketO" ;
			case 5008 :	return "Icon_TicketD" ;
		}
		// Any ID not listed gets the same icon as 5005.
		return "Icon_TicketP" ;
	}
	string GetBannerName( int costItemId )
	{
		switch( costItemId )
		{
			case 5000 :	return "BannerStandard01" ;
			case 5001 :	return "BannerStandard02" ;
			case 5002 :	return "BannerStandard03" ;
			case 5005 :	return "BannerStandard04" ;
			case 5006 :	return "BannerStandard05" ;
			case 5008 :	return "BannerStandard07" ;
		}
		// Unlisted IDs get a banner that no listed ID uses.
		return "BannerStandard06" ;
	}
}
