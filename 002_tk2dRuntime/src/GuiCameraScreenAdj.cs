using UnityEngine;

/// <summary>
/// GUI系カメラに左右の空白スペースを壁紙で描く場合に調整するスクリプト
/// </summary>
public class GuiCameraScreenAdj : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		// Without vertical adjustment the camera keeps its existing rect.
		if(Blind.EnableVerticalAdj == false)
		{
			return;
		}

		// 左右のGUI系カメラ（横幅のないカメラは、スクリーンの横幅に既に対応）
		Camera camera = GetComponent<Camera>();
		if(null != camera)
		{
			camera.rect = Blind.CalcAspect();
		}
	}
	// Update is called once per frame
	void Update()
	{
	}
}
