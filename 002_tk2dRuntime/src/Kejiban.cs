/*
 * Runs a message-board window. Make creates the write panel and the list manager under this
 * object, places and colours them by board type, sets the name, requests entries, adds a home
 * button, and switches off the home menu input and main camera. Results arrive through
 * CallbackGetEntriesEnd and go to the list manager. Update re-requests entries after each post and
 * handles the home and back buttons. Closing the window destroys it and turns menu input and the
 * main camera back on.
 */
using UnityEngine;
using System.Text;

public class Kejiban : MonoBehaviour
{
	public GameObject MyName;
	public GameObject ScrollBar;
	public GameObject Kakiko;
	public GameObject ListManager;
	
	public GameObject mKakiko;
	public GameObject mListManager;
	public GameObject mMaskChange1;
	public GameObject mMaskChange2;
	public GameObject mMaskChange3;
	public GameObject mMyFriend;
	
	public Camera	mKeijibanCam;
	public Camera	mWindowCam;

	public CommonHomeButton	HomeButtonPrefab;	//ホームボタンパーツ
	/// <summary>
	/// Board owner whose entries are requested, both in Make and after each post.
	/// </summary>
	private int mOwnerID;
	
	//掲示板のタイプ
	private int mKeijibanType;	//0:自分 1:他人
	
	private CommonHomeButton	m_HomeBtn;	//ホームボタンパーツ
	private bool	m_IsOtherHome = false; //他人の家から呼ばれた時用の処理フラグ

	public void KeyEnable()
	{
		mKakiko.GetComponent<KeijibanKakiko>().KeyEnable();
		mListManager.GetComponent<KeijibanListManager>().KeyEnable();
	}
	public void KeyDisable()
	{
		mKakiko.GetComponent<KeijibanKakiko>().KeyDisable();
		mListManager.GetComponent<KeijibanListManager>().KeyDisable();
	}
		
	void Awake()
	{
	}
	
	void Start()
	{
		GameObject mask = CommonFunc.SearchChild(this.gameObject,"Mask ");
		
		Tk2dUtil.SetText(mask,"Text_Midashi ",AllText.GetString(AllText.CommonKeijiban));
		Tk2dUtil.SetText(mask,"Text_02",AllText.GetString(AllText.KeijibanWriteInfo));
		
	}
	
	
	//メインループ
	void Update () 
	{
		if(mKakiko != null)
		{
			// The write flag is cleared before the new request, so one post causes only one
			// reload.
			if(mKakiko.GetComponent<KeijibanKakiko>().IsKakiko() == true)
			{
				mKakiko.GetComponent<KeijibanKakiko>().ClrKakiko();
				Req(mOwnerID);
			}
		}

		m_HomeBtn.InputCheck();										// ホームボタン処理
		// When the window is opened from another user's home, back closes it and home loads the
		// main home scene. Otherwise home just closes the window.
		if(m_IsOtherHome)
		{		// 他の人の部屋から呼ばれた時用
			if(m_HomeBtn.isPushBack)								// バック処理
			{
				Destroy(this.gameObject);
				EnableMenuInput(true);
				EnableMainCamera(true);
			}
			if(m_HomeBtn.isPushHome)								// ホームへ
			{
				BMApplication.LoadLevel("HomeMain");
			}
		}
		else if(m_HomeBtn.isPushHome)											//自宅用
		{
			Destroy(this.gameObject);
			EnableMenuInput(true);
			EnableMainCamera(true);
		}
	}
	
	/// <summary>
	/// Must run before the first Update, because Update uses the home button created here.
	/// </summary>
	public void Make( int type, int owner_id , string name , Camera guicam , bool IsOtherHome = false )
	{
		mOwnerID = owner_id;
		SetType(type);
		mKeijibanCam = guicam;
		
		mKakiko = (GameObject)Instantiate(Kakiko);
		mListManager = (GameObject)Instantiate(ListManager);
		
		mKakiko.transform.parent = this.gameObject.transform;
		mListManager.transform.parent = this.gameObject.transform;
		
		mListManager.GetComponent<KeijibanListManager>().SetCamDepth(0);
		
		Vector3 pos = this.gameObject.transform.localPosition;
		pos.z -= 7.0f;
		this.gameObject.transform.localPosition = pos;
		
		KeijibanKakiko kakiko = mKakiko.GetComponent<KeijibanKakiko>();
		if(kakiko)
		{
			kakiko.SetCamera(mKeijibanCam , mWindowCam);
			kakiko.SetPosition( new Vector3(0 , 0.74f,0));
			kakiko.ownerId = owner_id ;
		}

		float p_adj = 0.0f;
		// On screens whose ratio is below the default, the list base moves down by half the
		// shortfall. For example, a rate of 0.9 gives p_adj = -0.05.
		float r = Blind.GetToDefaultRate();
		if(1.0f > r)	//default以下の比率の場合
		{
			p_adj = -((1.0f - r) * 0.5f);	//下にずらすピクセル値
		}
		
		KeijibanListManager list = mListManager.GetComponent<KeijibanListManager>();
		list.Cam = mWindowCam;
		list.GuiCam = mKeijibanCam;
		// 15 rows, the same number passed to GetEntries in Req.
		list.Make(15,new Vector3(0.0f , p_adj , -2.0f ));
		list.BatMake();
		list.SetScrollBarObj(ScrollBar);
		
		CommonFunc.SetActiveRecursively(mMyFriend,false);
		
		if(mKeijibanType == 1)
		{
			CommonFunc.SetActiveRecursively(mMyFriend,true);
		}
		
		// Any type of 1 or higher recolours the two mask sprites.
		if((mKeijibanType >= 1 ))
		{
			tk2dSprite mask1 = mMaskChange1.GetComponent<tk2dSprite>();
			mask1.color = Util.ConvColor255ToColor(40,60,0);
			tk2dSprite mask0 = mMaskChange2.GetComponent<tk2dSprite>();
			mask0.color = Util.ConvColor255ToColor((int)0 , (int)162, (int)26);
		}

		SetName(name);
		Req(owner_id);
		
		m_IsOtherHome = IsOtherHome;
		m_HomeBtn = Instantiate(HomeButtonPrefab) as CommonHomeButton;	// ホームボタン作成
		if(m_HomeBtn)
		{
			m_HomeBtn.transform.parent = this.transform;
			if(IsOtherHome)
			{
				m_HomeBtn.Create(CommonHomeButton.eType.HomeAndBackButton , guicam);
			}
			else
			{
				m_HomeBtn.Create(CommonHomeButton.eType.OnlyHomeButton , guicam);
			}
		}
		
		// These stay off while the window is open. Every close path in Update turns them back on.
		EnableMenuInput(false);
		EnableMainCamera(false);
	}
	
	public void SetType(int type)
	{
		mKeijibanType = type;
	}

	/// <summary>
	/// Shows the busy indicator until CallbackGetEntriesEnd hides it and hands the result to the
	/// list.
	/// </summary>
	public void Req(int owner_id)
	{
		CircleIndicator.SetEnable(true);
		
		MobageMessageBox.GetEntries(owner_id,0,15,CallbackGetEntriesEnd);
	}
	
	public void SetName(string name)
	{
		tk2dTextMesh text = MyName.GetComponent<tk2dTextMesh>();
		text.text = name;
		text.Commit();
	}
	

    private void CallbackGetEntriesEnd(MobageMessageBox.Data data)
    {
        CircleIndicator.SetEnable(false);
        KeijibanListManager list = mListManager.GetComponent<KeijibanListManager>();
		list.SetEntry(data , mKeijibanType);
	}
	
	/// <summary>
	/// Calls whichever home root instance exists, or both if both do, so the window works from
	/// either home scene.
	/// </summary>
	private void EnableMainCamera(bool flag)
	{
		if(HomeRoot.instance)
		{
			HomeRoot.instance.EnableMainCamera(flag);
		}
		if(HomeOtherRoot.instance)
		{
			HomeOtherRoot.instance.EnableMainCamera(flag);
		}
	}
	
	private void EnableMenuInput(bool flag)
	{
		if(null != HomeMenu.Instance)
		{
			HomeMenu.Instance.SetMenuInputEnable(flag);
		}
		
		if (null != HomeOtherMenu.instance)
		{
			HomeOtherMenu.instance.SetMenuInputEnable(flag);
			HomeOtherMenu.instance.SetEnableSimpleKeijiban(flag);
		}
	}
}
