using UnityEngine;

/// <summary>
/// ウィンドウサイズ計算スクリプト
/// </summary>
public class GameInputScreen : MonoBehaviour
{
  private static float s_Width = 0;

  /// <summary>
  /// ブラインドの幅を返す
  /// </summary>
  /// <returns></returns>
  public static float GetBlindWidth()
  {
    return s_Width;
  }
	void Start () 
	{
	
	}
	
	void Update () 
	{
    // The margin is copied once per frame for GameInput, so it updates only while one of these
    // objects is active.
    s_Width = Blind.GetBlindWidth();
  }
}
