/*
 * Shows a level-up window for each sub monster in turn. For each positive entry of the array
 * passed to SetStart, it fills a name, a level line and a newly built info card. It then plays a
 * move-in animation, the level-up open, loop and close animations, and a move-out animation.
 * Update runs this as a per-frame state machine: Init, In, Appear, Disp, Disappear, Out, and back
 * to Init with the next index. When no positive entries remain, it hides the layout and returns to
 * Off. Initialize must succeed before SetStart, and callers poll CheckEnd to learn when every
 * entry is done.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// リザルトのサブモンスターのレベル
/// </summary>
public class ResultWindow_SubLevelUp : MonoBehaviour
{
	/// <summary>
	/// Both prefabs are kept for CreateMonsterInfoCard, which builds a new card for each shown
	/// entry.
	/// </summary>
	private MonsterPortrait	m_Prefab_Portrait;
	private GameObject		m_PrefabGUI_MonsterSlot;
	
	//インスタンス
	private GameObject m_Layout;
	private GameObject m_ResultWinBG01;
	/// <summary>
	/// The level-up animation is on the ResultWindowBG01 child; m_AnimMove is on the layout root
	/// and carries the slide in and out.
	/// </summary>
	private Animation m_AnimLevelUp;
	private Animation m_AnimMove;
	/// <summary>
	/// Transform of the MonsterSlot1 placeholder; each new card copies its position and scale even
	/// after the placeholder is hidden.
	/// </summary>
	private Transform m_CardTrans;
	private MonsterInfoCard m_MonsCard;
	private tk2dTextMesh m_TextMesh_Text;
	private tk2dTextMesh m_TextMesh_Name;
	
	//状態遷移
	private eMode			m_Mode = eMode.Off;
	private enum eMode
	{
		Off,
		Init,
		In,
		Appear,
		Disp,
		Disappear,
		Out,
	}
	
	/// <summary>
	/// Index of the entry being shown; Exec_Init also uses it to choose the sub slot.
	/// </summary>
	private int	m_DispIdx;
	private int[] m_LvUpArary;
	private Vector3		m_orgpos;
	/// <summary>
	/// Lift applied to the background in Exec_In and undone in Exec_Appear.
	/// </summary>
	private float		m_OffSetY = 200;
	
	//アニメーションタイプ
	private enum eAnim
	{
		Start = 0,
		Loop = 1,
		Close = 2,
	}
	private enum eAnimMove
	{
		In = 0,
		Out = 1,
	}
	
	private string[]	AnimNameTblMove =
	{
		"Result_SubMon_LevelUP01",
		"Result_SubMon_LevelUP02",
	};
	private string[]	AnimNameTblLevel =
	{
		"LevelUp01",
		"LevelUp02",
		"LevelUp03",
	};
	
	//許可フラグ（タイミングによって返事しなかったりするので制御）
	public bool EnableFlag_Input { 	set{	m_EnableInput = value;}	}
	private bool m_EnableInput = true;
	
	//処理
	public bool Initialize (GameObject prefab, GameObject prefabGui_MonsterSlot, MonsterPortrait prefab_Portrait )
	{	
		// All three prefabs are required, and the two prefabs are stored only after this check
		// passes.
		if (prefab == null || prefabGui_MonsterSlot == null || prefab_Portrait == null)
		{
			return false;
		}
		
		m_PrefabGUI_MonsterSlot = prefabGui_MonsterSlot;
		m_Prefab_Portrait = prefab_Portrait;
		
		m_Layout =  Instantiate(prefab) as GameObject;
		if (m_Layout == null)
		{
			return false;
		}
		m_Layout.transform.parent = transform;
		
		
		m_AnimMove = m_Layout.GetComponent<Animation>();
		
		// The level-up animation lives on this child, so Initialize fails without it.
		GameObject animObj = CommonFunc.SearchChild(m_Layout, "ResultWindowBG01");
		if (animObj == null)
		{
			Util.Log("animation game obj is null");
			return false;
		}
		
		m_ResultWinBG01 = animObj;
		m_AnimLevelUp = animObj.GetComponent<Animation>();

		CommonFunc.SetActive(m_ResultWinBG01, false);
		
		m_TextMesh_Text = TansakuUtil.SearchChildTextMesh(m_Layout, "Text_01");
		m_TextMesh_Name = TansakuUtil.SearchChildTextMesh(m_Layout, "Text_MonsterName");
		
		m_CardTrans = CommonFunc.SearchChild(m_Layout, "MonsterSlot1").transform;
		
		CommonFunc.SetActive(m_Layout, false);
		
		return true;
	}
	
	/// -------------------------------------------------
	/// <summary>
	/// 開放処理
	/// </summary>
	/// -------------------------------------------------
	public void OnDestroy()
	{
		// Destroys the layout instantiated in Initialize and clears the reference.
		if (m_Layout != null)
		{
			Destroy(m_Layout);
			m_Layout = null;
		}
	}
	
	/// -------------------------------------------------
	/// <summary>
	/// 処理
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	/// -------------------------------------------------
	public bool SetStart( int[] lvup_array )
	{
		//オフじゃないと処理できない
		if( m_Mode != eMode.Off )
		{
			return false;
		}
		
		if( lvup_array == null || m_Layout == null)
		{
			Util.Log("lv up info is null 0");
			return false;
		}

		if( m_TextMesh_Text == null || m_TextMesh_Name == null)
		{
			Util.Log("text mesh is null");
			return false;
		}

		if( m_AnimLevelUp == null)
		{
			Util.Log("inst is null 3");
			return false;
		}

		// Each run starts at index 0; Exec_Init skips entries that are zero or negative.
		m_DispIdx = 0;
		m_LvUpArary = lvup_array;

		CommonFunc.SetActive(m_Layout, true);
		CommonFunc.SetActive(m_ResultWinBG01, false);
	
		//モード変更
		m_Mode = eMode.Init;
		
		return true;
	}

	//終了チェック
	public bool CheckEnd()
	{
		return (m_Mode == eMode.Off);
	}
	
	private void Update ()
	{
	 	if (m_Layout == null)
		{
			return;
		}

		switch (m_Mode)
		{
		case eMode.Off:
			break;
		case eMode.Init: //アニメ開始
			Exec_Init();
			break;
		case eMode.In: //アニメ開始
			Exec_In();
			break;
		case eMode.Appear: //開幕演出
			Exec_Appear();
			break;
		case eMode.Disp: //表示中
			Exec_Disp();
			break;
		case eMode.Disappear: //退場
			Exec_Disappear();
			break;
		case eMode.Out:
			Exec_Out();
			break;
		}
	}
	
	private void Exec_Init()
	{
		// Example: with {0, 3} from index 0, entry 0 is skipped and index 1 is shown; with {0, 0}
		// the index reaches 2 and the window closes.
		for( int i=m_DispIdx; i<m_LvUpArary.Length; i++ )
		{
			if( m_LvUpArary[i] > 0 )
			{
				break;
			}
			//レベルアップしていないサブがいれば、表示スキップ
			m_DispIdx++;
		}
		
		if( m_DispIdx >= m_LvUpArary.Length )
		{
			CommonFunc.SetActive(m_Layout, false);
			m_Mode = eMode.Off;
			return;
		}
		
		//サブモンスターの、バトルテーブルのインデックス
		int sub_table_idx = QuestMonsterOwnID.Data.Sub_A;
		// Only index 1 maps to Sub_B; every other index reads Sub_A.
		if( m_DispIdx == 1 )
		{
			sub_table_idx = QuestMonsterOwnID.Data.Sub_B;
		}

		//レベル
		int level = 0;
		MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID( sub_table_idx );
		if( info != null )
		{
			level = info.level;
		}
		
		//レベル情報無し	battletbl直参照
		string name = string.Empty;
		// With no owned monster info, the name comes from battle data 0 and the level stays 0.
		if( info == null )
		{
			BattleCharaData data = BattleSetting.GetBattleData( 0 );
			name = MonsterTbl.Instance.GetMonsterName(data.m_MonsterID, data.m_HeadOPName, data.m_TailOPName ) + data.m_FusionOPName;
		}
		else
		{
			name = info.GetMonsterName();
		}
		TansakuUtil.ChangeTextMeshText( m_TextMesh_Name, name  );
		
		//レベル文字生成
		string text = CreateText( level );
		TansakuUtil.ChangeTextMeshText( m_TextMesh_Text, text );
		
		//サブモンスターの情報窓
		CreateMonsterInfoCard(info);

		//アニメーション始めからにする
		m_AnimMove.Stop();
		// Stopping before Play restarts the move-in from its first frame for each entry, and
		// Sample applies that frame at once.
		m_AnimMove.Play(AnimNameTblMove[(int)eAnimMove.In]);
		m_AnimMove.Sample();

		//モード変更
		m_Mode = eMode.In;
	}
	
	private void Exec_In()
	{
		//移動演出が終わったら開幕演出を始める
		if (!m_AnimMove.IsPlaying(AnimNameTblMove[(int)eAnimMove.In]))
		{
			CommonFunc.SetActive(m_ResultWinBG01, true);
			
			// The position is saved again on each entry before the lift, so the 200-unit offset
			// does not add up across entries.
			Vector3 pos = m_ResultWinBG01.transform.localPosition;
			m_orgpos = pos;
			pos.y += m_OffSetY;
			m_ResultWinBG01.transform.localPosition = pos;
			
			//開始アニメーション
			m_AnimLevelUp.Stop();
			m_AnimLevelUp.Play(AnimNameTblLevel[(int)eAnim.Start]);
			m_AnimLevelUp.Sample();

			//モード変更
			m_Mode = eMode.Appear;
		}
	}

	private void Exec_Appear()
	{
		// Reset on every Appear frame, so the lift lasts only until the first frame in this mode.
		m_ResultWinBG01.transform.localPosition = m_orgpos;
		
		if (!m_AnimLevelUp.IsPlaying(AnimNameTblLevel[(int)eAnim.Start]))
		{
			//ループモーション
			m_AnimLevelUp.Play(AnimNameTblLevel[(int)eAnim.Loop]);
			m_AnimLevelUp.Sample();
			
			// The sound plays once, when the loop starts.
			ResultSound.PlaySE( ResultSound.Se.LevelUp );
			
			//モード変更
			m_Mode = eMode.Disp;
		}
	}
	
	private void Exec_Disp()
	{
		//入力されたら次へ
		if (GameInput.GetMouseButtonDown (0, GameInput.Layer.GAME)&& m_EnableInput)
		{
			//閉幕演出
			m_AnimLevelUp.Play(AnimNameTblLevel[(int)eAnim.Close]);
			m_AnimLevelUp.Sample();
		
			//モード変更
			m_Mode = eMode.Disappear;
		}
	}
	
	private void Exec_Disappear()
	{
		if (!m_AnimLevelUp.IsPlaying(AnimNameTblLevel[(int)eAnim.Close]))
		{
			//退場
			m_AnimMove.Play(AnimNameTblMove[(int)eAnimMove.Out]);
			m_AnimMove.Sample();
		
			//モード変更
			m_Mode = eMode.Out;
		}
	}
	
	/// <summary>
	/// Once the move-out ends, the index advances and the mode returns to Init, which repeats the
	/// sequence for the next positive entry or closes.
	/// </summary>
	private void Exec_Out()
	{
		//移動演出が終わったら　次のサブを表示させる
		if (!m_AnimMove.IsPlaying(AnimNameTblMove[(int)eAnimMove.Out]))
		{
			//表示idx
			m_DispIdx++;
		
			//初期化
			m_Mode = eMode.Init;
		}
	}
		
	/// <summary>
	/// モンスターのレベル内容を作成する
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	private string CreateText( int level )
	{
		//付与
		string	message1 = string.Format( AllText.GetString(AllText.QuestLevelUpSubMonster), level  ) + "\n";
		// The returned text ends with a newline.
		return message1;
	}
	
	/// <summary>
	/// モンスターの情報カードを生成する
	/// </summary>
	/// <param name="info">
	/// A <see cref="MonsterInfo"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	private bool CreateMonsterInfoCard(MonsterInfo info)
	{
		if (m_PrefabGUI_MonsterSlot == null || m_Prefab_Portrait == null)
		{
			return false;
		}
		
		//エディタ無い生成したものがあれば、削除
		if (m_MonsCard != null)
		{
			// The previous entry's card is destroyed right away, so only one card exists at a
			// time.
			DestroyImmediate(m_MonsCard.gameObject);
		}
		
		//オブジェクト生成
		GameObject Obj = Instantiate(m_PrefabGUI_MonsterSlot) as GameObject;
		if (Obj == null)
		{
			return false;
		}
		
		//旧モンスター枠を消しておく
		GameObject oldslot = CommonFunc.SearchChild(m_Layout, "MonsterSlot1");
		// The placeholder is hidden, but m_CardTrans still points to its transform for placement.
		if (oldslot)
		{
			CommonFunc.SetActive(oldslot, false);
		}
		
		//コンポーネント追加
		m_MonsCard = Obj.AddComponent<MonsterInfoCard>();
		if (m_MonsCard == null)
		{
			return false;
		}
		m_MonsCard.PortraitPrefab = m_Prefab_Portrait;
		
		// The coroutine runs up to its first yield now, parking the card off-screen before
		// Initialize runs below.
		StartCoroutine(ApplyPortraitPosition());

		return m_MonsCard.Initialize(info, MonsterInfoCard.eType.Nrml);
	}
	
	private IEnumerator ApplyPortraitPosition()
	{
		// The card stays far off-screen for four frames before it is moved under the layout.
		m_MonsCard.transform.localPosition = new Vector3(99999, 99999, 0);
		
		for (int i = 0; i < 4; ++i)
		{
			yield return null;
		}
		
		// The card takes the placeholder's position with z set to -2, and the placeholder's scale.
		m_MonsCard.transform.parent = m_Layout.transform;
		Vector3 pos = m_CardTrans.localPosition;
		pos.z = -2;
		m_MonsCard.transform.localPosition = pos;
		m_MonsCard.transform.localScale = m_CardTrans.localScale;
	}
}
