/*
 * Window for choosing how many of a stacked item to sell. Initialize clones two window prefabs,
 * reads the item's sale price and wires four buttons. Update runs the buttons each frame: the
 * arrows cycle the count between 1 and the held number, and Sell or Cancel stores the outcome. The
 * count and total text are refreshed only when a button was hit. Callers poll GetSellNum, which
 * returns -1 until a choice, 0 after Cancel, and otherwise the chosen count.
 */
using UnityEngine;

public class StackItemSellWindow : MonoBehaviour
{
	public GameObject		WindowA_Base = null;
	public GameObject		WindowAplus06 = null;

	private GameObject		m_Window	= null;
	private GameObject		m_WindowPlus = null;
	private int				m_Num = 0;
	private int				m_SellPrice = 0;

	GameObject[]	m_Text	= new GameObject[ (int)eText.Num ];
	CommonUIButton[]m_Btn	= new CommonUIButton[ (int)eBtn.Num ];

	/// <summary>
	/// Stays -1 until Initialize runs; Update does nothing while it is negative.
	/// </summary>
	private int		m_ItemId		= -1;
	private int		m_SellNumConfirm= -1;
	private int		m_SellNum		= 1;

	enum eBtn
	{
		Sell		= 0,
		Cancell		,
		Left		,
		Right		,

		Num		,
	}
	enum eText
	{
		SellNum		= 0,
		Price		,
		Num		,
	}

	public	void	Initialize( Camera cam, int itemId, int itemNum )
	{
		m_Window = Instantiate( WindowA_Base ) as GameObject;
		m_WindowPlus = Instantiate( WindowAplus06 ) as GameObject;
		m_Window.transform.parent		= this.transform;
		m_WindowPlus.transform.parent	= this.transform;

		m_ItemId		= itemId;
		m_Num			= itemNum;
		m_SellNumConfirm= -1;
		m_SellNum		= 1;

		m_SellPrice		= 0;
		ItemData	itemData= ItemTbl.GetData( itemId );
		m_SellPrice		= itemData.Base.SalePrice;


		Tk2dUtil.SetText( m_WindowPlus, "Text_ItemName", itemData.Base.Name );
		Tk2dUtil.SetText( m_WindowPlus, "Text_03", "売却合計" );

		// Slot 0 holds the count text and slot 1 holds the total price text, matching eText.
		m_Text[ 0 ]		= CommonFunc.SearchChild( m_WindowPlus, "Text_ItemBuy" );		//1/3
		m_Text[ 1 ]		= CommonFunc.SearchChild( m_WindowPlus, "Text_04" );			//10000
		UpdateText();

		//売却する ボタン
		string[]	btn_name = new string[]{
			"Btn_01",	//売却する
			"Btn_02",	//キャンセル
			"Main_arrowL01",
			"Main_arrowR01",	};

		string[]	btn_tap = new string[]{
			"Btn_Push",	//売却する
			"Btn_Push",	//キャンセル
			"Main_arrowL02",
			"Main_arrowR02",	};

		// These four arrays run parallel and are indexed by eBtn. For the arrows, a "Btn_Push"
		// child is found and hidden; empty entries skip that step or skip setting a label.
		string[]	btn_tap2 = new string[]{
			string.Empty,	//売却する
			string.Empty,	//キャンセル
			"Btn_Push",
			"Btn_Push",	};

		string[]	btn_text = new string[]{
			"Text_Btn",	//売却する
			"Text_Btn",	//キャンセル
			string.Empty,
			string.Empty,	};
		string[]	btn_text2 = new string[]{
			"売却する",	//売却する
			"キャンセル",//キャンセル
			string.Empty,
			string.Empty,	};
		for ( int i = 0; i < (int)eBtn.Num; ++ i )
		{
			GameObject	btn		= CommonFunc.SearchChild( m_WindowPlus, btn_name[ i ] );
			GameObject	tap		= CommonFunc.SearchChild( btn, btn_tap[ i ] );	//タップサーチ

			GameObject	o_obj	= null;
			if ( btn_tap2[ i ] != string.Empty )
			{
				o_obj	= CommonFunc.SearchChild( btn, btn_tap2[ i ] );
				CommonFunc.SetActive( o_obj, false );
			}

			m_Btn[ i ]	= new CommonUIButton();
			m_Btn[ i ].Create( cam, tap, null, btn );

			if ( btn_text[ i ] != string.Empty )
			{
				Tk2dUtil.SetText( btn, btn_text[ i ], btn_text2[ i ] );
			}
		}
	}

	public	int		GetSellNum()
	{
		return m_SellNumConfirm;
	}

	void Update ()
	{
		if ( m_ItemId < 0 )
		{
			return;
		}

		bool	update = false;

		for ( int i = 0; i < (int)eBtn.Num; ++ i )
		{
			m_Btn[ i ].Exec( Time.deltaTime );
			if ( m_Btn[ i ].HitCheck( false ) )
			{
				update = true;

				switch( (eBtn)i )
				{
				case eBtn.Sell:
					// Sell and Cancel set the stored outcome, but Update keeps running, so a later
					// press overwrites it.
					m_SellNumConfirm	= m_SellNum;
					break;
				case eBtn.Cancell:
					m_SellNumConfirm	= 0;
					break;
				case eBtn.Left:
					// The count wraps: with m_Num 3, Left from 1 gives 3 and Right from 3 gives 1.
					m_SellNum --;
					if ( m_SellNum <= 0 )
					{
						m_SellNum = m_Num;
					}
					break;
				case eBtn.Right:
					m_SellNum ++;
					if ( m_SellNum > m_Num )
					{
						m_SellNum = 1;
					}
					break;
				}
			}
		}

		if ( update == false )
		{
			return;
		}

		UpdateText();
	}

	private	void	UpdateText()
	{
		string		str = m_SellNum.ToString() + "/" + m_Num.ToString();
		Tk2dUtil.SetText( m_Text[ 0 ], str );
		// The total is unit price times count with a "J" suffix: 100 × 3 shows "300J".
		int	price = m_SellPrice * m_SellNum;
		Tk2dUtil.SetText( m_Text[ 1 ], price.ToString() + "J" );
	}
}
