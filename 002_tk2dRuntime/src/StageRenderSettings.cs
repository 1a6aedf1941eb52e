/*
 * Loads and saves the scene's fog and ambient settings as "Key:Value" text lines. The stage
 * overload of ReadSettings builds a Resources path from the stage type, numbers and prefix, and
 * the asset overload splits the text into lines and key/value pairs. SetSettings writes each known
 * key into the matching global RenderSettings property. WriteSettings does the reverse, writing
 * the current RenderSettings with the same keys to a Shift_JIS file, so a written file can be read
 * back.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// ステージ用レンダー設定
/// Csv情報として読み込み、適応させる
/// </summary>
public class StageRenderSettings : MonoBehaviour {
	private const string		g_PrefixType_H				= "hm";
	private const string		g_PrefixType_B				= "bm";
	private const string		g_PrefixType_F				= "fm";
	private const string		g_PrefixType_R				= "sp";

	/*----------------------------------------------------------------*/
	/*
	 * 設定テキストを読み込み、用意している設定項目に値を反映させる
	 * 
	 */ 
	public static bool		ReadSettings( StageDefine.Type type, int stage_no = 1, int variation_no = 1, string additional_prefix = "" )
	{
		TextAsset			text_asset = GetSettingsTextAsset( type, stage_no, variation_no, additional_prefix );
		if ( null == text_asset )
		{
			return false;	//ディレクトリがない、ファイルがない等の場合は、デフォルトで進める
		}
		return ReadSettings( text_asset );
	}
	public static bool		ReadSettings( TextAsset asset )
	{
		if ( null == asset )
		{
			return false;
		}
		string[] seps = { "\n", "\r" };
		string[] sep_token = { ":" };
		// Splitting on both '\n' and '\r' and dropping empties handles CRLF, LF and blank lines
		// alike.
		string[] rows = asset.text.Split( seps, System.StringSplitOptions.RemoveEmptyEntries );
		for ( int i = 0; i < rows.Length; ++i ) {
			// Every colon splits, so "FogDensity:0.02" gives two tokens, while "FogDensity:" gives
			// one and a value that contains a colon gives three.
			string[] tokens = rows[ i ].Split( sep_token, System.StringSplitOptions.RemoveEmptyEntries );
			if ( 2 == tokens.Length )
			{	//２列以外はごみとする
				SetSettings( tokens[ 0 ], tokens[ 1 ] );
			}
		}
		// True whenever an asset was given, even if no line matched a key.
		return true;
	}

	/*----------------------------------------------------------------*/
	/*
	 * 書き込み
	 * 
	 */ 
	public static bool		WriteSettings( string path )
	{
		// The file is overwritten, not appended to.
		StreamWriter		writer = new StreamWriter( path, false, System.Text.Encoding.GetEncoding( "shift_jis" ) );
		writer.Write( GetCurrentSettingsText() );
		Util.Log( GetCurrentSettingsText() );
		writer.Close();

		return true;
	}

	/*----------------------------------------------------------------*/
	/*
	 * 設定項目のセット : ここへ設定項目が増えたら追記する
	 * 
	 */ 
	static void		SetSettings( string setting_info, string token )
	{
		// Keys are matched by prefix in this order. For FogFlag any nonzero number turns fog on.
		// int.Parse and float.Parse throw FormatException on a malformed value, and float.Parse
		// follows the current culture.
		if ( setting_info.StartsWith( "FogFlag" ) )
		{
			RenderSettings.fog			=  ( 0 == int.Parse( token ) )? false: true;
		}
		else
		if ( setting_info.StartsWith( "FogColor" ) )
		{
			RenderSettings.fogColor		= Util.ConvTextToColor( token );
		}
		else
		if ( setting_info.StartsWith( "FogMode" ) )
		{
			RenderSettings.fogMode		= ConvTextToFogMode( token );
		}
		else
		if ( setting_info.StartsWith( "FogDensity" ) )
		{
			RenderSettings.fogDensity	= float.Parse( token );
		}
		else
		if ( setting_info.StartsWith( "FogStart" ) )
		{
			RenderSettings.fogStartDistance		= float.Parse( token );
		}
		else
		if ( setting_info.StartsWith( "FogEnd" ) )
		{
			RenderSettings.fogEndDistance		= float.Parse( token );
		}
		else
        if (setting_info.StartsWith("AmbientLight"))
        {
            RenderSettings.ambientLight			= Util.ConvTextToColor( token );
        }
        else
		{
			// For an unknown key the value token is logged, not the key.
			Util.Log( "Unknown Word ::: " + token );
		}
	}
	/*----------------------------------------------------------------*/
	/*
	 * 現在の設定値を、テキスト情報にして返す
	 * 
	 */ 
	static string		GetCurrentSettingsText()
	{
		string				ret_text;

		string				ret_return = "\r\n";

		ret_text  = "FogFlag:" + ( RenderSettings.fog ? "1" : "0" ) + ret_return;
		ret_text += "FogColor:" + Util.ConvColorToText( RenderSettings.fogColor ) + ret_return;
		ret_text += "FogMode:" + ConvFogModeToText( RenderSettings.fogMode ) + ret_return;
		ret_text += "FogDensity:" + RenderSettings.fogDensity.ToString() + ret_return;
		ret_text += "FogStart:" + RenderSettings.fogStartDistance.ToString() + ret_return;
		ret_text += "FogEnd:" + RenderSettings.fogEndDistance.ToString() + ret_return;
		ret_text += "AmbientLight:" + Util.ConvColorToText( RenderSettings.ambientLight ) + ret_return;

		return ret_text;
	}
	/*----------------------------------------------------------------*/
	static FogMode		ConvTextToFogMode( string text )
	{
		// "Exp2" must be tested before "Exponential"; unrecognised text falls back to Linear.
		if ( text.StartsWith( "Exp2" ) )
		{	return FogMode.ExponentialSquared;
		}
		else
		if ( text.StartsWith( "Exponential" ) )
		{	return FogMode.Exponential;
		}
		else
		if ( text.StartsWith( "Linear" ) )
		{	return FogMode.Linear;
		}
		return FogMode.Linear;
	}
	/*----------------------------------------------------------------*/
	static string		ConvFogModeToText( FogMode fogmode )
	{	//enum になかった場合には null
		// A null return writes the line "FogMode:", which splits into one token on reading and is
		// skipped.
		switch ( fogmode )
		{
		case FogMode.ExponentialSquared:
			return "Exp2";
		case FogMode.Exponential:
			return "Exponential";
		case FogMode.Linear:
			return "Linear";
		}
		return null;
	}
	/*----------------------------------------------------------------*/
	static TextAsset	GetSettingsTextAsset( StageDefine.Type type, int stage_no, int variation_no, string additional_prefix )
	{
		string				type_prefix_path;
		string				file_path;

		//まず、タイプから Prefixを決定する
		switch ( type )
		{
		case StageDefine.Type.Home:
			type_prefix_path = g_PrefixType_H;
			break;
		case StageDefine.Type.Battle:
			type_prefix_path = g_PrefixType_B;
			break;
		case StageDefine.Type.Field:
			type_prefix_path = g_PrefixType_F;
			break;
		case StageDefine.Type.Rare:
			type_prefix_path = g_PrefixType_R;
			break;
		default:
			return null;
		}

		// Battle, stage 3, variation 1 and no prefix gives "RenderSettings/bm03_01". Rare, stage 5
		// gives "RenderSettings/sp_05", ignoring the variation and prefix.
		if ( type != StageDefine.Type.Rare )
		{
			file_path = "RenderSettings" + "/" + type_prefix_path + additional_prefix + string.Format( "{0:D2}_{1:D2}", stage_no, variation_no );
		}
		else
		{
			file_path = "RenderSettings" + "/" + type_prefix_path + string.Format( "_{0:D2}", stage_no );
		}
		// Resources.Load returns null for a missing asset, and ReadSettings then returns false.
		return Resources.Load( file_path ) as TextAsset;
	}
}
