/*
 * Shows the player's action points as a bar and a now/max number, and counts down to the next
 * one-point refill. Callers push a new value with ValUpdate, either instantly or animated over a
 * given number of seconds, and push the countdown with SetRemainTime. Remaining seconds set before
 * Start are kept and applied to the timer that Start creates. Each frame, Update ticks the timer;
 * when it reaches zero, UpdateTimer adds one point to UserStatus.gameInfo, restarts the interval
 * if still below max, and starts a short animation. UpdateDisp redraws both bar and text from
 * m_ValNow and m_ValMax.
 */
using UnityEngine;

public class QuestSelect_StaminaGage : MonoBehaviour
{
	private GameObject m_Bar = null;
	private tk2dTextMesh m_TextVal = null;
	private float m_SizeX = 0.0f;
	private Vector3 m_StartPos = Vector3.zero;
	private float m_StartScale = 1.0f;
	
	private float	m_CntFlt;		///< 体力が変化するのにかかる時間
	private float	m_MoveSec = 0f;	///< m_CntFltから用いる
	private int		m_ValNow;		///< 現在の体力値
	private int		m_ValMax;		///< 体力最大値
	private int		m_ValTgt;		///< 目標の体力値

	private int		m_ActPointRemain;	///< 1回復するまでの残り秒数
	private CountDownTimer m_TimerActPoint = null;	///< 行動力回復タイマー

	private GameObject m_TimerTextObj = null;		///< 行動力回復までタイマー表示テキスト
	string m_TimerText = "12:34";	///< 行動力回復までタイマー表示テキスト
	private bool m_SetVal = false;	///< 再描画開始
	private int m_TimerInterval = 100;	///< 行動力回復にかかる時間

	/// ゲージと数値を更新
	public void ValUpdate(float sec=0.0f)
	{
		int act = UserStatus.gameInfo.ActPoint;
		int max = UserStatus.gameInfo.ActPointMax;
		// A non-positive duration snaps the shown value; otherwise m_ValNow keeps its old value
		// and Update eases it toward m_ValTgt over sec seconds.
		if (sec <= 0.0f)
		{
			m_ValNow = act;
			m_ValTgt = act;
			m_SetVal = false;
		}
		else
		{
			m_ValTgt = act;
		
			m_CntFlt = sec;
			m_MoveSec = m_CntFlt;
			m_SetVal = true;
		}
			
		m_ValMax = max;

		// At full, the countdown is cleared to zero while keeping the current interval.
		if (act >= max)
		{
			SetRemainTime(0, m_TimerInterval);
		}

		UpdateDisp();
	}

	public void SetRemainTime(int sec, int interval)
	{
		m_ActPointRemain = sec;
		m_TimerInterval = interval;

		if (m_TimerActPoint != null)
		{
			m_TimerActPoint.SetTimer(m_ActPointRemain);
		}

		SetTimerText();
	}
	
	void Start ()
	{
		m_Bar = CommonFunc.SearchChild(gameObject, "walk_bar");
		
		tk2dSprite sprite = m_Bar.GetComponent("tk2dSprite") as tk2dSprite;
		if (m_Bar != null && sprite != null)
		{
			Vector3 scale = m_Bar.transform.localScale;
			m_StartScale = scale.x;
			
			Vector3 size = BattleCommonFunc.GetSpriteSize(sprite);
			// Width of the bar at full scale, used by UpdateDisp to offset the shrunken bar.
			m_SizeX = size.x * m_StartScale;
			m_StartPos = m_Bar.transform.localPosition;
		}
		m_TextVal = TansakuUtil.SearchChildTextMesh(gameObject, "Text_01");
		
		m_ValNow = UserStatus.gameInfo.ActPoint;
		m_ValTgt = m_ValNow;
		m_ValMax = UserStatus.gameInfo.ActPointMax;

		if (m_TimerActPoint == null)
		{
			m_TimerActPoint = new CountDownTimer();
		}
		m_TimerActPoint.SetTimer(m_ActPointRemain);
		m_TimerTextObj = CommonFunc.SearchChild(gameObject, "Text_Time");
		SetTimerText();
	}

	void Update ()
	{
		// Nothing runs while full and not animating, so the timer is not ticked at max.
		if (m_ValNow >= m_ValMax && m_SetVal == false)
		{
			return;
		}
		if (UpdateTimer() == true && m_SetVal == false)
		{
			m_ValTgt = UserStatus.gameInfo.ActPoint;
			m_ValMax = UserStatus.gameInfo.ActPointMax;

			if (m_ValNow != m_ValTgt)
			{
				m_CntFlt = 0.02f;
			}
		}

		// A negative counter means no animation is active; it stays negative until ValUpdate or a
		// refill sets it again.
		if (m_CntFlt < 0.0f)
		{
			return;
		}
		m_CntFlt -= Time.deltaTime;
		if (m_CntFlt < 0.0f)
		{
			m_SetVal = false;
			m_ValNow = m_ValTgt;
		}
		else
		{
			float flt = (float)m_ValNow;
			float tgt = (float)m_ValTgt;
			float rate = m_CntFlt / m_MoveSec;
			// rate falls from 1 toward 0, and each frame starts from the current m_ValNow, so the
			// value closes in on the target: now 10, target 20, rate 0.5 gives 15, truncated by
			// the int cast.
			flt = Mathf.Lerp(tgt, flt, rate);
			m_ValNow = (int)flt;
		}

		UpdateDisp();
	}

	/// 数値を更新
	void UpdateDisp()
	{
		if (m_Bar != null)
		{
			Vector3 scale = m_Bar.transform.localScale;
			float fltNow = (float)m_ValNow;
			float fltMax = (float)m_ValMax;
			float ratio = fltNow / fltMax;
			if (ratio > 1.0f)
			{
				ratio = 1.0f;
			}
			scale.x = m_StartScale * ratio;
			m_Bar.transform.localScale = scale;
			
			// Shifting left by half the lost width keeps the bar's left edge fixed: with m_SizeX
			// 100 and ratio 0.4, x moves by 30.
			Vector3 pos = m_StartPos;
			float sSize = m_SizeX * (1.0f-ratio);
			pos.x -= sSize*0.5f;
			m_Bar.transform.localPosition = pos;
		}
		
		if (m_TextVal != null)
		{
			string str = m_ValNow.ToString()+"/"+m_ValMax.ToString();
			TansakuUtil.ChangeTextMeshText(m_TextVal, str);
		}
	}


	bool UpdateTimer()
	{
		bool ret = false;

		if (m_TimerActPoint == null)
		{
			return ret;
		}

		if (null == m_TimerTextObj)
		{
			return ret;
		}

		SetTimerText();

		// The refill is capped at ActPointMax, and true is returned only if the stored value
		// actually changed.
		if (m_TimerActPoint.GetRemainingTime() == 0)
		{
			// 行動力+1
			int oldActPoint = UserStatus.gameInfo.ActPoint;
			UserStatus.BeginEdit();
			UserStatus.gameInfo.ActPoint = Mathf.Min(UserStatus.gameInfo.ActPoint + 1, UserStatus.gameInfo.ActPointMax);
			UserStatus.EndEdit();

			// 行動力最大値よりも行動力が低かったらタイマーセット
			if (UserStatus.gameInfo.ActPointMax > UserStatus.gameInfo.ActPoint)
			{
				m_TimerActPoint.SetTimer(m_TimerInterval);
			}

			if (oldActPoint != UserStatus.gameInfo.ActPoint)
			{
				ret = true;
			}
		}

		return ret;
	}

	void SetTimerText()
	{
		if (m_TimerActPoint == null)
		{
			return;
		}

		if (null == m_TimerTextObj)
		{
			return;
		}

		string txt = m_TimerActPoint.GetRemainingTime_MMSS();
		// The text mesh is only rewritten when the MM:SS string differs from the last one shown.
		if (! m_TimerText.Equals (txt))
		{
			Tk2dUtil.SetText(m_TimerTextObj, txt);
			m_TimerText = txt;
		}
	}
}
