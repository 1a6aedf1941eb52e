/*
 * Fills one list cell for an ItemContainerData entry and turns clicks on its buttons into eButton
 * results. The caller first supplies the GUI camera and thumbnail manager through
 * SetGUICameraAndMonsterThumnailManage. It then calls Create_AddMaterial, which sets up the name,
 * icon, lock key, check box, assigned marker and portrait and finishes with UpdateCheck, or
 * Create_CheckMaterial, which sets up only the name, icon and portrait. Buttons live in m_Button,
 * indexed by eButton, with null for any not created; Update advances the non-null ones and
 * InputCheck polls them. Check and lock toggles write straight into the shared ItemContainerData,
 * so every holder of that entry sees the change.
 */
using UnityEngine;

public class ItemContainer : MonoBehaviour
{
	/// <summary>
	/// Indexes into m_Button. Max sizes the array, and Undef is what InputCheck returns when
	/// nothing was hit.
	/// </summary>
	public enum eButton
	{
		AddMaterial = 0,
		Check   = 1,
		Lock    = 2,
		Max     = 3,
		Undef   = 4,
	};
	
	public enum eMode
	{
		AddMaterial = 0,
		CheckMaterial,
	};
	protected ItemContainerData	m_Data = null;
	private eMode				m_Mode = eMode.AddMaterial;
	
	private CommonUIButton[]	m_Button;
	
	private Camera				m_GUICamera;
	
	private MonsterThumnailManager	m_MonsterThumnailManager;
	/// <summary>
	/// Stays -1 until CreatePortrait requests a monster thumbnail. OnDestroy passes this id back to
	/// the manager.
	/// </summary>
	private int m_ThumnailReqID = -1;
	
	public ItemContainer()
	{
		// Slots stay null until the Create helpers fill them, which is why Update and InputCheck
		// skip null slots.
		m_Button = new CommonUIButton[(int)eButton.Max];
	}
	
	public eMode mode{
		get { return m_Mode; }
	}
	
	private void Update()
	{
		for (int i = 0; i < (int)eButton.Max; i++)
		{
			if (m_Button[i] == null) { continue; }
			m_Button[i].Exec(Time.deltaTime);
		}
	}
	
	void OnDestroy()
	{
		m_MonsterThumnailManager.DeleteRequest(m_ThumnailReqID);
	}
	
	public void SetGUICameraAndMonsterThumnailManage(Camera guiCamera,MonsterThumnailManager Manager)
	{
		m_GUICamera = guiCamera;
		m_MonsterThumnailManager = Manager;
	}
	
	public void Create_AddMaterial(ItemContainerData data)
	{
		m_Mode = eMode.AddMaterial;
		m_Data = data;
		
		// The cell is switched on and its children off, so each build starts hidden and the
		// helpers below re-activate only the parts they use.
		CommonFunc.SetActiveRecursively(gameObject,true);
		CommonFunc.SetActiveRecursivelyChild(gameObject,false);
		
		CreateText();
		CreateIcon();
		// The lock button and check box are created before UpdateCheck runs. UpdateCheck then
		// removes the check box from locked or assigned entries, so only free entries keep their
		// check button.
		CreateLockButton();
		CreateCheck();
		CreateState();
		CreatePortrait();
		
		UpdateCheck();
	}
	
	public void Create_CheckMaterial(ItemContainerData data)
    {
		m_Mode = eMode.AddMaterial;
		m_Data = data;
		
		CommonFunc.SetActiveRecursively(gameObject,true);
		CommonFunc.SetActiveRecursivelyChild(gameObject,false);
		
		CreateText();
		CreateIcon();
		CreatePortrait();
	}
	
	protected virtual void CreateIcon()
	{
		// Indexed by ItemContainerData.eType in declaration order: Leaf, Skin, Stone,
		// SpecialMaterial, Monster.
		string[] name = {"Sozai_IconB" ,"Sozai_IconA" ,"Sozai_IconC" ,"Sozai_IconD" ,"MonsterBtnF"};
		GameObject target = CommonFunc.SearchChildAndActive(gameObject,"Icon_MonsterSozai01" ,true);
        tk2dSprite sprite = target.GetComponent<tk2dSprite>();
        sprite.spriteId = CommonFunc.SearchSpriteID(sprite.Collection.spriteDefinitions, name[(int)m_Data.Type]);
	}
	
	private void CreateText()
	{
		GameObject waku = CommonFunc.SearchChildAndActive(gameObject ,"GouseiWindow04_02 " ,true);
		GameObject data = CommonFunc.SearchChildAndActive(gameObject ,"WindowB_Base01" ,true);
		
		GameObject statusMessage01 = CommonFunc.SearchChildAndActive(gameObject ,"Text_Status01" ,true);
		GameObject statusMessage02 = CommonFunc.SearchChildAndActive(gameObject ,"Text_Status02" ,true);
		
		string statusText01 = string.Empty;
		string statusText02 = string.Empty;
		
		// Only monster entries get status text; item entries leave both status lines empty.
		// Example: level 12 and cost 8 give "LV:12" and "Cost:8". If a Toppa_Base child exists,
		// the max level is appended after a slash.
		if (m_Data.MonsterInfo != null)
		{
			statusText02 = "LV:" + m_Data.MonsterInfo.level.ToString();
			statusText01 = "Cost:" + m_Data.MonsterInfo.home_cost.ToString();
			
			GameObject toppa = CommonFunc.SearchChild(gameObject ,"Toppa_Base");
			if(toppa!=null){
				statusText02 += "/"+ AllText.GetString(AllText.EquipMaxLV)+ m_Data.MonsterInfo.MaxLV;
				// The Toppa marker and its count text are shown only when AddMaxLV is positive.
				if(0 < m_Data.MonsterInfo.AddMaxLV){
					GameObject message = CommonFunc.SearchChild(gameObject ,"Toppa_Text");
					CommonFunc.SetActiveRecursively(toppa,true);
					CommonFunc.SetActiveRecursively(message,true);
					string text = string.Format(AllText.GetString(AllText.FusionLBCount),m_Data.MonsterInfo.AddMaxLV);
					Tk2dUtil.SetText(message,text);
				}
			}
		}
		
		Tk2dUtil.SetText(statusMessage01 ,statusText01);
		Tk2dUtil.SetText(statusMessage02 ,statusText02);
		
		GameObject name = CommonFunc.SearchChildAndActive(gameObject ,"Text_ItemName" ,true);
		Tk2dUtil.SetText(name ,m_Data.name);
	}
	
	private void CreateButton(string ButtonText)
	{
		GameObject buttonRoot = CommonFunc.SearchChild(gameObject ,"Btn_Green");
		
		// A null text hides the green button and leaves the AddMaterial slot as it is. Any other
		// text creates a flip-flop button in that slot, labelled with the text.
		if (ButtonText == null) 
		{
			CommonFunc.SetActiveRecursively(buttonRoot ,false);
			return;
		}
		
		CommonFunc.SetActiveRecursively(buttonRoot ,true);
		GameObject pushItem = CommonFunc.SearchChildAndActive(buttonRoot ,"Btn_Push" ,false);
			
		m_Button[(int)(eButton.AddMaterial)] = new CommonUIButton();
		m_Button[(int)(eButton.AddMaterial)].CreateFlipFlop(m_GUICamera ,buttonRoot ,pushItem ,buttonRoot);
		Tk2dUtil.SetText(buttonRoot ,"Text_Btn" ,ButtonText);
	}
	
	private void CreateLockButton()
	{
		if (m_Data.Data != null && m_Data.isBuddy) { return;}
		
		GameObject object_Lock       = CommonFunc.SearchChildAndActive(gameObject ,"Btn_Key" ,true);
		// The pushed-key graphic is shown only while the entry is locked. It is moved 0.01 lower
		// in z, so its depth differs from the key base it overlaps.
		GameObject lock_on           = CommonFunc.SearchChildAndActive(object_Lock ,"Btn_Push" ,m_Data.isLock);
		Vector3    saveScale = lock_on.transform.position;
		saveScale.z -= 0.01f;
		
		lock_on.transform.position = saveScale;
		
		if(m_Data.Data != null || m_Data.MonsterInfo != null)
		{
			m_Button[(int)(eButton.Lock)] = new CommonUIButton();
			m_Button[(int)(eButton.Lock)].Create(m_GUICamera ,null ,null ,object_Lock);
			// InputCheck plays this button's open or close sound itself, according to the new
			// state.
			m_Button[(int)(eButton.Lock)].PushSE = eCommonSE.Max;
			
			// While the intro runs, the lock cannot be toggled.
			if (IsIntro() == true) { m_Button[(int)(eButton.Lock)].Disable(); }
		}
	}
	
	private void CreatePortrait()
	{
		GameObject waku = CommonFunc.SearchChildAndActive(gameObject ,"Waku " ,true);
		// An entry without ItemData is handled as a monster: the background sprite follows its
		// rarity, and a thumbnail is requested for its type and equipment. An item instead gets a
		// new icon instance, placed at the position of the hidden Icon_Item child.
		if (m_Data.Data == null)
		{
			MonsterData monsterData         = MonsterTbl.Instance.GetData(m_Data.MonsterInfo.type);
			GameObject  monsterPortraitRoot = CommonFunc.SearchChildAndActive(gameObject ,"Monster_BG " ,true);
			tk2dSprite  monsterPortrait     = monsterPortraitRoot.GetComponent<tk2dSprite>();
			monsterPortrait.spriteId        = CommonFunc.SearchSpriteID(monsterPortrait.Collection.spriteDefinitions ,MonsterPortraitBG.GetSpriteNameRarityGousei(monsterData.Rarity));
			
			m_ThumnailReqID = m_MonsterThumnailManager.Request(monsterPortraitRoot ,m_Data.MonsterInfo.type,m_Data.MonsterInfo.equip.GetArray());
		}
		else
		{
			GameObject original = CommonFunc.SearchChildAndActive(gameObject ,"Icon_Item" ,false);
			
			GameObject icon          = (GameObject)Object.Instantiate(CraftAddItemWindow.itemIconPrefab);
			icon.transform.parent    = gameObject.transform;
			icon.transform.Translate(original.transform.position);
			
		    tk2dSprite itemIcon      = icon.GetComponent<tk2dSprite>();
			itemIcon.spriteId        = CommonFunc.SearchSpriteID(itemIcon.Collection.spriteDefinitions ,TansakuUtil.CreateItemIconName_s(m_Data.Data));
		}
	}
	
	/// <summary>
	/// Returns false when no NewCraftMain manager exists.
	/// </summary>
	private bool IsIntro()
	{
		if (NewCraftMain.manager != null)
		{
			return NewCraftMain.manager.isIntro;
		}
		return false;
	}
	
	private void CreateCheck()
	{
		GameObject object_Check = CommonFunc.SearchChildAndActive(gameObject ,"Check_Box" ,true);
		GameObject objCheckMark = CommonFunc.SearchChild(object_Check ,"Check_Mark");
		
		CommonFunc.SetActiveRecursively(object_Check ,true);
		CommonFunc.SetActive(objCheckMark ,m_Data.Check);
		
		m_Button[(int)(eButton.Check)] = new CommonUIButton();
		m_Button[(int)(eButton.Check)].Create(m_GUICamera ,null ,null ,object_Check);
		
		m_Button[(int)(eButton.Check)].PushSE = eCommonSE.Max;
		
		// During the intro a checked entry cannot be unchecked, while unchecked entries stay
		// clickable.
		if (m_Data.Check == true && IsIntro() == true) 
		{ 
			m_Button[(int)(eButton.Check)].Disable();
		}
	}
	
	/// <summary>
	/// Runs at creation and after every toggle. A locked or assigned entry loses its check and
	/// add-material buttons, has Check forced to false, and has its check box and green button
	/// hidden. Any other entry has its check button rebuilt by CreateCheck with the current state.
	/// </summary>
	public void UpdateCheck()
	{
		GameObject object_Check = CommonFunc.SearchChildAndActive(gameObject ,"Check_Box" ,true);
		GameObject objCheckMark = CommonFunc.SearchChild(object_Check ,"Check_Mark");
		CommonFunc.SetActive(objCheckMark ,m_Data.Check);
		
		// Refreshes the pushed-key graphic to match the current lock state.
		GameObject test2 = CommonFunc.SearchChildAndActive(gameObject, "Btn_Key",true);
		GameObject key_push = CommonFunc.SearchChildAndActive(test2 ,"Btn_Push" ,m_Data.isLock);
		
		if (m_Data.isLock || m_Data.isBuddy)
		{
			m_Button[(int)(eButton.Check)] = null;
			m_Button[(int)(eButton.AddMaterial)] = null;
			// Clearing Check here keeps locked or assigned entries out of the list GenAddList
			// builds from checked entries.
			m_Data.Check = false;
			
			CommonFunc.SetActiveRecursively(object_Check ,false);
			GameObject test = CommonFunc.SearchChild(gameObject ,"Btn_Green");
			CommonFunc.SetActiveRecursively(test ,false);
		}
		else
		{
			CreateCheck();
		}
	}

	private void CreateState()
	{
		if (m_Data.isBuddy == true)
		{
			GameObject waku = CommonFunc.SearchChild(gameObject, "Base_MonsterBuddy ");
			CommonFunc.SetActiveRecursively(waku,true);
			Tk2dUtil.SetText(waku, "Text_Buddy", AllText.GetString(AllText.ShopCraftAssigned));
		}
	}
	
	/// <summary>
	/// Polls the buttons in eButton order and handles only the first hit per call. Check and Lock
	/// flip their flag, play the matching sound, refresh the cell through UpdateCheck and report
	/// which one was hit. AddMaterial is reported with no side effects. Returns Undef when nothing
	/// was hit.
	/// </summary>
	public eButton InputCheck()
	{
		for (int i = 0; i < (int)eButton.Max; i++)
		{
			if (m_Button[i] == null){ continue;}
			if (m_Button[i].HitCheck(true) == false) {continue;}
			
			switch ((eButton)i)
			{
			case eButton.Check:
				m_Data.Check = !m_Data.Check;
				
				if (m_Data.Check == true) 
				{
					GameGlobalObj.PlayCommonSE(eCommonSE.CheckOn);
				}
				else 
				{
					GameGlobalObj.PlayCommonSE(eCommonSE.CheckOff);
				}
				UpdateCheck();
				return eButton.Check;
			case eButton.Lock:
				// Writing isLock goes through ItemContainerData to the item's lock flag or to the
				// user's monster record.
				m_Data.isLock = !m_Data.isLock;
				
				if (m_Data.isLock == true) 
				{
					GameGlobalObj.PlayCommonSE(eCommonSE.KeyClose);
				}
				else 
				{
					GameGlobalObj.PlayCommonSE(eCommonSE.KeyOpen);
				}
				UpdateCheck();
				return eButton.Lock;
			default:
				return (eButton)i; 
			}
		}
		return eButton.Undef;
	}
}
