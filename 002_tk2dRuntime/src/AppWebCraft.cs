/*
 * Wraps the crafting server calls. Each request method fills a WWWForm with the user's ID and its
 * arguments, points CodePath at a Craft script and hands two callbacks to ExecRequest. The
 * matching success callback parses the reply into a field that callers read through the read-only
 * properties. Result fields are reset to -1 or null before sending, so a caller polling
 * isExecRequest and the property can tell a fresh answer from a stale one. GetCraftInfo has to run
 * first, because the equipment, list and timer properties and GetCraftTimeDataSuccess all read
 * through m_CraftInfo.
 */
using UnityEngine;

public class AppWebCraft : AppWeb
{
	private CraftInfo	m_CraftInfo;
	private int			m_CraftStart	= -1;
	private int			m_CraftAddMaterial = -1;
	private AddMaterialResult[] m_AddMaterilaResult;
	
	private int			m_ForceComplete;
	
	private string		m_DwarfMessage = " ";
	
	public bool isExecRequest
	{
		get{ return IsExecRequest(); }
	}
	
	public CraftEquip[] craftEquip
	{
		get{ return m_CraftInfo.Equip; }
	}
	
	public int[] craftItemIDList
	{
		get{ return m_CraftInfo.ItemIDList; }
	}
	
	public int craftStart
	{
		get{ return m_CraftStart; }
	}
	
	public int craftAddMaterial
	{
		get{ return m_CraftAddMaterial; }
	}
	public AddMaterialResult[] addMaterilaResult
	{
		get{ return m_AddMaterilaResult; }
	}
	
	public int[] craftDoneList
	{
		get{ return m_CraftInfo.DoneList; }
	}
	
	public CraftTimeData craftTimeData
	{
		get{ return m_CraftInfo.TimeData; }
	}
	
	public int forceComplete
	{
		get{ return m_ForceComplete; }
	}
	
	public CraftInfo craftInfo
	{
		get{ return m_CraftInfo; }
	}
	
	public string DwarfMessage
	{
		get{ return m_DwarfMessage; }
	}
	
	public void GetCraftInfo()
	{
		// Swaps in an empty CraftInfo before the request, so while it is pending craftEquip,
		// craftDoneList and the other properties return null instead of throwing.
		m_CraftInfo = new CraftInfo();
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/Craft/GetCraftInfo.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetCraftInfoSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	public void GetCraftInfoSuccess( string text )
	{
		// The parsed object replaces the placeholder wholesale; its Jewelry value is then copied
		// into the shared user status as Gold, between BeginEdit and EndEdit.
		m_CraftInfo = LitJson.JsonMapper.ToObject<CraftInfo>( text );
		
		if( m_CraftInfo.TimeData != null )
		{
			m_CraftInfo.TimeData.CreateTimer();
		}
		
		UserStatus.BeginEdit();
		UserStatus.gameInfo.Gold = m_CraftInfo.Jewelry;
		UserStatus.EndEdit();
		
		m_DwarfMessage = m_CraftInfo.DwarfMsg;
	}
	
	public enum eCraftStart
	{
		OK					= 0,
		MoneyNG				= 1,
		MatItemNG			= 2,
		MatMonsterNG		= 3,
		MatDoneItemNG		= 4,
		CraftIsNotVoid		= 5,
		
		Undef				= -1,
	}
	public void GetCraftStart( int EquipID )
	{
		// -1 equals eCraftStart.Undef and marks that no reply has been parsed yet;
		// GetCraftStartSuccess stores the server's integer reply here.
		m_CraftStart = -1;
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "EquipID", EquipID );
		
		CodePath = @"Game2/Craft/StartCraftEquip.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetCraftStartSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	public void GetCraftStartSuccess( string text )
	{
		Util.Log( text );
		
		m_CraftStart = int.Parse( text );
	}
	
	public enum eAddMaterial
	{
		OK			= 0,
		Complete	= 1,
		Error		= 2,
		
		Undef		= -1,
	}
	
	//for Material
	
	public void GetCraftAddMaterialArray( int EquipArea, AddMaterialData[] UserItemID )
	{
		m_AddMaterilaResult = null;
		
		// The whole array is sent as one JSON string in the UserItemIDList field rather than as
		// separate form fields.
		string json = LitJson.JsonMapper.ToJson(UserItemID);
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "EquipArea", EquipArea );
		form.AddField( "UserItemIDList", json);
		
		CodePath = @"Game2/Craft/CraftAddMaterialArray.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetCraftAddMaterialArraySuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void GetCraftAddMaterialArraySuccess( string text )
	{
		Util.Log( text );
		// An empty reply leaves m_AddMaterilaResult at the null set by the request method.
		if( DataIsNull( text ) == true )
		{
			return;
		}
		m_AddMaterilaResult = LitJson.JsonMapper.ToObject<AddMaterialResult[]>( text );
	}
	
	public void RequestCraftCancel( int EquipArea )
	{
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "EquipArea", EquipArea );
		
		CodePath = @"Game2/Craft/CancelCraftEquip.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestCraftCancelSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void RequestCraftCancelSuccess( string text )
	{
		Util.Log( text );
	}
	
	public void GetCraftTimeData()
	{
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/Craft/GetCraftTime.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetCraftTimeDataSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void GetCraftTimeDataSuccess( string text )
	{
		// Writes into the existing m_CraftInfo, so GetCraftInfo must already have created it;
		// CreateTimer only builds a timer when the data is enabled.
		m_CraftInfo.TimeData = LitJson.JsonMapper.ToObject<CraftTimeData>( text );
		m_CraftInfo.TimeData.CreateTimer();
	}
	
	public enum eForceComplete
	{
		ForceCompleteNG		= 0,
		ForceCompleteOK		= 1,
		ForceCompleteDisable= 2,
	}
	public void RequestForceComplete()
	{
		// m_IsDone is cleared here and both callbacks below call Done, so a purchase that ends
		// either way ends the wait.
		m_IsDone = false;
		CodePath = @"Game2/Craft/ForceComplete.php";
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "platform_purchase", 1 );
		
		SetWWWForm( form );
		MobagePurchase mobagePurchase = gameObject.AddComponent<MobagePurchase>();
		
		// Needs craftTimeData to be loaded, since the purchase is for the item code it carries;
		// the form is registered with SetWWWForm for the purchase component and is not sent
		// through ExecRequest here.
		string code = craftTimeData.ForceCompleteItemCode;
		mobagePurchase.StartPurchase( code, 1, this, new CallbackSuccessBase( ForceCompleteSuccess ), new CallbackErrorBase( ForceCompleteError ), false );
	}
	private void ForceCompleteSuccess( string text )
	{
		m_ForceComplete = int.Parse( text );
		Done();
	}
	private void ForceCompleteError( int err_no )
	{
		// A failed purchase records 0, the value of eForceComplete.ForceCompleteNG.
		m_ForceComplete = 0;
		Done();
	}
}
