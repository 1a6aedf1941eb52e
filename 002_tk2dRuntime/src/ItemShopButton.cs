/*
 * Represents one shop list entry. Create instantiates a look prefab under this object, moves it
 * down by row and fills in the new badge, topic text, price and icon. It then wires a
 * CommonUIButton, and Update reports the entry's id through the callback on a hit while not
 * paused.
 */
using UnityEngine;

// アイテムショップのリストボタン
public class ItemShopButton : MonoBehaviour
{
	private CommonUIButton m_Btn;

	private ShopContents m_Contents;

	// コールバック型
	public delegate void CallbackSelectItem(int shop_item_id);
	private CallbackSelectItem m_Callback;
	
	private	bool	m_Pause = false;		// trueならボタンが押せなくなる 

  // 初期化
  public void Create(Camera camera,
                     GameObject prefab,
                     int index,
                     ShopContents contents,
                     CallbackSelectItem callback)
  {
    // 表示生成
    GameObject obj = Instantiate(prefab) as GameObject;
    if (null == obj) return;

    // 親からセットする
    obj.transform.parent = this.transform;

    // リストから来た場合縦にずらす
    obj.transform.localPosition -= new Vector3(0.0f, 0.52f * (index / 3), 0.0f);

    // 「新着」表示非表示
      CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Btn_Push"),false);
    if (0 == contents.is_new)
    {
      CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Icon_New"),false);
    }

    // 「トピックテキスト」非表示
    if (string.IsNullOrEmpty(contents.topic_text))
    {
      CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Base_Info"),false);
      CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Text_Info"),false);
    }
    else
    {
      Tk2dUtil.SetText(obj, "Text_Info", contents.topic_text);
    }

    Tk2dUtil.SetText(obj, "Text_BP02", contents.price.ToString());

    // アイコン設定
    {
      tk2dSprite _sp = obj.GetComponent<tk2dSprite>();
      if (null == _sp) return;
      // icon_id indexes ItemShop.IconNameTbl; without a tk2dSprite on the root, Create stops here
      // before the button is made.
      _sp.spriteId = _sp.GetSpriteIdByName(ItemShop.IconNameTbl[contents.icon_id]);
    }


    // ボタン生成
    m_Btn = new CommonUIButton();
    if (m_Btn != null)
    {
      m_Btn.Create(camera, CommonFunc.SearchChild(obj, "Btn_Push"), null, CommonFunc.SearchChild(obj, "Btn_Shop"));
    }

    m_Contents = contents;
    m_Callback = callback;
  }

  // 初期化
  void Start()
  {
  }

  // 更新
  void Update()
  {
    // ボタン更新
    m_Btn.Exec(Time.deltaTime);

    // Exec runs even while paused, so button animation continues; only hit detection is skipped.
    if (m_Pause)
    {
      return;
    }
	  
    // ボタン
    if (m_Btn.HitCheck(true))
    {
      m_Callback(m_Contents.id);
    }
  }
	
	/// <summary>
	/// Private, but ItemShop reaches it by name through BroadcastMessage("SetPause", ...), so
	/// renaming it silently stops pausing.
	/// </summary>
	private	void SetPause( bool sw )
	{
		m_Pause = sw;
	}
}
