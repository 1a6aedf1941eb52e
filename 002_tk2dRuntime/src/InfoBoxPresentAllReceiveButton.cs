/*
 * Drives the "receive all presents" button: a tap opens a yes/no confirmation showing the present
 * count, and while it is open the dialog's answer is polled each frame. A yes calls
 * OnRecieveAllBtn on the InfoBoxPresentList on the parent object, and either answer closes the
 * dialog. Input is limited to the dialog's layer while it is open.
 */
using UnityEngine;

public class InfoBoxPresentAllReceiveButton : MonoBehaviour {
  private CommonUIButton m_Btn;
  private Camera m_Camera;
  private bool m_DialogOpen;

  public void CreateBtn(GameObject obj, Camera guiCamera) {
    m_Camera = guiCamera;
    m_Btn = new CommonUIButton();
    m_DialogOpen = false;

    if (m_Btn != null) {
      GameObject btn_null = CommonFunc.SearchChild(obj, "Btn_Push");
      m_Btn.Create(m_Camera , btn_null , null , obj );
      Tk2dUtil.SetText(obj, "Text_Btn", AllText.GetString(AllText.PresentReceiveAllButton));
    }
  }

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    if (m_Btn == null) {
      return;
    }

    m_Btn.Exec(Time.deltaTime);

    // CheckBtnOn returns 0 for yes and 1 for no in the handling below; any other value keeps
    // waiting, and the button itself is not hit-checked meanwhile.
    if (m_DialogOpen) {
      switch (WindowManage.CheckBtnOn()) {
        case 0:
          GameObject obj = (gameObject.transform.parent).gameObject;
          InfoBoxPresentList bi = obj.GetComponent<InfoBoxPresentList>();
          if (bi) {
            bi.OnRecieveAllBtn();
          }
          CloseDialog();
          m_DialogOpen = false;
          break;
        case 1:
          CloseDialog();
          m_DialogOpen = false;
          break;
        default:
          break;
      }
    } else {
      if (m_Btn.HitCheck()) {
        m_DialogOpen = true;
        OpenDialog();
      }
    }
  }

  private void OpenDialog() {
    WindowManage.SetText_YesNo(string.Format(AllText.GetString(AllText.PresentReceiveAllConfirm), HomeMenu.Info.present_num), m_Camera);
    WindowManage.ReqOpen();
    // Every input layer except the common window is disabled so taps behind the dialog are ignored
    // until CloseDialog clears it.
    GameInput.SetDisableLayerWithoutOne(GameInput.Layer.COMMON_WINDOW);
  }
  private void CloseDialog() {
    GameInput.ClearDisableLayer();
    WindowManage.ReqClose();
  }
}
