/*
 * Covers the parts of the screen outside a base design size (320x480 unless SetBase changes it)
 * with black bars and offers static aspect helpers for cameras. GetToDefaultRate divides the base
 * height-to-width ratio by the screen's: above 1 the screen is wider than the base and OnGUI draws
 * bars at the left and right; below 1 it is taller and, with EnableVerticalAdj, bars go at the top
 * and bottom. An instance with stay set becomes a single persistent instance that survives scene
 * loads. CalcAspect and CalcFOV turn the same ratio into a viewport rect or a widened field of
 * view.
 */
using UnityEngine;

public class Blind : MonoBehaviour
{
	public bool stay;
	public Texture black_tex;
	public int gui_level = 0;
		
	public static bool	EnableVerticalAdj		= true;
	
	public const float	BASE_WIDTH			= 320;
	public const float	BASE_HEIGHT			= 480;
	public const float	IPHONE5_WIDTH		= 640;
	public const float	IPHONE5_HEIGHT		= 1136;
	public const float	YABAGE_WIDTH	    = 760;
	public const float	YABAGE_HEIGHT	    = 570;
		
	/// <summary>
	/// Set only by Awake on an instance with stay set.
	/// </summary>
	public static Blind	instance = null;
	private static float	base_width	= BASE_WIDTH;
	private static float	base_height	= BASE_HEIGHT;
		
	private Rect			m_UV;
	
	public static float GetBlindWidth()
	{
		float yure = GetToDefaultRate();
		// For 768x1024 the rate is 1.333 vs 1.5, i.e. 1.125; the content is 768 / 1.125 = 682.7
		// wide, so each side bar is 42.7.
		float offset = Screen.width - ( Screen.width / yure );
		
		return offset * 0.5f;
	}
	
	public static float GetBlindHeight()
	{
		float yure = GetToDefaultRate();
		
		float tate_offset = Screen.height * ( 1 - yure ) * 0.5f;
		// Clamped to 0 for screens wider than the base, where the rate exceeds 1.
		return Mathf.Max(0.0f,tate_offset);
	}
	
	public static float GetToDefaultRate()
	{
		// For 640x1136 this gives 1.5 / 1.775 = 0.845.
		float aspect = Blind.base_height / Blind.base_width;
		float aspect_now = ((float)Screen.height / (float)Screen.width);
		
		return aspect / aspect_now;
	}
	 
	private void Awake()
	{
		m_UV = new Rect(0,0,1,1);
		
		//初期化時に壊さない場合の処理
		if( stay )
		{
			// A later instance with stay set destroys itself, so only the first one persists.
			if( ( instance == null ) )
			{
				instance = this.gameObject.GetComponent<Blind>();
				DontDestroyOnLoad( this.gameObject );
			}
			else
			{
				Destroy( this.gameObject );
			}
		}

	}

	private void Start()
	{

	}

	private void Update()
	{
	}

	private void OnGUI()
	{
		GUI.depth = gui_level;
		
		// GUI DescAppear Check 
		if( Event.current.type.Equals( EventType.Repaint ) )
		{
			// Drawing runs only on Repaint, because OnGUI is called for other events too.
			float yure 	= GetBlindWidth();
			// Each side bar is 4 px wider and shifted 2 px outward, so it extends 2 px past both
			// the screen edge and the content edge.
			float add_x = 4.0f;
			
			Rect blind_rect_l = new Rect( -add_x*0.5f , 0 , yure + add_x, Screen.height );
			Rect blind_rect_r = new Rect( Screen.width - yure - add_x*0.5f , 0 , yure + add_x, Screen.height );
			
			if( 0 < yure )
			{
				// The UV span is the rect size divided by 100, i.e. 0.01 per pixel.
				m_UV.Set( 0, 0, blind_rect_l.width/100.0f, blind_rect_l.height/100.0f );
				Graphics.DrawTexture(blind_rect_l,black_tex,m_UV,0,0,0,0);

				Graphics.DrawTexture(blind_rect_r,black_tex,m_UV,0,0,0,0);
			}

			if( EnableVerticalAdj )
			{
				//横に長い画面に縦をあわせた際に使用
				float blind_rate = GetToDefaultRate();
				// Only screens taller than the base get top and bottom bars: at 640x1136 the rate
				// is 0.845 and each bar is 88 px.
				if( blind_rate < 1.0f )
				{
					float target_height = ((float)Screen.height) * ( 1.0f - blind_rate ) * 0.5f;
					
					Rect blind_rect_down = new Rect( 0 , 0 , Screen.width , target_height + 0.5f );
					m_UV.Set( 0, 0, blind_rect_down.width/100.0f, blind_rect_down.height/100.0f );
					Graphics.DrawTexture(blind_rect_down,black_tex,m_UV,0,0,0,0);
					
					// The second bar starts below the content: 1136 * 0.845 + 88 - 0.5 = 1047.5;
					// the extra 0.5 on each bar overlaps the content edge.
					blind_rect_down.y = ((float)Screen.height) * blind_rate + target_height - 0.5f;
					Graphics.DrawTexture(blind_rect_down,black_tex,m_UV,0,0,0,0);
				}
			}
		}
	}
	
	
	public static void SetBase(float w, float h)
	{
		base_width = w;
		base_height = h;
	}

	public static Rect CalcAspect()
	{
		// For 640x1136, 0.563 / 0.667 = 0.845, giving a rect with y 0.0775 and height 0.845; for
		// 768x1024, 1.125 gives width 0.889 and x 0.0556.
		float baseAspect = base_width / base_height;
		float aspect = (float)Screen.width / (float)Screen.height;
		float yure = aspect / baseAspect;
		
		Rect ret = new Rect( 0f, 0f, 1f, 1f );
		
		// going on visible area is narrower
		if( 1f > yure )
		{
			ret.x = 0f;
			ret.y = (1f - yure)/2f;
			ret.width = 1f;
			ret.height = yure;
		}
		// going on visible area is wider
		else
		{
			float inverse = 1f / yure;
			ret.x = (1f - inverse) / 2f;
			ret.y = 0f;
			ret.width = inverse;
			ret.height = 1f;
		}
		
		return ret;
	}

	public static float CalcFOV(float fov)
	{
		// This is the inverse of GetToDefaultRate; at 640x1136 it is 1.183, so a 60-degree FOV has
		// its half-angle tangent grow from 0.577 to 0.683, giving about 68.7 degrees.
		float yure = (float)Screen.height / (float)Screen.width / (base_height / base_width);
		return 2f * Mathf.Atan(Mathf.Tan(fov * Mathf.Deg2Rad * 0.5f) * yure) * Mathf.Rad2Deg;
	}
}
