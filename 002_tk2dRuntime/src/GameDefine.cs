/*
 * Holds a lazily created singleton with frame timing, measured from Time.time against a fixed 30
 * FPS frame length, and two xorshift generators. The battle generator is seeded through
 * BattleSRand, while the common one is seeded from the clock. ElapsedFrame and FrameScale change
 * only when TimeUpdate is called, so it must run once per frame.
 */
using UnityEngine;

public class XorShift
{
	private uint w = 0;
	private uint x = 0;
	private uint y = 0;
	private uint z = 0;
	
	public XorShift(){
	}
	
	public void SRand(uint Seed)
	{	
		w = Seed;
		// Swaps the 16-bit halves of the seed, then derives y and z from it, so the seed spreads
		// over all four state words.
		x = (Seed << 16) + (Seed >> 16);
		y = w + x;
		z = x ^ y;
	}
	
	public uint Rand()
	{	
		uint t = x ^ (x << 11);
		x = y;
		y = z;
		z = w;
		// One xorshift step: the state words shift down by one, and the new w is both stored and
		// returned.
		return w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
	}
}

public class GameDefine
{
	private static GameDefine instance = null;
	
	private float	m_Frame;		// 一フレーム長
	private float	m_OldTime;		// 前回のフレーム時間
	private float	m_NowTime;		// 現在のフレーム時間
	private float	m_ElapsedTime;	// 前回のフレーム時間と今回のフレーム時間の差
	private float	m_ElapsedFrame;	// 一フレームで必要な処理頻度 fpsを必須で使用したい場合はこれを使用する(旧Time.deltaTime)
	private float	m_FrameScale;	// Gameがめちゃくちゃ重くても、フレーム数が落ちてくるだけだから、気にせぬこと. とりあえず、それで1.0倍速にしてやれば解決します.
	
	XorShift m_BattleRnd;
	XorShift m_CommonRnd;
	
	// コンストラクタ
	private GameDefine()
	{
		m_Frame = 1.0f / FPS;
		
		m_BattleRnd = new XorShift();
		m_CommonRnd = new XorShift();
		
		// The uint cast keeps only the low 32 bits of Ticks.
		m_CommonRnd.SRand((uint)System.DateTime.Now.Ticks);
	}
	
	public static GameDefine Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameDefine();
			}
			return instance;
		}
	}
	// static
	public static int FPS
	{
		get
		{
			return 30;
		}
	}
	// static
	public static float FrameLen
	{
		get
		{
			return Instance.m_Frame;
		}
	}
	// static
	public static float ElapsedFrame
	{
		get
		{
			return Instance.m_ElapsedFrame;
		}
	}
	// static
	public static float FrameScale
	{
		get
		{
			return Instance.m_FrameScale;
		}
	}
	
	public void TimeUpdate()
	{
		// An m_OldTime of 0 marks the first call, which gives an elapsed time of 0. Later, 0.05 s
		// elapsed gives 0.05 / (1/30) = 1.5 frames and a FrameScale of about 0.667.
		if(m_OldTime == 0)
		{ // 初回だけの特殊作法(void Start()で引っ掛けても細かいチェックを行っていないのでNG)
			m_OldTime = Time.time;
		}
		else
		{
			m_OldTime = m_NowTime;
		}
		m_NowTime = Time.time;
		
		m_ElapsedTime = m_NowTime - m_OldTime;
		m_ElapsedFrame = m_ElapsedTime / FrameLen;
		// When no time has elapsed, the division is skipped and the previous FrameScale is kept.
		if(m_ElapsedFrame != 0)
		{
			m_FrameScale = 1.0f / m_ElapsedFrame;
		}
	}

	public void BattleSRand(uint Seed)
	{
		m_BattleRnd.SRand(Seed);
	}
	// static
	public static uint BattleRand
	{
		get
		{
			return Instance.m_BattleRnd.Rand();
		}
	}
	// static
	public static uint CommonRand
	{
		get
		{
			return Instance.m_CommonRnd.Rand();
		}
	}
}
