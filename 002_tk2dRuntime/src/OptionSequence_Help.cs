/*
 * Loads a tab-separated help text for the current language from Resources, turns it into a flat
 * list of category and entry items, and hands that list to the help UI created in Start. Init must
 * set the GUI camera before Start runs. The scene only displays help and leaves input to the
 * option screen's common UI.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class OptionSequence_Help : MonoBehaviour
{
	public enum EResult
	{
		Continue = 0,		// 継続
	}

	/*
	 * インスペクタ設定項目.
	 */
	public OptionUI_Help	OptionUI_Help_Prefab;	// ヘルプ受け渡しUI.
	
	/*
	 * メンバ変数関連
	 */
	private OptionUI_Help	m_UI;	// ヘルプ受け渡しUI.	
	private Camera			GuiCamera;		
	/// <summary>
	/// Nothing in this class assigns it, so GetResult always returns Continue.
	/// </summary>
	private EResult			m_Result;
	/// <summary>
	/// Indexed by LanguageSetting.GetLanguage(), so only the values 0 and 1 select a file.
	/// </summary>
	private string[]		TsvFileName = { "OptionHintOriData", "OptionHintOriData_En" };
	
	public void Init( Camera in_GuiCamera )
	{
		GuiCamera = in_GuiCamera;
	}
	
	/////////////////////////////////////////////////
	//ヘルプシーンの初期化処理.
	public void Start()
	{
		//ヘルプUI生成.
		m_UI = Instantiate(this.OptionUI_Help_Prefab) as OptionUI_Help;
		m_UI.Init( GuiCamera );
		m_UI.gameObject.transform.parent = this.gameObject.transform;
		
		//表示するヘルプの読み込み
		LoadData();
	}
	
	public void LoadData()
	{
		//ヘルプ本文の表示と、ヘルプ本文の取得
		TextAsset ta = Resources.Load( TsvFileName[LanguageSetting.GetLanguage()] ) as TextAsset;
		// When the resource is missing, SetupData is skipped and the help UI receives no data.
		if( ta != null )
		{
			SetupData( ta.text );
		}

	}

	// TSV形式のヘルプデータから必要な項目だけを取り出す.
	private void SetupData( string text )
	{
		List< OptionHelpItem > itemList = new List< OptionHelpItem >();

		string line = string.Empty;
		bool enableCheckNextLine = false;

		// まずは行ごとに分ける.
		string[]  lines = text.Split( '\n' );
		// A quoted body that spans several lines opens on a line with exactly one double quote and
		// closes on the next such line; lines in between are appended to line with a newline and
		// are not parsed until the record closes.
		foreach( string str in lines )
		{
			// An empty piece adds a newline to the record being built, so blank lines inside a
			// quoted body are kept; the following check then skips the piece itself.
			if( str == string.Empty )
			{
				line = line + '\n';	// 空行の場合文字列が戻り値に返らないのでスキップしないようにここで調整
			}
			if( string.IsNullOrEmpty( str ) )
			{
				continue;
			}

			int num = StrContainNum( str, '"');	// ダブル引用符の数を確認する
			if( !enableCheckNextLine )
			{
				if( num == 1 )
				{
					// ３項目めに改行を伴う文章がある場合.
					line = str;
					enableCheckNextLine = true;
					continue;
				}
				else if( 2 < num )
				{
					// ダブル引用符が現れる数は２を超えてはベキではない.
					Debug.Log( "invalid double quot num." );
				}
				else
				{
					line = str;
				}
			}
			else
			{
				if( num == 1 )
				{
					line = line + '\n' + str;
					enableCheckNextLine = false;
				}
				else if( 2 < num )
				{
					// ダブル引用符が現れる数は２を超えてはベキではない.
					Debug.Log( "invalid double quot num." );
				}
				else
				{
					line = line + '\n' + str;
					continue;
				}
			}



			// Rows beginning with two tabs have neither a category nor an entry name and produce
			// no item.
			if( line.StartsWith( "\t\t" ) )
			{
				// 余分なタブがあった場合はスキップする.
				continue;
			}

			// TSVフォーマットなので項目を区切り文字から取得する
			string[] contents = line.Split( '\t' );
			if( contents.Length < 2 )
			{
				continue;	// 行の中身がない場合はスキップする
			}


			// A non-empty first column adds a parent item before the row's child, so items keep
			// file order, with each category followed by its entries.
			if( contents[ 0 ] != string.Empty )
			{
				// 1項目めはカテゴリ名.
				OptionHelpItem item = new OptionHelpItem();
				item.m_IsParent = true;
				item.m_ItemName = contents[ 0 ];
				item.m_FullText = string.Empty;
				itemList.Add( item );
			}

			OptionHelpItem newChild = new OptionHelpItem();
			{
				// 2項目めは項目名前.
				newChild.m_IsParent = false;
				newChild.m_ItemName = contents[ 1 ];
				if( 3 <= contents.Length && 0 < contents[2].Length )
				{
					// 3項目めは本文.
					if( contents[2][0] != '"' )
					{
						newChild.m_FullText = contents[2];
					}
					else
					{
						//前後の余分な引用符を取り除く.
						if( contents[2][contents[2].Length - 1] == '"' )
						{
							newChild.m_FullText = contents[2].Substring( 1, contents[2].Length - 2 );
						}
						else
						{
							newChild.m_FullText = contents[2].Substring( 1, contents[2].Length - 3 );
						}
					}
					
					newChild.m_FullText = CoinTextConv.ConvertForPlatform( newChild.m_FullText );

					
					// 不格好なフォントでは16文字で改行が入らない場合がある.
					int gothicFontSplitNum = 15;// 16-1この数値は16文字で改行しきれない場合の緊急対応
					newChild.m_FullText = Util.MakeInsertedNewLineText( newChild.m_FullText, gothicFontSplitNum, true );
				}
				else
				{
					newChild.m_FullText = string.Empty;
				}

				itemList.Add( newChild );
			}
		}

		m_UI.SetHelpData( itemList.ToArray() );
	}

	//ダブル引用符の数を確認する
	private int StrContainNum( string s, char c )
	{
		// Counts matches recursively: find the first one, count the matches in the rest of the
		// string after it, and add one; a string holding two quotes yields 2.
		int _c = s.IndexOf(c);
		if( _c <= -1 ){
			return 0;
		}
		if (s.Length <= _c)
			return 1;
		string sq = s.Substring(_c + 1);
		return StrContainNum (sq, c) + 1;
	}


	private void Update()
	{
		// ヘルプシーンは表示しているだけみたいなので、インプットのチェックは共通UIに任せるのでここは空
	}

	public EResult GetResult() {
		return m_Result;
	}
};
