/*
 * Collects stateless static helpers. Some position UI against the real screen size: edge anchoring
 * and vertical layout shifts. Others build the GUI camera, test taps and set up buttons. Others
 * change sprites and text meshes found by child name, or switch scrolling plates on and off. The
 * rest are game formulas for experience, type advantage, quest rewards, icon names and food lists.
 * CreateGuiCam renders only layer 20 with an orthographic size of 1, CreateSprite puts new sprites
 * on layer 20 by default, and SetAnchor converts into the same units, where half the screen height
 * is 1.
 */
using UnityEngine;

public class TansakuUtil {
	/// <summary>
	/// プロパティ
	/// </summary>
	//////////////////////////////////////////////////////////////// 変数 ////////////////////////////////////////////////////////////////
	public enum eAnchorType {
		Left,		// 左端
		Center,		// 中央
		Right,		// 右端
		None,		// 設定しない
	}

	public const float GroundHeight = 11.5f;
	public const float GroundTouchHeight = 11.8f;

	/// <summary> 座標をアンカーに合わせて補正 </summary>
	public static void SetAnchor(GameObject sprite, eAnchorType anchorType) {
		// Uses a 640x960 base resolution when the caller gives none.
		Vector2 baseReso = new Vector2(640, 960);
		SetAnchor(sprite, baseReso, anchorType);
	}

	/// <summary> 座標をアンカーに合わせて補正 </summary>
	public static void SetAnchor(GameObject sprite, Vector2 baseReso, eAnchorType anchorType) {
		// Center and None leave the position untouched; only Left and Right are corrected.
		if (anchorType == eAnchorType.None || anchorType == eAnchorType.Center) {
			return;
		}
		float x = baseReso.x * 0.5f; 			// ベース解像度の半分
		float screenX = Screen.width * 0.5f; 	// スクリーン解像度の半分
		Vector3 pos = sprite.transform.localPosition;
		
		// Local x is in units of half the base height, so a local x of 0.5 becomes 240 base pixels
		// from the centre.
		float dx = pos.x * baseReso.y * 0.5f; // 修正値をドット絵素材のdpi単位から変換
		switch (anchorType) {
		case eAnchorType.Left:
			x *= -1; screenX *= -1; break;
		default:
			break;
		}
		
		// Keeps the sprite's base-pixel distance from the anchored edge, scales it by the height
		// ratio, and measures it from the real screen edge. Example with a Right anchor, base
		// 640x960, screen 1080x1920 and pos.x 0.5: dx is 240, 320 - 240 = 80, times 2 gives 160,
		// 540 - 160 = 380, and 380 / 960 ≈ 0.396.
		float screenMinusX = x - dx;
		screenMinusX *= Screen.height / baseReso.y; // ベース解像度→スクリーン解像度に変換
		dx = screenX - screenMinusX;
		// Converts screen pixels back to local units in which half the screen height is 1,
		// matching the orthographic size set in CreateGuiCam.
		pos.x = dx / (Screen.height * 0.5f);
		
		sprite.transform.localPosition = pos;
	}
	
	
	/// <summary>
	/// GuiCamera作成.
	/// </summary>
	/// <param name="camRect"> カメラの範囲 </param>
	/// <param name="drawDepth"> 描画順指定 </param>
	/// <param name="farClip"> ファークリップ距離 </param>
	public static Camera CreateGuiCam(Rect camRect, int drawDepth, float farClip) {
		GameObject camObj = new GameObject("GuiCamera");
		if (camObj == null) {
			return null;
		}
		
		Camera guiCam = camObj.AddComponent<Camera>();
		if (guiCam == null) {
			return null;
		}
		
		guiCam.rect = camRect;
		guiCam.orthographic = true;
		guiCam.orthographicSize = 1.0f;
		guiCam.nearClipPlane = 0.1f;
		guiCam.farClipPlane = farClip;
		// A higher depth draws later, and clearing only depth keeps what lower cameras have drawn.
		guiCam.depth = drawDepth;
		guiCam.clearFlags = CameraClearFlags.Depth;
		// Sees only layer 20, which is the default layer CreateSprite gives new sprites.
		guiCam.cullingMask = 1 << 20;
		
		return guiCam;
	}

	/// <summary>
	/// True only when a ray from the current pointer position through guiCam hits this one collider
	/// within 200 units; other colliders in the way are not tested.
	/// </summary>
	public static bool CheckTap(Collider tgtCollider, Camera guiCam)
	{
		if (tgtCollider == null) {
			return false;
		}
		
		if (guiCam == null)	{
			return false;
		}
		
		Vector3 pos = GameInput.mousePosition;
		Ray ray = guiCam.ScreenPointToRay(pos);
		RaycastHit hit = new RaycastHit();
		if (!tgtCollider.Raycast(ray, out hit, 200.0f)) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Picks a bone name by the monster's base type, falling back to "kubi" for unlisted types, and
	/// returns that child's transform after looking monsterID up in MonsterTbl.
	/// </summary>
	public static Transform GetTrans_CloseCamTgt(GameObject modelInst, int monsterID)
	{
		//カメラ移動場所を出すためのゲームオブジェクトを取得
		string findObjName = "kubi";
		MonsterData monsterData = MonsterTbl.Instance.GetData( monsterID );
		eMonsterBaseType baseType = (eMonsterBaseType)monsterData.BaseType;
		switch( baseType ) {
		case eMonsterBaseType.BD:
			findObjName = "mune";
			break;
		case eMonsterBaseType.DR:
			findObjName = "kubi_03";
			break;
		case eMonsterBaseType.WO:
		case eMonsterBaseType.BF:
			findObjName = "kubi";
			break;
		case eMonsterBaseType.WV:
		case eMonsterBaseType.HR:
			findObjName = "kubi_01";
			break;
		}
		
		return CommonFunc.SearchChild(modelInst, findObjName).transform;
	}

	/// <summary> テキスト設定 </summary>
	public static tk2dTextMesh SearchChildTextMesh(GameObject inst, string childName) {
		// オブジェクト内の子供を検索
		GameObject child = CommonFunc.SearchChild(inst, childName);
		if (child == null) {
			return null;
		}
		// 子供からtk2dTextMeshを取得
		tk2dTextMesh tm = child.GetComponent("tk2dTextMesh") as tk2dTextMesh;
		// The lookup by type name gives null when the child has no tk2dTextMesh.
		return tm;
	}

	/// <summary>
	/// Returns false when inst is null or the named child is not found; otherwise the text is set
	/// through Tk2dUtil.
	/// </summary>
	public static bool ChangeTextMeshText(GameObject inst, string textMeshName, string text) {
		// nullチェック
		if (inst == null) {
			return false;
		}
		GameObject textMeshObj = CommonFunc.SearchChild(inst, textMeshName);
		return ChangeTextMeshText(textMeshObj, text);
	}

	/// <summary> テキスト設定 </summary>
	public static bool ChangeTextMeshText(GameObject inst, string text) {
		// nullチェック
		if (inst == null) {
			return false;
		}
		
		// テキスト設定
		Tk2dUtil.SetText(inst, text);
		return true;
	}

	/// <summary> テキスト設定 </summary>
	public static bool ChangeTextMeshText(tk2dTextMesh inst, string text) {
		// nullチェック
		if (inst == null) {
			return false;
		}
		
		// テキスト設定
		Tk2dUtil.SetText(inst.gameObject, text);
		return true;
	}

	/// <summary> テキストと色設定 </summary>
	public static bool SetTextAndColor(tk2dTextMesh inst, string text, Color color) {
		// nullチェック
		if (inst == null) {
			return false;
		}
		
		// テキスト設定
		Tk2dUtil.SetText(inst.gameObject, text);
		
		// 色設定
		Tk2dUtil.SetTextColor(inst.gameObject, color);
		return true;
	}

	/// <summary>
	/// Returns null when data or spriteName is null, or when the component cannot be added, in
	/// which case the new object is destroyed.
	/// </summary>
	public static tk2dSprite CreateSprite(tk2dSpriteCollectionData data, string spriteName, string objectName, int layerNo = 20)
	{
		if (data == null || null == spriteName) {
			return null;
		}
		
		GameObject obj = new GameObject(objectName);
		if (obj == null) {
			return null;
		}
		
		// The default layer 20 matches the culling mask that CreateGuiCam sets.
		obj.layer = layerNo;

		// スプライトのコンポーネントを追加
		tk2dSprite sprite = obj.AddComponent<tk2dSprite>();
		if (sprite == null) {
			Object.Destroy(obj);
			return null;
		}
		
		// The frame ID is found by searching data's definitions by name.
		int spriteNo = CommonFunc.SearchSpriteID(data.spriteDefinitions, spriteName);
		
		sprite.Collection = data;
		sprite.Build();
		sprite.spriteId = spriteNo;
		
		return sprite;
	}

	/// <summary> スプライトのα値を設定 </summary>
	/// <param name="sprite"> スプライト </param>
	/// <param name="alpha"> アルファ値(0.0 - 1.0) </param>
	public static void SetSpriteAlpha(tk2dSprite sprite, float alpha) {
		// The colour is read, only its alpha is changed, and it is written back as a whole.
		if (sprite != null) {
			Color col = sprite.color;
			col.a = alpha;
			sprite.color = col;
		}
	}

	/// <summary> スプライト設定 </summary>
	public static bool ChangeSprite(GameObject inst, string newSpriteName) {
		// nullチェック
		if (inst == null) {
			return false;
		}

		// The object is activated before the sprite lookup, so it stays active even when it has no
		// tk2dSprite and false is returned.
		CommonFunc.SetActive(inst, true);
		
		// 割り当てられているスプライトを取得
		tk2dSprite sprite = inst.GetComponent("tk2dSprite") as tk2dSprite;
		
		return ChangeSprite(sprite, newSpriteName);
	}

	/// <summary> スプライト設定 </summary>
	public static bool ChangeSprite(tk2dSprite sprite, string newSpriteName) {
		// nullチェック
		if (sprite == null) {
			return false;
		}
		
		// スプライトのIDを取得
		int id = CommonFunc.SearchSpriteID(sprite.Collection.spriteDefinitions, newSpriteName);
		
		// スプライトを設定
		sprite.spriteId = id;
		// The name was looked up only in the sprite's current collection; use the overload that
		// takes a collection to switch collections.
		return true;
	}

	/// <summary> スプライト設定 </summary>
	public static bool ChangeSprite(GameObject inst, string spriteInstName, string newSpriteName) {
		// nullチェック
		if (inst == null) {
			return false;
		}
		GameObject childObj = CommonFunc.SearchChild(inst, spriteInstName);
		if (childObj == null) {
			return false;
		}
		
		return ChangeSprite(childObj, newSpriteName);
	}

	/// <summary> スプライト設定 </summary>
	public static bool ChangeSprite(GameObject inst, tk2dSpriteCollectionData newCollection, string newSpriteName) {
		// nullチェック
		if (inst == null) {
			return false;
		}
		
		CommonFunc.SetActive(inst, true);
		
		// 割り当てられているスプライトを取得
		tk2dSprite sprite = inst.GetComponent("tk2dSprite") as tk2dSprite;
		// The new collection's definitions are searched by name, and SetSprite then sets
		// collection and frame together.
		if (sprite == null) {
			return false;
		}
		
		// スプライトのIDを取得
		int id = CommonFunc.SearchSpriteID(newCollection.spriteDefinitions, newSpriteName);
		
		// スプライトを設定
		sprite.SetSprite(newCollection, id);
		return true;
	}

	public static bool ChangeSprite(GameObject inst, string spriteInstName, tk2dSpriteCollectionData newCollection, string newSpriteName) {
		// nullチェック
		if (inst == null) {
			return false;
		}
		GameObject childObj = CommonFunc.SearchChild(inst, spriteInstName);
		if (childObj == null) {
			return false;
		}
		
		return ChangeSprite(childObj, newCollection, newSpriteName);
	}


	/// <summary> スプライトのコンポーネント取得 </summary>
	public static tk2dSprite SearchChildSprite(GameObject inst, string childName) {
		// オブジェクト内の子供を検索
		GameObject child = CommonFunc.SearchChild(inst, childName);
		if (child == null) {
			return null;
		}
		// 子供からtk2dSpriteを取得
		tk2dSprite tm = child.GetComponent("tk2dSprite") as tk2dSprite;
		return tm;
	}

	/// <summary>
	/// Size from BattleCommonFunc is scaled per axis by the sprite's own localScale only, not by
	/// parent scales; a missing sprite is logged and gives Vector3.zero.
	/// </summary>
	public static Vector3 GetSpriteSize(GameObject inst, string spriteName)
	{
		tk2dSprite sprite = SearchChildSprite(inst, spriteName);
		if (sprite == null) {
			Util.Log( "this object dont have tk2dSprite" );
			return Vector3.zero;
		}
		
		Vector3 tmpSize = BattleCommonFunc.GetSpriteSize(sprite);
		tmpSize.x *= sprite.transform.localScale.x;
		tmpSize.y *= sprite.transform.localScale.y;
		tmpSize.z *= sprite.transform.localScale.z;
		return tmpSize;
	}

	public static float GetSpriteHeihgt(GameObject inst, string spriteName)
	{
		return GetSpriteSize( inst, spriteName ).y;
	}

	/// <summary>背景表示制御</summary>
	public static void Calc_FlickPlate(GameObject plate, CommonFlick flick, int plateIdx, float baseY, float plateHeight, int drawPlateNum, bool setActive = true) {

		// With no list offset, the first visible index comes from the scroll position. Example:
		// pos.y -250 with plateHeight 100 gives f = -2.5, truncated to -2, so y = 2; plateIdx 3
		// with drawPlateNum 5 gives 5, which is not below 5, so the plate is hidden.
		if( flick.listOfsY == 0 )	{
			float f = flick.pos.y / plateHeight;
			int y = ( -1 * (int)f );

			Vector3 pos = plate.transform.position;
			// Plates stack downward from baseY, one plate height per index, and move by the scroll
			// offset.
			pos.y = ( baseY - plateHeight * plateIdx ) + flick.pos.y;
			
			// Active plates are always repositioned, while inactive ones move only when they come
			// back into range; setActive false stops the method from hiding or showing any plate.
			if( plate.activeInHierarchy ) {
				plate.transform.position = pos;
				// 表示決定
				if( (plateIdx+y) >= drawPlateNum && setActive ) {
					CommonFunc.SetActive( plate, false );
				}
			} else {
				if( (plateIdx+y) < drawPlateNum ) {
					plate.transform.position = pos;
					if( setActive ) {
						CommonFunc.SetActive( plate, true );
					}
				}
			}
		} else {
			// With a list offset, the visible window runs from listOfsY up to, but not including,
			// listOfsY + drawPlateNum.
			Vector3 pos = plate.transform.position;
			pos.y = ( baseY - plateHeight * plateIdx ) + flick.pos.y;
			
			if( plate.activeInHierarchy ) {
				plate.transform.position = pos;
				// 表示決定
				if( plateIdx < flick.listOfsY ||
				    plateIdx >= ( flick.listOfsY + drawPlateNum ) ) {
					if( setActive ) {
						CommonFunc.SetActive( plate, false );
					}
				}
			} else {
				if( plateIdx >= flick.listOfsY &&
				    plateIdx < ( flick.listOfsY + drawPlateNum ) ) {
					plate.transform.position = pos;
					if( setActive ) {
						CommonFunc.SetActive( plate, true );
					}
				}
			}
		}
	}

	/// <summary>背景表示制御(下方向にしかスクロールしない前提の表示制御処理)</summary>
	public static void Calc_FlickPlate2(GameObject plate, CommonFlick flick, int plateIdx, float baseY, float plateHeight, int drawPlateNum) {
		
		// Unlike Calc_FlickPlate, every plate is repositioned, whether active or not.
		Vector3 pos = plate.transform.position;
		pos.y = flick.pos.y - ( plateHeight * plateIdx );
		pos.y += baseY;
		plate.transform.position = pos;
		
		// (手持ち表示だとフリックするとくっついて遅れて動くため、アクティブ表示を少し下のほうまで基本的に表示させておく)
		int offDispIdx = 2;
		
		if( plate.activeInHierarchy ) {
			if( CheckFlickRangeIn( flick, plateIdx, drawPlateNum, offDispIdx ) == false ) {
				CommonFunc.SetActive( plate, false );
			}
		} else {
			if( CheckFlickRangeIn( flick, plateIdx, drawPlateNum, offDispIdx ) == true ) {
				CommonFunc.SetActive( plate, true );
			}
		}
	}
	
	public static bool CheckFlickRangeIn(CommonFlick flick, int plateIdx, int plateDispNum, int offDispIdx)
	{
		// The window starts offDispIdx plates before listOfsY and keeps plateDispNum plates.
		// Example: listOfsY 5, offDispIdx 2 and plateDispNum 6 give indexes 3 to 8.
		int minPlateIdx = flick.listOfsY - offDispIdx;	//表示開始の値はオフセット分だけ減らす
		if( plateIdx >= minPlateIdx &&
		   ( plateIdx < ( minPlateIdx + plateDispNum ) ) ) {
			// 範囲におさまる
			return true;
		}
		// 範囲外
		return false;
	}

	/// <summary> ボタン初期化(ボタン止まり表示バージョン) </summary>
	public static CommonUIButton SetUpCommonUIButtonBr(GameObject layoutInst,
			Camera guiCam,
			string btnName,
			string pushName) {
		return SetUpCommonUIButtonBr(layoutInst, guiCam, btnName, pushName, null);
	}
	
	/// <summary> ボタン初期化(ボタン止まり表示バージョン) </summary>
	public static CommonUIButton SetUpCommonUIButtonBr(GameObject layoutInst, 
			Camera guiCam,
			string btnName, 
			string pushName,
			string pushName2) {


		// Push-state objects are searched for anywhere under layoutInst; SetUpCommonUIButton
		// searches under the button object instead.
		CommonUIButton btn = new CommonUIButton();
		if (btn == null) {
			return null;
		}
		
		GameObject btnObj = CommonFunc.SearchChild(layoutInst, btnName);
		GameObject btnObj_Push = CommonFunc.SearchChild(layoutInst, pushName);
		GameObject btnObj_Push2 = CommonFunc.SearchChild(layoutInst, pushName2);
		btn.Create(guiCam, btnObj_Push, btnObj_Push2, btnObj);
		return btn;
	}

	/// <summary> ボタン初期化 </summary>
	public static CommonUIButton SetUpCommonUIButton(GameObject layoutInst,
	                                               Camera guiCam,
	                                               string btnName, 
	                                               string pushName) {
		// pushName2 defaults to null and is passed to SearchChild as it is.
		return SetUpCommonUIButton(layoutInst, guiCam, btnName, pushName, null);
	}
	
	/// <summary> ボタン初期化 </summary>
	public static CommonUIButton SetUpCommonUIButton(GameObject layoutInst, 
	                                               Camera guiCam,
	                                               string btnName, 
	                                               string pushName,
	                                               string pushName2) {


		CommonUIButton btn = new CommonUIButton();
		if (btn == null) {
			return null;
		}
		
		GameObject btnObj = CommonFunc.SearchChild(layoutInst, btnName);
		// Push-state objects are looked up under the button object, not under the whole layout.
		GameObject btnObj_Push = CommonFunc.SearchChild(btnObj, pushName);
		GameObject btnObj_Push2 = CommonFunc.SearchChild(btnObj, pushName2);
		btn.Create(guiCam, btnObj_Push, btnObj_Push2, btnObj);
		return btn;
	}
	


	/// <summary>
	/// モンスターのレベルアップ時に必要な経験値を算出する
	/// </summary>
	public static int CalcNextLevelExp(int base_type, int level)
	{
		// Multiplier indexed by the monster's BaseType, so BaseType must be 0 to 5.
		float[] TypeParam = new float[] { 1.06f, 0.96f, 1.0f, 0.97f, 1.02f, 1.04f };

		// Rows are rarity, capped at 4, and columns are rarity rank, floored at 0; the two tables
		// supply a and b in (a*(lv+1)+b)^2.
		float[][] NeedScoreParam1 = new float[][]
		{
			new float[]{ 5.1f, 5.2f, 5.3f, 5.4f, 5.5f },
			new float[]{ 6.1f, 6.2f, 6.3f, 6.4f, 6.5f },
			new float[]{ 7.1f, 7.2f, 7.3f, 7.4f, 7.5f },
			new float[]{ 8.1f, 8.2f, 8.3f, 8.4f, 8.5f },
			new float[]{ 9.1f, 9.2f, 9.3f, 9.4f, 9.5f },
		};
		
		float[][] NeedScoreParam2 = new float[][]
		{
			new float[]{ -7f, -6f, -5f, -4f, -3f },
			new float[]{ -9f, -8f, -7f, -6f, -5f },
			new float[]{ -10f, -9f, -8f, -7f, -6f },
			new float[]{ -11f, -10f, -9f, -8f, -7f },
			new float[]{ -12f, -11f, -10f, -9f, -8f },
		};

        // The monster record is looked up with base_type as its ID.
        MonsterData monsterData = MonsterTbl.Instance.GetData(base_type);

        int exp = 0;
		int lv;
		// Sums a cost for each level from 1 to level inclusive, so a level of 0 or less gives 0.
		// Example with rarity 0, rank 0, TypeParam 1.0 and level 2: (5.1*2-7)^2 = 10.24 floors to
		// 10, (5.1*3-7)^2 = 68.89 floors to 68, for a total of 78.
		for( lv = 1; lv <= level; lv++ )
		{
            int rarity_index = Mathf.Min(monsterData.Rarity, 4);
            int rarity_rank = Mathf.Max(0, monsterData.RarityRank);
            exp += Mathf.FloorToInt(
				( NeedScoreParam1[ rarity_index ][ rarity_rank ] * ( lv+1 ) + NeedScoreParam2[ rarity_index ][ rarity_rank ] ) *
                ( NeedScoreParam1[ rarity_index ][ rarity_rank ] * ( lv+1 ) + NeedScoreParam2[ rarity_index ][ rarity_rank ] ) *
                TypeParam[ monsterData.BaseType ] );
		}

		return exp;
	}

	//相性計算
	public static int CalcAdvantage( eMonsterBaseType baseTypePlayer, eMonsterBaseType baseTypeEnemy )
	{
		//相性値(1, 0, -1)を返す。
		int playerCategory = CalcCategory( baseTypePlayer );
		int enemyCategory = CalcCategory( baseTypeEnemy );
		
		// Player category is the row and enemy category the column: the result is 1 for 0 against
		// 1, 1 against 2 or 2 against 0, -1 for the reverse pairs, and 0 for equal categories.
		int[][] advantageRate = new int[][]{
			new int[]{ 0, 1, -1 },
			new int[]{ -1, 0, 1 },
			new int[]{ 1, -1, 0}
		};
		int advantage = advantageRate[playerCategory][enemyCategory];
		
		return advantage;
	}

	private static int CalcCategory(eMonsterBaseType baseType) {
		// Base types not listed fall into category 0.
		int category = 0;
		switch( baseType ) {
		case eMonsterBaseType.WV:
		case eMonsterBaseType.DR:
			category = 0;
			break;
		case eMonsterBaseType.HR:
		case eMonsterBaseType.BF:
			category = 1;
			break;
		case eMonsterBaseType.WO:
		case eMonsterBaseType.BD:
			category = 2;
			break;
		}
		return category;
	}



	/// <summary>
	/// クエスト報酬獲得Ｇ数取得
	/// </summary>
	public static int CalcQuestReward( int questId, int qusetDifficulty )
	{
		int Score = 0;
		int Diff = qusetDifficulty;				//難易度
		// Difficulty is clamped to the enemy level table: values below 0 use the first entry and
		// values past the end use the last.
		if( Diff < 0 ) {
			Diff = 0;
		}
		
		int tmpEnemyLv;
		int[] enemyLvArray = QuestDataTbl.Instance.GetEnemyLvTbl(questId);
		if( Diff >= enemyLvArray.Length ) {
			Diff = (enemyLvArray.Length-1);
		}
		tmpEnemyLv = enemyLvArray[Diff];		//敵のレベル

		int questType = QuestDataTbl.Instance.GetQuestType( questId );	//クエストの種類
		// Type 0 gives 1800 plus 140 for each level above 1, so level 10 gives 3060; type 1 gives
		// 2500 plus 180 for each level above 1, so level 10 gives 4120; any other type gives 0.
		switch( questType )
		{
		case 0 :
			Score = 1800 + 140 * ( tmpEnemyLv - 1 );
			break;

		case 1 :	//ボスクエスト
			Score = 2500 + 180 * ( tmpEnemyLv - 1 );
			break;
			
		default : break;
		}

		return Score;
	}

	public static string CreateIconName_Trap(eTrapType trapType)
	{
		int iconNo = (int)trapType;
		// Pads to two digits: 3 becomes "T03" and 12 becomes "T12".
		return "T" + iconNo.ToString("00");
	}

	public static string CreateIconName_Item(ItemData itemData)
	{
		if (itemData == null || itemData.Base == null) {
			return null;
		}
		
		int itemID = itemData.Base.ItemID;
		return "I" + itemID.ToString();
	}

	public static string CreateItemIconName_s(ItemData item_data)
	{
		// Material IDs 1016–2000, 2016–3000 and above 3015 map to shared icons; any other ID
		// becomes "ITem" + ID + "s", so 1001 gives "ITem1001s".
		if( item_data.Material == null ) {
			return null;
		}
		int itemID = item_data.Material.MaterialID;
		if(itemID >1015 && itemID<2001) return "Yell_A";
		if(itemID >2015 && itemID<3001) return "Yell_B";
		if(itemID >3015) return "Yell_C";
		return "ITem" + item_data.Material.MaterialID.ToString() + "s";	
	}

									 			
	//引数のItemListのうち食材アイテムのidとnum配列を編集して返却する。
	public static bool GetFoodInfoFromItemList(
			out int[] idArray,
			out int[] numArray,
			int[] itemList)
	{
		//食材タイプ毎idリスト
		System.Collections.Generic.List<System.Collections.Generic.List<int>> foodIdTypeList = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
		//リストの中のリスト型を食材タイプ数(4)分作る
		for( int i=0; i<4; ++i )
		{
			foodIdTypeList.Add(new System.Collections.Generic.List<int>());
		}
		
		//食材アイテムIDリストを種類毎に振り分ける
		for( int i=0; i<itemList.Length/2; ++i )
		{
			// itemList holds pairs of item ID and count, so with an odd length the last value is
			// ignored. Each ID is grouped by its FoodType, which must be 0 to 3, and repeats are
			// kept once. Each group is then sorted and appended to group 0, which orders the IDs
			// by food type and then by ascending ID.
			int itemId = itemList[i*2];
			ItemData tmpItemData = (ItemData)ItemTbl.GetData(itemId);
			int foodType = tmpItemData.Food.FoodType;
			if(foodIdTypeList[foodType].Contains(itemId))
				continue;
			foodIdTypeList[foodType].Add(itemId);
		}

		//食材リストの整理する
		for( int i=0; i<4; ++i )
		{
			//ItemIDの並びを昇順にしておく
			foodIdTypeList[i].Sort();
			
			//リストの中のリストの中身をリスト型1のなかにすべて入れてしまう
			if( i > 0 )
				foodIdTypeList[0].AddRange(foodIdTypeList[i]);
		}
		
		//idArrayにidリストを入れる
		idArray = foodIdTypeList[0].ToArray();
		if( idArray == null )
		{
			numArray = null;
			return true;
		}
		//idArrayサイズを元にnumArrayを作る
		int lengnth = idArray.Length;
		numArray = new int[lengnth];
		
		//numArrayに食材数を入れる
		for( int i=0; i<lengnth; ++i )
		{
			// For a repeated ID, the count from its last pair wins because later matches overwrite
			// earlier ones. Example: {12,3, 5,1}, with 12 of type 0 and 5 of type 1, gives ids
			// {12,5} and nums {3,1}.
			for( int j=0; j<itemList.Length/2; ++j )
			{
				if( itemList[j*2] == idArray[i] )
				{
					numArray[i] = itemList[j*2 + 1];
				}
			}
		}
		
		return true;
	}

	
	// EventIDをEventTypeに変換をする
	public static ePointEventType ConvertEventIDToType(int eventId)
	{
		// Unknown IDs are logged and treated as None, the same as 100.
		switch(eventId)
		{
		case 100: return ePointEventType.None;		// ただの道
		case 101: return ePointEventType.Enemy;		// 敵
		case 102: return ePointEventType.Heal;		// 回復
		case 103: return ePointEventType.Item;		// 食材
		case 104: return ePointEventType.Jewel;		// 光の雪結晶
		case 105: return ePointEventType.Trap;		// 罠
		case 106: return ePointEventType.Target;	// ターゲット
		case 1101: return ePointEventType.EventBattle;//イベントバトル
		case 1102: return ePointEventType.HealDig;	// 宝箱
		}

		Util.Log("server return Irregular value");
		return ePointEventType.None;
	}	
	

	/// <summary>
	/// rootObj以下の、tgtObjを検索し、見つかった場合は　
	/// 上方向に位置を補正する
	/// </summary>
	public static void LayoutAdjUpper( GameObject rootObj, string targetObjName, float ratio = 1.0f ) {
		// Does nothing when the search finds no matching object.
		GameObject gameObj = CommonFunc.SearchChildNameStrict( rootObj, targetObjName );
		if( null != gameObj ) {
			LayoutAdjUpper( gameObj.transform, ratio );
		}
	}
	
	public static void LayoutAdjUpper( GameObject rootObj, string[] targetObjNameArray, float ratio = 1.0f ) {
		// A null array is ignored; each name is searched for and adjusted on its own.
		if( null == targetObjNameArray ) { return; }
		for( int i = 0; i < targetObjNameArray.Length; i++ ) {
			LayoutAdjUpper( rootObj, targetObjNameArray[ i ], ratio );
		}
	}

	public static void LayoutAdjUpper( GameObject tgtObj, float ratio = 1.0f ) {
		if( null == tgtObj ) { return; }
		LayoutAdjUpper( tgtObj.transform, ratio );
	}
	
	public static void LayoutAdjUpper( Transform tgtTrans, float ratio = 1.0f ) {
		Vector3 pos = tgtTrans.localPosition;
		// Adds CalcAdjLen times ratio to the local y; the LayoutAdjBottom overloads subtract the
		// same amount.
		pos.y += ( CalcAdjLen() * ratio );
		tgtTrans.localPosition = pos;
	}
	

	/// <summary>
	/// rootObj以下の、tgtObjを検索し、見つかった場合は　
	/// 下方向に位置を補正する
	/// </summary>
	public static void LayoutAdjBottom( GameObject rootObj, string targetObjName, float ratio = 1.0f ) {
		GameObject gameObj = CommonFunc.SearchChildNameStrict( rootObj, targetObjName );
		if( null != gameObj ) {
			LayoutAdjBottom( gameObj.transform, ratio );
		}
	}
	
	public static void LayoutAdjBottom( GameObject rootObj, string[] targetObjNameArray, float ratio = 1.0f  ) {
		if( null == targetObjNameArray ) { return; }
		for( int i = 0; i < targetObjNameArray.Length; i++ ) {
			LayoutAdjBottom( rootObj, targetObjNameArray[ i ], ratio );
		}
	}

	public static void LayoutAdjBottom( GameObject tgtObj, float ratio = 1.0f ) {
		if( null == tgtObj ) { return; }
		LayoutAdjBottom( tgtObj.transform, ratio );
	}
	
	public static void LayoutAdjBottom( Transform tgtTrans, float ratio = 1.0f ) {
		Vector3 pos = tgtTrans.localPosition;
		pos.y -= ( CalcAdjLen() * ratio );
		tgtTrans.localPosition = pos;
	}

	public static float CalcAdjLen() {
		if( !Blind.EnableVerticalAdj ) {
			return 0.0f;
		}
		// Gives 0 when adjustment is disabled or the screen is wider than 2:3; otherwise it gives
		// 1/rate - 1, so a rate of 0.8 gives 0.25.
		float nowRate = (float)Screen.width / (float)Screen.height;
		float baseRate = 320.0f / 480.0f;
		if( baseRate < nowRate ) {
			return 0.0f;
		}
		return ( 1.0f / Blind.GetToDefaultRate() - 1.0f );
	}

	public static string GetErrorText_BackToHome( AppWebBase.ErrorType errorType ) {
		// The result is the error-specific text, then a newline, then the back-to-home text;
		// Platform and unlisted error types use the default message.
		string messageAdd = "\n" + AllText.GetString(AllText.QuestErrorBackHome);     //ホームへ戻る案内
		switch( errorType ) {
		case AppWebBase.ErrorType.Disconnect:			//サーバー接続不可
			messageAdd = AllText.GetString( AllText.QuestErrorDisconnect ) + messageAdd;
			break;
		case AppWebBase.ErrorType.Timeout:				//サーバーエラー → タイムアウト
			messageAdd = AllText.GetString( AllText.QuestErrorTimeout ) + messageAdd;
			break;
		case AppWebBase.ErrorType.ServerErr:			//サーバーエラー → サーバーエラー
			messageAdd = AllText.GetString( AllText.QuestErrorServerErr ) + messageAdd;
			break;
		case AppWebBase.ErrorType.WWWClassErr:			//サーバーエラー → クライアントエラー発生(データが受け取れない)
			messageAdd = AllText.GetString( AllText.QuestErrorWwwClassErr ) + messageAdd;
			break;
		case AppWebBase.ErrorType.Platform:				//プラットフォームエラー等
		default:
			messageAdd = AllText.GetString( AllText.QuestErrorDefault ) + messageAdd;
			break;
		}
		
		return messageAdd;
	}

};
