/*
 * Four camera behaviours each keep their own setup, and each Exec call writes a camera's position,
 * orientation and field of view. The behaviours are an orbit around a moving target, a fixed-angle
 * follow, a fixed pose, and a fixed position looking at a fixed point. Each needs its Init with
 * arguments before Exec; the argument-free Init only re-rolls random state. All four pass their
 * FOV through CalcFOV, which widens it for screens taller than 4:3 using sizes shared in static
 * fields.
 */
using UnityEngine;
using System;

///// <summary>
///// カメラアルゴリズム.
///// </summary>
public class TansakuScreen_CameraAlg {

	/// <summary>
	/// 待機なカメラ.
	/// </summary>
	public class Wait_Nrm
	{
		float m_Height = 2.0f;			// カメラの高さ.
		float m_HeightTgt = 1.0f;		// 回転させる対象の高さ.
		float m_Len = 2.0f;				// カメラの長さ.
		Transform m_TransTgt;			// 回転させる対象.
		float m_FovY;					// 視野角度.

		float m_LenRotNow;				// 長さの回転(現在の角度.)
		float m_LenRotSpd;				// 長さの回転速度.
		float m_RotNow;					// 現在の回転角度.
		float m_RotSpd;					// 回転速度.
		float m_UpRotNow;				// 回転角度.
		float m_UpRotSpd;				// 回転速度.


		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(Transform tgtTrans, float fovy, float len)
		{
			m_FovY = fovy;
			m_TransTgt = tgtTrans;
			m_Len = len;
			Init();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
			// Start angle is random in 0 to 180; starting past 90 makes the orbit turn the other
			// way at 3 degrees per second.
			m_RotNow = UnityEngine.Random.value * 180.0f;
			m_RotSpd = 3.0f;
			if (m_RotNow > 90.0f)
			{
				m_RotSpd *= -1.0f;
			}
			m_UpRotNow = UnityEngine.Random.value * 360.0f;
			m_UpRotSpd = 2.0f;
			m_LenRotNow = UnityEngine.Random.value * 360.0f;
			m_LenRotSpd = 2.4f;
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public void Exec(Camera cam)
		{
			if (null == cam)
			{
				return;
			}

			cam.fieldOfView = CalcFOV(m_FovY);

			m_RotNow += m_RotSpd * UnityEngine.Time.deltaTime;
			if (m_RotNow >= 360.0f)
			{
				m_RotNow -= 360.0f;
			}
			m_UpRotNow += m_UpRotSpd * UnityEngine.Time.deltaTime;
			if (m_UpRotNow >= 360.0f)
			{
				m_UpRotNow -= 360.0f;
			}
			m_LenRotNow += m_LenRotSpd * UnityEngine.Time.deltaTime;
			if (m_LenRotNow >= 360.0f)
			{
				m_LenRotNow -= 360.0f;
			}

			Transform t = cam.transform;
			float LenRelate = m_Len;
			// The orbit point lies on a horizontal circle of radius m_Len around the target's
			// current position, so the camera follows the target as it moves.
			Vector3 pos = m_TransTgt.position + new Vector3(Mathf.Cos(m_RotNow * Mathf.Deg2Rad), 0.0f, Mathf.Sin(m_RotNow * Mathf.Deg2Rad)) * LenRelate;
			Vector3 tgtPos = m_TransTgt.position + new Vector3(0.0f, m_HeightTgt, 0.0f);
			// Height bobs between 1 and 3 above the target (m_Height 2, plus or minus half of it),
			// one cycle every 180 seconds at 2 degrees per second.
			pos.y += m_Height + Mathf.Sin(m_UpRotNow * Mathf.Deg2Rad) * m_Height * 0.5f;
			t.position = pos;
			// Aims one unit above the target's origin.
			t.LookAt(tgtPos);
		}
	}


	/// <summary>
	/// 追跡するカメラ.
	/// </summary>
	public class Forrow
	{
		float m_Height = 2.0f;			// カメラの高さ.
		float m_HeightTgt = 1.0f;		// 回転させる対象の高さ.
		float m_Len = 2.0f;				// カメラの長さ.
		Transform m_TransTgt;			// 回転させる対象.
		float m_FovY;					// 視野角度.
		float m_RotNow;					// 現在の回転角度.

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(Transform tgtTrans, float fovy, float len)
		{
			m_FovY = fovy;
			m_TransTgt = tgtTrans;
			m_Len = len;
			Init();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
			// Only the side is random; Exec keeps this angle, so the camera stays at a fixed world
			// direction from the target.
			m_RotNow = UnityEngine.Random.value * 360.0f;
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public void Exec(Camera cam)
		{
			if (null == cam)
			{
				return;
			}

			cam.fieldOfView = CalcFOV(m_FovY);

			float LenRelate = m_Len;
			Transform t = cam.transform;
			Vector3 pos = m_TransTgt.position + new Vector3(Mathf.Cos(m_RotNow * Mathf.Deg2Rad), 0.0f, Mathf.Sin(m_RotNow * Mathf.Deg2Rad)) * LenRelate;
			// Camera sits 1.5 above the target (0.75 of m_Height) at distance m_Len and looks at a
			// point 1.0 above it.
			pos.y += m_Height * 0.75f;
			t.position = pos;
			Vector3 tgtPos = m_TransTgt.position + new Vector3(0.0f, m_HeightTgt, 0.0f);
			t.LookAt(tgtPos);
		}
	}

	/// <summary>
	/// 固定視点.
	/// </summary>
	public class Stare
	{
		Vector3 m_PosCam;				// カメラの高さ.
		Vector3 m_EulerAngle;			// オイラー角度.
		float m_FovY;					// 視野角度.

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(Vector3 pos, Vector3 eulerAngle, float fovy)
		{
			m_FovY = fovy;
			m_PosCam = pos;
			m_EulerAngle = eulerAngle;
			Init();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public void Exec(Camera cam)
		{
			if (null == cam)
			{
				return;
			}

			cam.fieldOfView = CalcFOV(m_FovY);

			Transform t = cam.transform;
			t.position = m_PosCam;
			t.localEulerAngles = m_EulerAngle;
		}
	}


	/// <summary>
	/// 淘汰対象視点.
	/// </summary>
	public class StareTgt
	{
		Vector3 m_PosCam;				// カメラの高さ.
		Vector3 m_PosTgt;				// ターゲットの位置.
		float m_FovY;					// 視野角度.

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(Vector3 pos, Vector3 posTgt, float fovy)
		{
			m_FovY = fovy;
			m_PosCam = pos;
			m_PosTgt = posTgt;
			Init();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public void Exec(Camera cam)
		{
			if (null == cam)
			{
				return;
			}

			cam.fieldOfView = CalcFOV(m_FovY);

			Transform t = cam.transform;
			t.position = m_PosCam;
			t.LookAt(m_PosTgt);
		}
	}

	#region 実行時に取得する必要がある値.
	/// <summary>
	/// Shared by every algorithm instance through CalcFOV; SetCamSize updates the first two.
	/// </summary>
	public static float cam_width = 1.0f;
	public static float cam_height = 2.0f;
	public static float tgt_height = 1.0f;
	#endregion

	/// <summary>
	/// FOVとアスペクト幅を設定.
	/// </summary>
	public static void SetCamSize(float w, float h)
	{
		cam_width = w;
		cam_height = h;
	}

	/// <summary>
	/// FOVを計算する.
	/// 設定するFOV値とアスペクト値を持ってきて計算する.
	/// </summary>
	public static float CalcFOV(float fov)
	{
		// Ratio of height/width to 3:4. Example with the defaults 1 and 2: aspect = 2 / 0.75 ≈
		// 2.67, so a 65° FOV becomes 2·atan(tan 32.5° × 2.67) ≈ 119°; width 4 and height 3 give
		// aspect 1, and the FOV comes back unchanged.
		float aspect = (cam_height / cam_width) / (3.0f / 4.0f);
		if (aspect > 1.0f)
		{
			// Scaling the tangent of the half-angle by the aspect keeps the horizontal view equal
			// to that of a 4:3 screen at the given FOV, when cam_width and cam_height are the
			// screen's width and height.
			return 2.0f * Mathf.Atan(Mathf.Tan(fov * Mathf.Deg2Rad * 0.5f) * aspect) * Mathf.Rad2Deg;
		}
		return fov;
	}
}
