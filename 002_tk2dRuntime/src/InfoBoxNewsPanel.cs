/*
 * Builds one row of the news or mail list from a window prefab, showing a read or unread icon, the
 * entry date and the title, and reports taps to the owning InfoBoxNewsList. Create and Create2
 * adapt the two data types to the shared CreateCore. The row's button is polled each frame in
 * Update.
 */
using UnityEngine;

public class InfoBoxNewsPanel : MonoBehaviour {
  public GameObject WndPrefab;

  static string SPR_DATE = "Text_ItemName";
  static string SPR_LINE1 = "Text_01";
  static string SPR_LINE2 = "Text_02";

  private CommonUIButton m_Btn;
  private int m_Index = 0;

  private tk2dSprite m_Sprite_Icon = null;

  public void Create(NewsData data, int idx, Camera GuiCamera) {
    CreateCore(idx, data.title, data.entry_date, data.flg_read, GuiCamera);    
  }

  public void Create2(MailListData data, int idx, Camera GuiCamera) {
    CreateCore(idx, data.Title, data.EntryDate, data.isRead, GuiCamera);
  }

  /// <summary>
  /// The index sets both the row's y position (0.5 - 0.2 * idx, so index 3 lands at -0.1) and the
  /// value passed back on a tap; z is pulled 0.5 toward the camera.
  /// </summary>
  public void CreateCore(int idx, string Title, string EntryDate, bool isRead, Camera GuiCamera) {
    m_Index = idx;

    GameObject title_obj = GameObject.Instantiate(WndPrefab) as GameObject;
    if (null == title_obj) {
      return;
    }
    title_obj.transform.parent = gameObject.transform;
    Vector3 pos = title_obj.transform.position;
    pos.z = title_obj.transform.position.z - 0.5f;
    pos.y = 0.5f - 0.2f * idx;
    title_obj.transform.position = pos;

    {
      // These child objects of the prefab are switched off; a missing one is skipped.
      string[] ary = new string[] { "Btn_01", "Btn_Arrow", "MonsterBG", "Icon_MonsterSozai01" };
      for (int i=0;i<ary.Length;i++){
        GameObject aObject = CommonFunc.SearchChild(title_obj, ary[i]);
        if (aObject) {
          CommonFunc.SetActiveRecursively(aObject, false);
        }
      }

      GameObject icon_obj = CommonFunc.SearchChild(title_obj, "Icon_Item");
      if (icon_obj) {
        m_Sprite_Icon = icon_obj.GetComponent<tk2dSprite>();
        if (m_Sprite_Icon != null) {
          string spr_name = isRead ? "Icon_AllReadyRead" : "Icon_NotRead";
          m_Sprite_Icon.spriteId = CommonFunc.SearchSpriteID(m_Sprite_Icon.Collection.spriteDefinitions, spr_name);
        }
      }
    }

    Tk2dUtil.SetText(title_obj, SPR_DATE, EntryDate);
    Tk2dUtil.SetText(title_obj, SPR_LINE1, Title);
    // The second text line is cleared.
    Tk2dUtil.SetText(title_obj, SPR_LINE2, string.Empty);

    m_Btn = new CommonUIButton();
    if (m_Btn != null) {
      GameObject btn_obj = CommonFunc.SearchChild(title_obj, "WindowB_Base01");
      m_Btn.CreateSimple(GuiCamera, btn_obj);
    }
  }

  /// <summary>
  /// Switches the icon to the read sprite; the list calls this on tap, before the item's read flag
  /// is set.
  /// </summary>
  public void Refresh() {
    if (m_Sprite_Icon != null) {
      string spr_name = "Icon_AllReadyRead" ;
      m_Sprite_Icon.spriteId = CommonFunc.SearchSpriteID(m_Sprite_Icon.Collection.spriteDefinitions, spr_name);
    }
  }

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    float game_time = Time.deltaTime;

    if (m_Btn == null) {
      return;
    }

    m_Btn.Exec(game_time);

    if (m_Btn.HitCheck(false, true)) {
      // The owning list is found two levels up, panel then panelroot, matching how InfoBoxNewsList
      // parents its panels.
      GameObject obj = (gameObject.transform.parent.parent).gameObject;
      InfoBoxNewsList bi = obj.GetComponent<InfoBoxNewsList>();
      if (bi) {
        bi.OnTouchPanel(m_Index);
      }
    }    
  }
}
