/*
 * Builds one present row. It instantiates the window prefab, places it by index, fills in the
 * name, expiry text, comment and icons according to the present type, and wires up the accept
 * button. Item icons are chosen by which ItemData parts are set. A monster gets a portrait built
 * from a level-1 MonsterInfo with no equipment. Each frame the button is polled, and a tap is
 * passed as this row's index to the InfoBoxPresentList two transform levels up.
 */
using UnityEngine;
using System;

public class InfoBoxPresentPanel : MonoBehaviour
{
	public GameObject	WndPrefab ;
	public tk2dSpriteCollectionData SpriteCollection_Material ;
	public MonsterPortrait	MonsterPortraitPrefab;

	CommonUIButton	m_Btn ;
	/// <summary>
	/// Position in the page's present array, sent back to the list on a tap.
	/// </summary>
	int				m_Index = 0 ;

	/// <summary>
	/// Target of the tutorial arrow.
	/// </summary>
	GameObject		m_WndObj ;

	static string SPR_LIMIT_DATE	= "Text_ItemName" ;
	static string SPR_ITEM_NAME		= "Text_01" ;
	static string SPR_ITEM_EXPLAIN	= "Text_02" ;

	public void SetButtonTutorialArrow()
	{
		// The arrow is shown only while the intro sequence has not finished.
		if( !IntroSequence.CheckFinish() )
			TutorialArrow.On( m_WndObj, null ) ;
	}

	public void Create( PresentData data, int idx, Camera GuiCamera )
	{
		m_Index = idx ;

		GameObject	panelObj = ( Instantiate( WndPrefab )as GameObject ) ;

		// If the prefab fails to instantiate, m_Btn stays null and Update does nothing.
		if( null == panelObj )	return ;
		panelObj.transform.parent = transform ;

		//pos
		Vector3 pos = panelObj.transform.position ;
		pos.z = panelObj.transform.position.z - 0.5f ;
		// Rows step down by 0.2. Example: index 2 gives y = 0.1.
		pos.y = 0.5f - 0.2f * idx ;
		panelObj.transform.position = pos ;


		GameObject	btnObj = CommonFunc.SearchChild( panelObj, "Btn_01" ) ;


		//プレゼントボタン矢印オブジェクトのオン/オフ
		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( panelObj, "Btn_Arrow" ), false ) ;
		// The push highlight starts hidden. It is later passed to CommonUIButton as the button's
		// background.
		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( btnObj, "Btn_Push" ), false ) ;


		// テキスト生成
		string strName		= string.Empty ;
		string strLimitDate	= string.Empty ;

		//アイコンスプライト名
		string	sprSozai	= null ;
		string	sprIcon		= null ;
		string	sprGouSozai	= null ;
		//アイコンスプライトが別のコレクションを使う場合
		tk2dSpriteCollectionData sprIconCollection = null ;


		switch( data.type )
		{
		case PresentWindow.eType.ITEM:	//アイテム
			{
				ItemData	itemdata = ItemTbl.GetData( data.item_id ) ;

				strName = itemdata.Base.Name ;
				// A count is added to the name only when more than one item is given.
				if( 1 < data.num )	strName = string.Format( AllText.GetString( AllText.HomeInfoPresentItem ), strName, data.num ) ;
				sprSozai = GetSpriteName_Item( itemdata ) ;
				sprIcon = GetSpriteName_ItemBig( itemdata ) ;
				sprIconCollection = GetBigSpriteCollection_Item( itemdata ) ;
			}
			break;
		case PresentWindow.eType.GOLD:	//充当金
			strName = data.num.ToString() + AllText.GetString( AllText.CommonMoney ) ;
			sprIcon = "Icon_J" ;
			break;
		case PresentWindow.eType.MONSTER:	//モンスター
			{
				MonsterData monsterData = MonsterTbl.Instance.GetData( data.item_id ) ;

				// The portrait is built from a level-1 monster with zero exp and every equip slot
				// set to 0.
				MonsterInfo monsterInfo = new MonsterInfo() ;
				monsterInfo.id = monsterData.ID ;
				monsterInfo.type = monsterData.ID ;
				monsterInfo.level = 1 ;
				monsterInfo.exp = 0 ;
				monsterInfo.equip = new UserOwnMonsterEquip() ;
				monsterInfo.equip.OwnID = 0 ;
				monsterInfo.equip.Head = 0 ;
				monsterInfo.equip.Hand = 0 ;
				monsterInfo.equip.Leg = 0 ;
				monsterInfo.equip.Shoulder = 0 ;
				monsterInfo.equip.Body = 0 ;
				monsterInfo.equip.Opt1 = 0 ;
				monsterInfo.equip.Opt2 = 0 ;


				strName = monsterData.Name ;
				// Base types not listed leave sprSozai null, which hides the Sozai icon further
				// down.
				switch( (eMonsterBaseType)monsterData.BaseType )
				{
					case eMonsterBaseType.WV:	sprSozai = "MonsterBtnB"; break;
					case eMonsterBaseType.WO:	sprSozai = "MonsterBtnF"; break;
					case eMonsterBaseType.HR:	sprSozai = "MonsterBtnE"; break;
					case eMonsterBaseType.DR:	sprSozai = "MonsterBtnA"; break;
					case eMonsterBaseType.BF:	sprSozai = "MonsterBtnD"; break;
					case eMonsterBaseType.BD:	sprSozai = "MonsterBtnC"; break;
				}
				sprGouSozai = MonsterPortraitBG.GetSpriteNameRarityGousei( monsterData.Rarity );


				MonsterPortrait	monsterprt = ( Instantiate( MonsterPortraitPrefab ) ) as MonsterPortrait ;
				monsterprt.transform.parent = transform ;

				GameObject waku = CommonFunc.SearchChild( gameObject, "Waku" );
				GameObject bg = CommonFunc.SearchChild( gameObject, "MonsterBG" );
				monsterprt.Init( waku, bg, monsterInfo, MonsterPortrait.eType.Gousei );

				GameObject thumnail = CommonFunc.SearchChild( waku, "MonsterThumnail" );
				if( thumnail != null )
				{
					var thumnailLoPos = thumnail.transform.localPosition;
					thumnailLoPos.z = 0.01f;
					thumnail.transform.localPosition = thumnailLoPos;
					thumnail.transform.localScale = new Vector3( 0.9f, 0.9f, 1.0f );
				}
			}
			break ;

		//-以下受け取り後に付加が入るもの.
		case PresentWindow.eType.SUMMON:	//召喚ポイント
			strName = data.num.ToString() + AllText.GetString( AllText.CommonSummonPoint ) ;
			sprIcon = "Gousei_Window_WhiteBase" ;
			break ;
		}

		strLimitDate = ConvDateLimit( data.limit_date ) ;


		//文字入れ
		Tk2dUtil.SetText( panelObj, SPR_LIMIT_DATE, strLimitDate ) ;
		Tk2dUtil.SetText( panelObj, SPR_ITEM_NAME, strName ) ;
		Tk2dUtil.SetText( panelObj, SPR_ITEM_EXPLAIN, data.comment ) ;
		
		Tk2dUtil.SetText( btnObj, "Text_Btn", AllText.GetString( AllText.HomeInfoPresentAccept ) ) ;


		//スプライト入れ
		//Icon_MonsterSozai01
		tk2dSprite spr_mozai = CommonFunc.SearchChild( panelObj, "Icon_MonsterSozai01" ).GetComponent<tk2dSprite>() ;
		// A null sprite name hides that sprite object instead of leaving its prefab image.
		if( sprSozai != null )
		{
			spr_mozai.spriteId = spr_mozai.GetSpriteIdByName( sprSozai ) ;
		}
		else
		{
			CommonFunc.SetActive( spr_mozai.gameObject, false ) ;
		}

		//Icon_Item
		tk2dSprite spr_icon = CommonFunc.SearchChild( panelObj, "Icon_Item" ).GetComponent<tk2dSprite>() ;
		if( sprIcon != null )
		{
			if( sprIconCollection != null )
			{
				// The id is reset to 0 so the sprite does not keep an index from its previous
				// collection before the name lookup.
				spr_icon.Collection = sprIconCollection ;
				spr_icon.spriteId = 0 ;
			}
			spr_icon.spriteId = spr_icon.GetSpriteIdByName( sprIcon ) ;
		}
		else
		{
			CommonFunc.SetActive( spr_icon.gameObject, false ) ;
		}

		//MonsterBG
		tk2dSprite spr_generation = CommonFunc.SearchChild( panelObj, "MonsterBG" ).GetComponent<tk2dSprite>() ;
		// When set, MonsterBG is kept as the portrait configured it. Otherwise it is hidden.
		if( sprGouSozai != null )
		{
		}
		else
		{
			CommonFunc.SetActive( spr_generation.gameObject, false ) ;
		}


		m_Btn = new CommonUIButton() ;
		if( m_Btn != null )
		{
			GameObject	bg = CommonFunc.SearchChild( btnObj, "Btn_Push" ) ;
			m_Btn.Create( GuiCamera, bg, null, btnObj ) ;
		}

		m_WndObj = panelObj ;
	}


	/// <summary>
	/// The checks run in order Equip, Material, Other, Food. A later match overwrites an earlier
	/// one, so Food wins if several parts are set.
	/// </summary>
	string GetSpriteName_Item( ItemData item_data )
	{
		string	res = null ;

		//装備
		if( null != item_data.Equip )
			res = "Sozai_Kit" ;

		//素材
		if( null != item_data.Material )
		{
			string[]	listTbl =
			{
				"Sozai_IconB", "Sozai_IconA", "Sozai_IconC", "Sozai_IconD"
			} ;

			int		getType = item_data.Material.type ;
			// A material type outside 0 to 3 keeps the earlier value: "Sozai_Kit" if Equip is also
			// set, otherwise null.
			if( 0 <= getType && getType < listTbl.Length )
			{
				res = listTbl[getType] ;
			}
		}

		//その他.
		if( null != item_data.Other )
			res = "Sozai_Item" ;

		//食料.
		if( null != item_data.Food )
			res = "Sozai_Food" ;


		return	res ;
	}

	string GetSpriteName_ItemBig( ItemData item_data )
	{
		string	res = null ;

		if( null != item_data.Equip )
		{
			string[] listTbl =
			{
				"Gousei_BtnA1_S", "Gousei_BtnA4_S", "Gousei_BtnA5_S", "Gousei_BtnA3_S", "Gousei_BtnA2_S", "Gousei_BtnA3_S", "Gousei_BtnA3_S"
			} ;

			// Equip areas 0 to 6 map into the table. Any other area leaves res null unless a later
			// part sets it.
			int		getType = item_data.Equip.Base.EquipArea ;
			if( 0 <= getType && getType < listTbl.Length )
			{
				res = listTbl[getType] ;
			}
		}

		if( null != item_data.Material )
		{
			res = TansakuUtil.CreateItemIconName_s( item_data ) ;
		}

		if( null != item_data.Other )
		{
			res = StorageUtil.GetOtherItemSpriteName( item_data.Other ) ;
			if( res == "Btn_Hukkatsu" )	res = "Icon_Hukkatsu" ;	//復活アイテムだけボタン用画像を使用する
		}

		if( null != item_data.Food )
		{
			string[] listTbl =
			{
				"Sozai_Food3", "Sozai_Food2", "Sozai_Food1", "Sozai_IconD"
			} ;

			int		getType = item_data.Food.FoodType ;
			if( 0 <= getType && getType < listTbl.Length )
			{
				res = listTbl[getType] ;
			}
		}

		return	res ;
	}

	/// <summary>
	/// Only material items use a separate collection. null leaves the icon on its current
	/// collection.
	/// </summary>
	tk2dSpriteCollectionData GetBigSpriteCollection_Item( ItemData item_data )
	{
		tk2dSpriteCollectionData res = null ;

		if( null != item_data.Material )
		{
			res = SpriteCollection_Material ;
		}

		if( null != item_data.Other )
		{
		}

		return res ;
	}

	string ConvDateLimit( string str )
	{
		// Only the text before the first space is shown. A string without a space is used whole.
		string[] strTime = str.Split( ' ' ) ;
		return string.Format( AllText.GetString( AllText.HomeInfoPresentLimit ), strTime[0] ) ;
	}

	void Start()
	{
	}

	void Update()
	{
		float deltaTime = Time.deltaTime ;
		if( m_Btn == null )	return ;

		m_Btn.Exec( deltaTime ) ;
		if( m_Btn.HitCheck( false ) )
		{
			// The hierarchy is panel, then m_Root, then the list object, as CreatePanel sets it.
			// If the list is not found, the tap is dropped.
			GameObject			parentObj	= transform.parent.parent.gameObject ;
			InfoBoxPresentList	listScript	= parentObj.GetComponent<InfoBoxPresentList>() ;

			if( listScript )
				listScript.OnRecieveBtn( m_Index ) ;
			// The tutorial arrow is turned off on every tap, even when no list is found.
			TutorialArrow.Off() ;
		}
	}

	public void SetEnable( bool in_Flag )
	{
		// Only the accept button is switched. The row's sprites stay as they are.
		if( in_Flag )	m_Btn.Enable() ;
		else			m_Btn.Disable() ;
	}

}
