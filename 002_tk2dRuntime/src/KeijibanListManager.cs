/*
 * Builds and scrolls a vertical list of message-board rows seen through a child camera. A caller
 * runs Make to size the row array and set the base position, then BatMake to create every row
 * hidden, then SetScrollBarObj before any entries arrive. SetEntry or SetDummyEntry then fills and
 * shows one row per message and sets up flick scrolling. Each frame, Update moves the camera from
 * the flick offset, checks rows for taps, and creates at most one row thumbnail every few frames.
 * A tap on another user's row loads or reloads the other-home scene and destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeijibanListManager : MonoBehaviour
{
	public GameObject List;
	public GameObject[] mKeijibanLists;
	public MonsterPortrait MonsterPortraitPrefab;
	
	private Vector3 m_basepos;
	private int m_listnum;
	private int m_listenable;
	private Camera mListCam;
	/// <summary>
	/// Camera y at the top of the list. SetCamePos overrides it, and AddFlick resets the camera to
	/// it each time entries are set.
	/// </summary>
	private float m_CamFirstPos = -0.7043f;
	/// <summary>
	/// Camera y at the bottom of the scroll range. AddFlick recomputes it whenever more rows are
	/// shown than fit on screen.
	/// </summary>
	private float m_CamLastPos = -1.854f;
	/// <summary>
	/// Camera y step for each row beyond m_ListMax. AddFlick uses it to derive m_CamLastPos.
	/// </summary>
	private float m_CamAddPos = -0.175f;
	/// <summary>
	/// Number of rows that fit without scrolling. FlickCheck scrolls only when the shown row count
	/// exceeds it.
	/// </summary>
	private int m_ListMax = 9;
	
	private GameObject mScrollBarObj;
	private CommonFlick m_Flick;
	private CommonUIScrollBar m_ScrollBar;
	private bool m_flickctl;
	public Camera Cam ; 
	public Camera GuiCam ; 
	private bool m_KeyEnable;
	/// <summary>
	/// Frames left before UpdateThumnail scans the rows again.
	/// </summary>
	private int m_CreateThumnailWaitCount;
	
	private bool m_ReverseArrangement;
	
	/// <summary>
	/// Must run before BatMake, because the array is allocated here with num empty slots and
	/// ListMake fills them by index.
	/// </summary>
	public void Make(int num,Vector3 pos)
	{
		m_basepos = pos;
		m_listnum = num;
		mKeijibanLists = new GameObject[m_listnum];
	}
	
	public void SetCamePos(float ypos)
	{
		m_CamFirstPos = ypos;
		Vector3 pos = mListCam.transform.localPosition;
		pos.y = m_CamFirstPos;
		mListCam.transform.localPosition = pos;
	}
	
	public void SetCamDepth(float d)
	{
		mListCam.depth = d;
	}
		
	//スクロールバーのオブジェをセットする
	public void SetScrollBarObj(GameObject obj)
	{
		mScrollBarObj = obj;
	}
	
	
	public void KeyEnable()
	{
		m_KeyEnable = true;
	}
	public void KeyDisable()
	{
		m_KeyEnable = false;
	}

	//生成
	public void BatMake()
	{
		ListBatMake();
	}
	public int GetNum()
	{
		return m_listnum;
	}
	
	
	/// <summary>
	/// Returns null for an index at or past the array length.
	/// </summary>
	public KeijibanList GetList(int index)
	{
		if(index >= mKeijibanLists.Length)
		{
			return null;
		}
		KeijibanList dropItem = mKeijibanLists[index].GetComponent<KeijibanList>();
		return dropItem;
	}
	
	public void SetReverseArrangement()
	{
		m_ReverseArrangement = true;
	}
	
	/// <summary>
	/// Finds the list camera among the children and puts it at the top position. It then removes
	/// the camera's GuiCameraScreenAdj component and sets the viewport from the aspect rect.
	/// </summary>
	void Awake()
	{
		m_KeyEnable = true;
		m_flickctl = false;
		mListCam = gameObject.GetComponentInChildren<Camera>();
		Vector3 pos = mListCam.transform.localPosition;
		pos.y = m_CamFirstPos;
		mListCam.transform.localPosition = pos;
		
		GuiCameraScreenAdj ad = (mListCam.gameObject).GetComponent("GuiCameraScreenAdj") as GuiCameraScreenAdj;
		Component.Destroy(ad);
		
		Rect rect = Blind.CalcAspect();
		// The top and bottom margins of rect.y are removed and 0.795 of what is left is kept. For
		// example, rect.y 0.05 gives (1 - 0.1) * 0.795 = 0.7155.
		rect.height = (1.0f - rect.y * 2) * 0.795f;
		mListCam.rect = rect;
	}
	
	void Start () 
	{
	}
		
	void Update () 
	{
		InputCheck();
		UpdateThumnail();
	}
	
	/// <summary>
	/// Builds the thumbnail for the first row that lacks one, then waits five frames before the
	/// next. Once every row has a thumbnail, it waits 100 frames before checking again.
	/// </summary>
	private void UpdateThumnail()
	{
		// The counter is decremented before the test, so a wait of 5 set in one frame lets the
		// scan run again on the fifth later call.
		if(0 < m_CreateThumnailWaitCount)
		{
			m_CreateThumnailWaitCount--;
			if(0 < m_CreateThumnailWaitCount) return;
		}

		
		bool create = false;
		int listCount = mKeijibanLists.Length;
		for(int i=0;i<listCount;i++)
		{
			KeijibanList keijiban = ((GameObject)mKeijibanLists[i]).GetComponent<KeijibanList>();
			if(!keijiban.IsThumnailCreated())
			{
				keijiban.CreateThumnail(MonsterPortraitPrefab);
				m_CreateThumnailWaitCount = 5;
				create = true;
				break;
			}
		}
		
		if(create == false) m_CreateThumnailWaitCount = 100;
	}
	
	//一括生成
	private void ListBatMake()
	{
		for(int i = 0; i < m_listnum; i++)
		{
			ListMake(i);
			//一度非表示に
			CommonFunc.SetActiveRecursively(mKeijibanLists[i],false);
		}
	}

	/// <summary>
	/// Rows are spaced 0.165 apart going down from the base position, or going up when reversed.
	/// For example, index 3 sits at base y minus 0.495. Every row is also shifted 100 on x.
	/// </summary>
	private void ListMake(int index)
	{
		GameObject prefab = (GameObject)Instantiate(List) ;
		
		KeijibanList l = prefab.GetComponent<KeijibanList>();
		float h = index * 0.165f;
		if(m_ReverseArrangement) h *= -1;
		
		
		prefab.transform.parent = this.gameObject.transform ;
		prefab.transform.localPosition = new Vector3(m_basepos.x+100f , m_basepos.y-h, m_basepos.z);
		mKeijibanLists[index] = prefab;
			
		l.GuiCamera = mListCam ;
	}
	
	//エントリー
	public void SetEntry(MobageMessageBox.Data data ,int type)
	{
		m_listenable = 0;

		for(int i = 0; i < m_listnum; i++)
		{
			KeijibanList list = GetList(i);
			if(list != null)
			{
				CommonFunc.SetActiveRecursively(list.gameObject,false);
			}
		}
		
		for(int i = 0; i < data.msg.Length; i++)
		{
			if(m_listnum <= i) break;
			
			KeijibanList list = GetList(i);
			if(list != null)
			{
				list.SetName(data.msg[i].user_name);
				list.SetDate(data.msg[i].tt);
				list.SetText(data.msg[i].text);
				list.SetUserID(data.msg[i].user_id);
				CommonFunc.SetActiveRecursively(list.gameObject,true);			//表示
				CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(list.gameObject,"Base_Monster_Cover01"),false);	//NPCモードにした状態で表示したアイコンを抑制
				
				bool onFriend = false;
				// The friend mark shows only on a type 0 board, and only for messages flagged as
				// from a friend.
				if((type == 0) && (data.msg[i].isFriend == true)) onFriend = true;
				CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(list.gameObject,"Mark_MyFriend"),onFriend);
				m_listenable++;
			}
		}
		
		AddFlick();
	}
	
	/// <summary>
	/// Fills at most ten rows with placeholder name, date and text plus the player's main monster,
	/// so the list can be shown without server data.
	/// </summary>
	public void SetDummyEntry()
	{
		m_listenable = 0;
		for(int i = 0; i < 10; i++)
		{
			if(m_listnum <= i) break;
			
			KeijibanList list = GetList(i);
			if(list != null)
			{
				list.SetName(string.Format("ユーザー {0}",i));
				list.SetDate("MM月dd日");
				list.SetText(string.Format("{0}のテキスト",i));
				list.SetMonsterInfo(UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main));
				CommonFunc.SetActiveRecursively(list.gameObject,true);			//表示
				m_listenable++;
			}
		}
		
		AddFlick();
	}
	
	/// <summary>
	/// Each shown row past m_ListMax adds 0.28 to the flick range. With 12 rows and m_ListMax 9,
	/// max.y is 0.84 and m_CamLastPos is -0.7043 + 3 * -0.175 = -1.2293. Nine or fewer rows give a
	/// range of 0.
	/// </summary>
	private void AddFlick()
	{
		// With no scroll bar object, m_flickctl stays false and FlickCheck does nothing.
		if(mScrollBarObj == null) return;
		if(this.gameObject.GetComponent<CommonFlick>( ) == null) m_Flick = this.gameObject.AddComponent<CommonFlick>( ) ;
		if(mScrollBarObj.GetComponent<CommonUIScrollBar>( ) == null) m_ScrollBar = mScrollBarObj.AddComponent<CommonUIScrollBar>( ) ;

		m_Flick.max = new Vector2(  0 , CommonFunc.ReturnBig(0 , (m_listenable  - m_ListMax ) * 0.14f * 2 ));
		
		m_Flick.listOfsYMax = m_listenable;
		m_ScrollBar.Create(0.009252883f,-0.009360008f,m_Flick.max.y);
		
		Vector3 pos = mListCam.transform.localPosition;
		pos.y = m_CamFirstPos;
		mListCam.transform.localPosition = pos;
		
		// When nothing overflows, m_CamLastPos keeps its earlier value. FlickCheck returns early
		// in that case and never reads it.
		if(m_listenable - m_ListMax > 0 )
		{
			m_CamLastPos = m_CamFirstPos + ((m_listenable  - m_ListMax) * m_CamAddPos);
		}
		
		m_flickctl = true;
	}
	
	//入力チェック
	private void InputCheck()
	{
		FlickCheck();
		ButtonCheck();
	}
	
	//フリックバーチェック
	private void FlickCheck()
	{
		if(!m_KeyEnable) return;
		if(!m_flickctl ) return ;
		// This early return while the rows fit also keeps the division below from using a zero
		// max.y.
		if(m_listenable - m_ListMax <= 0 ) return;
		
		m_Flick.InputCheck();
		m_ScrollBar.CalcBarPos(m_Flick.pos.y);
				
		
		if(m_Flick.IsFlicking( ) )
		{
		}
		
		float d = m_CamLastPos - m_CamFirstPos;
		float e = m_Flick.pos.y / m_Flick.max.y;

		// The range is taken as a magnitude, so a growing offset fraction always moves the camera
		// down from the first position.
		if(d < 0 ) d = -d;
		d  *= e ;
		
		float h =  m_CamFirstPos - d ;
		
		
		Vector3 pos = mListCam.transform.localPosition;
		pos.y = h;
		mListCam.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Checks each row for a tap. A tap on another user's row is stored through FriendListUtil. If
	/// that succeeds, the code fades into the other-home scene, or reloads it when already there,
	/// and destroys this list.
	/// </summary>
	private void ButtonCheck()
	{
		if(!m_KeyEnable) return;
			

		int listCount = mKeijibanLists.Length;
		for(int i=0;i<listCount;i++)
		{
			KeijibanList keijiban = ((GameObject)mKeijibanLists[i]).GetComponent<KeijibanList>();
			if(keijiban.InputCheck())
			{
				int owner_id = keijiban.GetUserID();
				if(owner_id == UserStatus.systemInfo.UserID) continue;	//自分だったら遷移しない
				
				if(FriendListUtil.CraeteOtherUserIdObj(owner_id))
				{
					if(BMApplication.GetLoadedLevelName( ) != "HomeOther")
					{
						BMApplication.FadeoutLoadLevel("HomeOther",GuiCam);
					}
					else
					{
						BMApplication.FadeoutReloadLevel(GuiCam);
					}
					
					Destroy(this.gameObject);
				}
			}
		}
	}
}
