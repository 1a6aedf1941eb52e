/*
 * Drives a storage screen that shows one monster's details through the shared EquipChangeMain
 * window, lets the player flip through a list of monsters with left and right arrows, and opens a
 * sell dialog. Create must be called first: it picks the starting list index, hands the monster to
 * the equip window, hides some scene UI and builds the buttons. Each frame, Update runs the state
 * machine set up in Start. The menu state polls the buttons, and the Sell and HomeAsign states add
 * a helper component, wait for it to finish, then return to the menu. OnEnd undoes what Create
 * changed on the shared window and scene.
 */
using UnityEngine;

/////////////////////////////////////////////////////////
public class StorageMonsterStatus : StateBehaviour {

	public GameObject	ButtonPrefab;
	public GameObject	ArrowPrefab;
	
	GameObject			m_ButtonObj;
	/// <summary>
	/// Slots are indexed by eButton (Sell 0, ArrowL 1, ArrowR 2). Slot 3 is never filled by the
	/// shown code, and UpdateButton skips it because it is null.
	/// </summary>
	CommonUIButton[]	m_Buttons = new CommonUIButton[4];
	GameObject  		m_ArrowObj;
	MonsterInfo			m_Info;
	MonsterData			m_Data;
	Camera				m_Camera;
	StorageSell			m_StorageSell;
	StorageHomeAsign	m_HomeAsign;

	SellCallback		m_SellCallback;
	public delegate void SellCallback(StorageSell storage_sell);

	/// <summary>
	/// Index into m_MonsterList of the monster on screen. The arrows wrap it around both ends of
	/// the list.
	/// </summary>
	int 				m_MonsterIter;
	MonsterInfo[]		m_MonsterList;
	tk2dTextMesh		m_TextMesh_Number;

	/// <summary>
	/// Scene objects that CreateEquipWindow shrinks to zero scale so they disappear. OnEnd scales
	/// them back to one.
	/// </summary>
	GameObject[]		m_HideObj;
	bool				m_IsEnd;
	bool				m_IsHome;

	bool				m_ButtonEnableFlag   = true;	// ボタンが動作するかどうか（デフォルトOK）

	struct BtnSetting {
		public string	btn_name;
		public string	btn_text;
		public BtnSetting( string _name, string _text ) {
			btn_name	= _name;
			btn_text	= _text;
		}
	}
	/// <summary>
	/// Each entry names a child of the button prefab and its label. Entry order must match the
	/// eButton slots, because CreateSelectButton fills m_Buttons in this order starting at 0.
	/// </summary>
	static BtnSetting[] s_BtnSetting = new BtnSetting[] {
		new BtnSetting( "Btn02", AllText.GetString( AllText.CommonSell ) ),
	};
	
	enum eButton {
		Sell = 0,
		ArrowL,
		ArrowR,
	}
	
	enum State {
		ShowMenu = 0,
		
		Sell,
		HomeAsign,
	}
		

	// 初期化
	public void Create( Camera guiCamera, int id, MonsterInfo[] monsterList, SellCallback sellcallback ) {
		m_Camera		= guiCamera;
		m_SellCallback	= sellcallback;
		m_IsEnd			= false;
		
		// モンスターリストの最大数
		m_MonsterIter = 0;
		m_MonsterList = monsterList;
		// If no entry has the given id, the index stays 0 and the first monster is shown.
		for( int i = 0; i < m_MonsterList.Length; i++ ) {
			MonsterInfo info = GetMonsterInfo( i );
			if( info.id == id ) {
				m_MonsterIter = i;
				break;
			}
		}
		// This runs before the buttons exist, so the Sell slot is still null and
		// RefreshMonsterData skips enabling or disabling it.
		RefreshMonsterData();
		
		// モンスター詳細を表示
		CreateEquipWindow();
		
		CreateSelectButton();
		CreateArrow();
		
	}
	
	// 削除
	public void OnEnd() {
		
		// 隠していたオブジェクトを戻す
		if( m_HideObj != null ) {
			for( int i = 0; i < m_HideObj.Length; i++ ) {
				
				// The Unity bool conversion also treats an object destroyed since it was hidden as
				// false, so it is skipped.
				if( (bool)m_HideObj[i] ) {
					m_HideObj[i].transform.localScale = Vector3.one;
				}
			}
		}

		if( m_StorageSell != null ) {
			GameObject.Destroy(m_StorageSell);
		}
		
		// Clears the callbacks that point back at this object, so the shared window no longer
		// calls into it after it ends.
		EquipChangeMain.instance.SetDelegate_End( null );
		EquipChangeMain.instance.SetDelegate_ViewInfo( null );
		EquipChangeMain.instance.SetUseEqiupList( true );
		EquipChangeMain.instance.SetUseTouchAnimation( true );

		EquipChangeMain.instance.EndEquipChange();
	}
	
	public bool IsEnd() {
		return m_IsEnd;
	}
	public bool IsHome() {
		return m_IsHome;
	}

	// 街へもどる
	void OnEquipWindowEnd( bool isHome ) {
		// Only records the request. The owner is expected to poll IsEnd and IsHome and then call
		// OnEnd.
		m_IsEnd = true;
		m_IsHome = isHome;
	}
	
	// ステータス窓開閉時にボタン動作をさせるかどうか
	void OnViewInfo( bool isStart ) {
		// While the info panel is open, presses are ignored, though the buttons are still updated
		// each frame.
		SetButtonEnable( !isStart );
	}
	
	//---------------------------------------.

	// 初期化
	void Start() {
		
		// ステートを作る
		SetStateFuncs(new StateFuncs[] {
			new StateFuncs((int)State.ShowMenu,    null,                         ExecState_ShowMenu,     null),
			
			new StateFuncs((int)State.Sell,        InitState_Sell,      ExecState_Sell,     ExitState_Sell),
			new StateFuncs((int)State.HomeAsign,   InitState_HomeAsign, ExecState_HomeAsign, ExitState_HomeAsign),
		}, (int)State.ShowMenu);
	}
	
	// 更新
	void Update() {
		// ステートを動かす
		UpdateState();
	}
	
	// 待機
	void ExecState_ShowMenu() {
		
		// モンスター画像の取得待ち
		if( !EquipChangeMain.instance.isLoadMonsterState ) {
			// Buttons are not polled until the equip window reports that the monster has finished
			// loading.
			return;
		}
		
		if( EquipChangeMain.instance.isLoadMonster ) {
			return;
		}
		
		// ボタンのアップデート 
		int select = UpdateButton();
		
		switch( select ) {
			// 売る
			case (int)eButton.Sell: 
				ChangeState((int)State.Sell);	
				break;
			// 戻る
			case (int)eButton.ArrowL: 
				
				// Wraps backwards: with 5 monsters, pressing left at index 0 moves to index 4.
				if(--m_MonsterIter < 0 ) {
					// 最大数をまわったら戻る
					m_MonsterIter = m_MonsterList.Length - 1;
				}
				RefreshMonsterData();
				// EquipChangeセッティング
				EquipChangeMain.instance.SetMonsterInfo( m_Info, null );
				// EquipChange更新
				EquipChangeMain.instance.Refresh();
				Refresh_NumberTextMesh();
				
				ResetButtonText();
				break;
			// 次へ進む
			case (int)eButton.ArrowR: 
				// Wraps forwards: with 5 monsters, pressing right at index 4 moves to index 0.
				if(++m_MonsterIter >= m_MonsterList.Length  ) {
					// 最大値をこえたら戻る
					m_MonsterIter = 0;
				}
				RefreshMonsterData();
				EquipChangeMain.instance.SetMonsterInfo( m_Info, null );
				EquipChangeMain.instance.Refresh();
				Refresh_NumberTextMesh();
				
				ResetButtonText();
				break;
		}
	}

	void InitState_Sell() {
		// 入力を禁止する
		EquipChangeMain.instance.InputEnable = false;
		
		// スクリプトを追加する
		m_StorageSell = gameObject.AddComponent <StorageSell>() as StorageSell;
		if (null == m_StorageSell )
			return;

		var	data		= new StorageSell.Data();
		
		data.type		= StorageSell.eType.Monster;
		data.item_name	= m_Data.Name;
		data.price		= m_Data.SalePrice;
		// A single-element array, because only the monster on screen is sold.
		data.sell_data_id	= new int[] { m_Info.own_id };


		m_StorageSell.GUICamera	= m_Camera;
		// リクエスト。
		m_StorageSell.ReqStart( data );
		
		// ボタンを移動させる
		m_ButtonObj.transform.position += new Vector3(100, 100, 0);
	}
	// 売る
	void ExecState_Sell() {

		// Covers the case where InitState_Sell returned early because the component could not be
		// added.
		if( null == m_StorageSell ) {
			ChangeState((int)State.ShowMenu);
			return;
		}

		if( m_StorageSell.IsEnd() ) {
			switch( m_StorageSell.result ) {
				// キャンセル
				case StorageSell.Result.Cancel:
					// ボタンを移動させる
					m_ButtonObj.transform.position -= new Vector3(100, 100, 0);
					break;
					// 売る完了
				case StorageSell.Result.Success:
				case StorageSell.Result.Error:

					// 入力を許可する
					EquipChangeMain.instance.InputEnable = true;
					
					// モンスターのリストを更新する
					m_SellCallback( m_StorageSell );
					break;
			}
			// Changing state runs ExitState_Sell, which destroys the sell component.
			ChangeState((int)State.ShowMenu);
		}
	}
	// 終了
	void ExitState_Sell() {
		// スクリプトを削除する
		GameObject.Destroy( m_StorageSell );
		
		// 入力を許可する
		EquipChangeMain.instance.InputEnable = true;
	}
	
	void InitState_HomeAsign() {
		// スクリプトを追加する
		m_HomeAsign = gameObject.AddComponent <StorageHomeAsign>() as StorageHomeAsign;
		if( null == m_HomeAsign )
			return;
		
		m_HomeAsign.GUICamera	= m_Camera;
		// リクエスト。
		m_HomeAsign.ReqStart( m_Info, m_Data );
		
		// ボタンを移動させる
		m_ButtonObj.transform.position += new Vector3(100, 100, 0);
	}
	
	void ExecState_HomeAsign() {
		
		if( null == m_HomeAsign ) {
			ChangeState((int)State.ShowMenu);
			
			return;
		}
		
		if( !m_HomeAsign.IsEnd() ) {
			return;
		}
		
		switch( m_HomeAsign.GetResult() ) {
			// 割り当てた
			case StorageHomeAsign.Result.Asign:
				// Updates the local copy so that ResetButtonText sees the new home setting and
				// disables Sell.
				m_Info.home_flag = 1;
				break;
			// 割り当て解除
			case StorageHomeAsign.Result.Disasign:
				m_Info.home_flag = 0;
				break;
		}
		
		// ボタンのテキストを更新する.
		ResetButtonText();
		
		m_ButtonObj.transform.position -= new Vector3(100, 100, 0);
		ChangeState((int)State.ShowMenu);		
	}
	
	// 終了
	void ExitState_HomeAsign() {
		// スクリプトを削除する
		GameObject.Destroy( m_HomeAsign );
	}
	
	
	void CreateEquipWindow() {
		
		EquipChangeMain.instance.SetUseEqiupList( true );
		EquipChangeMain.instance.StartEquipChange( true );
		EquipChangeMain.instance.SetMonsterInfo( m_Info, m_MonsterList);
		
		// デリゲートをセット
		EquipChangeMain.instance.SetDelegate_End( OnEquipWindowEnd );
		EquipChangeMain.instance.SetDelegate_ViewInfo( OnViewInfo );
		EquipChangeMain.instance.SetUseTouchAnimation( false );
		
		// 不要なUIを隠す
		string[] obj_names = new string[]{
			"ContainerParent",
			"Souko_Sort01",
			"Souko_MonsterSort",
			"Text_Midashi"
		};
		
		m_HideObj = new GameObject[obj_names.Length];
		for( int i = 0; i < obj_names.Length; i++ ) {
			m_HideObj[i] = GameObject.Find( obj_names[i] );
			
			if( (bool)m_HideObj[i] ) {
				m_HideObj[i].transform.localScale = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// CreateSelectButton and CreateArrow are called from Create. Until they have run,
	/// m_ButtonObj and the buttons stay null.
	/// </summary>
	void CreateSelectButton() {
		
		// ボタンを複製
		m_ButtonObj = Instantiate(ButtonPrefab) as GameObject;
		if( null == m_ButtonObj )
			return;
		
		m_ButtonObj.transform.position = transform.position;
		m_ButtonObj.transform.parent = transform;
		
		int btn_no = 0;
		foreach( BtnSetting setting in s_BtnSetting ) {
			GameObject btn_obj = CommonFunc.SearchChild( m_ButtonObj, setting.btn_name );
			m_Buttons[btn_no++] = CreateTextButton( btn_obj, setting.btn_text );
		}
		
		
		// ロック状態だったら売れない
		if( m_Info.is_lock != 0 || m_Info.home_flag != 0 || m_Info.friend_supporter != 0 || m_Info.ev_battle_party != 0 ) {
			m_Buttons[(int)eButton.Sell].Disable();
		}
	}
	
	// ボタンのテキストを更新する.
	void ResetButtonText() {
		// ボタンのテキストを更新する.
		foreach( BtnSetting setting in s_BtnSetting ) {
			// Rewrites the labels and disables Sell again for the same four conditions. It never
			// re-enables Sell; that happens only in RefreshMonsterData, which checks just the lock
			// flag.
			GameObject	btn_obj	= CommonFunc.SearchChild( m_ButtonObj, setting.btn_name );
			Tk2dUtil.SetText( btn_obj, "Text_Btn", setting.btn_text );
		}
		
		// ロック状態だったら売れない
		if( m_Info.is_lock != 0 || m_Info.home_flag != 0 || m_Info.friend_supporter != 0 || m_Info.ev_battle_party != 0 ) {
			m_Buttons[(int)eButton.Sell].Disable();
		}
	}

	// ボタンを作成
	CommonUIButton CreateButton( GameObject obj ) {
		// Press detection uses the child named "Btn_Push", while the passed object is also given
		// to Create.
		GameObject btn_obj       = CommonFunc.SearchChild( obj, "Btn_Push" );
		CommonUIButton btn_class = new CommonUIButton();
		if( btn_class == null )
			return null;
		btn_class.Create( m_Camera, btn_obj, null, obj );

		return btn_class;
	}

	// テキストボタンを作成
	CommonUIButton CreateTextButton( GameObject obj, string text ) {
		
		CommonUIButton btn_class = CreateButton( obj );
		Tk2dUtil.SetText( obj, "Text_Btn", text );
		
		return btn_class;
	}
	
	void CreateArrow() {

		// 矢印を複製
		m_ArrowObj = Instantiate(ArrowPrefab) as GameObject;
		m_ArrowObj.transform.parent = transform;
		m_ArrowObj.transform.localPosition = Vector3.zero;
		
		// ページのテキストメッシュを取る
		GameObject arrow_obj = CommonFunc.SearchChild( m_ArrowObj, "Text_Page" );
		if( (bool)arrow_obj ) {
			m_TextMesh_Number = arrow_obj.GetComponent <tk2dTextMesh>();
			Refresh_NumberTextMesh();
		}
		
		arrow_obj = CommonFunc.SearchChild( m_ArrowObj, "Main_arrowL01" );
		m_Buttons[(int)eButton.ArrowL]  = CreateButton( arrow_obj );
		
		arrow_obj = CommonFunc.SearchChild( m_ArrowObj, "Main_arrowR01" );
		m_Buttons[(int)eButton.ArrowR] = CreateButton( arrow_obj );
	}
	
	// ボタン更新
	int UpdateButton() {
		int select = -1;
		
		float fDelta = Time.deltaTime;
		
		// If several buttons report a hit in the same frame, the highest index wins, because later
		// matches overwrite select. The result is -1 when nothing was hit.
		for(int i = 0; i < m_Buttons.Length; i++ ) {
			
			// 初期化されていないものは呼ばない
			if( m_Buttons[i] == null ) {
				continue;
			}
			
			m_Buttons[i].Exec( fDelta );
			if( m_ButtonEnableFlag && m_Buttons[i].HitCheck( false ) ) {
				select = i;	
			}
		}
		
		return select;
	}

	public void	SetButtonEnable( bool in_Flag ) {
		m_ButtonEnableFlag = in_Flag;
	}

	void RefreshMonsterData() {
		m_Info 		= GetMonsterInfo( m_MonsterIter );
		m_Data 		= GetMonsterData( m_MonsterIter );
		
		// ロックモンスターならば売却ボタンを押せなくする
		if( m_Buttons[(int)eButton.Sell] != null ) {
			if( m_Info.is_lock != 0 ) {
				m_Buttons[(int)eButton.Sell].Disable();
			} else {
				m_Buttons[(int)eButton.Sell].Enable();
			}
		}
	}
	
	MonsterData GetMonsterData( int idx ) {
		
		MonsterInfo info = GetMonsterInfo( idx );
		if( info == null ) {
			return null;
		}
		
		return MonsterTbl.Instance.GetData( info.type );
	}
	
	MonsterInfo GetMonsterInfo( int idx ) {
		// Indexes past the end give null. Callers then read fields of the result, so Create's loop
		// and the wrapped index must stay within range.
		if( m_MonsterList.Length <= idx ) {
			return null;
		}

		return m_MonsterList[idx];
	}

	// ページ表示
	void Refresh_NumberTextMesh() {
		if( m_TextMesh_Number != null ) {
			// Shows a one-based page count: index 2 in a list of 5 reads "3/5". Commit applies the
			// new text to the mesh.
			m_TextMesh_Number.text = (m_MonsterIter+1) + "/" + m_MonsterList.Length;
			m_TextMesh_Number.Commit();
		}
	}
}
