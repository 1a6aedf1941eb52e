/*
 * Moves a scroll bar child named "scroll_A" along Y in proportion to a flick offset. Create
 * records the bar's top and bottom local Y and the offset at which the bar reaches the bottom, and
 * hides the whole object when that offset is zero. CalcBarPos then maps each offset onto the range
 * between the two ends.
 */
using UnityEngine;

public class CommonUIScrollBar : MonoBehaviour {
	private GameObject	m_Bar;					// バー
	private float		m_TopY;					// バーの上座標
	private float		m_BottomY;				// バーの下座標
	private float		m_BottomFlickOfsY;		// バーが最下位になるY座標

	// 生成
	public void Create(float TopY, float BottomY, float BottomFlickOfsY) {
		m_TopY = TopY;				// バーの上座標
		m_BottomY = BottomY;		// バーの下座標
		m_BottomFlickOfsY = BottomFlickOfsY;		// バーが最下位になるY座標

		m_Bar = CommonFunc.SearchChild(gameObject, "scroll_A");		// 生成したオブジェクト内のバーから検索
		
		// Zero means there is nothing to scroll. CalcBarPos is not called in that case because its
		// ratio divides by this value.
		if ( m_BottomFlickOfsY == 0 ) {			// バーが動かない場合
			CommonFunc.SetActiveRecursively(gameObject, false);		// 非表示
		} else {								// バーが動く場合
			CommonFunc.SetActiveRecursively(gameObject, true);		// 表示
			CalcBarPos(0);				// バーの座標を計算
		}
	}

	// 生成
	public bool Create(string TopName, string BottomName, float BottomFlickOfsY) {
		// 座標を検索
		GameObject obj1 = CommonFunc.SearchChild(gameObject, TopName);		// 上限のポジションを検索
		GameObject obj2 = CommonFunc.SearchChild(gameObject, BottomName);	// 下限のポジションを検索
		
		// 正常ではない
		if ( obj1 == null || obj2 == null ) {
			// If either marker is missing, nothing is set up and the bar keeps its previous state.
			return false;
		}

		// Ｙ座標を取得
		float y1 = obj1.transform.localPosition.y;
		float y2 = obj2.transform.localPosition.y;

		Create(y1,y2,BottomFlickOfsY);
		
		// 正常
		return true;
	}
	
	// バーの座標を計算
	public void CalcBarPos(float FlickOfsY) {
		Vector3 pos = m_Bar.transform.localPosition;				// 座標を得る
		// Example: top 100, bottom -100, a bottom offset of 400 and a flick of 200 give ratio 0.5
		// and y 0. A flick of 600 gives ratio 1.5 and y -200 before the limit below.
		float ratio = FlickOfsY / m_BottomFlickOfsY;				// フリック値を割合に変換
		pos.y = m_TopY + ( m_BottomY - m_TopY ) * ratio;			// バーの座標を計算
		
		// 移動範囲制限
		float smallCap = CommonFunc.ReturnSmall(m_TopY, m_BottomY);	// 小さい方
		float bigCap = CommonFunc.ReturnBig(m_TopY, m_BottomY);		// 大きい方
		// Keeps y between the lower and the higher end, whichever of them is on top, so the -200
		// in the example becomes -100.
		pos.y = CommonFunc.ReturnBig( pos.y , smallCap);			// 大きい値を返す
		pos.y = CommonFunc.ReturnSmall( pos.y , bigCap);			// 小さい値を返す

		// 座標をセット
		m_Bar.transform.localPosition = pos;						// 座標をセット
	}
}
