/*
 * Builds and runs the screen shown while a craft timer counts down. Create instantiates the base
 * prefab under this object, fills in its texts, sets up two CommonUIButton entries, picks the
 * equipment icon from the crafted item's equip area, and adds a legal-info button and a coin
 * button. Update refreshes the remaining-time label and steps each button every frame. InputCheck
 * records at most one tapped button, which callers then read through IsButtonDown. Create must run
 * before Update, InputCheck or IsButtonDown, because they use the arrays and base object it sets
 * up.
 */
using UnityEngine;

//------------------------------
//調合画面
//調合中に表示するUIクラス
//------------------------------
public class CraftWaitUI : MonoBehaviour
{
	/// <summary>
	/// The values index m_Button and m_ButtonDown, and Max sizes both arrays, so a new button must
	/// be added before Max.
	/// </summary>
	public enum eButton{
		Shop = 0,	//ガチャショップへ
		ForceComp,	//完成ボタン

		Max
	}

	//プレハブのアタッチ
	public GameObject			CraftWaitUIPrefab = null;		//ベース
	public MobageCoinButton		CoinButtonPrefab  = null;		//コインボタン

	//参照品
	GameObject					m_CraftUIBase = null;		//アタッチしているもの

	CommonUIButton[]			m_Button = null;
	bool[]						m_ButtonDown = null;		//ボタンが押されたかどうか

	long						m_OldRemainingTime;
	MobageLegalButton			m_LegalButton;
	MobageCoinButton			m_CoinBtn;

	//生成
	public void Create()
	{
		//ベース生成
		m_CraftUIBase = Instantiate(CraftWaitUIPrefab) as GameObject;
		m_CraftUIBase.transform.parent = transform;

		//文章差し込み
		Tk2dUtil.SetText( m_CraftUIBase , "Text_Btn"		,AllText.GetString(AllText.ShopCraftInfoButton_InstantComp) );
		Tk2dUtil.SetText( m_CraftUIBase , "Text_02"			,AllText.GetString(AllText.ShopCraftInfoTime) );

		//ボタン設定
		m_Button = new CommonUIButton[(int)eButton.Max];
		m_ButtonDown = new bool[(int)eButton.Max];
		// These child names are searched exactly as written, with the trailing space included.
		GameObject tpH = CommonFunc.SearchChild( m_CraftUIBase , "Base_Shop " );
		GameObject tpH2 = CommonFunc.SearchChild( m_CraftUIBase , "Btn_Push01 " );
		GameObject t2H = CommonFunc.SearchChild( m_CraftUIBase , "Btn_Push02 " );
		m_Button[(int)eButton.Shop] = new CommonUIButton();
		m_Button[(int)eButton.Shop].Create( NewCraftMain.guiCamera , tpH2 , t2H , tpH );

		GameObject t3H = CommonFunc.SearchChildNameStrict( m_CraftUIBase , "Btn_04" );
		GameObject tp3H = CommonFunc.SearchChild( t3H , "Btn_Push " );
		m_Button[(int)eButton.ForceComp] = new CommonUIButton();
		m_Button[(int)eButton.ForceComp].Create( NewCraftMain.guiCamera , tp3H , null , t3H );
		m_Button[(int)eButton.ForceComp].PushSE = eCommonSE.Selection;

		//アイテムデータ取得
		ItemData t_Data = ItemTbl.GetData( NewCraftMain.manager.craftTimeData.ItemID );

		//装備の名前設定
		Tk2dUtil.SetText( m_CraftUIBase , "Text_Status01"	,t_Data.Base.Name );

		//装備のアイコン変更
		string[] t_Name= { "Gousei_BtnA1" , "Gousei_BtnA4" , "Gousei_BtnA5" , "Gousei_BtnA3" , "Gousei_BtnA2" };
		GameObject t4H = CommonFunc.SearchChild( m_CraftUIBase , "Icon_Parts" );
		tk2dSprite sprite = t4H.GetComponent<tk2dSprite>();
		// EquipArea indexes t_Name directly, so it must be 0 to 4. For example, area 1 selects
		// "Gousei_BtnA4".
		sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions , t_Name[ t_Data.Equip.Base.EquipArea ] );

		//時間を設定
		SetTime();

		//特商法対応ボタン
		GameObject i_Info = CommonFunc.SearchChild(m_CraftUIBase, "Btn_Tokusyouhou");
		m_LegalButton = i_Info.AddComponent<MobageLegalButton>();
		m_LegalButton.Create(i_Info, NewCraftMain.guiCamera, true);

		//必要な召喚P
		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( m_CraftUIBase , "Icon_SammonSP" ) , false );

		//コイン
		m_CoinBtn = Instantiate(CoinButtonPrefab) as MobageCoinButton;
		m_CoinBtn.transform.parent = transform;

		if( null != m_CoinBtn ){
			// The arguments scale with the screen size. A screen 960 high and 640 wide passes 3
			// and 209.
			m_CoinBtn.Show( NewCraftMain.guiCamera , Screen.height * 0.003125f , Screen.width * 0.3265625f , -3.5f );
		}
	}

	//時間設定
	void SetTime()
	{
		//秒が違ったらセットし直す(秒がかわらない限り更新しない)
		if( m_OldRemainingTime != NewCraftMain.manager.craftTimeData.CountTimer.GetRemainingTime() )
		{
			//時間の設定
			GameObject t_Obj = CommonFunc.SearchChild( m_CraftUIBase , "Time " );
			Tk2dUtil.SetText( t_Obj , "Text_03" , NewCraftMain.manager.craftTimeData.CountTimer.GetRemainingTime_HHMMSS() );
			m_OldRemainingTime = NewCraftMain.manager.craftTimeData.CountTimer.GetRemainingTime();
		}
	}
	
	//-------------------------------------
	//破棄
	//-------------------------------------
	void OnDestroy(){
		// The legal button component sits on a child of the base, and its GameObject is destroyed
		// together with this component.
		if (m_LegalButton) Destroy(m_LegalButton.gameObject);
	}

	//-------------------------------------
	//更新
	//-------------------------------------
	void Update()
	{
		//時間設定
		SetTime();

		//ボタンの挙動
		for( int i = 0 ; i < (int)eButton.Max ; ++i )
		{
			if( m_Button[i] == null ){
				continue;
			}
			// Each button is advanced by the time elapsed in this frame.
			m_Button[i].Exec( Time.deltaTime );
		}
	}

	//-------------------------------------
	//ボタンをタップしたか
	//-------------------------------------
	public void InputCheck()
	{
		//ボタンが押されているか
		// Flags from an earlier check are cleared for every button first, so IsButtonDown
		// reports only the current check.
		System.Array.Clear(m_ButtonDown, 0, m_ButtonDown.Length);	//ボタン初期化
		for (int i = 0; i < (int)eButton.Max; ++i)
		{
			if (m_Button[i] == null)
			{
				continue;
			}
			if (m_Button[i].HitCheck(true) == true)
			{
				m_ButtonDown[i] = true;
				// Only the first hit in enum order is flagged, so Shop takes priority over
				// ForceComp if both register a hit.
				break;
			}
		}
	}

	//--------------------------------------
	//指定のボタンをおしたかどうか
	//--------------------------------------
	public bool IsButtonDown( eButton Type )
	{
		// Returns the result of the most recent InputCheck, which stays set until the next
		// InputCheck clears it.
		return m_ButtonDown[(int)Type];
	}
}
