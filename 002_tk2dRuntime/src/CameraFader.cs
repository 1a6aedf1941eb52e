/*
 * Fades a camera by drawing a quad of FadeColor just beyond its near plane, parented to TargetCam,
 * with its alpha animated in Update. A static list holds every live fader, added in Awake and
 * removed in OnDestroy, for DisableFaderForCamera and GetFadingCamera. Start needs TargetCam to be
 * set; it builds the quad, moves it to the "FADER" layer and adds that layer to the camera's
 * culling mask. StartFadeIn and StartFadeOut ramp the alpha over FadeSec, while SetOut and Clear
 * jump to full or zero at once. Update then adjusts the mask: only FADER when fully covered and
 * stopped, the saved mask without FADER when clear, and both in between.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraFader : MonoBehaviour
{
	public Camera TargetCam = null;
	
	private Mesh m_Mesh = null;
	private Material m_MeshMat = null;
	
	public Color FadeColor = Color.black;
	public float drawDepth = 0.05f;
	public float FadeSec = 0.3f;
	public float FadeAlphaMax = 1.0f;
	
	private enum eState{
		Stop = 0,
		Doing,
	}
	
	private eState m_State = eState.Stop;
	/// <summary>
	/// -1 moves toward clear and +1 toward covered; the value is flipped when a fade ends.
	/// </summary>
	private int m_FadeDir = -1;
	
	private float m_Alpha = 0;
	public float alpha{ get{ return m_Alpha; } }
	
	private float m_CntSec = 0.0f;
	private int m_CamMask_Fader = 0;
	private int m_CamMask_Back = 0;
	
	
	/// <summary>
	/// This fixed angle, not the camera's own field of view, sizes the quad for perspective
	/// cameras.
	/// </summary>
	private static float m_FovYMax = 70.0f;
	private static List<CameraFader> all_faders = new List<CameraFader>();
	
	public static void DisableFaderForCamera(Camera cam)
	{
		foreach(CameraFader fader in all_faders)
		{
			if(fader.TargetCam == cam) fader.enabled = false;
		}
	}
	
	public static Camera GetFadingCamera()
	{
		foreach(CameraFader fader in all_faders)
		{
			if(fader.enabled && fader.TargetCam != null)
			{
				return fader.TargetCam;
			}
		}
		return null;
	}
	
	//カメラをフェードインさせます
	public void StartFadeIn()
	{
		m_Alpha = 1.0f;
		m_FadeDir = -1;
		m_State = eState.Doing;
	}
	
	//カメラをフェードアウトさせます
	public void StartFadeOut()
	{
		m_Alpha = 0.0f;
		m_FadeDir = 1;
		m_State = eState.Doing;
	}
	
	//フェードを何もせずに完全に覆った状態で止めます
	public void SetOut()
	{
		m_Alpha = 1.0f;
		SetMeshAlpha( m_MeshMat , m_Alpha );
		m_State = eState.Stop;
	}
	
	//フェードを何もせずにそして完全に消去します
	public void Clear()
	{
		m_Alpha = 0.0f;
		SetMeshAlpha( m_MeshMat , m_Alpha );
		m_State = eState.Stop;
	}
	
	//初期化時のみ使用する完全に消す関数
	public void InitClear()
	{
		SetMeshAlpha( m_MeshMat , m_Alpha );
	}
	
	/// <summary>
	/// True whenever no timed fade is running, including after SetOut or Clear.
	/// </summary>
	public bool CheckFadeEnd(){ return( m_State == eState.Stop ); }
	
	
	void Awake()
	{
		all_faders.Add(this);
	}
	
	void OnDestroy()
	{
		all_faders.Remove(this);
	}
	
	void Start()
	{
		CreateMesh();
		UpdateMesh();
		InitClear();
		//ほかのカメラに写りこまないようにレイヤーをFaderにしておく
		int layer_number = LayerMask.NameToLayer( "FADER" );
		gameObject.layer = layer_number;
		m_CamMask_Fader = 1 << layer_number;
		// Saves the mask before FADER is added; Update rebuilds the mask from this saved value.
		m_CamMask_Back = TargetCam.cullingMask;
		TargetCam.cullingMask |= m_CamMask_Fader;
	}
	
	void Update()
	{
		//完全に起動する際はレイヤーを変更しておく
		if( TargetCam != null && ( m_State == eState.Stop ) && ( 1.0f <= m_Alpha ) && ( TargetCam.cullingMask != m_CamMask_Fader ) )
		{
			m_CamMask_Back = TargetCam.cullingMask;
			TargetCam.cullingMask = m_CamMask_Fader;
		}

		switch (m_State)
		{
			case eState.Stop:
				break;
			case eState.Doing:
				// With FadeSec 0.3 and 0.15 s elapsed, Alp is 0.5; a fade-in inverts it to 0.5,
				// and m_Alpha becomes 0.5 * FadeAlphaMax.
				float Alp = m_CntSec / FadeSec;
				Alp = Mathf.Clamp01(Alp);
				if( m_FadeDir < 0 )
				{
					Alp = 1.0f - Alp;
				}
				m_Alpha = Alp * FadeAlphaMax;
				
				SetMeshAlpha( m_MeshMat , m_Alpha );
				
				bool StateEnd = false;
				//フェードインの終了条件
				if( m_FadeDir < 0 && Alp <= 0.0f )
				{
					StateEnd = true;
				}
				//フェードアウトの終了条件
				else if( m_FadeDir > 0 && Alp >= 1.0f )
				{
					StateEnd = true;
				}
				
				// Resetting the counter makes the next fade start from 0 s.
				if( StateEnd )
				{
					m_State = eState.Stop;
					m_CntSec = 0.0f;
					m_FadeDir *= -1;
				}

				// Time is added after the alpha is computed, so the first frame of a fade uses the
				// elapsed count as it stood.
				m_CntSec += Time.deltaTime;
				break;
		}
		
		//レンダリングの負荷軽減で処理は追加
		if( TargetCam != null )
		{
			if( m_Alpha <= 0.0f )
			{
				if( ( TargetCam.cullingMask & m_CamMask_Fader ) != 0 )
				{
					// Fully clear: FADER is removed and the saved layers return.
					TargetCam.cullingMask = m_CamMask_Back & ~m_CamMask_Fader;
				}
			}
			else if( m_Alpha < 1.0f )
			{
				// Partly covered: the saved layers are drawn together with the quad.
				int mask = m_CamMask_Back | m_CamMask_Fader;
				if( TargetCam.cullingMask != mask )
				{
					TargetCam.cullingMask = mask;
				}
			}
		}
	}
	
	private void SetMeshAlpha( Material mat , float alpha )
	{
		if( mat == null )
		{
			return;
		}
		
		Color Col = mat.color;
		// Only the alpha channel changes; the color stays as set by CreateMesh or ChangeFadeColor.
		Col.a = m_Alpha;
		mat.color = Col;
	}
	
	//吸収する色を変更する際に呼び出す関数
	public void ChangeFadeColor()
	{
		// This also resets the alpha to FadeColor's own alpha until the next SetMeshAlpha call.
		m_MeshMat.color = FadeColor;
	}
	
	private void CreateMesh()
	{
		// With a near plane of 0.3 and drawDepth 0.05, the quad sits 0.35 in front of the camera.
		float target_depth = TargetCam.nearClipPlane + drawDepth;
		
		m_Mesh = new Mesh();
		m_MeshMat = new Material( Shader.Find( "Mobile/Transparent/Vertex Color" ) );
		m_MeshMat.color = FadeColor;
		
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
		GetComponent<MeshFilter>().mesh = m_Mesh;
		GetComponent<MeshRenderer>().material = m_MeshMat;
		
		//親とローカルポジションを同期する
		transform.parent = TargetCam.transform;
		transform.localPosition = new Vector3( 0.0f , 0.0f , target_depth );
		transform.localRotation = Quaternion.identity;
	}
	
	private void UpdateMesh()
	{
		float half_height = 0;
		float half_width = 0;
		
		if (TargetCam.orthographic)
		{
			// 平行投影の場合
			half_height = TargetCam.orthographicSize;
			half_width = TargetCam.aspect * half_height;
		}
		else
		{
			float target_depth = TargetCam.nearClipPlane + drawDepth;
			float fov_y = m_FovYMax * 0.75f * Mathf.Deg2Rad;
			
			// The angle is 70 * 0.75 = 52.5 degrees, used as a half-angle, so the half height is
			// about depth * 1.303.
			half_height = target_depth * Mathf.Tan(fov_y);
			half_width = TargetCam.aspect * half_height;
		}
		
		// Each edge is pushed out 10% so the quad more than covers the view.
		float right = half_width * 1.10f;
		float left = -half_width * 1.10f;
		float top = half_height*1.10f;
		float bottom = -half_height*1.10f;
		
		m_Mesh.Clear();
		// カメラバウンドのサイズ
		m_Mesh.vertices = new Vector3[] {
			new Vector3(left, bottom , 0),
			new Vector3(left, top ,    0),
			new Vector3(right, top ,   0),
			new Vector3(right, bottom, 0)
		};
		// Two triangles, 0-1-2 and 0-2-3, make up the quad.
		m_Mesh.triangles = new int[] { 0 , 1 , 2, 0 , 2 , 3 };
		m_Mesh.uv = new Vector2[] {
			new Vector2 (0 , 0), 
			new Vector2 (0 , 1),
			new Vector2 (1 , 0),
			new Vector2 (1 , 1)
		};
	}
}
