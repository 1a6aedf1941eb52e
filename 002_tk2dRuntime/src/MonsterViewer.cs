/*
 * Runs an on-screen viewer for browsing monster models, either from prefabs found under the
 * project's Resources/Monster folder or from the monster table. It can switch between a deform
 * model and a buddy model, step through motions, orbit the camera and try equipment. OnGUI
 * dispatches on m_Mode: the asset-type screen builds the equipment lists and the first models and
 * then moves to the view screen, which can open the equipment screen. Model changes go through
 * ChangeMonster, which stops running coroutines, destroys both models and calls CreateMonster to
 * build both again. Coroutines wait for isCreate before playing a motion, load equipment one slot
 * at a time, and then leave active only the model that matches m_DispDeform.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class MonsterViewer : MonoBehaviour {
	public GUISkin Skin;
	public DeformMonster				DeformMonsterPrefab;
	public BuddyChara					BuddyCharaPrefab;
	public Camera						MainCamera;
	public MonsterThumnail				ThumnailPrefab;
	public string[]						BtnText;
	/// <summary>
	/// In Resources mode this indexes m_ResourcesPrefabList, otherwise the monster table;
	/// ChangeMonster wraps it into range.
	/// </summary>
	private int							m_Index = 0;
	/// <summary>
	/// One motion number is shared by both models; it is shown as eDeformMonsterAnim or
	/// eBuddyCharaAnim depending on m_DispDeform.
	/// </summary>
	private int							m_MotionNo = 0;
	/// <summary>
	/// True shows the deform model and false the buddy model; it starts false, so the buddy model
	/// is shown first.
	/// </summary>
	private bool						m_DispDeform;
	/// <summary>
	/// The camera yaw in degrees from the rotation slider.
	/// </summary>
	private float						m_CamRotY;
	/// <summary>
	/// The unrotated camera position captured in Start, whose z the distance slider edits; the
	/// camera is placed at rotation * m_CamPos so that it orbits the world origin.
	/// </summary>
	private Vector3						m_CamPos;
	private eMode						m_Mode;
	private string						m_ResName;
	private DeformMonster				m_DeformMonster = null;
	private BuddyChara					m_BuddyChara = null;
	private ItemList					m_ItemList;
	/// <summary>
	/// For each of the 7 equipment slots, the item-list indices offered for that slot.
	/// </summary>
	private int[][]						m_EquipIndex;
	/// <summary>
	/// The selection position per slot: 0 means none and n means m_EquipIndex[slot][n-1].
	/// </summary>
	private int[]						m_EquipSelect;
	/// <summary>
	/// The item ID per slot passed to CreateEquip; -1 means nothing is equipped.
	/// </summary>
	private int[]						m_EquipItemID;
	/// <summary>
	/// Max means no asset type has been chosen yet.
	/// </summary>
	private eAssetType m_AssetType = eAssetType.Max;
	private GUIStyle					m_Style = null;
	private string m_MonsterIDText = "1";
	/// <summary>
	/// A fixed capacity of 1000 prefabs; only the first m_ResourcesPrefabNum entries are filled.
	/// </summary>
	private GameObject[] m_ResourcesPrefabList = new GameObject[1000];
	private int m_ResourcesPrefabNum = 0;

	private enum eAssetType {
		AssetBundle,
		Resources,

		Max
	};

	private enum eMode {
		None,
		SelectAssetType,
		ViewMonster,
		SelectEquip
	};

	//Resources.LoadAll("Texture2D", typeof(Texture2D)) が存在しないパスを参照しているとクラッシュするので事前に確認
	void MakeResourcesAssetsList() {

		// Finds the Resources subdirectory whose last '/'-separated segment is "Monster", then,
		// for each of its subdirectories whose last two characters match a type code, appends that
		// type's prefabs; for example ".../Monster/DR" gives "DR", type 2.
		string assetsPath = Application.dataPath + "/Resources/";

		string[] monster_type_str = new string[]{"BD", "BF", "DR", "HR", "WO", "WV"};

		string[] dirs = Directory.GetDirectories(assetsPath);
		string monsterResourcesPath = string.Empty;

		foreach(string path in dirs){
			string[] split_path = path.Split(new char[] { '/' });
			if("Monster" == split_path[split_path.Length-1]) {
				monsterResourcesPath = path;
				break;
			}
		}

		// With no Monster folder the count is left unchanged, so the caller stays on the selection
		// screen if nothing was loaded before.
		if(string.Empty == monsterResourcesPath)
			return;

		// Resetting the count makes a repeated button press rebuild the list from the start
		// instead of appending duplicates.
		m_ResourcesPrefabNum = 0;
		string[] dirs2 = Directory.GetDirectories(monsterResourcesPath);
		foreach(string path in dirs2){
			string monster_type = path.Substring(path.Length-2);

			for(int i = 0; i < monster_type_str.Length; i++){
				string str = monster_type_str[i];
				if(str == monster_type) {
					AddResourceAssetsByType(i);
				}
			}
		}
	}

	void AddResourceAssetsByType(int monster_type) {

		string assetsPath = Application.dataPath + "/Resources/Monster/";

		string[] monster_type_str = new string[]{"BD", "BF", "DR", "HR", "WO", "WV"};

		string path = assetsPath + monster_type_str[Mathf.Clamp(monster_type, 0, monster_type_str.Length-1)];

		string[] files = Directory.GetFiles(path);

		foreach(string filepath in files){
			// Files such as "x.prefab.meta" end with "meta" and are skipped.
			if(filepath.EndsWith("prefab")){

				// Splits on both separators, so the file name is isolated whichever one the path uses
				// before it.
				string[] split_filepath = filepath.Split(new char[] { '\\', '/' });
				string modelstr = split_filepath[split_filepath.Length-1];
				// Removes the 7-character ".prefab" extension, because Resources.Load takes a path
				// without one.
				modelstr = modelstr.Substring(0, modelstr.Length-7);

				// Builds a path relative to Resources, such as "Monster/DR/<name>".
				string str = "Monster" + "/" + monster_type_str[monster_type] + "/" + modelstr;
				
				GameObject resources = Resources.Load(str) as GameObject;
				
				m_ResourcesPrefabList[m_ResourcesPrefabNum++] = resources;
			}
		}
	}
	//--------------------------------------------------------------------
	// ■ 初期化
	//--------------------------------------------------------------------
	void Start () {
		// Captured before any slider moves the camera, so later placements always start from this
		// base position.
		m_CamPos = MainCamera.transform.position;

		// When this check is true the mode stays None, and OnGUI draws nothing.
		if (DebugAutoLogin.CheckDebugAutoLogin()) {
			return;
		}

		m_Mode = eMode.SelectAssetType;
	}

	// ■ 装備リスト作成
	private void CreateEquipList()
	{
		m_ItemList  = gameObject.AddComponent<ItemList>();
		m_ItemList.SetList();

		// アイテム情報設定
		m_EquipIndex    = new int[7][];
		m_EquipSelect   = new int[7];
		m_EquipItemID   = new int[7];
		// All 7 slots start at selection 0, meaning none.
		for (int i=0; i<7; i++)
		{
			m_EquipSelect[i]    = 0;
			m_EquipItemID[i]	= -1;	// 0はNoneではないので-1で初期化
			int[] listIdx = m_ItemList.GetEquipBaseIndexArray(i);
			m_EquipIndex[i]    = listIdx;
		}	

	}
	//--------------------------------------------------------------------
	// ■ 更新
	//--------------------------------------------------------------------
	void Update () {

	}

	//--------------------------------------------------------------------
	// ■ 描画
	//--------------------------------------------------------------------
	void OnGUI()
	{
		GUI.skin = Skin;

		switch( m_Mode )
		{
		case	eMode.SelectAssetType:
			GuiSelectAssetType();
			break;
		case	eMode.ViewMonster:
			ViewMonsterGUI();
			break;
		case	eMode.SelectEquip:		// 装備選択画面
			SelectEquipGUI();
			break;
		}
	}

	void GuiSelectAssetType()
	{
		GUILayout.BeginArea(
			new Rect(Screen.width * 0.05f,
			         Screen.height * 0.05f,
			         Screen.width * 0.9f,
			         Screen.height * 0.9f));

		float height = Screen.height * 0.2f;

		// Reset every frame, so the switch below happens only on the frame a button is pressed.
		m_AssetType = eAssetType.Max;

		if (GUILayout.Button(BtnText[0], GUILayout.Height(height))) {
			MakeResourcesAssetsList();
			// Resources is chosen only when at least one prefab was found; otherwise the screen
			// stays as it is.
			if(0 < m_ResourcesPrefabNum)
				m_AssetType = eAssetType.Resources;
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(BtnText[1], GUILayout.Height(height)))
			m_AssetType = eAssetType.AssetBundle;
		GUILayout.FlexibleSpace();

		GUILayout.EndArea();

		if(eAssetType.Max != m_AssetType){
			// The equipment lists must exist before CreateMonster, because its coroutines read
			// m_EquipItemID.
			CreateEquipList();
			CreateMonster();
			m_Mode = eMode.ViewMonster;
		}
	}
	void ViewMonsterGUI()
	{
		// 生成終わるまで何もしない＆操作しない
		if( m_DispDeform)
		{
			if (!m_DeformMonster.isCreate)
				return;
		}
		else
		{
			if (!m_BuddyChara.isCreate)
				return;
		}
		GUILayout.BeginArea(
			new Rect(Screen.width  * 0.05f,
			         Screen.height * 0.05f,
			         Screen.width  * 0.9f,
			         Screen.height * 0.9f ));

		GUILayoutOption btnH = GUILayout.Height(Screen.height * 0.05f);
		GUILayoutOption btnW = GUILayout.Width(Screen.width * 0.175f);
		GUILayoutOption w = GUILayout.Width(Screen.width * 0.3f);

		GUILayout.BeginHorizontal(btnH);
		GUILayout.Label("Monster ID : ", btnH);
		m_MonsterIDText = GUILayout.TextField(m_MonsterIDText, btnH, w);
		if (GUILayout.Button("update", btnH, btnW)) {
			// int.Parse throws when the field holds text that is not a number.
			int id = int.Parse(m_MonsterIDText);
			int new_index = MonsterTbl.Instance.GetIndex(id);

			if(new_index != m_Index){
				ChangeMonster(new_index);
				MonsterData data = MonsterTbl.Instance.GetDataFormIndex(m_Index);
				// Rewritten from the table so the field shows the ID that is actually at the
				// wrapped index.
				m_MonsterIDText = data.ID.ToString ();
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(btnH);
		if(eAssetType.AssetBundle == m_AssetType)
			GUILayout.Label("name  : " + MonsterTbl.Instance.GetMonsterNameFromIndex(m_Index, -1, -1), btnH);
		if( m_DispDeform)
			GUILayout.Label("motion : " + ((eDeformMonsterAnim)m_MotionNo).ToString(), btnH);
		else
			GUILayout.Label("motion : " + ((eBuddyCharaAnim)m_MotionNo).ToString(), btnH);
		GUILayout.EndHorizontal();

		float mBtnH = Screen.height * 0.4f;
		float mBtnW = Screen.width * 0.1f;

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<<", GUILayout.Height(mBtnH), GUILayout.Width(mBtnW))) {
			ChangeMonster(m_Index-1);
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(">>", GUILayout.Height(mBtnH), GUILayout.Width(mBtnW))) {
			ChangeMonster(m_Index+1);
		}
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();
		
		// 装備ボタン
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("sw", GUILayout.Height(Screen.height*0.07f), GUILayout.Width(Screen.width*0.4f))) {
			ChangeDeformDisp();
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("equip", GUILayout.Height(Screen.height*0.07f), GUILayout.Width(Screen.width*0.4f))) {
			ChangeMode(eMode.SelectEquip);
		}
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();
		

		// モンスター見下ろし角度
		float tmpX = m_CamRotY;
		// Rotating the base position about Y orbits the origin; at 90 degrees, (0,y,-5) becomes
		// (-5,y,0), and the rotated camera faces +X, back toward the origin.
		m_CamRotY = GUILayout.HorizontalSlider(m_CamRotY, 0.0f, 359, GUILayout.Height(Screen.height*0.05f) );
		if (tmpX != m_CamRotY ){
			Quaternion q = Quaternion.Euler(0,m_CamRotY,0);
			MainCamera.transform.position = q * m_CamPos;
			MainCamera.transform.rotation = q;
		}
		
		//// モンスター見下ろし距離
		float tmpZ = m_CamPos.z;
		// Moves the camera between 2 and 10 units from the origin along its base axis, then places
		// it with the same current yaw.
		m_CamPos.z	 = GUILayout.HorizontalSlider(m_CamPos.z,-10.0f,-2.0f,GUILayout.Height(Screen.height*0.05f) );
		if ( tmpZ != m_CamPos.z )
		{
			Quaternion q = Quaternion.Euler(0,m_CamRotY,0);
			MainCamera.transform.position = q * m_CamPos;
			MainCamera.transform.rotation = q;
		}
		
		// モーション用スライドバー
		DrawMotionSlidebar();



		GUILayout.EndArea();
	}

	// ■ モーションスライドバー描画処理
	void DrawMotionSlidebar()
	{
		int tmp = m_MotionNo;
		int max;
		float h;

		// max is the number of motions the slider offers for each model type.
		if (m_DispDeform) {
			max = 17;
			h = 0.05f;
		} else {
			max = 19;
			h = 0.05f;
		}


		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<<", GUILayout.Height(Screen.height*0.03f), GUILayout.Width(Screen.width*0.1f))) {
			m_MotionNo--;
			// Stepping below 0 wraps to the last motion, and stepping past the last wraps to 0.
			if (m_MotionNo< 0) {
				m_MotionNo = max-1;
			}
		}
		GUILayout.FlexibleSpace();
		// The float slider value is truncated to a whole motion number.
		m_MotionNo = (int)GUILayout.HorizontalSlider(m_MotionNo, 0, max-1, GUILayout.Height(Screen.height*0.06f), GUILayout.Width(Screen.width*0.6f) );

		GUILayout.FlexibleSpace();
		if (GUILayout.Button(">>", GUILayout.Height(Screen.height*0.03f), GUILayout.Width(Screen.width*0.1f))) {
			m_MotionNo++;
			if (m_MotionNo > max-1) {
				m_MotionNo = 0;
			}
		}
		GUILayout.EndHorizontal();


		if (m_DispDeform) {
			// A motion is replayed only on a frame where the number changed, found by comparing
			// with the value saved in tmp.
			if (tmp != m_MotionNo) {
				m_DeformMonster.PlayAnim( m_MotionNo, true, false );
			}

			GUILayout.Label("aaaaa", GUILayout.Height(h));
		} else {
			if (tmp != m_MotionNo) {
				m_BuddyChara.PlayAnim( m_MotionNo, true, false );
			}

			GUILayout.Label(((eBuddyCharaAnim)m_MotionNo).ToString(), GUILayout.Height(h));
		}
	}

	// ■ 装備画面
	void SelectEquipGUI()
	{
		// StyleとColor
		if( null == m_Style )
		{
			m_Style = new GUIStyle();
			m_Style.normal.textColor = new Color( 0,0,0,1 );
		}

		// 装備選択ボタン
		for (int i=0; i<5; i++) {
			// A slot without a list ends the drawing here, which also hides the Update and Return
			// buttons.
			if (null == m_EquipIndex[i])
				return;
			
			int max = m_EquipIndex[i].Length;
			
			if (GUI.Button(GetRect( 0.4f, 0.15f+0.1f*i,0.1f,0.05f), "<<")) {
				m_EquipSelect[i]--;
				if (m_EquipSelect[i] < 0) {
					m_EquipSelect[i] = max-1;
				}
			}
			m_EquipSelect[i] = (int)GUI.HorizontalSlider(GetRect( 0.5f, 0.1625f+0.1f*i,0.3f,0.05f), m_EquipSelect[i], 0, max );
			if (GUI.Button(GetRect( 0.8f, 0.15f+0.1f*i,0.1f,0.05f), ">>")) {
				m_EquipSelect[i]++;
				if (m_EquipSelect[i] > max-1) {
					m_EquipSelect[i] = 0;
				}
			}
			
			if (0 == m_EquipSelect[i]) {
				GUI.Label(GetRect( 0.05f, 0.1625f+0.1f*i,0.3f,0.05f), "None", m_Style)	;
				m_EquipItemID[i] = -1;
			}
			else {
				// Subtracts one because selection 0 stands for none.
				ItemData baseData = m_ItemList.GetItemData(m_EquipIndex[i][m_EquipSelect[i]-1]);
				m_EquipItemID[i]	= baseData.Base.ItemID;
				GUI.Label(GetRect( 0.05f, 0.1625f+0.1f*i,0.3f,0.05f), m_EquipSelect[i].ToString() + ":" + baseData.Base.Name, m_Style)	;
			}
		}

		if( GUI.Button( GetRect( 0.05f,0.8f,0.45f,0.05f ), "Update" ) )
		{
			// Rebuilds the current monster so the models are created again with the new item IDs.
			ChangeMonster(m_Index);
		}
		if( GUI.Button( GetRect( 0.5f,0.8f,0.45f,0.05f ), "Return" ) )
		{
			ChangeMonster(m_Index);

			ChangeMode( eMode.ViewMonster );
		}
	}

	Rect GetRect(float x, float y, float w, float h)
	{
		// Converts screen fractions to pixels; for example, x=0.4 on an 800-pixel-wide screen
		// gives 320.
		return new Rect(x * Screen.width,
		                y * Screen.height,
		                w * Screen.width,
		                h * Screen.height);
	}

	// キャラの生成
	private void CreateBuddyChara( GameObject prefab )
	{
		// The buddy model is created with a 270-degree X rotation, while the deform model uses
		// only a 180-degree Y rotation.
		m_BuddyChara = Instantiate(BuddyCharaPrefab, Vector3.zero, Quaternion.Euler(270,180,0)) as BuddyChara;
		if (null == m_BuddyChara) {
			return;
		}

		m_BuddyChara.viewer_mode = true;		
		// prefab is null outside Resources mode.
		m_BuddyChara.Create( GetMonsterDataFromCurrentIndex().ID, 0, true, prefab );
		
		StartCoroutine(CreateBuddyCharaMain()); 
	}
	// 装備込みでキャラを生成したならアニメーションを再生
	private IEnumerator CreateBuddyCharaMain()
	{
		// Waits one frame at a time until the model reports that it has been created.
		while (!m_BuddyChara.isCreate) {
			yield return 0;
		}
		m_BuddyChara.PlayAnim( m_MotionNo, true, false );
		
		switch (GetMonsterDataFromCurrentIndex().BaseType) {
		case (int)eMonsterBaseType.DR:
		case (int)eMonsterBaseType.HR:
			//ドラゴンとヒーラーは足がちょっと地中に埋まるから上げておく
			m_BuddyChara.transform.position += new Vector3(0,1,0);
			break;
		}
		
		// 装備品のセットアップ
		for (int i=0; i<7; i++)
		{
			// Each slot is loaded only after the previous one has finished, by polling
			// isEquipLoadExec; a -1 ID is passed through as it stands.
			m_BuddyChara.GetMonster().CreateEquip( m_EquipItemID[i] );
			
			while ( m_BuddyChara.GetMonster().isEquipLoadExec ) {
				yield return 0;
			}

		}
		
		// Left active only while the buddy model is the one being displayed.
		CommonFunc.SetActiveRecursively(m_BuddyChara.gameObject, !m_DispDeform);
	}

	private MonsterData GetMonsterDataFromCurrentIndex() {

		if(eAssetType.Resources == m_AssetType) {
			// In Resources mode, the first two characters of the prefab object's name pick a fixed
			// table index per type code; an unmatched code keeps index 0.
			string name = m_ResourcesPrefabList[m_Index].ToString();
			string monster_type = name.Substring(0,2);

			int index = 0;
			if("BD" == monster_type) index = 107;
			else if("BF" == monster_type) index = 31;
			else if("DR" == monster_type) index = 87;
			else if("HR" == monster_type) index = 55;
			else if("WO" == monster_type) index = 1;
			else if("WV" == monster_type) index = 132;

			return MonsterTbl.Instance.GetDataFormIndex(index);
		}

		return MonsterTbl.Instance.GetDataFormIndex(m_Index);
	}

	// デフォルメキャラの生成
	private void CreateDeformMonster( GameObject prefab )
	{
		m_DeformMonster = Instantiate(DeformMonsterPrefab
		                              , Vector3.zero
		                              , Quaternion.Euler(0,180,0)) as DeformMonster;
		if (null == m_DeformMonster) {
			return;
		}
		
		m_DeformMonster.viewer_mode = true;
		// Without a prefab, creation uses only the monster ID.
		if(null == prefab)
			m_DeformMonster.Create( GetMonsterDataFromCurrentIndex().ID );
		else
			m_DeformMonster.Create( GetMonsterDataFromCurrentIndex().ID, prefab );
		StartCoroutine(CreateDeformMonster()); 
	}
	// 装備込みでキャラを生成したならアニメーションを再生
	private IEnumerator CreateDeformMonster()
	{
		while (!m_DeformMonster.isCreate) {
			yield return 0;
		}
		m_DeformMonster.PlayAnim( m_MotionNo, true, false );
		
		// 装備品のセットアップ
		for (int i=0; i<7; i++)
		{
			m_DeformMonster.GetMonster().CreateEquip( m_EquipItemID[i] );
			
			while ( m_DeformMonster.GetMonster().isEquipLoadExec ) {
				yield return 0;
			}
		}
		
		CommonFunc.SetActiveRecursively(m_DeformMonster.gameObject, m_DispDeform);
	}

	private void CreateMonster() {
		GameObject prefab = null;
		// Outside Resources mode no prefab is passed, and the models are created from the monster
		// ID alone.
		if(eAssetType.Resources == m_AssetType)
			prefab = m_ResourcesPrefabList[m_Index];
		CreateDeformMonster(prefab);
		CreateBuddyChara(prefab);

		SetupDeformDisp();

		CreateThumnail(null);
	}

	private void CreateThumnail( GameObject prefab ) {
	}

	// モンスター変更処理
	private void ChangeMonster( int idx )
	{
		// The coroutines still setting up the previous models stop, so none goes on with the new ones.
		StopAllCoroutines();
		if (m_DeformMonster) {
			Destroy(m_DeformMonster.gameObject);
		}
		if (m_BuddyChara) {
			Destroy(m_BuddyChara.gameObject);
		}
		// Wraps the index at both ends; with 6 entries, 6 becomes 0 and -1 becomes 5.
		int maxIdx = 0;
		if(eAssetType.Resources == m_AssetType)
			maxIdx = m_ResourcesPrefabNum;
		else
			maxIdx = MonsterTbl.Count;
		if (0 > idx) {
			idx = maxIdx-1;
		}
		else if (maxIdx <= idx) {
			idx = 0;
		}
		m_Index = idx;

		MonsterData monsterData = MonsterTbl.Instance.GetDataFormIndex(m_Index);
		// Keeps the ID field in step with the monster that is now shown.
		m_MonsterIDText = monsterData.ID.ToString ();

		CreateMonster();
	}

	// 表示するキャラを変更する
	private void ChangeDeformDisp()
	{
		m_DispDeform = !m_DispDeform;
		// Reset because the two models use different motion enums and counts.
		m_MotionNo = 0;
		StartCoroutine(SetupDeformDisp());
	}
	private IEnumerator SetupDeformDisp()
	{
		// Switches visibility at once, then waits for the newly shown model to finish creation
		// before playing its motion.
		CommonFunc.SetActiveRecursively(m_DeformMonster.gameObject, m_DispDeform);
		CommonFunc.SetActiveRecursively(m_BuddyChara.gameObject, !m_DispDeform);
		
		if( m_DispDeform )
		{
			while (!m_DeformMonster.isCreate) {
				yield return 0;
			}
			m_DeformMonster.PlayAnim( m_MotionNo, true, false );
		}
		else 
		{
			while (!m_BuddyChara.isCreate) {
				yield return 0;
			}
			m_BuddyChara.PlayAnim(m_MotionNo, true, false);
		}
	}

	// ■ モード切り替え
	private void ChangeMode( eMode Mode )
	{
		m_Mode	=  Mode ;
	}
}
