/// <summary>
/// 3Dシーンのカメラ調整用コンポーネント.
/// </summary>
 
using UnityEngine;
 
public class CameraScreenAdj3D : MonoBehaviour
{
	private float mFov = 0;
	private bool mPrevAnmPlay = false;
	private bool mIsObLong = false;
	private Rect mBaseRect;
	private Camera m_Camera;
	
	void Awake()
	{
		// 縦調整機能が無効の場合
		if( ! Blind.EnableVerticalAdj ) return;

		float rate = (float)Screen.width / (float)Screen.height;
		float testRate = (float)2/(float)3;
		// Screens wider than 2:3, e.g. 768x1024 at 0.75, get a letterboxed viewport; narrower ones
		// get a widened field of view.
		mIsObLong = ( rate > testRate );
		
		// Find a camera component in this game object.
		m_Camera = GetComponent<Camera>();
		if( m_Camera != null )
		{
			mBaseRect = m_Camera.rect;
			CalcCameraSize();
		}
		mPrevAnmPlay = false;
	}
	
	void Update()
	{
	}
	
	void LateUpdate()
	{
		Animation anm = GetComponent<Animation>();
		if( anm == null ) return;
		
		// Recalculates while the animation plays and once more on the frame after it stops.
		if( ! anm.isPlaying && ! mPrevAnmPlay ) return;
		
		if( m_Camera != null )
		{
			CalcCameraSize();
		}
		
		mPrevAnmPlay = anm.isPlaying;
	}
	
	private void CalcCameraSize()
	{
		if( mIsObLong )
		{
			Rect rect = Blind.CalcAspect();
			// Only the size is scaled by the base rect; x and y come from CalcAspect unchanged.
			rect.width *= mBaseRect.width;
			rect.height *= mBaseRect.height;
			m_Camera.rect = rect;
		}
		else
		{
			// 作り上の都合で FOV を調整して対処しています.
			// 左右のカメラ画角を考慮して調整する処理は入っていません.
			mFov = m_Camera.fieldOfView;
			m_Camera.fieldOfView = Blind.CalcFOV(mFov);
		}
	}
}
