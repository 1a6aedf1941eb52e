/*
 * Plays an intro slideshow once its UI prefab is ready. Start polls AssetBundleManager_Local every
 * frame until the prefab arrives, creates it and calls Init, which finds the background sprite,
 * skip button and two text meshes and then starts SlideShow. Each of the four pages swaps the
 * background and text, fades the text in, holds it, then waits for a tap and fades it out; the
 * last page has no fade-out. Instead, a final press and release hides and destroys the UI and sets
 * the flag that IsEnd returns.
 */
using UnityEngine;
using System.Collections;
using System;

public class HomeIntro : MonoBehaviour {
	/// <summary>
	/// Seconds a page holds after fading in; TIME_FADE is the length of each fade.
	/// </summary>
	static float	TIME_PER_PAGE = 3;
	static float	TIME_FADE = 1;

	public GameObject   StartStoryUI_Text;

	private GameObject	    m_UI;		// Startストーリーを参照しています
	private GameObject	    m_UI_Text;
	static string[]		    s_SpriteName = { "ImageBG01", "ImageBG02", "ImageBG03", "ImageBG04" };
	/// <summary>
	/// Both meshes always receive the same text and alpha.
	/// </summary>
	private tk2dTextMesh[]  m_TextMeshArray = new tk2dTextMesh[ 2 ];

	private tk2dSprite	m_SpriteBG;

	private tk2dSprite	m_ButtonSprite;
	private tk2dSprite	m_ButtonSprite_Push;

	private bool		m_InitFlag = false;
	private bool		m_EndFlag = false;

	public void		Start() {
		StartCoroutine( LoadAndInit() );
	}

	private IEnumerator		LoadAndInit() {
		var	rel_path = "Intro/StartStoryUI_2.asb";
		int	load_id  = AssetBundleManager_Local.instance.AddLoadData( rel_path, true );
		var	prefab	 = (GameObject)null;
		// Polls once per frame until GetPrefab returns a prefab.
		for(; ; ) {
			yield return null;
			prefab = AssetBundleManager_Local.instance.GetPrefab( load_id );
			if ( prefab == null ) {
				continue;
			}
			break;
		}
		m_UI		= Instantiate( prefab ) as GameObject;
		Init();
	}

	public void		Init() {
		// Init does its work only once, because Init_Param sets m_InitFlag.
		if ( m_InitFlag ) {
			return;
		}

		Init_Param();
		Init_BG();
		Init_Text();

		StartCoroutine( SlideShow() );

		return;
	}

	private void	Init_Param() {
		m_InitFlag = true;
		m_EndFlag  = false;
		return;
	}

	private void	Init_BG() {

		m_UI.transform.parent = gameObject.transform;

		GameObject	button_obj = CommonFunc.SearchChild( m_UI, "Btn_Hayaokuri" );

		m_ButtonSprite = button_obj.GetComponent<tk2dSprite>();

		// If there are several children, the last child's sprite ends up as the pressed sprite.
		foreach ( Transform child in m_ButtonSprite.transform ) {
			m_ButtonSprite_Push = child.gameObject.GetComponent<tk2dSprite>();
		}

		CommonFunc.SetActiveRecursively( m_ButtonSprite.gameObject, false );

		GameObject	image_bg = CommonFunc.SearchChild( m_UI, "Image_BG" );

		m_SpriteBG = image_bg.GetComponent<tk2dSprite>();



		return;
	}

	private void	Init_Text() {

		m_UI_Text = CommonFunc.SearchChildNameStrict( m_UI, "Text_01" );

		// Falls back to the public StartStoryUI_Text prefab when the UI has no Text_01, placing it
		// under the UI.
		if ( m_UI_Text == null ) {
			m_UI_Text = Instantiate ( StartStoryUI_Text ) as GameObject;
			m_UI_Text.transform.parent = m_UI.transform;;
		}

		m_TextMeshArray [ 0 ] = m_UI_Text.GetComponent<tk2dTextMesh>();
		m_TextMeshArray [ 1 ] = CommonFunc.SearchChild( m_UI_Text, "Text_02" ).GetComponent<tk2dTextMesh>();

		Vector3	temp = m_TextMeshArray[ 0 ].gameObject.transform.localPosition;
		temp.y = -0.65f;
		m_TextMeshArray[ 0 ].gameObject.transform.localPosition = temp;

		return;
	}

	private IEnumerator	SlideShow() {
		float	timer = 0;

		int		iter = 0;

		while ( iter < s_SpriteName.Length ) {

			// スプライト差し替え.
			m_SpriteBG.spriteId = CommonFunc.SearchSpriteID( m_SpriteBG.Collection.spriteDefinitions, s_SpriteName[ iter ] );
			
			// テキスト差し替え.
			for ( int i = 0; i < m_TextMeshArray.Length; i++ ) {
				// The text is chosen by page index, so IntroSlideshow needs an entry for each of
				// the four pages.
				m_TextMeshArray[ i ].text = IntroText.GetString( IntroText.IntroSlideshow )[ iter ];
				m_TextMeshArray[ i ].Commit();
			}

			// フェイドイン演出.
			while( timer < TIME_FADE ) {
				for ( int i = 0; i < m_TextMeshArray.Length; i++ ) {
					Color	color = m_TextMeshArray[ i ].color;
					color.a = ( timer / TIME_FADE );
					m_TextMeshArray[ i ].color = color;
					m_TextMeshArray[ i ].Commit();
				}
				yield return 0;
				timer += Time.deltaTime;
			}
			// Overshoot is carried over, e.g. a fade that ends at 1.02 seconds starts the hold
			// phase at 0.02.
			timer -= TIME_FADE;

			// 不透明度最大.
			for ( int i = 0; i < m_TextMeshArray.Length; i++ ) {
				Color	color = m_TextMeshArray[ i ].color;
				color.a = 1.0f;
				m_TextMeshArray[ i ].color = color;
				m_TextMeshArray[ i ].Commit();
			}

			// 表示待ち.
			while( timer < TIME_PER_PAGE ) {
				yield return 0;
				timer += Time.deltaTime;
			}
			timer -= TIME_PER_PAGE;


			// ラスト以外ならボタン押下待ち.
			if ( iter != s_SpriteName.Length - 1 ) {

				CommonFunc.SetActive( m_ButtonSprite.gameObject, true );

				// Pages other than the last wait for a press on the GAME input layer before fading
				// out.
				while( !GameInput.GetMouseButtonDown( 0, GameInput.Layer.GAME ) ) {
					yield return 0;
				}

				CommonFunc.SetActive( m_ButtonSprite.gameObject, false );

				// フェイドアウト演出.
				while( timer < TIME_FADE ) {
					for ( int i = 0; i < m_TextMeshArray.Length; i++ ) {
						Color	color = m_TextMeshArray[ i ].color;
						color.a = 1.0f - ( timer / TIME_FADE );
						m_TextMeshArray[ i ].color = color;
						m_TextMeshArray[ i ].Commit();
					}
					yield return 0;
					timer += Time.deltaTime;
				}
				timer -= TIME_FADE;
	
				// タイマーの値をリセット.
				for ( int i = 0; i < m_TextMeshArray.Length; i++ ) {
					Color	color = m_TextMeshArray[ i ].color;
					color.a = 0;
					m_TextMeshArray[ i ].color = color;
					m_TextMeshArray[ i ].Commit();
				}
				
			}

			iter++;
		}

		CommonFunc.SetActive( m_ButtonSprite.gameObject, true );

		while( !GameInput.GetMouseButtonDown( 0, GameInput.Layer.GAME ) ) {
			yield return 0;
		}
		// Shows the pressed sprite between the press and the release that ends the intro.
		CommonFunc.SetActive( m_ButtonSprite_Push.gameObject, true );
			
		while( !GameInput.GetMouseButtonUp( 0, GameInput.Layer.GAME ) ) {
			yield return 0;
		}	


		CommonFunc.SetActiveRecursively( gameObject, false );
	
		UnityEngine.Object.Destroy( m_UI );
		UnityEngine.Object.Destroy( m_UI_Text );

		m_EndFlag = true;
		yield break;
	}

	void	Update() {
	}


	//-----------------------------------------------.
	public bool		IsEnd() {
		return m_EndFlag;
	}
}
