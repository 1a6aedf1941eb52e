/*
 * Shows the post-quest praise window. It builds a layout from a prefab, writes a message from a
 * PraiseResult, and steps through a per-frame state machine: Off, Start, Appear, Disp, Disappear,
 * then Off again, with one named animation for opening, looping and closing. Callers run
 * Initialize once, then SetVal, then SetOpen, and poll CheckEnd until the mode is back to Off.
 * SetVal must come before SetOpen because the message and gages read its data. While the mode is
 * Appear or Disp, Update also drives the experience and HP gages. They move in timed stages
 * through exp_list when cost dropped or the level is capped, and in one move to buddy_exp
 * otherwise.
 */
using UnityEngine;

/// <summary>
/// リザルトのお気に入り・中 表示
/// </summary>
public class ResultWindow_Praise : MonoBehaviour
{
	/// <summary>
	/// Written by SetVal and read by UpdateText and UpdateGage; SetVal rewrites its favorite_rank
	/// in place when it is out of range.
	/// </summary>
	private PraiseResult	m_PraiseResult;
	private ActionPointGage	m_Gage;
	private ActionPointGage	m_GageHP;
	
	//インスタンス
	private GameObject m_Layout;
	private GameObject m_Logo;
	private GameObject m_Logo2;
	private Animation m_Animation;
	private tk2dTextMesh m_TextMesh;
	
	//状態遷移
	private eMode			m_Mode = eMode.Off;
	private enum eMode
	{
		Off,
		Start,
		Appear,
		Disp,
		Disappear,
	}
	
	/// <summary>
	/// Countdown in seconds for the automatic close in Exec_Disp; set to 0.5 when the loop
	/// animation starts.
	/// </summary>
	private float	m_CntFlt;		//汎用カウンタ
	/// <summary>
	/// Seconds left before the next gage stage; a stage runs on the frame this reaches zero or
	/// below, so on a fresh instance the first stage runs on the first call.
	/// </summary>
	private float	m_GageCntFlt;
	/// <summary>
	/// 0 walks exp_list, 1 applies the final party values, and 2 matches no case, so the staged
	/// gage work is finished.
	/// </summary>
	private int		m_GageStep;
	/// <summary>
	/// Running total passed as the third argument of the staged SetTgtVal calls; each stage adds
	/// its exp_max minus its starting value.
	/// </summary>
	private int		m_GageValSubCorrect;
	
	//コメント取得用
	private string[]	ResultText_Food = {
		AllText.GetString( AllText.QuestFoodResultMinusMinus ),
		AllText.GetString( AllText.QuestFoodResultMinus ),
		AllText.GetString( AllText.QuestFoodResultZero ),
		AllText.GetString( AllText.QuestFoodResultPlus ),
		AllText.GetString( AllText.QuestFoodResultPlusPlus ),
	};
	private string[]	ResultText_GoodJob = {
		AllText.GetString( AllText.QuestFoodGoodJob ),
	};
	/// <summary>
	/// True when cost fell or the level is capped; it selects the staged gage path and turns off
	/// the automatic close in Exec_Disp.
	/// </summary>
	private bool		m_CostDown;
	private bool		m_GoodJob;
	private Vector3		m_orgpos;
	private float		m_OffSetY = 200;
			
	/// <summary>
	/// Next index into exp_list for gage step 0.
	/// </summary>
	private int			m_ExpListIdx;
	
	//アニメーションタイプ
	private enum eAnim
	{
		Start = 0,
		Loop = 1,
		Close = 2,
	};
	/// <summary>
	/// Indexed by eAnim: GoodJob01 plays on open, GoodJob02 while shown, GoodJob03 on exit.
	/// </summary>
	private string[]	AnimNameTbl =
	{
		"GoodJob01",
		"GoodJob02",
		"GoodJob03",
	};
	
	
	//許可フラグ（タイミングによって返事しなかったりするので制御）
	public bool EnableFlag_Input { 	set{	m_EnableInput = value;}	}
	private bool m_EnableInput = true;
	
	//処理
	public bool Initialize (GameObject prefab)
	{	
		if (prefab == null)
		{
			return false;
		}
		
		// The clone is parented under this object at its local origin and stays hidden until
		// SetOpen.
		m_Layout =  Instantiate(prefab) as GameObject;
		if (m_Layout == null)
		{
			return false;
		}
		m_Layout.transform.parent = transform;
		m_Layout.transform.localPosition = new Vector3(0, 0, 0);
		
		m_Animation = m_Layout.GetComponent<Animation>();
		
		m_Logo = CommonFunc.SearchChild(m_Layout, "Logo_GoodJob");
		m_Logo2 = CommonFunc.SearchChild(m_Layout, "Logo_GoodJob2");
		m_TextMesh = TansakuUtil.SearchChildTextMesh(m_Layout, "Text_01");
		
		CommonFunc.SetActive(m_Layout, false);
		
		return true;
	}
	
	//処理
	public void SetVal (PraiseResult praiseResult, ActionPointGage gage, ActionPointGage gage_hp )
	{
		m_Gage = gage;
		m_GageHP = gage_hp;
		m_PraiseResult = praiseResult;
		
		// Out-of-range ranks fall back to 0 so UpdateText can index ResultText_Food; with five
		// entries, a rank of 5 or -1 becomes 0.
		if( m_PraiseResult.favorite_rank < 0 )
		{
			m_PraiseResult.favorite_rank = 0;
		}
		if( m_PraiseResult.favorite_rank >= ResultText_Food.Length)
		{
			m_PraiseResult.favorite_rank = 0;
		}
		
		// Resetting these lets the same window run again for another result.
		m_GageStep = 0;
		m_ExpListIdx = 0;
		
		m_GageValSubCorrect = 0;
		
		m_CostDown = ( ( m_PraiseResult.cost_new < m_PraiseResult.cost_old ) || ( m_PraiseResult.level_max ) );
	}
	
	/// -------------------------------------------------
	/// <summary>
	/// 表示
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	/// -------------------------------------------------
	public bool SetOpen( bool goodJob = true )
	{
		// Only an idle window opens; a call while it is showing returns false and changes nothing.
		if( m_Mode != eMode.Off )
		{
			return false;
		}

		if( m_Layout == null || m_TextMesh == null || m_Animation == null)
		{
			Util.Log("inst is null");
			return false;
		}
		
		m_GoodJob = goodJob;
		CommonFunc.SetActive(m_Layout, true);
		
		if(m_Logo!=null)
		{
			CommonFunc.SetActive(m_Logo, m_GoodJob);
		}
		if(m_Logo2!=null)
		{
			CommonFunc.SetActive(m_Logo2, m_GoodJob);
		}
		
		// The text stays hidden until the Start animation ends in Exec_Appear.
		CommonFunc.SetActive(m_TextMesh.gameObject, false);
		
		// The position is saved before the layout is raised by m_OffSetY, and Update restores it
		// on the first Appear frame.
		Vector3 pos = m_Layout.transform.localPosition;
		m_orgpos = pos;
		pos.y += m_OffSetY;
		m_Layout.transform.localPosition = pos;
		
		//モード変更
		m_Mode = eMode.Start;
		
		return true;
	}

	/// -------------------------------------------------
	/// <summary>
	/// 終了チェック
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	/// -------------------------------------------------
	public bool CheckEnd()
	{
		return (m_Mode == eMode.Off);
	}
	
	/// -------------------------------------------------
	/// <summary>
	/// 更新
	/// </summary>
	/// -------------------------------------------------
	void Update ()
	{
	 	if (m_Layout == null)
		{
			return;
		}

		switch (m_Mode)
		{
		case eMode.Off:
			break;
		case eMode.Start: //開幕
			SetAnimStart();
			break;
		case eMode.Appear: //開幕演出
			m_Layout.transform.localPosition = m_orgpos;
			Exec_Appear();
			break;
		case eMode.Disp: //表示中
			Exec_Disp();
			break;
		case eMode.Disappear: //退場
			Exec_Disappear();
			break;
			
		}
		// Checked after the switch, so the frame where SetAnimStart moves to Appear already
		// advances the gage, but the frame where Disp moves to Disappear does not.
		if( m_Mode == eMode.Appear || m_Mode == eMode.Disp )
		{
			UpdateGage( m_CostDown );
		}
	}
	
	private void SetAnimStart()
	{
		UpdateText();
		m_Animation.Play(AnimNameTbl[(int)eAnim.Start]);
		m_Mode = eMode.Appear;
	}
	
	private void Exec_Appear()
	{
		// Waits until GoodJob01 stops; Sample applies the loop's first pose on this frame instead
		// of the next.
		if (!m_Animation.IsPlaying(AnimNameTbl[(int)eAnim.Start]))
		{
			CommonFunc.SetActive(m_TextMesh.gameObject, true);
			
			m_Animation.Play(AnimNameTbl[(int)eAnim.Loop]);
			m_Animation.Sample();
			
			if(m_Logo!=null)
			{
				CommonFunc.SetActive(m_Logo, m_GoodJob);
			}
			if(m_Logo2!=null)
			{
				CommonFunc.SetActive(m_Logo2, m_GoodJob);
			}	
			
			m_CntFlt = 0.5f;
			
			//モード変更
			m_Mode = eMode.Disp;
		}
	}
	
	private void Exec_Disp()
	{
		// Only a good-job window with no cost change closes by itself. The counter is tested
		// before it is reduced, so from 0.5 at 60 frames per second it switches after about 31
		// frames.
		if(m_GoodJob && !m_CostDown)
		{
			if( m_CntFlt <= 0)
			{
				//モード変更
				m_Mode = eMode.Disappear;
			}
			m_CntFlt -= Time.deltaTime;
		}
		
		// A click while input is enabled closes at once, even in the middle of the countdown.
		if (GameInput.GetMouseButtonDown (0, GameInput.Layer.GAME)&& m_EnableInput)
		{
			if(m_Logo!=null)
			{
				CommonFunc.SetActive(m_Logo, m_GoodJob);
			}
			if(m_Logo2!=null)
			{
				CommonFunc.SetActive(m_Logo2, m_GoodJob);
			}
			m_Mode = eMode.Disappear;
		}
		
		// Both close paths meet here, so the Close animation starts on the same frame the mode
		// changes.
		if (m_Mode == eMode.Disappear)
		{
			m_Animation.Play(AnimNameTbl[(int)eAnim.Close]);
			m_Animation.Sample();
		}
	}
	private void Exec_Disappear()
	{
		if (!m_Animation.IsPlaying(AnimNameTbl[(int)eAnim.Close]))
		{
			m_Animation.Stop();
			
			CommonFunc.SetActive(m_Layout, false);
			//モード変更
			m_Mode = eMode.Off;
		}
	}
	
	//テキストの更新
	private void UpdateText()
	{
		string	message = string.Empty;
		int exp_new			= m_PraiseResult.exp_new;
		int exp_old			= m_PraiseResult.exp_old;
		int cost_new		= m_PraiseResult.cost_new;
		int cost_old		= m_PraiseResult.cost_old;
		int recv_per		= m_PraiseResult.recv_per;
		int favorite_rank	= m_PraiseResult.favorite_rank;
		bool level_max		= m_PraiseResult.level_max;
		
		//よくできました
		if( m_GoodJob )
		{
			message = ResultText_GoodJob[0];
		}
		else
		{
			//好みのコメント
			message = ResultText_Food[favorite_rank];
		}

		//脅威度上昇
		if( cost_new == cost_old && exp_new > exp_old )
		{
			// Gained experience is reported only when cost stayed the same; for example, 40 to 55
			// reports 15.
			int up_exp = exp_new - exp_old;
			message = message + "\n" + string.Format( AllText.GetString(AllText.QuestFoodUpBuddyExp), up_exp );
		}

		//コストアップ
		if( cost_new < cost_old )
		{
			message = message + "\n" + AllText.GetString(AllText.QuestFoodUpBuddyExpMax);
			// In this branch cost_new is below cost_old; old 12 and new 10 give -2, and the down
			// text receives 2 and 10.
			int value = cost_new - cost_old;
			
			if( value > 0 )
			{
				message = message + "\n" + string.Format( AllText.GetString(AllText.QuestFoodCostUp), value, cost_new );
			}
			else
			{
				message = message + "\n" + string.Format( AllText.GetString(AllText.QuestFoodCostDown), -value, cost_new );
			}
			
			if( level_max )
			{
				message = message + "\n" + AllText.GetString(AllText.QuestFoodCostLimit);
			}
		}
		//HP回復量
		else if( level_max )
		{
			// This branch adds the HP recovery line after the comment and experience lines when
			// only HP recovers at the level cap.
			message = message + "\n" + string.Format( AllText.GetString(AllText.QuestFoodRecoverHp), recv_per );
		}
		
		TansakuUtil.ChangeTextMeshText(m_TextMesh, message);
	}
	
	/// <summary>
	/// ゲージの更新
	/// </summary>
	/// <param name="levelUp">
	/// A <see cref="System.Boolean"/>
	/// </param>
	private void UpdateGage( bool levelUp )
	{
		// Without an experience gage nothing runs; the HP gage is touched only in step 1.
		if( m_Gage == null )
		{
			return;
		}
		
		if( levelUp )
		{
			m_GageCntFlt -= Time.deltaTime;
			if( m_GageCntFlt <= 0)
			{
				switch( m_GageStep )
				{
				case 0:
					{
						int num = m_PraiseResult.exp_list.Length;
						
						if( m_ExpListIdx < num )
						{
							int exp_max = m_PraiseResult.exp_list[m_ExpListIdx];
							// Keeps the amount above the current maximum, so a full gage (Val
							// equal to ValMax) starts the next stage from 0.
							int exp_val = (int)m_Gage.Val  % (int)m_Gage.ValMax;

							m_Gage.ValMax = exp_max;
							m_Gage.Val = exp_val;
							// Animates to the new maximum over 0.4, and the next stage waits 1.6.
							m_Gage.SetTgtVal( m_Gage.ValMax, 0.4f, m_GageValSubCorrect );
							
							// Example: ValMax 100, Val 100 and exp_list[0] 150 give exp_val 0, a
							// new maximum of 150, and add 150 to the correction.
							m_GageValSubCorrect += (exp_max - exp_val);

							m_GageCntFlt = 1.6f;
							m_ExpListIdx++;
						}
						// This is a separate check, so an empty exp_list moves straight to step 1
						// on the first stage.
						if( m_ExpListIdx >= num )
						{
							m_GageStep++;
						}
						
						break;
					}
				case 1:
					//レベルアップ
					{
						// The final state comes from the party status; the gage refills from 0
						// toward buddy_exp out of next_level_exp.
						int exp = UserStatus.gameInfo.PartyStatus.buddy_exp;
						int exp_max = UserStatus.gameInfo.PartyStatus.next_level_exp;
						int hp_val = UserStatus.gameInfo.PartyStatus.now.HP;
				
						m_Gage.ValMax = exp_max;
						m_Gage.Val = 0;
						m_Gage.SetTgtVal(exp, 0.4f, m_GageValSubCorrect );
						
						// The HP gage moves to the party's current HP only when the recovery
						// percentage is positive.
						if( m_PraiseResult.recv_per > 0 )
						{
							m_GageHP.SetTgtVal(hp_val, 0.4f, m_GageValSubCorrect);
						}
						
						m_GageStep++;
						break;
					}
				}
			}
		}
		//コスト据え置き
		else if( m_GageStep == 0 )
		{
			// Runs once per SetVal because the step is raised right after; the gage moves from
			// where it stands to buddy_exp.
			int exp = UserStatus.gameInfo.PartyStatus.buddy_exp;

			// バトルとかでないのでゲージ補正値はなし
			m_Gage.SetTgtVal(exp, 0.4f, 0 );
			m_GageStep++;
		}
	}
}
