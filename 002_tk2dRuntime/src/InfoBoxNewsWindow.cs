/*
 * Shows one news or mail message in a popup window and reports when its close button is pressed.
 * CreateCore picks a window prefab with an image area when an image path is given, starts a banner
 * load, and attaches the loaded image through a coroutine once BannerManager reports it ready. The
 * message text is wrapped by hand into lines of width 46. The owner polls isClose and destroys the
 * window.
 */
using System.Collections;
using UnityEngine;

public class InfoBoxNewsWindow : MonoBehaviour {
  public GameObject CommonWindowPrefab;
  public GameObject AssetWindowPrefab;
  private GameObject m_Window;
  private CommonUIButton m_Button;
  private bool m_IsButtonDown = false;

  /// <summary>
  /// Reflects the close button's hit state from the most recent Update.
  /// </summary>
  public bool isClose {
    get {
      return m_IsButtonDown;
    }
  }

  /// <summary>
  /// Polls once per frame until the banner is loaded, then parents the created object under
  /// InfoShousaiPct and zeroes its local position and rotation.
  /// </summary>
  IEnumerator LoadOfferImg(int LoadID){
    while(!BannerManager.instance.CheckLoad(LoadID)){
      yield return 0;
    }
    
    GameObject Parent = CommonFunc.SearchChild(m_Window ,"InfoShousaiPct");
    GameObject Obj = BannerManager.instance.CreateObj(LoadID);
      Obj.transform.parent = Parent.transform;
    CommonFunc.LocalPosAndRotIsZero(Obj); 
  }
  
  /// <summary>
  /// Returns false when s is found in the half-width character list and true otherwise; CreateCore
  /// passes one character at a time.
  /// </summary>
  static public bool IsZenkaku(string s){
    const string  HAN_Reg = @"1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHJIJKLMNOPQRSTUVWXYZ!""#$%&'()=-~^|\`@{[}]*:+;_?/>.<,";
    if(0 <= HAN_Reg.IndexOf(s)){
      return false;
    }
    return true;
  }
  
  
  public void Create(NewsData data, Camera guiCamera) {
    // A negative official_news_id shows the plain window with no image.
    if (0 <= data.official_news_id) {
      CreateCore(guiCamera, data.title, data.msg, data.data_path, data.data_ver);
    }else{
      CreateCore(guiCamera, data.title, data.msg, string.Empty, 0);
    }
  }

  public void Create2(MailViewData data, Camera guiCamera) {
    CreateCore(guiCamera, data.Title, data.Mes, data.ImgPath, data.ImgVer);

  }

  public void CreateCore(Camera guiCamera, string Title, string MailMes, string ImgPath, int ImgVer) {
    if(ImgPath != string.Empty) {
      m_Window = GameObject.Instantiate(AssetWindowPrefab) as GameObject;
      
      int LoadID = BannerManager.instance.AddLoadData(ImgPath, ImgVer);
      
      StartCoroutine(LoadOfferImg(LoadID));
      
    }else{
      m_Window = GameObject.Instantiate(CommonWindowPrefab) as GameObject;
    }
    
    m_Window.transform.parent = transform;

    Tk2dUtil.SetText(m_Window, "Text_Title", Title);

    // Half-width characters count 1.5 and others 2.0 against a width of 46, so a line holds 30
    // half-width or 23 full-width characters: after 30 half-width characters the width is 45, and
    // the next would reach 46.5, so a break is inserted and the count restarts at 1.5.
    string BuildSt = string.Empty;
    int width = 46;
    float now_width = 0;
    for (int i = 0; i < MailMes.Length; i++) {
      // An explicit newline resets the running width.
      if (MailMes[i] == '\n') { 
        now_width = 0;
        BuildSt += "\n";
      } else { 
        
        string tempSt = MailMes[i].ToString();
        float add_width = 1.5f; 
        if(IsZenkaku(tempSt)) {
          add_width = 2.0f;
        }
      
      
      
        if (width < now_width + add_width){
          now_width = add_width;
          BuildSt += "\n";
        }else{
          now_width += add_width;
        }
        BuildSt += tempSt;
      }
    }

    Tk2dUtil.SetText(m_Window, "Text_01", BuildSt);

    CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_Window, "scroll_barB"), false);

    m_Button = new CommonUIButton();
    GameObject btn_null = CommonFunc.SearchChild(m_Window, "Btn_Push");
    GameObject btn_obj = CommonFunc.SearchChild(m_Window, "Btn_01");
    m_Button.Create(guiCamera, btn_null, null,btn_obj);
    m_Button.PushSE = eCommonSE.Close;
    
    // Rendering of the image area is turned off here; the coroutine later attaches the loaded
    // banner beneath it.
    CommonFunc.SearchChildAndRenderEnabled(m_Window, "InfoShousaiPct",false);
  }

  void Update() {
    if (m_Button == null) {
      return;
    }
    float game_time = Time.deltaTime;

    m_Button.Exec(game_time);
    m_IsButtonDown = m_Button.HitCheck(true);
  }

}
