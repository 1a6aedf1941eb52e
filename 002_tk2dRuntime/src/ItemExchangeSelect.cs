/*
 * Builds the exchange choice window: one button for each info.data row, showing the reward and up
 * to five pay rows with required and owned counts, then a window titled with the event dates. A
 * button is usable only if every valid pay row is covered by what the user owns. The window is
 * handed to the required MonsterSlotSelectChoiceInput, which ItemExchangeMain polls for the chosen
 * index.
 */
using UnityEngine;

[RequireComponent(typeof(MonsterSlotSelectChoiceInput))]
public class ItemExchangeSelect : MonoBehaviour 
{
	public GameObject prefWindow;
	public GameObject prefButton;
	public MonsterThumnail prefThumnail;
	
	public void Create( ItemExchangeMain.ItemExchangeInfo info, Camera cam, UserItemList item_list )
	{
		int num = info.data.Length;
		// The first pass creates the buttons and reward icons, and the second fills pay rows and
		// texts with the same index, so buttons[i] matches info.data[i].
		GameObject[] btnObjs = new GameObject[ num ];
		// まずはボタンを作る
		for( int i=0; i<num; ++i ){
			ItemExchangeMain.ItemExchangeData ex = info.data[ i ];
			GameObject btnObj = GameObject.Instantiate( prefButton ) as GameObject;
			
			LoginItemData item = new LoginItemData();
			item.Set( ex.get_item_type, ex.get_item_id, ex.get_item_num, 0, string.Empty );
			
			// Text
			Tk2dUtil.SetText( btnObj, "Text_Btn", AllText.GetString( AllText.ItemExchange_ExchangeBtn ) );
			
			// Icon ( 小 )
			tk2dSprite spr = CommonFunc.SearchChild( btnObj, "IconItem" ).GetComponent< tk2dSprite >();
			spr.spriteId = LoginBonusUtil.GetSpriteID_Mini( spr, item );
			// Icon ( 大 )
			spr = CommonFunc.SearchChildNameStrict( btnObj, "Item" ).GetComponent< tk2dSprite >();
			// A negative sprite id hides the large icon and shows the MonsterBG object instead;
			// the two activations below are always opposite.
			int spriteId = LoginBonusUtil.GetSpriteID_Icon( spr, item, prefThumnail, "MonsterBG" );
			spr.spriteId = spriteId;
			CommonFunc.SetActiveRecursively( spr.gameObject, ( spriteId >= 0 ) );
			GameObject monsterBgObj = CommonFunc.SearchChild( btnObj, "MonsterBG" );
			// Z位置を手前に持ってくる
			monsterBgObj.transform.localPosition = monsterBgObj.transform.localPosition + new Vector3( 0, 0, -0.03f );
			CommonFunc.SetActiveRecursively( monsterBgObj, ( spriteId < 0 ) );
			
			btnObjs[i] = btnObj;
		}
		MonsterSlotSelectChoiceWindow.ButtonParam[] buttons = new MonsterSlotSelectChoiceWindow.ButtonParam[num];
		// 必要情報を作る
		for( int i=0; i<num; ++i ){
			ItemExchangeMain.ItemExchangeData ex = info.data[ i ];
			GameObject btnObj = btnObjs[ i ];
			
			string getText = ItemExchangeMain.GetItemName( ex.get_item_type, ex.get_item_id, ex.get_item_num);
			int payNum = 5;
			// Number of pay groups; for example a pay array of length 6 gives 2, so slots 2 to 4
			// are hidden and blank. Values past the last full group are dropped by the integer
			// division.
			int igNum = ex.pay.Length / (int)ItemExchangeMain.ItemExchangeData.ePayInfo.InfoNum;
			bool useExchange = true;
			string[] payText = new string[ payNum ];
			string[] haveText = new string[ payNum ];
			for( int j=0; j<payNum; ++j ){
				string objName = string.Format( "Icon{0:00}", j );
				if( j >= igNum ){ // この交換欄では使われていないので無効データ
					payText[ j ] = string.Empty;
					haveText[ j ] = string.Empty;
					CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( btnObj, objName ), false );
					continue;
				}
				
				// Slot j reads pay[j*3], pay[j*3+1] and pay[j*3+2]; for j = 1 that is pay[3],
				// pay[4] and pay[5].
				int dataTop = j * (int)ItemExchangeMain.ItemExchangeData.ePayInfo.InfoNum;
				int type = ex.pay[dataTop + (int)ItemExchangeMain.ItemExchangeData.ePayInfo.Type];
				int id = ex.pay[dataTop + (int)ItemExchangeMain.ItemExchangeData.ePayInfo.Id];
				int num2 = ex.pay[dataTop + (int)ItemExchangeMain.ItemExchangeData.ePayInfo.Num];
				// A negative id marks an unused slot, handled like a slot past igNum.
				if( id < 0 ){ // 無効データ
					payText[ j ] = string.Empty;
					haveText[ j ] = string.Empty;
					CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( btnObj, objName ), false );
					continue;
				}
				
				// 所持数を計算する
				int itemNum = GetItemNum( type, id, item_list );
				
				payText[ j ] = ItemExchangeMain.GetItemName( type, id, 0 );
				haveText[ j ] = string.Format( AllText.GetString( AllText.ItemExchangeItemNum ), num2, itemNum );
				
				// One short slot disables the whole button and colors its count text red;
				// Text_{j*2+2} gives Text_02 for j = 0 and Text_04 for j = 1, matching
				// haveText[j]'s position in the string array below.
				if( itemNum < num2 ){
					useExchange = false;
					Tk2dUtil.SetTextColor( CommonFunc.SearchChild( btnObj, string.Format( "Text_{0:00}", j*2+2 ) ), Color.red );
				}
				
				LoginItemData itemData = new LoginItemData();
				itemData.Set( type, id, num2, 0, string.Empty );
				// Icon ( 小 )
				tk2dSprite spr = CommonFunc.SearchChild( btnObj, objName ).GetComponent< tk2dSprite >();
				spr.spriteId = LoginBonusUtil.GetSpriteID_Mini( spr, itemData );
			}
			buttons[i] = new MonsterSlotSelectChoiceWindow.ButtonParam( btnObj, 
				useExchange, 
				new string[]{ getText, payText[0], haveText[0], payText[1], haveText[1], payText[2], haveText[2], payText[3], haveText[3], payText[4], haveText[4] } );
		}
		// あとはWindowを作る
		GameObject winObj = GameObject.Instantiate( prefWindow ) as GameObject;
		winObj.transform.parent = transform;
		string str;
		// DateTime.Parse throws on a date string it cannot read; only month and day reach the
		// title.
		System.DateTime startdate = System.DateTime.Parse( info.start_date );
		System.DateTime enddate = System.DateTime.Parse( info.end_date );
		str = AllText.GetString( AllText.ItemExchange_Title );
		str += "\n";
		str += string.Format( AllText.GetString( AllText.ItemExchange_EventDate ), startdate.Month, startdate.Day, enddate.Month, enddate.Day );
		MonsterSlotSelectChoiceWindow win = winObj.GetComponent< MonsterSlotSelectChoiceWindow >();
		win.Create( cam, str, false/*NGバツフラグ OFF */, buttons, 1, false );
		
		MonsterSlotSelectChoiceInput input = gameObject.GetComponent< MonsterSlotSelectChoiceInput >();
		input.SetGUI( win );
	}
	/// <summary>
	/// Owned count by type: the item list for items, gold for money, summon points, and 0 for
	/// monsters or other types, so a monster pay row is met only when its required count is 0 or
	/// less.
	/// </summary>
	int GetItemNum( int type, int id, UserItemList item_list )
	{
		int n = 0;
		switch( (MonsterLotData.eItemType)type ){
		case MonsterLotData.eItemType.Item:
			n = item_list.data.ItemIDNum( id );
			break;
		case MonsterLotData.eItemType.Money:
			n = UserStatus.gameInfo.Gold;
			break;
		case MonsterLotData.eItemType.Monster:
			break;
		case MonsterLotData.eItemType.SummonPoint:
			n = UserStatus.gameInfo.SummonPoint;
			break;
		}
		return n;
	}
}
