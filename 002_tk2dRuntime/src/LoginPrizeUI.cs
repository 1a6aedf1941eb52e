/// <summary>
/// Shows the login prize popups in sequence: first the player's own prize with the gift sent, then
/// a prize received from a friend, then marks itself finished. Start registers a state machine that
/// moves Wait, PrizeMine, PrizeReceive, End, and Update advances it each frame. Init must supply
/// the data before Wait leaves, since both prize states read m_Data unguarded. Each prize state
/// instantiates a prefab in its Init, fills texts and sprites, renames its clips through SetAnm,
/// waits for the in-animation and a tap, plays the out-animation and destroys the instance on exit.
/// Callers poll IsEnd to learn when the sequence is done.
/// </summary>
public class LoginPrizeUI : LoginBonusUIBase
{
	public UnityEngine.GameObject				prefUINormal;
	public UnityEngine.GameObject				prefUIGood;
	public UnityEngine.GameObject				prefUIReceive;

	public MonsterThumnail					prefMonsterThumnail;

	/// <summary>
	/// Turns true only once Init_End has run, after both prize screens are shown or skipped.
	/// </summary>
	public override bool	IsEnd()
	{
		return m_IsEnd;
	}

	// Use this for initialization
	void	Start()
	{
		// Checked once at start; without a HomeSound object in the scene, Exec_Wait proceeds
		// immediately instead of waiting for sound readiness.
		m_IsSndOK = UnityEngine.Object.FindObjectOfType( typeof( HomeSound ) ) != null;

		SetStateFuncs( new StateFuncs[] {
			new StateFuncs( ( int )State.Wait,			null,						Exec_Wait,				null ),
			new StateFuncs( ( int )State.PrizeMine,		Init_PrizeMine,				Exec_PrizeMine,			Exit_PrizeMine ),
			new StateFuncs( ( int )State.PrizeReceive,	Init_PrizeReceive,			Exec_PrizeReceive,		Exit_PrizeReceive ),
			new StateFuncs( ( int )State.End,			Init_End,					null,					null ) }, ( int )State.Wait );
	}
	
	// Update is called once per frame
	void	Update()
	{
		UpdateState();
	}

	/// <summary>
	/// Must be called before the Wait state leaves, because Init_PrizeMine and Init_PrizeReceive
	/// dereference m_Data without a null check.
	/// </summary>
	public void	Init( HomeLoginPrizeData data )
	{
		m_Data = data;
	}

	private void	Exec_Wait()
	{
		// Without a sound object the first screen starts on the first frame; otherwise Wait
		// repeats each frame until HomeSound reports ready.
		if( !m_IsSndOK )
		{
			ChangeState( ( int )State.PrizeMine );
		}
		else
		{
			if( HomeSound.isReady() )
			{
				ChangeState( ( int )State.PrizeMine );
			}
		}
	}

	//================================================================================
	// 自分に対する特典
	// LoginStampSheetUI参考
	//================================================================================
	private void	Init_PrizeMine()
	{
		// Both the player's prize and the sent gift are needed for this screen; if either is
		// missing, the flow skips to the friend screen.
		if( m_Data.mine == null || m_Data.send == null )	{ ChangeState( ( int )State.PrizeReceive );	return; }
		// A negative item id on either item also means no prize, with the same skip.
		if( m_Data.mine.item_id < 0 || m_Data.send.item_id < 0 )	{ ChangeState( ( int )State.PrizeReceive );	return; }

		// Rank 2 uses the "good" prefab with its extra Text_05 line and a different sound effect;
		// any other rank uses the normal prefab.
		if( m_Data.mine.rank == 2 )
		{
			m_UI		= UnityEngine.Object.Instantiate( prefUIGood ) as UnityEngine.GameObject;

			Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_05" ), AllText.GetString( AllText.LoginPrize_Good ) );
			HomeSound.PlaySE( HomeSound.SE.TutorialComplete );
		}
		else
		{
			m_UI		= UnityEngine.Object.Instantiate( prefUINormal ) as UnityEngine.GameObject;
			HomeSound.PlaySE( HomeSound.SE.LoginItemGet );
		}
		{
			m_Anim		= m_UI.GetComponent<UnityEngine.Animation>();
		}

		Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_Midashi00" ), m_Data.campaign_name );

		Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_001" ), AllText.GetString( AllText.LoginPrize_Mes01 ) );
		Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_002" ), AllText.GetString( AllText.LoginPrize_Mes02 ) );

		//================================================================================
		// 報酬品
		{
			tk2dSprite					spr;
			LoginItemData				data		= m_Data.mine;

			Tk2dUtil.SetText( m_UI.transform.Find( "1/Text_ItemName" ).gameObject, LoginStampSheetUI.GetItemName( data ) );

			spr							= m_UI.transform.Find( "1/Icon_Item" ).gameObject.GetComponent<tk2dSprite>();
			spr.spriteId				= LoginStampSheetUI.GetSpriteID_Mini( spr, data );
			// A sprite id of zero or less means no matching sprite, so the icon is hidden rather
			// than left showing a default frame.
			if( spr.spriteId <= 0 )	{ CommonFunc.SetActiveRecursively( spr.gameObject, false ); }

			// Rank indexes both g_rank_color and g_rank_sprite, so it must be 0, 1 or 2; for
			// example rank 1 gives the blue tint and "LoginB_WakuB" frame.
			Tk2dUtil.SetSpriteColor( m_UI.transform.Find( "Icon_Item1/BG1" ).gameObject, g_rank_color[( int )data.rank] );

			spr							= m_UI.transform.Find( "Icon_Item1/Icon_Base" ).gameObject.GetComponent<tk2dSprite>();
			spr.spriteId				= CommonFunc.SearchSpriteID( spr.Collection.spriteDefinitions, g_rank_sprite[( int )data.rank] );

			spr							= m_UI.transform.Find( "Icon_Item1/Icon" ).gameObject.GetComponent<tk2dSprite>();
			spr.spriteId				= LoginStampSheetUI.GetSpriteID( spr, data, prefMonsterThumnail );
			if( spr.spriteId <= 0 )	{ CommonFunc.SetActiveRecursively( spr.gameObject, false ); }

			spr							= m_UI.transform.Find( "Icon_Item1/Icon_L" ).gameObject.GetComponent<tk2dSprite>();
			// Only type 2 items look up the monster table by item id to show a rarity icon; every
			// other type hides Icon_L.
			if( data.type == 2 )
			{
				MonsterData d				= MonsterTbl.Instance.GetData( data.item_id );

				string s					= MonsterPortraitBG.GetSpriteNameRarityIcon( d.Rarity );

				spr.spriteId				= CommonFunc.SearchSpriteID( spr.Collection.spriteDefinitions, s );
				if( spr.spriteId <= 0 )	{ CommonFunc.SetActiveRecursively( spr.gameObject, false ); }
			}
			else
			{
				CommonFunc.SetActiveRecursively( spr.gameObject, false );
			}

			Tk2dUtil.SetText( m_UI.transform.Find( "Icon_Item1/Text_No" ).gameObject, data.num.ToString() );
		}

		//================================================================================
		// 贈品
		{
			tk2dSprite					spr;
			LoginItemData				data		= m_Data.send;

			Tk2dUtil.SetText( m_UI.transform.Find( "2/Text_ItemName" ).gameObject, LoginStampSheetUI.GetItemName( data ) );

			spr							= m_UI.transform.Find( "2/Icon_Item" ).gameObject.GetComponent<tk2dSprite>();
			spr.spriteId				= LoginStampSheetUI.GetSpriteID_Mini( spr, data );
			if( spr.spriteId <= 0 )	{ CommonFunc.SetActiveRecursively( spr.gameObject, false ); }

			Tk2dUtil.SetText( m_UI.transform.Find( "2/Text_No" ).gameObject, data.num.ToString() );
		}

		// Called after the prefab exists, because SetAnm walks the Animation component taken from
		// it.
		SetAnm();
	}

	private void	Exec_PrizeMine()
	{
		// State 0 waits for the in-animation to finish, then a tap plays the out-animation; state
		// 1 waits for that to finish before moving on.
		switch( m_AnmState )
		{
		case 0:
			if( !IsAnmEnd() )	{ break; }
			if( GameInput.GetMouseButtonUp( 0, GameInput.Layer.GAME ) )
			{
				// anm_name[1] is "Out", which exists only because SetAnm renamed the second clip.
				m_Anim.Play( anm_name[1] );
				GameGlobalObj.PlayCommonSE( eCommonSE.MainOK );
				m_AnmState				+= 1;
			}
			break;
		case 1:	// Outアニメ再生中
			if( !IsAnmEnd() )	{ break; }
			ChangeState( ( int )State.PrizeReceive );
			break;
		}
	}

	private void	Exit_PrizeMine()
	{
		// Runs when PrizeMine is left, so the next screen never overlaps this one.
		UnityEngine.Object.Destroy( m_UI );
	}


	//================================================================================
	// 友達に対する特典
	// LoginStampSheetUI参考
	//================================================================================
	private void	Init_PrizeReceive()
	{
		// No friend prize, or a negative item id, ends the sequence without showing this screen.
		if( m_Data.receive == null )	{ ChangeState( ( int )State.End );	return; }
		if( m_Data.receive.item_id < 0 )	{ ChangeState( ( int )State.End );	return; }

		HomeSound.PlaySE( HomeSound.SE.LoginItemGet );
		m_UI				= UnityEngine.Object.Instantiate( prefUIReceive ) as UnityEngine.GameObject;
		m_Anim				= m_UI.GetComponent<UnityEngine.Animation>();

		Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_Midashi00" ), m_Data.campaign_name );
		Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_05" ), AllText.GetString( AllText.LoginPrize_Friend ) );

		// The friend's name and count are inserted into the localized format strings.
		Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_001" ), string.Format( AllText.GetString( AllText.LoginPrize_Mes03 ), m_Data.friend_name ) );
		Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_002" ), string.Format( AllText.GetString( AllText.LoginPrize_Mes04 ), m_Data.friend_num ) );
		Tk2dUtil.SetText( CommonFunc.SearchChild( m_UI, "Text_003" ), AllText.GetString( AllText.LoginPrize_Mes05 ) );

		//================================================================================
		// 報酬品
		{
			tk2dSprite					spr;
			LoginItemData				data		= m_Data.receive;

			Tk2dUtil.SetText( m_UI.transform.Find( "1/Text_ItemName" ).gameObject, LoginStampSheetUI.GetItemName( data ) );

			spr							= m_UI.transform.Find( "1/Icon_Item" ).gameObject.GetComponent<tk2dSprite>();
			spr.spriteId				= LoginStampSheetUI.GetSpriteID_Mini( spr, data );
			if( spr.spriteId <= 0 )	{ CommonFunc.SetActiveRecursively( spr.gameObject, false ); }

			Tk2dUtil.SetSpriteColor( m_UI.transform.Find( "Icon_Item1/BG1" ).gameObject, g_rank_color[( int )data.rank] );

			spr							= m_UI.transform.Find( "Icon_Item1/Icon_Base" ).gameObject.GetComponent<tk2dSprite>();
			spr.spriteId				= CommonFunc.SearchSpriteID( spr.Collection.spriteDefinitions, g_rank_sprite[( int )data.rank] );

			spr							= m_UI.transform.Find( "Icon_Item1/Icon" ).gameObject.GetComponent<tk2dSprite>();
			spr.spriteId				= LoginStampSheetUI.GetSpriteID( spr, data, prefMonsterThumnail );
			if( spr.spriteId <= 0 )	{ CommonFunc.SetActiveRecursively( spr.gameObject, false ); }

			spr							= m_UI.transform.Find( "Icon_Item1/Icon_L" ).gameObject.GetComponent<tk2dSprite>();
			if( data.type == 2 )
			{
				MonsterData d				= MonsterTbl.Instance.GetData( data.item_id );

				string s					= MonsterPortraitBG.GetSpriteNameRarityIcon( d.Rarity );

				spr.spriteId				= CommonFunc.SearchSpriteID( spr.Collection.spriteDefinitions, s );
				if( spr.spriteId <= 0 )	{ CommonFunc.SetActiveRecursively( spr.gameObject, false ); }
			}
			else
			{
				CommonFunc.SetActiveRecursively( spr.gameObject, false );
			}

			Tk2dUtil.SetText( m_UI.transform.Find( "Icon_Item1/Text_No" ).gameObject, data.num.ToString() );
		}

		SetAnm();
	}

	private void	Exec_PrizeReceive()
	{
		switch( m_AnmState )
		{
		case 0:
			if( !IsAnmEnd() )	{ break; }
			if( GameInput.GetMouseButtonUp( 0, GameInput.Layer.GAME ) )
			{
				m_Anim.Play( anm_name[1] );
				GameGlobalObj.PlayCommonSE( eCommonSE.MainOK );
				m_AnmState				+= 1;
			}
			break;
		case 1:	// Outアニメ再生中
			if( !IsAnmEnd() )	{ break; }
			ChangeState( ( int )State.End );
			break;
		}
	}

	private void	Exit_PrizeReceive()
	{
		UnityEngine.Object.Destroy( m_UI );
	}

	private void	Init_End()
	{
		// From here IsEnd returns true; End has no Exec, so nothing further happens.
		m_IsEnd		= true;
	}

	//================================================================================
	private bool	IsAnmEnd()
	{
		// A missing UI or Animation counts as finished, so the prize states advance on a tap
		// instead of waiting forever.
		if( m_UI == null )	{ return true; }
		if( m_Anim == null )	{ return true; }

		return !m_Anim.isPlaying;
	}

	//================================================================================
	// アニメ調整
	//================================================================================
	const float ANM_SPD			= 0.5f;
	/// <summary>
	/// Renames the component's clips in iteration order to "In", "Out", wrapping around, and halves
	/// their speed; with three clips the names are In, Out, In.
	/// </summary>
	private void	SetAnm()
	{
		m_AnmState					= 0;
		int idx						= 0;
		foreach( UnityEngine.AnimationState st in m_Anim )
		{
			st.speed				= ANM_SPD;
			st.name					= anm_name[idx];
			// The modulo keeps idx inside anm_name when the prefab has more than two clips.
			idx						= ( idx + 1 )%anm_name.Length;
		}
	}


	//================================================================================
	// データ
	//================================================================================
	private static readonly UnityEngine.Color32[]	g_rank_color		=
	{
		new	UnityEngine.Color32( 160,   0,   0, 255 ),
		new	UnityEngine.Color32(   0,  85, 150, 255 ),
		new	UnityEngine.Color32( 190, 100,   0, 255 ),
	};

	/// <summary>
	/// Parallel to g_rank_color: entry n is the frame sprite for rank n.
	/// </summary>
	private static string[]	g_rank_sprite				=
	{
		"MonsterWaku_Sub",
		"LoginB_WakuB",
		"LoginB_WakuA",
	};


	//================================================================================
	// キャンペーン情報
	//
	//================================================================================
	private UnityEngine.GameObject	m_UI				= null;

	private UnityEngine.Animation	m_Anim				= null;
	/// <summary>
	/// 0 while the in-animation plays or a tap is awaited, 1 while the out-animation plays; SetAnm
	/// resets it for each screen.
	/// </summary>
	private int						m_AnmState			= 0;
	private bool					m_IsEnd				= false;

	/// <summary>
	/// Set in Start from whether a HomeSound object exists in the scene.
	/// </summary>
	private bool					m_IsSndOK			= false;

	/// <summary>
	/// Names assigned to clips by SetAnm, so index 0 plays first and index 1 is played on tap.
	/// </summary>
	private static string[]			anm_name			=
	{
		"In",
		"Out"
	};

	enum State
		{
			Wait = 0,

			PrizeMine,
			PrizeReceive,

			End,
		};

	private HomeLoginPrizeData		m_Data				= null;
}
