/*
 * Adjusts this object's camera at Start, only when Blind reports vertical adjustment, from the
 * screen's width-to-height ratio.
 */
using UnityEngine;

/// <summary>
/// 画面サイズのスプライトがギリギリ表示出来るように調整するスクリプト
/// </summary>
public class GuiCameraScreenAdjFullScreen : MonoBehaviour 
{
  public void SetUp(float screenAspectRatio)
  {
    // Example: a 9:16 screen has ratio 0.5625, below 2/3, so the orthographic size becomes 1 over
    // Blind's default rate; at ratio 1.0 the camera rect width is set to 1.
    float maxAspectRatioTo2_3 = 2f/3f;

    // 2:3より縦長の画面
    if(screenAspectRatio < maxAspectRatioTo2_3)
    {
        float height = Blind.GetToDefaultRate();
        GetComponent<Camera>().orthographicSize = 1f/height;
    }
    else
    {
        // 絵面の幅をそのままにして、余分な幅を背景描画に使用
        float aspect = 1f/screenAspectRatio;
        GetComponent<Camera>().rect = new Rect(0f, 0f, aspect, 1f);
    }
  }

	// Use this for initialization
	void Start () 
	{
		if(Blind.EnableVerticalAdj == false)
		{
			return;
		}

		// 左右のGUI系カメラ（横幅のないカメラは、スクリーンの横幅に既に対応）
		if(null != GetComponent<Camera>())
		{
      float screenAspectRatio = (float)Screen.width / (float)Screen.height;
			SetUp(screenAspectRatio);
		}
	}
}
