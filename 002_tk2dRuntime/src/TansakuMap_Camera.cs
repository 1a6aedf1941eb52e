/*
 * Keeps the map camera inside the background: SetArea turns the background's pixel size into a
 * symmetric half-extent in world units, and SetPos clamps each requested position to it. SetArea
 * must run before SetPos, otherwise both limits stay zero and the camera is held at the origin.
 */
using UnityEngine;

/// <summary>
/// マップに使用するカメラ
/// </summary>
public class TansakuMap_Camera : MonoBehaviour {
  private Vector2 m_LimitArea_Min;
  private Vector2 m_LimitArea_Max;

  /// <summary>
  /// 動かせる範囲をセット
  /// </summary>
  /// <param name="size">背景のサイズ</param>
  public void SetArea( Vector2 size , float base_y )
  {
    // カメラの描画に使う範囲は半分の範囲を対象にしている
    // まずはこちらのバリアを張る
    m_LimitArea_Max    =  size / ( base_y * 0.5f );

    // 判定には座標を使うので0.5fで切って中心点基準に対応させる
    m_LimitArea_Max   *= 0.5f;

    // 次はカメラの内容がそと側に行かないように足していく
    m_LimitArea_Max.x -= ( GetComponent<Camera>().pixelRect.width - Blind.GetBlindWidth() * 2 ) / GetComponent<Camera>().pixelRect.height;
    // Example: size 1024 with base_y 512 gives 1024 / 256 = 4, halved to 2; x then loses the
    // visible width-to-height ratio net of both blinds, and y loses a fixed 1.
    m_LimitArea_Max.y -= 1;

    m_LimitArea_Min    = -m_LimitArea_Max;          // 2Dは左下原点なので符号が逆になる
  }

  /// <summary>
  /// 座標のセット
  /// </summary>
  /// <param name="move_pos">カメラを置く座標</param>
  public void SetPos( Vector3 move_pos )
  {
    Vector3 pos     = move_pos;               // 余計なことをしないようにコピーして使う

    // 一定範囲を超えないようにセット
    pos.x = Mathf.Clamp( pos.x , m_LimitArea_Min.x , m_LimitArea_Max.x );
    pos.y = Mathf.Clamp( pos.y , m_LimitArea_Min.y , m_LimitArea_Max.y );

    // Local position is used, so the limits apply relative to the parent.
    transform.localPosition = pos;
  }
}
