/*
 * Loads a tab-separated text resource of help entries, stored as alternating title and body
 * fields, into a static buffer. GetHelpIndex uses PlayerPrefs keys to show each entry once in
 * order before switching to random picks, and GetHelpMessage returns the title and body for an
 * index.
 */
using System;
using UnityEngine;

public class LoadingHelp
{
  private static int g_HelpMax = 0;
  /// <summary>
  /// パクパク妖魔大百科のテキストデータ読み込み
  /// </summary>
  private static string[] g_TextBuf = null;

  public static void Init()
  {
    // Loads only once; Exit must clear the buffer before a reload.
    if( null != g_TextBuf ) return;

    TextAsset txt = Resources.Load("LoadingHelp") as TextAsset;
    if( null != txt )
    {
      string[] splitText = txt.text.Split('\t');
      if( null != splitText )
      {
        // Each entry is two fields; with 7 fields g_HelpMax is 3 and the trailing field is never
        // read.
        g_HelpMax = splitText.Length / 2;
        g_TextBuf = splitText;
        
        // 余計なものを取る(プラットフォームにあわせる)
        for(int i=0; i<g_TextBuf.Length; i++)
        {
          g_TextBuf[i] = g_TextBuf[i].Trim();
          // Each field is trimmed before the platform conversion.
          g_TextBuf[i] = CoinTextConv.ConvertForPlatform( g_TextBuf[i] ); 
        }
      }
    }
  }

  public static void Exit()
  {
    if( null != g_TextBuf )
    {
      g_TextBuf = null;
      g_HelpMax = 0;
    }
  }

  /// <summary>
  /// 行数を取得
  /// </summary>
  public static int GetHelpNum()
  {
    return g_HelpMax;
  }

  public static bool GetRandomHelpMessage( out string str_title, out string str_body )
  {
    int idx = GetHelpIndex();

    return GetHelpMessage( idx, out str_title, out str_body );
  }

  /// <summary>
  /// 指定行のテキストを見る
  /// </summary>
  public static bool GetHelpMessage( int idx, out string str_title, out string str_body )
  {
    if(0 >= g_HelpMax || null == g_TextBuf)
    {
      str_title = string.Empty;
      str_body  = string.Empty;
      return false;
    }
    // Only the upper end is clamped; an index past the last entry shows the last one.
    if( idx >= g_HelpMax )
    {
      idx = g_HelpMax - 1;
    }
    
    string tmp = g_TextBuf[ idx * 2 ];
    // Line breaks are stripped from the title only.
    str_title = tmp.Replace("\r",string.Empty).Replace("\n",string.Empty);
    str_body = g_TextBuf[ idx * 2 + 1 ];
    return true;
  }

  /// <summary>
  /// ヘルプメッセージの行数指定コード
  /// </summary>
  public static int GetHelpIndex()
  {
    int n = 0;
    if( false == PlayerPrefs.HasKey( "HelpAll" ) )
    {
      // Until HelpAll is set, the first index without a HelpMsg key is marked and returned, so
      // each entry appears once in order.
      n = -1;

      // 登録Keyがまだ揃ってない場合は、表示してない項目を表示する
      for( int i=0; i<g_HelpMax; i++ )
      {
        string regkey = string.Format( "HelpMsg_{0}", i );
        if( false == PlayerPrefs.HasKey( regkey ) )
        {
          PlayerPrefs.SetInt( regkey, 1 );
          PlayerPrefs.Save();
          n = i;
          break;
        }
      }

      // Key揃ったので記録
      // 念のためこっちでKeyつける
      if( -1 == n )
      {
        PlayerPrefs.SetInt( "HelpAll", 1 );
        PlayerPrefs.Save();
        // Once all are seen, picks truncate a float from 1 to g_HelpMax, so entry 0 appears only
        // in the first pass and a pick of g_HelpMax is clamped by GetHelpMessage.
        n = (int)UnityEngine.Random.Range( 1f, (float)g_HelpMax );
      }
    }
    else
    {
      n = (int)UnityEngine.Random.Range( 1f, (float)g_HelpMax );
    }
    
    return n;
  }

  /// <summary>
  /// ヘルプメッセージの保存データクリア
  /// </summary>
  public static void HelpDataClr()
  {
    // Uses the loaded count, so keys past the current g_HelpMax are left in place.
    PlayerPrefs.DeleteKey( "HelpAll" );
    for( int i=0; i<g_HelpMax; i++ )
    {
      string regkey = string.Format( "HelpMsg_{0}", i );
      PlayerPrefs.DeleteKey( regkey );
    }
    PlayerPrefs.Save();
  }
}
