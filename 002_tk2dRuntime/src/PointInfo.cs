using UnityEngine;

/// <summary>
/// マップのプレイヤーの位置情報を管理するクラス
/// </summary>
public class PointInfo
{
  /// <summary>
  /// These hold a map position in world units, the same units the camera and chips use.
  /// </summary>
  public float PosX;
  public float PosY;
}
