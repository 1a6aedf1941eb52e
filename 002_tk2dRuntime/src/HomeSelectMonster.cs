/*
 * Runs a monster picker. Init instantiates the selection UI under this object, wires its buttons
 * and shows the monster at in_SelectedIndex of in_TypeArr, whose values are monster table indices.
 * Arrow presses step through that array with wraparound. Each change updates the name and icon at
 * once but defers rebuilding the 3D model to the next Update. Decide sets the result and removes
 * the model; after that Update does nothing, and the caller reads GetResult and GetSelectedIndex.
 */
using UnityEngine;

public class HomeSelectMonster : MonoBehaviour
{
	public enum EButton
	{	
		Decide = 0,
		Cancel,
		ArrowL,
		ArrowR,		

		Num,
	}

	public enum EResult
	{
		WAIT,
		DECIDE,
		CANCEL,
	}

	public GameObject MonsterSelectPrefab;
	public DeformMonster BuddyCharaPrefab;
	public tk2dFontData FontData;
	public Material FontMaterial;

	GameObject m_UI;

	string[] ButtonJdjName = {"Btn_01","Btn_02","Main_arrowL01","Main_arrowR01"};
	string[] ButtonFlashName = {"Btn_Push","Btn_Push","Btn_Push","Btn_Push"};

	DeformMonster m_BuddyChara;

	Vector3 m_MonsterPos;
	Quaternion m_MonsterRot;

	int m_SelectedIndex = -1;
	
	CommonUIButton[] m_Button;
	tk2dTextMesh  m_TextMesh_MonsterName;

	EResult m_Result = EResult.WAIT;

	int[] m_TypeArr;

	private bool m_InitFlag = false;

	public void Start()
	{
	}

	bool m_RecreateFlag = false;
	bool m_ResettingFlag = false;

	static int[] UseAnimList = {
		0,
	};

	public void Init(Camera MainCamera, Camera GuiCamera, Camera MonsterCamera, int in_SelectedIndex,int[] in_TypeArr)
	{
		// Init runs once per instance; later calls are ignored even with different arguments.
		if (m_InitFlag)
		{
			return;
		}
		m_InitFlag = true;

		m_SelectedIndex = in_SelectedIndex;
		
		m_TypeArr = in_TypeArr;

		Transform cam_tran = MonsterCamera.gameObject.transform;
		// Places the model 1.5 units ahead of and 0.5 below the monster camera, turned 155 degrees
		// about Y from the camera's local rotation.
		m_MonsterPos = cam_tran.TransformPoint(1.5f * Vector3.forward - 0.5f * Vector3.up);
		m_MonsterRot = cam_tran.localRotation * Quaternion.Euler(0.0f, 155.0f, 0.0f);

		// ui作成.
		m_UI = Instantiate(MonsterSelectPrefab) as GameObject;
		m_UI.transform.parent = gameObject.transform;

		m_Button = new CommonUIButton[ (int)EButton.Num ];

		for( int i = 0 ; i < (int)EButton.Num ; i ++ ){
			GameObject button = CommonFunc.SearchChildAndActive( m_UI , ButtonJdjName[i] ,true);
			GameObject flash_button = CommonFunc.SearchChild( button , ButtonFlashName[i] );

			// The Cancel button is hidden and gets no CommonUIButton, so Update skips that slot
			// and never returns CANCEL.
			if(i  == (int)EButton.Cancel)
			{
				CommonFunc.SetActiveRecursively(button,false);
			}
			else
			{
				m_Button[i] = new CommonUIButton();
				m_Button[i].Create(GuiCamera,flash_button,null,button);
				
				
				// ボタンテキスト設定
				switch((EButton)i)
				{
				case EButton.Decide:
					Tk2dUtil.SetText(button,"Text_Btn",IntroText.GetString(IntroText.IntroDecideMonsterBtn));
					break;
				case EButton.Cancel:
					Tk2dUtil.SetText(button,"Text_Btn",AllText.GetString(AllText.CommonCancel));
					break;
				}
			}
		}

		m_TextMesh_MonsterName = CommonFunc.SearchChild(m_UI , "Text_01").GetComponent<tk2dTextMesh>();

		LoadMonster();
	}

	private void LoadMonster()
	{
		// テキスト設定
		int monster = m_TypeArr[m_SelectedIndex];
		m_TextMesh_MonsterName.text = MonsterTbl.Instance.GetMonsterNameFromIndex(monster,-1,-1);
		m_TextMesh_MonsterName.Commit();

		// モンスターアイコン
		string[] monsterIcon = {"MonsterBtnB","MonsterBtnF","MonsterBtnE","MonsterBtnC","MonsterBtnD","MonsterBtnA"};
		GameObject plate = CommonFunc.SearchChild(m_UI,"Icon_Monster");
		tk2dSprite plateSprite = plate.GetComponent<tk2dSprite>();
		// The monster's BaseType indexes monsterIcon, and the chosen name is looked up in the
		// plate's sprite collection.
		plateSprite.spriteId = CommonFunc.SearchSpriteID(plateSprite.Collection.spriteDefinitions,monsterIcon[(MonsterTbl.Instance.GetDataFormIndex(monster).BaseType)]);

		m_RecreateFlag = true;
	}
	
	private void Update ()
	{
		if (m_Result != EResult.WAIT) return; // 返すだけの時にはすぐに帰る.

		// Rebuilding here rather than in LoadMonster means several arrow presses in one frame
		// still create one model.
		if (m_RecreateFlag)
		{
			if (m_BuddyChara)
				Destroy(m_BuddyChara.gameObject);

			// モンスター作成
			m_BuddyChara = Instantiate(BuddyCharaPrefab, m_MonsterPos, m_MonsterRot) as DeformMonster;
			m_BuddyChara.Create(MonsterTbl.Instance.GetDataFormIndex(m_TypeArr[m_SelectedIndex]).ID, UseAnimList);
			m_RecreateFlag = false;
			m_ResettingFlag = true;
		}

		// Waits, possibly over several frames, until isCreate is set. It then plays animation 0
		// looping, scales the model to 0.5 and moves it onto the GUI layer.
		if (m_ResettingFlag && m_BuddyChara && m_BuddyChara.isCreate)
		{
			int anim_Index = 0; // Defaultを選ぶ
			m_BuddyChara.PlayAnim(anim_Index, true);

			float scale = 0.5f;

			m_BuddyChara.gameObject.transform.localScale = scale * Vector3.one;
			CommonFunc.SetLayerRecursively(m_BuddyChara.gameObject, LayerMask.NameToLayer("GUI"));
			m_ResettingFlag = false;
		}

		// ボタンの処理
		for(int i = 0 ; i < (int)EButton.Num ; i ++)
		{
			if( m_Button[i] == null ) continue;

			m_Button[i].Exec( Time.deltaTime );

			if( m_Button[i].HitCheck(true) )
			{
				switch( (EButton)i )
				{
				case EButton.Decide:
					{
						m_Result = EResult.DECIDE;
						if (m_BuddyChara)
							Destroy(m_BuddyChara.gameObject);
						break;
					}
				case EButton.Cancel:
					{
						m_Result = EResult.CANCEL;
						if (m_BuddyChara)
							Destroy(m_BuddyChara.gameObject);
						break;
					}
				case EButton.ArrowL:
					{
						// Adding the length keeps the value non-negative: with 6 entries, index 0
						// steps left to (0 - 1 + 6) % 6 = 5, and ArrowR from 5 gives 0.
						m_SelectedIndex = (m_SelectedIndex - 1 + m_TypeArr.Length) % m_TypeArr.Length;
						LoadMonster();
						break;
					}
				case EButton.ArrowR:
					{
						m_SelectedIndex = (m_SelectedIndex + 1 ) % m_TypeArr.Length;
						LoadMonster();
						break;
					}
				}
			}
		}
	}

	public EResult GetResult()
	{
		return m_Result;
	}

	public int GetSelectedIndex()
	{
		return m_SelectedIndex;
	}
}
