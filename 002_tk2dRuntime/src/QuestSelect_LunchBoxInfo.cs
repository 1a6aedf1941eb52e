using UnityEngine;

// フリックで上がるリスト.
public class QuestSelect_LunchBoxInfo : MonoBehaviour {

	// -- 各プレートのテキスト --.
	enum eTextType
	{
		FoodName,
		FoodNum	,
		Num,
	}
	
	GameObject	m_PrefabPlate;				// 弁当箱の食べ物種類情報表示用プレート.
	GameObject[]m_Plate;					// プレートオブジェクト群.
	CommonFlick	m_Flick;					// フリックコンポーネント.
	/// <summary>
	/// Plates beyond this many must be scrolled into view.
	/// </summary>
	int			m_PlateNumMax = 8;			// 1度に表示する最大数.
	
	int			m_PlateNum;					// プレートの数.
	float		m_PlateHeight = 0.06f;		// プレートの高さ(カメラから見たワールド座標).
	float		m_PlateBaseY;				// プレート[0]が表示されたとき、プレート[0]中心がY何座標になっているか.
	
	// ===.

	bool		m_Valid = false;

	// ===.

	/// 初期化.
	public void Initialize(GameObject prefabPlate)
	{
		m_PrefabPlate = prefabPlate;
	}
	
	/// <summary>
	/// 開く.
	/// </summary>
	/// <param name="itemList">Item list.</param>
	public void Open(int[] itemList)
	{
		if(!InitCore(itemList)) {
			return;
		}
		
		if(m_Plate!=null) {
			for(int i=0; i<m_Plate.Length; ++i) {
				if(m_Plate[i]==null) {
					continue;
				}
				CommonFunc.SetActive(m_Plate[i], true);
			}
		}
		
		m_Valid = true;
	}
	
	/// <summary>
	/// 閉じる.
	/// </summary>
	public void Close()
	{
		if(m_Plate!=null) {
			for(int i=0; i<m_Plate.Length; ++i) {
				if(m_Plate[i]==null) {
					continue;
				}
				CommonFunc.SetActive(m_Plate[i], false);
			}
		}
		
		DeleteAll();
		
		m_Valid = false;
	}
	
	/// <summary>
	/// 開いてるかどうかを返す.
	/// </summary>
	/// <returns><c>true</c> if this instance is open; otherwise, <c>false</c>.</returns>
	public bool isOpen()
	{
		return m_Valid;
	}
	
	/// <summary>
	/// 実行.
	/// </summary>
	void Update()
	{
		// 無効状態.
		if(!m_Valid) {
			return;
		}
		
		Exec_Flick();
	}
	
	/// <summary>
	/// 初回処理.
	/// </summary>
	/// <returns><c>true</c>, if core was inited, <c>false</c> otherwise.</returns>
	/// <param name="itemList">Item list.</param>
	bool InitCore(int[] itemList)
	{
		// プレート群をつくる.
		if(!CreatePlateTbl(m_PrefabPlate, itemList)) {
			return false;
		}
		
		// フリックを初期化.
		if(!Init_FlicK()) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// フリック初期化.
	/// </summary>
	/// <returns><c>true</c>, if flick was inited, <c>false</c> otherwise.</returns>
	bool Init_FlicK()
	{
		// フリックを付ける.
		Destroy(m_Flick);	// もしすでにフリックがついていたら.
		m_Flick = gameObject.AddComponent<CommonFlick>();
		if(m_Flick==null) {
			return false;
		}
		
		float lenOver = 0.0f;
		// The scroll range is the height of the extra plates minus the base Y; e.g. 10 plates with
		// a max of 8 gives 0.12 minus m_PlateBaseY.
		if(m_PlateNum - m_PlateNumMax > 0) {
			lenOver = (m_PlateHeight*(m_PlateNum-m_PlateNumMax)) - m_PlateBaseY;
		}
		
		m_Flick.posToOfsY  = m_PlateHeight;
		m_Flick.max        = new Vector2(0.0f, lenOver);
		m_Flick.listOfsY   = 0;
		m_Flick.listOfsYMax= m_PlateNum;
		
		return true;
	}
	
	/// <summary>
	/// フリック処理.
	/// </summary>
	void Exec_Flick()
	{
		if(m_Flick==null) {
			return;
		}
		
		// 入力.
		m_Flick.InputCheck();
		
		// プレートを移動させる.
		for(int i=0; i<m_PlateNum; ++i) {
			if(m_Plate[i]!=null) {
				TansakuUtil.Calc_FlickPlate(m_Plate[i], m_Flick, i, m_PlateBaseY, m_PlateHeight, m_PlateNumMax, true);
			}
		}
	}
	
	/// <summary>
	/// プレートを作る.
	/// </summary>
	/// <returns><c>true</c>, if plate tbl was created, <c>false</c> otherwise.</returns>
	/// <param name="prefabPlate">Prefab plate.</param>
	/// <param name="itemList">Item list.</param>
	bool CreatePlateTbl(GameObject prefabPlate, int[] itemList)
	{
		// 既にプレートがある場合は全部消す
		DeleteAll();
		
		int[] foodList;
		int[] numList;
		bool result = TansakuUtil.GetFoodInfoFromItemList(out foodList, out numList, itemList);
		if(!result) {
			return false;
		}
		
		// No food yields an empty list, which still counts as a successful open.
		if(foodList==null || numList==null) {
			m_PlateNum = 0;
			m_Plate	   = null;
			return true;
		}
		
		m_PlateNum = foodList.Length; // さすがになくはならない.
		m_Plate    = new GameObject[m_PlateNum];
		
		for(int i=0; i<m_PlateNum; ++i) {
			// A plate that fails to instantiate stays null, and the loops elsewhere skip it.
			if(!CreatePlate(ref m_Plate[i], prefabPlate)) {
				continue;
			}
			
			InitPlate(m_Plate[i], i, foodList, numList);
		}
		
		return true;
	}
	
	/// <summary>
	/// プレートを作る.
	/// </summary>
	/// <returns><c>true</c>, if plate was created, <c>false</c> otherwise.</returns>
	/// <param name="btnObj">Button object.</param>
	/// <param name="prefabPlate">textBase object.</param>
	bool CreatePlate(ref GameObject btnObj, GameObject prefabPlate)
	{
		// オブジェクトの生成.
		if(prefabPlate==null) {
			Util.Log("layout prefab is null.");
			return false;
		}
		
		btnObj = Instantiate(prefabPlate) as GameObject;
		if(btnObj==null) {
			return false;
		}
		
		// 親を設定し、ポジションを合わせる.
		btnObj.transform.parent   = this.transform;
		btnObj.transform.position = prefabPlate.transform.position;
		
		return true;
	}
	
	/// <summary>
	/// プレートを初期化する.
	/// </summary>
	/// <returns><c>true</c>, if plate was inited, <c>false</c> otherwise.</returns>
	/// <param name="inst">the instance.</param>
	/// <param name="foodIdx">Food index.</param>
	/// <param name="foodIdArray">Food id array.</param>
	/// <param name="foodNumArray">Food number array.</param>
	bool InitPlate(GameObject inst, int foodIdx, int[] foodIdArray, int[] foodNumArray)
	{
		// プレートパーツ名称.
		string[]	plateName	= {
			"Quest_FoodList01",
			"Text_Food99"
		};
		
		// 各プレートのテキスト設定.
		for(int i=0; i<(int)eTextType.Num; ++i) {	// タイプごとにテキストを登録する.
			
			GameObject textObj = CommonFunc.SearchChild(inst, plateName[i]);
			if(textObj==null) {
				Util.Log("this object dont have tk2dTextMesh");
				return false;
			}
			
			string text = string.Empty;
			switch((eTextType)i) {
			case eTextType.FoodName:
				ItemData d = ItemTbl.GetData(foodIdArray[foodIdx]);
				if(d==null) {
					return false;
				}
				
				text = d.Base.Name;
				break;
				
			case eTextType.FoodNum:
				int num = foodNumArray[foodIdx];
				
				text = "×"+num.ToString();
				break;
			}
			
			if(text!=null) {
				Tk2dUtil.SetText(textObj, text);
			}
			else {
				Tk2dUtil.SetText(textObj, string.Empty);
			}
		}
		
		return true;
	}
	
	// 後処理.
	void DeleteAll()
	{
		if(m_Plate!=null) {
			// Destroy runs before the count is reset, since the loop relies on m_PlateNum.
			for(int i=0; i<m_PlateNum; ++i) {
				Destroy(m_Plate[i]);
			}
		}
		
		m_PlateNum = 0;
		m_Plate    = null;
	}
}
