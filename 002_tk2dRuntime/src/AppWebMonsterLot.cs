/*
 * Holds the summon tables and runs the summon server calls. RequestSummonInfo fetches one
 * SummonInfo reply whose parts fill a LotTbl of regular summons, two LotBoxSummon sets (regular
 * and ticket box summons), storage limits, banners and the user's summon point. RequestMonsterLot
 * then picks the regular or box path by slot ID. A request is sent directly or, for coin-cost
 * summons, through a purchase component added to the GameObject. Every path leaves its result in
 * one MonsterLotData array read through monsterLotData, and box replies are converted into that
 * same shape.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

//【 モンスター抽選結果 】
public class MonsterLotData
{
	public enum eItemType
	{
		Item,
		Money,
		Monster,
		SummonPoint,
	};

	public bool isMonster = true;
	public int ID = -1;
	public MonsterInfo MonsterData;
	public int ItemType;
	public int Num;
	
	/// <summary>
	/// Repeats the field initializers, so an entry starts with isMonster true, ID -1 and Num 1
	/// until the reply or a converter supplies values.
	/// </summary>
	public MonsterLotData()
	{
		isMonster = true;
		ID = -1;
		MonsterData = null;
		ItemType = 0;
		Num = 1;
	}
}

/// <summary>
/// Entry of a box summon reply; BoxSummonSuccess copies it into a MonsterLotData, taking ItemID as
/// the ID, and LotID is not carried over.
/// </summary>
[ System.Serializable ]
public class BoxSummonData
{
	public MonsterInfo MonsterData;
	public bool isMonster;
	
	public int LotID = -1;
	public int ItemType;
	public int ItemID = -1;
	public int Num = 1;
}

//【 ガチャテーブル用データ 】
public class LotTblData
{
	/// <summary>
	/// Declaration order gives 0, 1 and 2, compared against the int CostType read from the server.
	/// </summary>
	public enum eCostType
	{
		SummonPoint,	//召喚ポイント
		BuddyCoin,		//バディーコイン
		Ticket,			//ガチャ券
	};
	
	/// <summary>
	/// Any nonzero isBigMessage counts as true.
	/// </summary>
	public bool isBigMes{ get{ return isBigMessage==0?false:true;} }
	/// <summary>
	/// SummonMessage is used as a format string only for coin and ticket costs: coin fills {0} with
	/// the coin unit, ticket fills {0} with the name from ItemTbl.GetData(Cost) and {1} with
	/// CostNum; other cost types return it unformatted.
	/// </summary>
	public string GetMes()
	{
		string mes = SummonMessage;
		switch( CostType )
		{
		default:
		case (int)eCostType.SummonPoint:
			break;
		case (int)eCostType.BuddyCoin:
			{
				string coin = MobagePurchase.GetCoinUnit();
				mes = string.Format( SummonMessage, coin );
			}
			break;
		case (int)eCostType.Ticket:
			mes = string.Format( SummonMessage, ItemTbl.GetData(Cost).Base.Name, CostNum );
			break;
		}
		return mes;
	}
	public string IconName
	{
		get
		{
			// Ticket summons choose the icon by table ID; e.g. ID 1200 is at least 1000 and gives
			// Icon_BoxTicket, while an unlisted ID such as 7 falls through to Icon_TicketO.
			// Unknown cost types use the summon-point icon.
			switch( CostType )
			{
			default:
			case (int)eCostType.SummonPoint:
				return "Icon_Sammon";
			case (int)eCostType.BuddyCoin:
				return "Icon_BP";

			case (int)eCostType.Ticket:
				switch( ID )
				{
				case 2:		return "Icon_Ticket";	//スタートガチャ
				case 3:		return "Icon_TicketS";	//シルバーガチャ
				case 4:		return "Icon_TicketG";	//ゴールドガチャ
				case 6:		return "Icon_TicketD";	//カオスガチャ
				case 50:	return "Icon_TicketP";	//プレミアムガチャ
				case 55:	return "Icon_TicketO";	//覇王伝チケット
				default:
					//ボックス召喚
					if( 1000 <= ID ) return "Icon_BoxTicket";
					//特別ガチャ
					return "Icon_TicketO";
				}
			}
		}
	}
	
	public bool isSplSummon
	{ get{ return CostType == (int)eCostType.BuddyCoin; } }
	
	//チケットカラー
	public Color ticketColor
	{ get{ return new Color( ((TicketColor >> 16) & 0xff) / 255f, ((TicketColor >> 8) & 0xff) / 255f, (TicketColor & 0xff) / 255f, 1f ); } }
	
	//表示用コスト
	public string ViewCost
	{
		get
		{
			// Coin and summon-point costs show Cost, while ticket and unknown types show CostNum,
			// because for tickets Cost is the key passed to ItemTbl.GetData rather than an amount.
			switch( CostType )
			{
			case (int)eCostType.SummonPoint:
			case (int)eCostType.BuddyCoin:
				return Cost.ToString();
			default:
				return CostNum.ToString();
			}
		}
	}
	
	public enum eDiscountType
	{
		DiscountEvent,
		Beginner,
	};
	
	public int ID;						//ガチャテーブルID
	public int Enable;					//有効かどうか
	public string Name;					//ガチャの名前
	public int CostType;				//排出コストの種別（0:召喚ポイント , 1:バディーコイン , 2:召喚チケット ）
	public int Cost;					//排出コスト
	public int CostNum;					//同時にいくつ消費するか（アイテムの場合に使用）
	public string Comment;				//説明文
	public string TicketImg;			//アイテムアイコン画像名
	/// <summary>
	/// Packed as 0xRRGGBB and split by ticketColor with alpha 1; e.g. 0x3366FF gives red 0x33/255 =
	/// 0.2, green 0x66/255 = 0.4, blue 1.0, and bits above the low 24 are ignored.
	/// </summary>
	public int TicketColor;				//スタミナゲージカラー
	public int TicketImgVer;			//アイテムアイコン画像バージョン
	public int SummonNum;				//一回に召喚で排出されるモンスターの数
	public int MinRarity;				//一番レア度の低いモンスターの排出保障の有無
	public int MinRarityNum;			//一番レア度の低いモンスターの排出保障数
	
	public int isBigMessage;
	public int EventID = -1;			//イベントID
	public string ItemCode = string.Empty;//課金アイテムコード
	
	public int DiscountEventID = -1;	//割引イベントID
	/// <summary>
	/// Any value above -1 makes RequestMonsterLot add 10000 to the slot type it remembers, which
	/// CoinSummonSuccess checks.
	/// </summary>
	public int DiscountType = -1;		//割引の種類
	public string DiscountEnd = string.Empty;//イベント終了日時
	
	public string SummonMessage = string.Empty;				//召喚説明文
}

//【 ボックスガチャテーブル用データ 】
public class LotBoxSummonData
{
	public enum eCostType
	{
		SummonPoint,	//召喚ポイント
		BuddyCoin,		//バディーコイン
		Ticket,			//ガチャ券
	};

	public int ID;						//ガチャテーブルID
	public string Name;					//ガチャの名前
	public int CostType;				//排出コストの種別（0:召喚ポイント , 1:バディーコイン , 2:召喚チケット ）
	public int Cost;					//排出コスト
	public int CostNum;					//同時にいくつ消費するか（アイテムの場合に使用）
	public int SummonNum;				//一回に召喚で排出されるモンスターの数
	public string ItemCode;				//課金アイテムコード
}

//【 ボックスガチャ開催期間 】
public class LotBoxSummonPeriod
{
	public string start;
	public string end;
}

//【 ボックスローテーションガチャテーブル用データ 】
public class LotBoxSummon
{
	/// <summary>
	/// Max is the slot count, so SetData always sizes m_Data to two slots: Normal at 0 and Combo1
	/// at 1.
	/// </summary>
	public enum LotType
	{
		Normal,
		Combo1,
		Max,
		
	};

	private LotBoxSummonData[] m_Data;
	private LotBoxSummonPeriod m_Period;
	private int m_RemainNum;
	private int m_ResetNum;

	public void SetData( LotBoxSummonData[] data, LotBoxSummonPeriod period, int remain_num, int reset_num )
	{
		// Extra entries are dropped and missing ones stay null; e.g. a one-element array gives
		// m_Data[0] = data[0] and m_Data[1] = null.
		m_Data = new LotBoxSummonData[(int)LotType.Max];	//固定値でいいだろう（値可変）
		for( int i = 0; i < (int)LotType.Max; ++i )
		{
			//足りなくてもnull
			if( i >= data.Length ){
				m_Data[i] = null;
			}
			else{
				m_Data[i] = data[i];
			}
		}
		m_Period	 = period;
		m_RemainNum	 = remain_num;
		m_ResetNum	 = reset_num;
	}
	
	//何かしらのデータがある
	public bool IsEnable()
	{
		// Both a period and a Normal slot are required; a set holding only Combo1 counts as
		// disabled.
		if( m_Period == null ) return false;
		if( m_Data == null ) return false;
		if( m_Data[(int)LotType.Normal] == null ) return false;	//通常ガチャがなければなし
		return true;
	}

	//残り回数取得
	public int GetRemainNum()
	{	return m_RemainNum; }
	
	//リセット回数取得
	public int GetResetNum()
	{	return m_ResetNum; }

	//指定のガチャデータ取得
	public LotBoxSummonData GetBoxSummonData( int idx )
	{
		// Out-of-range indices return null rather than throwing.
		if( idx < 0 || idx >= (int)LotType.Max ) return null;
		return m_Data[idx];
	}
	
	//指定のガチャ期間
	public LotBoxSummonPeriod GetBoxSummonPeriod()
	{
		return m_Period;
	}
	
	//ガチャデータの検索
	public LotBoxSummonData SearchData( int id )
	{
		for( int i = 0; i < m_Data.Length; ++i )
		{
			// Empty slots are skipped; the first matching ID wins, otherwise null.
			if( m_Data[i] == null ) continue;
			if( m_Data[i].ID == id ) return m_Data[i];
		}
		return null;
	}
}

//【 ガチャテーブル用クラス 】
public class LotTbl
{
	private LotTblData[] m_Data;

	//ガチャデータのセット
	public void SetData(LotTblData[] Data)
	{	m_Data = Data;	}
	
	//指定ガチャデータの検索
	public LotTblData SearchData(int ID)
	{
		// Linear search returning the first entry with the ID, or null when none matches.
		for(int i=0; i<m_Data.Length; i++)
		{
			if(m_Data[i].ID == ID){ return m_Data[i]; }
		}
		return null;
	}
	
	//ガチャデータ取得：通常召喚
	public LotTblData GetNormalSummon()
	{
		//導入時ガチャならば
		if( MonsterLotManager.isIntro ) return SearchData( 300 );
		//ガチャデータ取得
		return SearchData(0);
	}
	//ガチャデータ取得：通常連続召喚
	public LotTblData GetNormalComboSummon()
	{	return SearchData(200);	}
	
	//ガチャデータ取得：特別召喚
	public LotTblData GetSplSummon()
	{	return SearchData(1); }
	//特別連続召喚（1回目）
	public LotTblData GetSplComboSummon()
	{	return SearchData(100); }
	//特別連続召喚（2回目）
	public LotTblData GetSplComboSummon2()
	{	return SearchData(101); }
	
	//有効な特別ガチャデータの配列を取得
	public LotTblData[] GetTicketSummon()
	{
		// Collects ticket-cost entries except IDs 1, 100 and 101 and box tables (ID 1000 or
		// above); e.g. with IDs 1, 2 and 1000 all priced in tickets, only 2 is returned, and no
		// match gives an empty array.
		ArrayList List = new ArrayList();
		for( int i = 0; i < m_Data.Length; ++i )
		{
			//除外
			switch( m_Data[i].ID )
			{
			case 100:
			case 101:
			case  1:
				continue;

			default:
				//ボックスガチャは除外
				if( IsBoxSummonTbl(m_Data[i].ID) ) continue;
				break;
			}
			
			//有効なチケットのみ
			if( m_Data[i].CostType == (int)LotTblData.eCostType.Ticket ) List.Add( m_Data[i] );
		}
		return (LotTblData[])List.ToArray( typeof(LotTblData) );
	}
	
	//ボックスガチャかどうか
	public static bool IsBoxSummonTbl( int id )
	{ return ( 1000 <= id ); }

}

//【 cローキングストレージ：プレーヤー所持上限 】
public class StorageInfo
{
	public int storage_size;//上限
	public int item_num;	//設置数
	
	public int summon_exec_limit;
}

//【 サモンバナー管理用クラス 】
public class SummonBunnerInfo
{
	/// <summary>
	/// A banner counts as enabled once BunnerVer is 0 or more; the default -1 means none.
	/// </summary>
	public bool isEnable{ get{ return (0 <= BunnerVer); } }
	
	public int BunnerVer = -1;
	public int InfoImgVer = -1;
	public string Bunner;
	public string InfoImg;
	
	public string NormalSummonLineMes = string.Empty;
	public string NormalComboSummonLineMes = string.Empty;
	public string SplSummonLineMes = string.Empty;
	public string TicketSummonLineMes = string.Empty;
	public string SetSummonLineMes = string.Empty;
	public string SetSummonLineMes2 = string.Empty;
	public string JumpURL = string.Empty;
}

//【 サモン情報管理用クラス 】
public class SummonInfo
{
	//現在のアイテム情報
	public int SummonPoint;
	
	//バナー情報
	public SummonBunnerInfo[] SummonBunnerData;
	
	//モンスター保管情報
	public StorageInfo StorageData;

	//ガチャ情報
	public LotTblData[] EnableSummonData;
	
	/// <summary>
	/// Passed to ParamDataVersion.ExecCheck after the rest of the reply is applied.
	/// </summary>
	public int param_ver = -1;
	
	//ボックスガチャ情報
	public LotBoxSummonData[] EnableBoxSummonData;
	public LotBoxSummonPeriod BoxSummonPeriod;
	public int BoxSummonRemainNum;
	public int BoxSummonResetNum;
	//ボックスガチャ情報
	public LotBoxSummonData[] EnableBoxSummonData_Ticket;
	public LotBoxSummonPeriod BoxSummonPeriod_Ticket;
	public int BoxSummonRemainNum_Ticket;
	public int BoxSummonResetNum_Ticket;
	
	public string JumpURL;
}


//【 モンスター抽選 】
public class AppWebMonsterLot : AppWeb
{
	/// <summary>
	/// Result of the latest summon, written by every summon success callback and by
	/// CoinSummonError.
	/// </summary>
	MonsterLotData[] m_MonsterLotData;
	LotTbl m_LotTbl;
	LotBoxSummon m_LotBoxSummon;
	LotBoxSummon m_LotBoxSummon_Ticket;
	
	StorageInfo m_StorageData = null;
	
	//登録バナー情報
	SummonBunnerInfo[] m_BunnerData = null;
	
	/// <summary>
	/// Slot type of the last regular summon, plus 10000 when it carried a discount; only
	/// CoinSummonSuccess reads it.
	/// </summary>
	int m_SlotType = -1;
	private string m_JumpURL;

	//
	public MonsterLotData[] monsterLotData{ get{ return m_MonsterLotData; } } 
	public LotTbl lotTbl{ get{ return m_LotTbl; }  }
	public LotBoxSummon lotBoxSummon{ get{ return m_LotBoxSummon; }  }
	public LotBoxSummon lotBoxSummon_Ticket{ get{ return m_LotBoxSummon_Ticket; }  }
	
	/// <summary>
	/// Before any storage data arrives these getters return 0, 0 and 999.
	/// </summary>
	public int storageMax{ get { if( m_StorageData == null ) return 0; return m_StorageData.storage_size; } }
	public int itemNum{ get { if( m_StorageData == null ) return 0; return m_StorageData.item_num; } }
	public int summonExecLimitNum{ get { if( m_StorageData == null ) return 999; return m_StorageData.summon_exec_limit; } }
	
	public SummonBunnerInfo[] bunnerData{get{return m_BunnerData;}}
	
	public string jumpURL{ get { return m_JumpURL; }}
		
	//インサモンリクエスト情報取得
	public void RequestSummonInfo()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("UserID", UserStatus.systemInfo.UserID);
		
		//フォーム送信
		CodePath = "Game2/MonsterSlot/GetSummonInfo.php";
		FormInfo = form;
		// The indicator turned on here is turned off in RequestSummonInfoSuccess.
		CircleIndicator.SetEnable( true );
		ExecRequest( new CallbackSuccessBase( RequestSummonInfoSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true  );
	}
	public void RequestSummonInfoSuccess( string text )
	{
		Util.Log( text );
		
		//結果の取り出し
		SummonInfo Data = JsonMapper.ToObject<SummonInfo>( text );
		m_StorageData = Data.StorageData;
		
		//インスタンス化
		if( m_LotTbl == null )
			m_LotTbl = new LotTbl();
		
		//ガチャデータの格納
		m_LotTbl.SetData(Data.EnableSummonData);
		
		//通常ガチャ
		if( m_LotBoxSummon == null )
			m_LotBoxSummon = new LotBoxSummon();
		// Existing LotTbl and LotBoxSummon objects are refilled rather than replaced, so
		// references handed out earlier through lotTbl or lotBoxSummon see the new data.
		m_LotBoxSummon.SetData( Data.EnableBoxSummonData, Data.BoxSummonPeriod, Data.BoxSummonRemainNum, Data.BoxSummonResetNum );
		//ボックスチケット
		if( m_LotBoxSummon_Ticket == null )
			m_LotBoxSummon_Ticket = new LotBoxSummon();
		m_LotBoxSummon_Ticket.SetData( Data.EnableBoxSummonData_Ticket, Data.BoxSummonPeriod_Ticket, Data.BoxSummonRemainNum_Ticket, Data.BoxSummonResetNum_Ticket );
		
		//バナーデータ
		m_BunnerData = Data.SummonBunnerData;

		UserStatus.BeginEdit();
		
		//ガチャポイント
		UserStatus.gameInfo.SummonPoint = Data.SummonPoint;
		
		UserStatus.EndEdit();
		
		CircleIndicator.SetEnable( false );
		
		//パラメータチェック
		ParamDataVersion.ExecCheck( Data.param_ver, -1, -1 );
		
		//URL
		m_JumpURL = Data.JumpURL;
	}
	
	//ガチャンデータ取得
	public void GetStorageDataSuccess( string text )
	{
		Util.Log( text );
		
		//結果の取り出し
		m_StorageData = JsonMapper.ToObject<StorageInfo>( text );
		Done();
	}
	public void GetStorageDataError( int error_no )
	{
		CommonCallbackErrorToReturnHome( error_no );
		Done();
	}
	public void GetStorageData()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("UserID", UserStatus.systemInfo.UserID);
		
		//フォーム送信
		CodePath = "Game2/MonsterSlot/GetStorageData.php";
		FormInfo = form;
		// Unlike RequestSummonInfo, both callbacks here call Done, and the error callback also
		// runs the common return-home handling.
		ExecRequest( new CallbackSuccessBase( GetStorageDataSuccess ), new CallbackErrorBase( GetStorageDataError ), false  );
	}


	//モンスター召喚
	public void RequestMonsterLot( int SlotType )
	{
		//通常召喚
		if( !LotTbl.IsBoxSummonTbl(SlotType) )
		{
			// The table is taken from MonsterLotManager.lotTbl, not from this instance's m_LotTbl.
			LotTblData Data = MonsterLotManager.lotTbl.SearchData( SlotType );
			RequestMonsterLot_Normal( Data, SlotType );
			// Example: slot 1 with DiscountType 0 is stored as 10001, so CoinSummonSuccess takes
			// its discount branch; with DiscountType -1 it stays 1.
			m_SlotType = SlotType + (( -1 < Data.DiscountType )?10000:0);
		}
		//ボックス召喚
		else
		{
			// Box IDs are looked up in the regular box set first and then in the ticket box set.
			LotBoxSummonData Data = MonsterLotManager.lotBoxSummon.SearchData( SlotType );
			//通常ガチャになければ
			if( Data == null )
				Data = MonsterLotManager.lotBoxSummon_Ticket.SearchData( SlotType );
			RequestMonsterLot_Box( Data );
		}
	}
	//通常の召喚
	void RequestMonsterLot_Normal( LotTblData Data, int SlotType )
	{
		//課金召喚（モンスターコインが絡むもの）
		if( Data.CostType == (int)LotTblData.eCostType.BuddyCoin )
		{
			// This path runs through the purchase component instead of ExecRequest, so m_IsDone is
			// cleared by hand; CoinSummonSuccess and CoinSummonError each call Done.
			m_IsDone = false;
			WWWForm CallForm = new WWWForm ();
			CallForm.AddField ("UserID", UserStatus.systemInfo.UserID);
			CallForm.AddField ("SlotType", SlotType);
			CallForm.AddField ("ItemCode", Data.ItemCode);
			CallForm.AddField ("DiscountEventID", Data.DiscountEventID );
			CallForm.AddField ("DiscountType", Data.DiscountType );
			
			//フォーム送信
			CodePath = "Game2/MonsterSlot/CallMonsterSlot.php";
			FormInfo = CallForm;
			
			//Mobage決済フラグ
			CallForm.AddField("platform_purchase", 1);
			
			//召喚ギミック送信
			SetWWWForm( CallForm );
			
			//課金
			MobagePurchase mpur = this.gameObject.AddComponent<MobagePurchase>();
			string ItemCode = Data.ItemCode;
			
			// The form, including platform_purchase = 1 added after FormInfo was set on the same
			// object, reaches the purchase component through SetWWWForm; the purchase runs with
			// the item code and a count of 1 and reports to CoinSummonSuccess or CoinSummonError.
			mpur.StartPurchase( ItemCode, 1, this, 
						new CallbackSuccessBase( CoinSummonSuccess ),
						new CallbackErrorBase( CoinSummonError ), false );
		}
		//非課金召喚
		else
		{
			//フォーム送信準備
			WWWForm CallForm = new WWWForm ();
			CallForm.AddField ("UserID", UserStatus.systemInfo.UserID);
			CallForm.AddField ("SlotType", SlotType);
			
			// The free path still sends ItemCode, DiscountEventID and DiscountType, filled with
			// empty and -1, so the server gets the same fields as the coin path.
			CallForm.AddField ("ItemCode", string.Empty );
			CallForm.AddField ("DiscountEventID", -1 );
			CallForm.AddField ("DiscountType", -1 );
			
			//Mobage決済フラグ
			CallForm.AddField("platform_purchase", 0);
			
			//フォーム送信
			CodePath = "Game2/MonsterSlot/CallMonsterSlot.php";
			FormInfo = CallForm;
			ExecRequest( new CallbackSuccessBase( MonsterLotSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true  );
		}
	}
	
	//ボックス召喚
	void RequestMonsterLot_Box( LotBoxSummonData Data )
	{
		//課金召喚
		if( Data.CostType == (int)LotBoxSummonData.eCostType.BuddyCoin )
		{
			m_IsDone = false;
			WWWForm CallForm = new WWWForm ();
			CallForm.AddField( "UserID", UserStatus.systemInfo.UserID );
			CallForm.AddField( "BoxSummonID", Data.ID );
			CallForm.AddField( "ItemCode", Data.ItemCode );
			
			//フォーム送信
			CodePath = "Game2/MonsterSlot/CallBoxSummon.php";
			FormInfo = CallForm;

			//Mobage決済フラグ
			CallForm.AddField("platform_purchase", 1);
			
			//召喚ギミック送信
			SetWWWForm( CallForm );
			
			//課金
			MobagePurchase mpur = this.gameObject.AddComponent<MobagePurchase>();
			string ItemCode = Data.ItemCode;
			// Box coin purchases return to BoxSummonSuccess, which parses the box reply format,
			// but share CoinSummonError with regular coin summons.
			mpur.StartPurchase( ItemCode, 1, this, 
			           new CallbackSuccessBase( BoxSummonSuccess ),
			           new CallbackErrorBase( CoinSummonError ), false );
		}
		//非課金召喚
		else
		{
			//フォーム送信準備
			WWWForm CallForm = new WWWForm ();
			CallForm.AddField ("UserID", UserStatus.systemInfo.UserID);
			CallForm.AddField ("BoxSummonID", Data.ID);
			CallForm.AddField ("ItemCode", Data.ItemCode);
			
			//Mobage決済フラグ
			CallForm.AddField("platform_purchase", 0);
			
			//フォーム送信
			CodePath = "Game2/MonsterSlot/CallBoxSummon.php";
			FormInfo = CallForm;
			
			//召喚ギミックの送信
			SetWWWForm( CallForm );
			// Free box summons also pass the form to SetWWWForm before sending, unlike free
			// regular summons.
			ExecRequest( new CallbackSuccessBase( BoxSummonSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true  );
		}
	}
	//ボックスガチャリセット
	public void RequestBoxSummonReset( LotBoxSummonData Data )
	{
		WWWForm CallForm = new WWWForm ();
		CallForm.AddField("UserID", UserStatus.systemInfo.UserID);
		CallForm.AddField("BoxSummonID", Data.ID);
		CodePath = "Game2/MonsterSlot/CallBoxSummonReset.php";
		FormInfo = CallForm;
		
		//召喚ギミックの送信
		SetWWWForm( CallForm );
		
		ExecRequest( new CallbackSuccessBase( BoxSummonResetSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true  );
	}
	
	//通常ガチャ
	public void MonsterLotSuccess( string text )
	{
		Util.Log( text );
		// Free regular summons parse straight into MonsterLotData; this callback does not call
		// Done.
		m_MonsterLotData = JsonMapper.ToObject<MonsterLotData[]>( text );
	}
	
	//課金ガチャ
	private void CoinSummonSuccess( string text )
	{
		m_MonsterLotData = JsonMapper.ToObject<MonsterLotData[]>( text );

		Done();
		
		// Discounted summons (stored as 10000 or more) report once and return before the switch;
		// otherwise only slots 1, 100 and 101 report, each with its own fixed pair passed to
		// BMeeLine.CPA.
		if( 10000 <= m_SlotType )
		{
			BMeeLine.CPA( "5", "100" );
			return;
		}
		switch( m_SlotType )
		{
		case 1:
			BMeeLine.CPA( "6", "300" );
			break;
		case 100:
			BMeeLine.CPA( "7", "3000" );
			break;
		case 101:
			BMeeLine.CPA( "8", "8500" );
			break;
		}
	}
	
	private void CoinSummonError( int err_no )
	{
		//リリース用の記述のダミー
		m_MonsterLotData = new MonsterLotData[1];
		// A failed purchase still leaves a one-element result, so readers of monsterLotData get an
		// entry with ID -10000 instead of null or the previous result.
		m_MonsterLotData[0] = new MonsterLotData();
		m_MonsterLotData[0].ID = -10000;	//非課金ガチャと被らない値を適当に仕込んでおく
		Done();
	}
	
	//ボックスガチャ
	void BoxSummonSuccess( string text )
	{
		BoxSummonData[] box_data = JsonMapper.ToObject<BoxSummonData[]>( text );
		
		// The result is rebuilt with one MonsterLotData per box entry in reply order; an empty
		// reply gives an empty array.
		m_MonsterLotData = new MonsterLotData[ box_data.Length ];
		for( int i = 0; i < box_data.Length; ++i )
		{
			MonsterLotData data = new MonsterLotData();
			data.ID = box_data[i].ItemID;
			data.isMonster = box_data[i].isMonster;
			data.MonsterData = box_data[i].MonsterData;
			data.ItemType = box_data[i].ItemType;
			data.Num = box_data[i].Num;
			
			m_MonsterLotData[i] = data;
		}

		Done();
	}
	//ボックス最初から押した時
	void BoxSummonResetSuccess( string text )
	{
		Util.Log( text );
		Done();
	}
	
	//【買取】モンスターを金に換える
	public void SaleMonster( int OwnID )
	{
		WWWForm form = new WWWForm ();
		// This endpoint takes lowercase user_id and own_id, unlike the other forms here.
		form.AddField("user_id", UserStatus.systemInfo.UserID );
		form.AddField("own_id", OwnID );
		
		CodePath = "Game2/Storage/SellMonster.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( SaleMonsterSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true  );
	}
	
	//【対応：買取】処理の成功時
	public void SaleMonsterSuccess( string text )
	{
		Util.Log( text );
	}
	
	//
	public void CheckSummonLog( bool isMonster, int OwnID, int ItemID )
	{
		// WWWForm fields hold ints or strings, so the flag is sent as 1 or 0.
		int Monster = ( isMonster ? 1 : 0 );
		
		WWWForm form = new WWWForm ();
		
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "OwnID", OwnID );
		form.AddField( "ItemID", ItemID );
		form.AddField( "isMonster", Monster );
		
		CodePath = "Game2/MonsterSlot/CheckSummonLog.php";
		FormInfo = form;
		
		// Both callbacks are empty, so the reply and any error are ignored.
		ExecRequest( new CallbackSuccessBase( SuccessCheckSummonLog ), new CallbackErrorBase( ErrCheckSummonLog ), true  );
	}
	
	//
	public void SuccessCheckSummonLog( string text )
	{
	}
	
	//
	public void ErrCheckSummonLog( int err_no )
	{
	}
	
	//セット召喚ログ
	public void CheckSetSummonLog( int SummonID )
	{
		WWWForm form = new WWWForm ();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "SummonID", SummonID );
		CodePath = "Game2/MonsterSlot/CheckSetSummonLog.php";
		FormInfo = form;
		// As with CheckSummonLog, the reply and any error are ignored.
		ExecRequest( new CallbackSuccessBase( SuccessCheckSetSummonLog ), new CallbackErrorBase( ErrCheckSetSummonLog ), true  );
	}
	public void SuccessCheckSetSummonLog( string text )
	{
	}
	public void ErrCheckSetSummonLog( int err_no )
	{
	}
}
