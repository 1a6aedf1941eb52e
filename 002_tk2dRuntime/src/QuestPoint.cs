/*
 * Builds and drives one pin on the quest selection map. Initialize stores the place and quest ids,
 * then CreateModel instantiates the pin model (the SP prefab for SP-type quests) as a child.
 * CreateLayout then instantiates the UI plate, writes the quest name, picks a status icon from the
 * open and clear levels, and colors six difficulty dots through SetDotColor. Start adds a box
 * collider to the pin root, and Update spins the model about its own forward axis every frame.
 */
using UnityEngine;

/// <summary>
/// クエスト選択 - ピン.
/// </summary>
public class QuestPoint : MonoBehaviour {
	
	/// <LayoutObject> ０ <summary>
	/// クエストピン モデルプレハブ.
	/// </summary>
	public GameObject	Prefab_Model;
	
	/// <LayoutObject> ０ <summary>
	/// クエストピン モデルプレハブ(特殊クエスト用).
	/// </summary>
	public GameObject	Prefab_ModelSP;
	
	/// <LayoutObject> ０ <summary>
	/// クエストピン モデルプレハブ(特殊クエスト用).
	/// </summary>
	public GameObject	Prefab_ModelSP2;
	
	/// <LayoutObject> ０ <summary>
	/// クエストピン UIプレハブ.
	/// </summary>
	public GameObject	Prefab_Layout;
	
	/// <LayoutObject> ０ <summary>
	/// クエストピン UIプレハブ(特殊クエスト用).
	/// </summary>
	public GameObject	Prefab_LayoutSP;
	
	// 座標変換用.
	Transform		m_PinTrans;
	/// <summary>
	/// Current spin speed in degrees per second; Update eases it back down to m_RotSpdBase whenever
	/// it is above that value.
	/// </summary>
	float			m_RotSpd			= 120;
	float			m_RotSpdBase		= 120;
	float			m_RotSpdMax			= 360;
	
	int				m_PlaceId			= -1;
	int				m_QuestId			= -1;
	
	// ========.

	public bool Initialize(int placeId, int questId)
	{
		m_PlaceId = placeId;
		m_QuestId = questId;
		
		// A negative place id falls back to the quest id, so the later clear-data lookups by place
		// use the quest id instead.
		if(m_PlaceId<0) {
			m_PlaceId = m_QuestId;
		}
		
		if(!CreateModel(questId)) {
			return false;
		}
		
		// Runs after CreateModel, so a false result here leaves the already created model instance
		// under this object.
		if(!CreateLayout(m_PlaceId, questId)) {
			return false;
		}
		
		return true;
	}
	
	public int GetPlaceId()
	{
		return m_PlaceId;
	}
	
	public int GetQuestId()
	{
		return m_QuestId;
	}
	
	// ========.
	
	void Start()
	{
		BoxCollider box = base.gameObject.AddComponent<BoxCollider>();
		if(box==null) {
			return;
		}
		
		Vector3 center = new Vector3(0.0f, 0.1f, 0.0f);
		Vector3 size = new Vector3(0.1f, 0.2f, 0.2f);
		
		box.center = center;
		box.size = size;
	}
	
	void Update()
	{
		// ピンを回転させる.
		if(m_PinTrans==null) {
			return;
		}			
		
		// Scaled by frame time: at 120 degrees per second and a 0.016 s frame, the pin turns about
		// 1.9 degrees.
		float amount = m_RotSpd * Time.deltaTime;
		
		m_PinTrans.RotateAround(m_PinTrans.position, m_PinTrans.forward, amount);
		
		// 回転速度を通常に戻すためのデクリメント処理.
		if(m_RotSpd > m_RotSpdBase) {
			// Lowers the speed by a third of its distance from m_RotSpdMax, then clamps at the
			// base; e.g. 300 drops by (360-300)/3 = 20 to 280.
			m_RotSpd -= (m_RotSpdMax - m_RotSpd) / 3;
			if(m_RotSpd < m_RotSpdBase) {
				m_RotSpd = m_RotSpdBase;
			}
		}
	}
	
	// ========.
	
	bool CreateModel(int questId)
	{
		// クエストピンモデルを作成.
		Vector3	v = new Vector3(230.0f,   0.0f, 0.0f);	// ピン回転角度.
		Vector3	s = new Vector3(0.3f, 0.3f, 0.3f);		// ピンモデルスケール.
		
		GameObject prefab = Prefab_Model;
		if(QuestDataTbl.Instance.GetQuestType(questId)==eQuestType.SP) {
			prefab = Prefab_ModelSP;
		}
		
		GameObject inst = Instantiate(prefab) as GameObject;
		if(inst==null) {
			return false;
		}
		
		m_PinTrans = inst.transform;
		m_PinTrans.parent = base.transform;
		m_PinTrans.localPosition = Vector3.zero;
		m_PinTrans.localEulerAngles = v;
		m_PinTrans.localScale = s;
		
		return true;
	}
	
	// uiレイアウト初期化.
	bool CreateLayout(int placeId, int questId)
	{
		// エリアのUI情報を初期化.
		
		Vector3	v = new Vector3(0.0f, 0.25f, -3.0f);	// 表示座標.
		
		// アイコン指定.
		string iconObj = "Icon_01";
		string[] iconPath = {
			"Icon_New"		,	// 新着.
			null			,	// クリア(番号情報で色を変える).
			"CheckMark01"	,	// クリア済み.
			"Icon_King_small",	// 特別クリア.
		};
		string lvObj = "Text_Level01";
		
		// テキスト取得.
		string text = string.Empty;
		
		int areaId = QuestDataTbl.Instance.GetAreaID(questId);
		int questType = QuestDataTbl.Instance.GetQuestType(questId);
		
		int openLv = 0;
		int clearLv = 0;
		int iconPattern = 0;
		
		// 設置するUI.
		GameObject prefab = Prefab_Layout;
		if(QuestDataTbl.Instance.GetQuestType(questId)==eQuestType.SP) {
			prefab = Prefab_LayoutSP;
		}
		
		GameObject inst = Instantiate(prefab) as GameObject;
		if(inst==null) {
			return false;
		}
		
		inst.transform.parent = base.transform;
		inst.transform.localPosition = v;
		
		// ボタン.
		GameObject baseBtn = CommonFunc.SearchChild(inst, "Base_Level1");
		if(baseBtn==null) {
			return false;
		}
		
		// コライダーを作成し、当たり判定を作成する.
		BoxCollider box = baseBtn.AddComponent<BoxCollider>();
		if(box!=null) {
			Vector3 scale = box.size / 2;
			scale.z =  0.1f;
			box.size = scale * 2;
		}
		
		// 名前.
		text = QuestDataTbl.Instance.GetQuestName(questId);
		if(!TansakuUtil.ChangeTextMeshText(inst, lvObj, text)) {
			return false;
		}
		
		// 可クリアレベルの取得.
		if(questType==eQuestType.SP) {
			openLv = QuestClearData.GetOpenLv_SP(areaId); 
		}
		else {
			openLv = QuestClearData.GetOpenLv_Nrml(areaId);
		}
		
		int difficultyCap = QuestClearData.GetDifficultyCap(placeId); 
		// The open level never exceeds the difficulty cap stored for this place; e.g. an open
		// level of 5 with a cap of 3 becomes 3.
		if(openLv > difficultyCap) {
			openLv = difficultyCap;
		}
		
		// クリアレベルの取得.
		clearLv = QuestClearData.GetClearLv(placeId);

		// Icon choice: a negative open level gives 0. A clear level at or above the open level
		// gives 2, or 3 when the open level is 6 or more. Otherwise the result is 1 if the open
		// level was played at least once, else 0. E.g. open 4, clear 2, played once gives 1.
		if(openLv<0) {
			iconPattern = 0;
		}
		else {
			if(clearLv>=openLv) {
				iconPattern = 2;
				if (openLv >= 6)
				{
					iconPattern = 3;
				}
			}
			else {
				// そうでなければ.
				int playNum = QuestClearData.GetPlayNum(placeId, openLv);
				if(playNum>0) {
					// 挑戦.
					iconPattern = 1;
				}
				else {
					// プレイなし.
					iconPattern = 0;
				}
			}
			
		}
		
		// クリア状態によってアイコンを変える.
		if(iconPath[iconPattern]==null) {
			GameObject icon = CommonFunc.SearchChild(inst, iconObj);
			
			if(icon==null) {
				return false;
			}
			
			CommonFunc.SetActive(icon, false);
		}
		else {
			if(!TansakuUtil.ChangeSprite(inst, iconObj, iconPath[iconPattern])) {
				return false;
			}
		}
		
		// 難易度ごとのドット絵の色を変更する.
		SetDotColor(inst, openLv, clearLv);
		
		return true;
	}
	// ========	
	void SetDotColor(GameObject inst, int openLv, int clearLv)
	{
		// ドット絵色.
		// ゼロが難易度0.
		// ドット絵色は0〜5まである.
		string[] dotName  = {
			"Dot01 ",
			"Dot02 ",
			"Dot03 ",
			"Dot04 ",
			"Dot05 ",
			"Dot06 ",
		};
		int[] unlockPat   ={  20 , 255 ,  20 };
		int[] lockPat     ={ 255 , 255 , 255 };
		int[] nonPat      ={  32 ,  32 ,  32 };
		
		for(int i=0; i<6; ++i) {
			tk2dSprite dot = TansakuUtil.SearchChildSprite(inst, dotName[i]);
			if(dot==null) {
				// なくても落とさない.
				continue; 
			}
			
			// Dots up to the open level use lockPat when above the clear level and unlockPat
			// otherwise; higher dots use nonPat. E.g. open 3, clear 1: dots 0-1 unlock, 2-3 lock,
			// 4-5 non.
			if(i <= openLv) {
				if(i > clearLv) {
					dot.color = Util.ConvColor255ToColor(lockPat[0], lockPat[1], lockPat[2]);
				}
				else {
					dot.color = Util.ConvColor255ToColor(unlockPat[0], unlockPat[1], unlockPat[2]);
				}
			}
			else {
				dot.color = Util.ConvColor255ToColor(nonPat[0], nonPat[1], nonPat[2]);
			}
		}
	}
}
