/*
 * Stretches a nine-part window frame vertically to fit a given number of text lines. Awake saves
 * the original scales and local positions of the bars, corners and background. Each Initialize
 * restores those values, then scales the side bars and background and moves the top and bottom
 * bars and corners outward, so repeated calls do not build on each other. Part heights come from
 * each part's tk2dSprite through BattleCommonFunc.GetSpriteSize.
 */
using UnityEngine;

public class WindowFrame : MonoBehaviour
{
	public GameObject VerticalBar_L;
	public GameObject VerticalBar_R;
	public GameObject HolizontalBar_T;
	public GameObject HolizontalBar_U;
	public GameObject Corner_UpL;
	public GameObject Corner_UpR;
	public GameObject Corner_BottomL;
	public GameObject Corner_BottomR;
	public GameObject BG;
	
	/// <summary>
	/// These are baseline values saved in Awake. A missing part saves a zero vector, and the
	/// setters skip it because the object is null.
	/// </summary>
	private Vector3 m_LocalScale_VerticalL;		// 左バー拡大率
	private Vector3 m_LocalScale_VerticalR;		// 右バー拡大率
	private Vector3 m_LocalScale_BG;			// BG拡大率
	private Vector3 m_LocalPos_HolizonT;		// 上横棒位置
	private Vector3 m_LocalPos_HolizonU;		// 下横棒位置
	private Vector3 m_LocalPos_CornerUpL;		// 左上隅位置
	private Vector3 m_LocalPos_CornerUpR;		// 右上隅位置
	private Vector3 m_LocalPos_CornerBottomL;	// 左下隅位置
	private Vector3 m_LocalPos_CornerBottomR;	// 右下隅位置

	public bool Initialize(int lineNum)
	{
		// One line means no stretch: lineNum 1 gives 0 extra lines, and lineNum 3 gives 2.
		if (lineNum <= 0){ return false; }
		
		// テキストの行数（マイナス１したのが１行の時の値）
		float setLineNum = (float)(lineNum - 1);
		
		// 各要素の初期化
		InitFrame();
		// 枠の拡大
		SetFrameScaleY(setLineNum);
		
		return true;
	}

	/// <summary>
	/// Must run before any Initialize, because InitFrame restores parts to these saved values.
	/// </summary>
	void Awake()
	{
		// オブジェクトのlocalScaleを退避
		m_LocalScale_VerticalL = GetLocalScale(VerticalBar_L);
		m_LocalScale_VerticalR = GetLocalScale(VerticalBar_R);
		m_LocalScale_BG = GetLocalScale(BG);
		
		// オブジェクトのPos退避
		m_LocalPos_HolizonT = GetLocalPos(HolizontalBar_T);
		m_LocalPos_HolizonU = GetLocalPos(HolizontalBar_U);
		m_LocalPos_CornerUpL = GetLocalPos(Corner_UpL);
		m_LocalPos_CornerUpR = GetLocalPos(Corner_UpR);
		m_LocalPos_CornerBottomL = GetLocalPos(Corner_BottomL);
		m_LocalPos_CornerBottomR = GetLocalPos(Corner_BottomR);
	}
	
	/// <summary>
	/// Restoring first is what lets SetFrameScaleY multiply scales and add offsets safely on every
	/// call.
	/// </summary>
	private void InitFrame()
	{
		SetLocalScale(VerticalBar_L, m_LocalScale_VerticalL);
		SetLocalScale(VerticalBar_R, m_LocalScale_VerticalR);
		SetLocalScale(BG, m_LocalScale_BG);
		
		SetLocalPos(HolizontalBar_T, m_LocalPos_HolizonT);
		SetLocalPos(HolizontalBar_U, m_LocalPos_HolizonU);
		SetLocalPos(Corner_UpL, m_LocalPos_CornerUpL);
		SetLocalPos(Corner_UpR, m_LocalPos_CornerUpR);
		SetLocalPos(Corner_BottomL, m_LocalPos_CornerBottomL);
		SetLocalPos(Corner_BottomR, m_LocalPos_CornerBottomR);
	}

	// LocalScaleの拡大を指定して枠ウィンドウを生成
	// メッセージウィンドウだけでなく、
	private void SetFrameScaleY(float scale)
	{
		// 拡大する範囲が無い場合
		if (scale < 0){ return; }
		// The side bars are checked here, but the horizontal bars, corners and BG are used below
		// without checks.
		if (VerticalBar_L == null || VerticalBar_R == null) { return; }

		// 単位量
		// 一行分のテキストの高さを振る
		float addHight = GetSpriteHeight(VerticalBar_R);
		// One unit of growth is the right bar's height before stretching: its sprite height times
		// its restored local Y scale.
		if (addHight <= 0) {return ; }

		// LocalScaleを拡大する
		float scaling_size = 1 + scale;
		// Scale 0 leaves the bars unchanged. Scale 2 makes them three times their original Y
		// scale.
		SetLocalScaleY(VerticalBar_L, scaling_size);
		SetLocalScaleY(VerticalBar_R, scaling_size);
		
		// 横棒、隅の位置を変更
		float offset_pos = (scaling_size - 1) * 0.5f;
		// Example: with scale 2 and a bar height of 0.1, offset_pos is 1, so the top parts rise
		// 0.1 and the bottom parts drop 0.1, sharing the bars' extra 0.2.
		float plus_size = addHight * offset_pos;
		AddLocalPosY(HolizontalBar_T.transform, plus_size);
		AddLocalPosY(HolizontalBar_U.transform, -plus_size);
		AddLocalPosY(Corner_UpL.transform, plus_size);
		AddLocalPosY(Corner_UpR.transform, plus_size);
		AddLocalPosY(Corner_BottomL.transform, -plus_size);
		AddLocalPosY(Corner_BottomR.transform, -plus_size);
		
		// BGの縦幅を拡大
		// 上下バーのy位置の差分から算出
		float BGHeight = HolizontalBar_T.transform.localPosition.y -
						 HolizontalBar_U.transform.localPosition.y;
						
		// The background height comes from the gap between the moved top and bottom bar centres,
		// not from the scale factor.
		addHight = GetSpriteHeight(BG);
		// addHight now holds the background's current height, so multiplying its Y scale by
		// BGHeight/addHight makes it exactly BGHeight tall.
		float offsetSize = BGHeight / addHight;
		SetLocalScaleY(BG, offsetSize);
	}
	
	/// <summary>
	/// Height in the parent's units: the sprite size times the object's own local Y scale. It is 0
	/// when the object or its tk2dSprite is missing.
	/// </summary>
	private float GetSpriteHeight(GameObject gameObj)
	{
		Vector3 originSize = GetSpriteSize(gameObj);
		float height = originSize.y * gameObj.transform.localScale.y;
		return height;
	}
	
	private Vector3 GetSpriteSize(GameObject gameObj)
	{
		if (gameObj == null){ return Vector3.zero; }
		
		Vector3 retVec = Vector3.zero;
		
		// 固有関数は固有Componentから呼び出す
		tk2dSprite mySprite = gameObj.GetComponent("tk2dSprite") as tk2dSprite;
		if (mySprite != null){
			retVec = BattleCommonFunc.GetSpriteSize(mySprite);
		}
		
		return retVec;
	}
	
	// 指定のObjに対してスケールを指定する
	private void SetLocalScaleY(GameObject gameObj, float scale)
	{
		// Multiplies instead of assigning, so it depends on InitFrame having restored the original
		// scale first.
		Vector3 scaleData = gameObj.transform.localScale;
		scaleData.y *= scale;
		gameObj.transform.localScale = scaleData;
	}
	
	// 指定のTransに対して高さを位置を指定する
	private void AddLocalPosY(Transform trans, float addHeight)
	{
		if (trans == null){ return; }
		Vector3 posData = trans.localPosition;
		posData.y += addHeight;

		trans.localPosition = posData;
	}
	
	private void SetLocalPos(GameObject gameObj, Vector3 localPos)
	{
		if (gameObj != null){ gameObj.transform.localPosition = localPos; }
	}
	
	private void SetLocalScale(GameObject gameObj, Vector3 localScale)
	{
		if (gameObj != null){ gameObj.transform.localScale = localScale; }
	}
	
	private Vector3 GetLocalPos(GameObject gameObj)
	{
		// For a missing part this returns a zero vector, which SetLocalPos and SetLocalScale later
		// ignore.
		if (gameObj == null){ return new Vector3(); }
		return gameObj.transform.localPosition;
	}
	
	private Vector3 GetLocalScale(GameObject gameObj)
	{
		if (gameObj == null){ return new Vector3(); }
		return gameObj.transform.localScale;
	}
}
