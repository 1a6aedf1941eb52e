/*
 * Static helpers with no shared state: min and max, depth-first searches of a GameObject hierarchy
 * by name, regex or renderer type, recursive active and layer setters, distances, conversions
 * between a height-based unit space and screen pixels, time formatting, angle math and base-36
 * text. The single-result searches test a node before its children in Transform order and stop at
 * the first hit. The renderer collectors instead append to one ArrayList passed down the recursion
 * and turn it into an array at the end. The screen conversions read Screen.width and Screen.height
 * on each call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
/// 汎用関数集
/// <list type="table">
/// <item>
///  <term>メモ</term>
///   <description>-</description>
/// </item>
/// </list>
/// </summary>

//*****************************************************
public class CommonFunc {
	//*****************************************************
	public CommonFunc() {
	}
	
	/// <summary>
	/// 引き数の大きい方を返す
	/// </summary>
	/// <param name="a">a.</param>
	/// <param name="b">b.</param>
	static public float ReturnBig( float a , float b ){
		// On a tie a is returned.
		if( a < b ){
			return( b );
		}
		return( a );
	}
	
	/// <summary>
	/// 引き数の小さい方を返す
	/// </summary>
	/// <param name="a">a.</param>
	/// <param name="b">b.</param>
	static public float ReturnSmall( float a , float b ){
		// On a tie b is returned.
		if( a < b ){
			return( a );
		}
		return( b );
	}
	
	/// <summary>
	/// 子オブジェクトを検索
	/// </summary>
	/// <param name="Obj">Game    Object    非表示のオブジェクトは探すことできません。</param>
	/// <param name="SearchObjName">String    Parameter    検索するオブジェクトの名前（正規表現使用可、部分一致）</param>
	static public GameObject SearchChild( GameObject Obj , string SearchObjName ){
		if( null == SearchObjName ){ return( null ); }
		if( null == Obj ){ return( null ); }
		
		// The pattern is tested against Obj.ToString(), not Obj.name, and IsMatch succeeds on a
		// match anywhere in that text, so "eye" also finds "right_eye".
		string ObjName = Obj.ToString();
		//検索対象と一致するかどうか
		if( Regex.IsMatch( ObjName , SearchObjName ) ){ return( Obj ); }
		
		// Pre-order: the node is tested before its children, and the first child subtree with a
		// hit ends the search, so later siblings are skipped.
		foreach( Transform Child in Obj.transform ){
			//子オブジェクトを再起的に検索
			GameObject TObj = CommonFunc.SearchChild( Child.gameObject , SearchObjName );
			if( null != TObj ){ return( TObj ); }
		}
		return( null );
	}
	
	/// <summary>
	/// 子オブジェクトを検索
	/// </summary>
	/// <param name="Obj">Game    Object    非表示のオブジェクトは探すことできません。</param>
	/// <param name="SearchObjName">String    Parameter    検索するオブジェクトの名前（完全一致）</param>
	static public GameObject SearchChildNameStrict( GameObject Obj , string SearchObjName ){
		if( null == SearchObjName ){ return( null ); }
		if( null == Obj ){ return( null ); }
		
		//検索対象と一致するかどうか
		if( Obj.name.Equals(SearchObjName) ){ return( Obj ); }
		
		// Same walk as SearchChild, but the name must equal the argument exactly,
		// case-sensitively.
		foreach( Transform Child in Obj.transform ){
			//子オブジェクトを再起的に検索
			GameObject TObj = CommonFunc.SearchChildNameStrict( Child.gameObject , SearchObjName );
			if( null != TObj ){ return( TObj ); }
		}
		return( null );
	}
	
	
	/// <summary>
	/// 子オブジェクトを検索して表示・非表示をする
	/// </summary>
	/// <param name="Obj">Game    Object    非表示のオブジェクトは探すことできません。</param>
	/// <param name="SearchObjName">Strin    String    検索するオブジェクトの名前（正規表現使用可）</param>
	/// <param name="isActive">Bool    Parameter    表示設定</param>
	static public GameObject SearchChildAndActive( GameObject Obj , string SearchObjName , bool isActive ){
		// Only the first regex hit is switched, along with its whole subtree; with no hit nothing
		// changes and null comes back.
		GameObject TObj = CommonFunc.SearchChild( Obj , SearchObjName );
		if( null != TObj ){	CommonFunc.SetActiveRecursively( TObj , isActive ); }
		return( TObj );
	}
	
	/// <summary>
	/// 子オブジェクトを検索してレンダー描画非描画設定する
	/// </summary>
	/// <param name="Obj">Game Object Parameter</param>
	/// <param name="SearchObjName">String Parameter</param>
	/// <param name="isRenderEnabled">Boolea Parameter</param>
	static public GameObject SearchChildAndRenderEnabled( GameObject Obj , string SearchObjName , bool isRenderEnabled ){
		// Only the found object's own Renderer is toggled, not those of its children.
		GameObject TObj = CommonFunc.SearchChild( Obj, SearchObjName );
		if( null != TObj ){ TObj.GetComponent< Renderer >().enabled = isRenderEnabled; }
		return( TObj );
	}
	
	/// <summary>
	/// アクティブかどうか返す
	/// </summary>
	/// <param name="Obj">Game    Object    Parameter    非表示のオブジェクトは探すことできません。</param>
	static public bool IsActive( GameObject Obj ){
		return( Obj.activeSelf );			//.activeSelfはActive関係なくActiveセットしているかどうか返してくれる
	}
	
	/// <summary>
	/// Active設定
	/// </summary>
	/// <param name="Obj">指定ゲームオブジェクト</param>
	/// <param name="isActive">表示非表示</param>
	static public void SetActive( GameObject Obj , bool isActive ){
		//指定オブジェクトがnullでないかチェック
		if( null == Obj ){ Util.Log( "SetActive Obj is null !" ); return; }
		//Activeをセット
		Obj.SetActive( isActive );
	}

	/// <summary>
	/// 子、孫ごとActiveを設定する
	/// </summary>
	/// <param name="Obj">指定ゲームオブジェクト</param>
	/// <param name="isActive">表示非表示</param>
	static public void SetActiveRecursively( GameObject Obj , bool isActive ){
		//指定オブジェクトがnullでないかチェック
		if( null == Obj ){ Util.Log( "SetActive Obj is null !" ); return; }
		//子がいればその子もActive設定する
		foreach( Transform Child in Obj.transform ){
			// Children are handled before the node itself, so the root is set last.
			SetActiveRecursively( Child.gameObject , isActive );
		}
		SetActive( Obj , isActive );
	}

	/// <summary>
	/// 子、孫ごとActiveを設定する
	/// 自分自信は触らない版
	/// </summary>
	/// <param name="Obj">指定ゲームオブジェクト</param>
	/// <param name="isActive">表示非表示</param>
	static public void SetActiveRecursivelyChild( GameObject Obj , bool isActive ){
		//指定オブジェクトがnullでないかチェック
		if( null == Obj ){ Util.Log( "SetActive Obj is null !" ); return; }
		//子がいればその子もActive設定する
		foreach( Transform Child in Obj.transform ){
			// Each child subtree is set in full, but Obj keeps its own active state.
			SetActiveRecursively( Child.gameObject , isActive );
		}
	}
	
	/// <summary>
	/// 2D空間での距離をかえす
	/// </summary>
	/// <param name="Pos">開始位置</param>
	/// <param name="Dest">終了位置</param>
	static public float GetDist2D( Vector3 Pos , Vector3 Dest ){
		// Distance on the x–z plane, with y ignored. Example: (0,5,0) to (3,9,4) gives sqrt(9+16)
		// = 5.
		return(
			Mathf.Sqrt( ( Dest.x - Pos.x ) * ( Dest.x - Pos.x ) +
						( Dest.z - Pos.z ) * ( Dest.z - Pos.z ) )
		);
	}

	/// <summary>
	/// 3D空間での距離をかえす
	/// </summary>
	/// <param name="Pos">開始位置</param>
	/// <param name="Dest">終了位置</param>
	static public float GetDist3D( Vector3 Pos , Vector3 Dest ){
		return(
			Mathf.Sqrt( ( Dest.x-Pos.x ) * ( Dest.x-Pos.x ) +
						( Dest.y-Pos.y ) * ( Dest.y-Pos.y ) +
						( Dest.z-Pos.z ) * ( Dest.z-Pos.z ) )
		);
	}
	
	/// <summary>
	/// 2Dスプライト座標→実際のスクリーン座標に直角座標に変換する(x)
	/// </summary>
	/// <param name="PosX">対象X座標</param>
	static public float Tk2DPosToScreenPosX( float PosX ){
		// A unit is half the screen height, and x is scaled by the height as well. With
		// Screen.height 640: -1 → 0, 0 → 320, 1 → 640.
		return( ( PosX + 1.0f ) * Screen.height * 0.5f );
	}

	/// <summary>
	/// 2Dスプライト座標→実際のスクリーン座標に直角座標に変換する(y)
	/// </summary>
	/// <param name="PosY">対象Y座標</param>
	static public float Tk2DPosToScreenPosY( float PosY ){
		// Same scale but flipped: with height 640, 1 → 0, 0 → 320, -1 → 640.
		return( Screen.height - ( ( PosY + 1.0f ) * Screen.height * 0.5f ) );
	}

	/// <summary>
	/// Tk2Dのサイズをスクリーンサイズに変換
	/// </summary>
	static public float Tk2DSizeToScreenSize( float Size ){
		// Example: size 0.5 at height 640 gives 160 pixels, and ScreenSizeToTk2DSize maps 160 back
		// to 0.5.
		return( Size * Screen.height * 0.5f );
	}

	/// <summary>
	/// スクリーンサイズをTk2Dのサイズに変換
	/// </summary>
	static public float ScreenSizeToTk2DSize( float Size ){
		return( Size / ( Screen.height * 0.5f ) );
	}
	
	/// <summary>
	/// スクリーン座標を直角座標に変換する(x)
	/// </summary>
	/// <param name="PosX">対象X座標</param>
	static public float ScreenPosXToTk2DPosX( float PosX ){
		// Centred on half the width, then divided by half the height. With 960×640: pixel 480 → 0,
		// 800 → 1, 0 → -1.5.
		PosX -= ( Screen.width * 0.5f );
		return( PosX / ( Screen.height * 0.5f ) );
	}

	/// <summary>
	/// 配列の中身を検索
	/// </summary>
	/// <param name="Data">int配列</param>
	/// <param name="SearchNum">探したい数値</param>
	static public int SearchIntArray( int[] Data , int SearchNum ){
		// Returns the first matching index; a null array, an empty one or no match gives -1.
		if( null == Data ){ return( -1 ); }
		int Leng = Data.Length;
		for( int ii = 0 ; ii < Leng ; ii++ ){
			if( Data[ii] == SearchNum ){ return( ii ); }
		}
		return( -1 );
	}
	
	/// <summary>
	/// スプライトIDを取得する
	/// </summary>
	/// <param name="Data">スプライトデータ</param>
	/// <param name="SpriteName">スプライト名</param>
	static public int SearchSpriteID( tk2dSpriteDefinition[] Data , string SpriteName ){
		// Two passes, so an exact match anywhere beats any suffix match. Names {"big_eye", "eye"}
		// searched for "eye" return 1, even though index 0 also ends with "eye".
		for( int ii = 0 ; ii < Data.Length ; ii++ ){
			if( true == Data[ii].name.Equals(SpriteName) ){ return( ii ); }
		}
		for( int ii = 0 ; ii < Data.Length ; ii++ ){
			if( true == Data[ii].name.EndsWith(SpriteName) ){ return( ii ); }
		}
		//見つけられなかった
		return( -1 );
	}

	/// <summary>
	/// 再帰的にModelを検索,1個だけ検索
	/// </summary>
	/// <param name="Obj">Game Object</param>
	static public GameObject SearchModel( GameObject Obj ){
		if( null == Obj ){ return( null ); }
		// The root itself counts; otherwise the first SkinnedMeshRenderer holder in pre-order is
		// returned.
		if( null != Obj.GetComponent< SkinnedMeshRenderer >() ){	return( Obj ); }
		foreach( Transform Child in Obj.transform ){
			GameObject RObj = CommonFunc.SearchModel( Child.gameObject );
			if( null != RObj ){ return( RObj ); }
		}
		return( null );
	}

	/// <summary>
	/// 再帰的に指定されたゲームオブジェクトからメッシュレンダラーを持ったゲームオブジェクトを検索する
	/// </summary>
	/// <param name="Obj">検索するゲームオブジェクト</param>
	static public GameObject[] SearchSkinnedMeshRendererGameObject( GameObject Obj ){
		if( null == Obj ){ return( null ); }

		//検索結果
		ArrayList RendGameObjList = new ArrayList();
		
		//自分自身が持っているかどうか調べる
		CommonFunc.SearchSkinnedMeshRenderer( Obj , RendGameObjList );

		//子の子を再起的に検索する
		CommonFunc.SearchRenderer( Obj , RendGameObjList );
			
		// The list holds all SkinnedMeshRenderer holders first, then all MeshRenderer holders,
		// each group in pre-order; an empty list gives null rather than an empty array.
		if( 0 >= RendGameObjList.Count ){ return( null ); }
		// Passing typeof(GameObject) makes ToArray build a GameObject[], so the cast holds.
		GameObject[] RG = ( GameObject[] )RendGameObjList.ToArray(typeof( GameObject ));
		return( RG );
	}
	//結果をリターンで返すと再起が塗ってたみたいにPCの体感的にとても重くて使い物にならない
	//で、配列を渡してそこを参照登録して返す形で実装しています。
	static public void SearchSkinnedMeshRenderer( GameObject Obj , ArrayList RendererGameObj ){
		// Appends to the caller's list instead of returning one, so the whole recursion fills a
		// single list.
		if( null == Obj ){ return; }

		//自分自身が持っているかどうか調べる
		if( null != Obj.GetComponent< SkinnedMeshRenderer >() ){ RendererGameObj.Add( Obj ); }

		//子の子を再起的に検索する
		foreach( Transform Child in Obj.transform ){
			CommonFunc.SearchSkinnedMeshRenderer( Child.gameObject , RendererGameObj );
		}
	}
	
	/// <summary>
	/// 再起的に指定されたゲームオブジェクトからメッシュレンダラーを持ったゲームオブジェクトを検索する
	/// </summary>
	/// <param name="Obj">検索するゲームオブジェクト</param>
	static public GameObject[] SearchRendererGameObject( GameObject Obj ){
		if( null == Obj ){ return( null ); }

		//検索結果
		ArrayList RendGameObjList = new ArrayList();
		
		//自分自身が持っているかどうか調べる
		CommonFunc.SearchRenderer( Obj , RendGameObjList );
			
		// Only MeshRenderer holders are gathered here; if none are found the result is also null.
		if( 0 >= RendGameObjList.Count ){ return( null ); }
		GameObject[] RG = ( GameObject[] )RendGameObjList.ToArray(typeof( GameObject ));
		return( RG );
	}
	//結果をリターンで返すと再起が塗ってたみたいにPCの体感的にとても重くて使い物にならない
	//で、配列を渡してそこを参照登録して返す形で実装しています。
	static public void SearchRenderer( GameObject Obj , ArrayList RendererGameObj ){
		if( null == Obj ){ return; }

		//自分自身が持っているかどうか調べる
		if( null != Obj.GetComponent< MeshRenderer >() ){ RendererGameObj.Add( Obj ); }

		//子の子を再起的に検索する
		foreach( Transform Child in Obj.transform ){
			CommonFunc.SearchRenderer( Child.gameObject , RendererGameObj );
		}
	}
	
	/// <summary>
	/// オブジェクトのレイヤーを全ての子に再帰的に設定する
	/// </summary>
	static public void SetLayerRecursively( GameObject obj, int layer){
		if( null == obj ){ return; }
		// The parent is set first; every descendant, active or not, gets the same layer.
		obj.layer = layer;
		foreach( Transform child in obj.transform ){
			CommonFunc.SetLayerRecursively( child.gameObject , layer );
		}
	}

	//*****************************************************
	// エポックタイムを返す
	static public long UnixEpochTimeNow() {
		// Ticks are 100-nanosecond units. After a fixed offset is removed from the UTC tick count,
		// dividing by 10,000,000 gives whole seconds, and any fraction is dropped.
		return(  (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L );
	}
	
	//*****************************************************
	// 秒数を時分秒に変換する
	public static string SecondCountToString( long Sec ){
		// Example: 3725 gives "01:02:05". Hours do not wrap at 24, so 90000 gives "25:00:00";
		// "D02" only pads, so 100 hours or more print three digits.
		long SSec = Sec % 60;
		long MSec = Sec / 60 % 60;
		long HSec = Sec / 60 / 60 ;
		return( HSec.ToString("D02") + ":" + MSec.ToString("D02") + ":" + SSec.ToString("D02") );
	}	

	//*****************************************************
	// 角度正規化(0～360で表す)
	public static float AngleNormalization( float Num ){
		// The result lies in [0, 360): -30 → 330, 725 → 5, 360 → 0.
		while( 0.0f > Num ){ Num += 360.0f; }
		while( 360.0f <= Num ){ Num -= 360.0f; }
		return(Num);
	}
	
	//*****************************************************
	// Aの角度からBの向きへの最短距離陸上と
	// trueなら左側への周りのほうが最短
	// falseなら右側が最短
	public static bool AtoBIsTrunLeftIsFast( float a , float b ){
		a = CommonFunc.AngleNormalization(a);
		b = CommonFunc.AngleNormalization(b);
	//最短距離側
		float MinA = a;
		float MinB = b;
		// MinB is raised by whole turns until it reaches a, so MinB - a is the distance from a to
		// b going up in angle, in [0, 360); MinA - b likewise goes up from b to a.
		while( MinB < MinA ){ MinB += 360; }
		while( MinA < b ){ MinA += 360; }
	//ABの差 ( 左周りの時と右周りの時が有ると思うので絶対値で全部判定 )
		float DistA2B = Mathf.Abs( MinB - a );		//Aの角度をOとして右周りの時
		float DistB2A = Mathf.Abs( MinA - b );		//Aの角度をOとして左周りの時
		// Example a = 350, b = 10: DistA2B = 370 - 350 = 20 and DistB2A = 350 - 10 = 340, so the
		// result is true; swapped, it is false. Equal or opposite angles tie and give false.
		return( DistA2B < DistB2A );
	}

	//*****************************************************
	// 数値にされて来たから符号つけて返す
	public static string GetCodeStr( int Num ){
		// Zero counts as non-negative: 0 → "+0", 5 → "+5", -3 → "-3".
		if( 0 > Num ){ return( Num.ToString() ); }
		return( "+" + Num.ToString() );
	}

	//*****************************************************
	// ローカル座標を０に初期化
	public static void LocalPosAndRotIsZero( GameObject Obj ){
		// Scale is left as it is.
		Obj.transform.localPosition = Vector3.zero;
		Obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
	}
	
	//*****************************************************
	// 36進法表記を返す
	public static string EncodeBase36( int Num ){
		string[] TaniDigits = { "0" , "1" , "2" , "3" , "4" , "5" , "6", "7" , "8", "9", "A","B", "C", "D", "E","F", "G", "H", "I", "J", "K","L", "M", "N", "O", "P", "Q","R", "S", "T", "U", "V", "W", "X","Y", "Z" };
		string Result = string.Empty;
		int Remainder;

		// Needed because the loop below would not run for zero and the result would stay empty.
		if( 0 == Num ){ return( "0" ); }
		
		// Digits come out least significant first and are prepended: 71 % 36 = 35 → "Z", 71 / 36 =
		// 1 → "1", giving "1Z". A negative Num skips the loop.
		while( 0 < Num ){
			Remainder = ( int )( Num % 36 );
			Result = TaniDigits[ Remainder ] + Result;
			Num = ( int )( Num / 36 );
		}
		return( Result );
	}
	
// end Of Class
}	
