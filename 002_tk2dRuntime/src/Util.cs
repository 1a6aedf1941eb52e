using System;
using System.Collections;
using System.Linq.Expressions;
using LitJson;

public class Util {
	/// <summary>
	/// Each pair holds the high and low byte of a UTF-16 code unit; IsStrEmoji compares them
	/// against the bytes of each char.
	/// </summary>
	private static int[] daitai_min = { 0xD8, 0x00 }; // 0xD800
	private static int[] daitai_max = { 0xDF, 0xFF }; // 0xDFFF
	private static int[] kigou_min  = { 0x20, 0x00 }; // 0x2000
	private static int[] kigou_max  = { 0x2D, 0xFF }; // 0x2DFF

	/// <summary>
	/// 65536に単精度を360度に変換
	/// </summary>
	/// <returns>The digree360.</returns>
	/// <param name="dig65536">65536°に変換された角度（単精度）</param>
	public static float Digree360(float dig65536) {
		// A full turn of 65536 units maps to 360 degrees, e.g. 16384 gives 90.
		return dig65536 / 65536 * 360;
	}

	/// <summary>
	/// 汎用的に使えるPow2
	/// </summary>
	/// <returns>The POW2.</returns>
	/// <param name="a">pow2したい数字</param>
	/// <typeparam name="T">汎用的に使える数値の型</typeparam>
	public static T PSTM_POW2 <T>(T a){
		var f = PSTM_POW2_FUNC <T> ();
		
		return f(a);
	}

	/// <summary>
	/// 汎用的に使えるPow2
	/// </summary>
	/// <returns>The POW2_FUNC.</returns>
	/// <typeparam name="T">汎用的に使える数値の型</typeparam>
	public static Func <T,T> PSTM_POW2_FUNC <T> () {
    	// Builds and compiles an x*x expression tree on every call, which lets any type with a *
    	// operator work; a type without one fails at run time.
    	var x = Expression.Parameter (typeof(T), "x");
    	
		var lambda = Expression.Lambda<Func<T, T>>(Expression.Multiply (x,x), x);
		
		return lambda.Compile();
	}

	/**
	 *  max
	 *  @param [in]     a       first operand
	 *  @param [in]     b       second operand
	 *  @return         first or second operand
	 **/
	public static T PSTM_MAX<T> (T a, T b) where T : IComparable {
		if(a.CompareTo(b) > 0){
			return a;
		}
		return b;
	}

	/**
	 *  min
	 *  @param [in]     a       first operand
	 *  @param [in]     b       second operand
	 *  @return         first or second operand
	 **/
	public static T PSTM_MIN<T> (T a, T b)  where T : IComparable {
		if(a.CompareTo(b) < 0){
			return a;
		}
		return b;
	}

	/**
	 *  clamp min
	 *  @param [in,out] val     target
	 *  @param [in]     min     val's lower limit. little of val is changed val.
	 *  @param [in]     ret     changed val.
	 *  @note           without "="
	 **/
	public static void  PSTM_CLAMP_MIN<T>(ref T val, T min, T ret) where T : IComparable{
		// The test is strict, so a value equal to the limit is left unchanged; the replacement
		// need not be the limit itself.
		if(val.CompareTo(min) < 0) {
			val = ret;
		}
	}

	/**
	 *  clamp max
	 *  @param [in,out] val     target
	 *  @param [in]     max     val's upper limit. greater of val is changed val.
	 *  @param [in]     ret     changed val.
	 *  @note           without "="
	 **/
	public static void PSTM_CLAMP_MAX<T>(ref T val, T max, T ret) where T : IComparable{
		if(val.CompareTo(max) > 0) {
			val = ret;
		}
	}

	/**
	 *  clamp
	 *  @param [in,out] val     target
	 *  @param [in]     max     val's upper and lower limit. greater and little of val is changed val.
	 **/
	public static void  PSTM_CLAMP<T>(ref T val, T min, T max) where T : IComparable{
		// If min is greater than max, the result is max.
		val = PSTM_MAX(val,min);
		val = PSTM_MIN(val,max);
	}


	/**
	 *  clamp min and max
	 *  @param [in,out] val         target
	 *  @param [in]     minCmpVal   val's lower limit.little of val is changed minRetVal
	 *  @param [in]     minRetVal   changed val.
	 *  @param [in]     maxCmpVal   val's following limit. greater of val is changed maxRetVal
	 *  @param [in]     maxRetVal   changed val.
	 **/
	public static void PSTM_CLAMP_RANGE<T>(ref T val, T minCmpVal, T minRetVal, T maxCmpVal, T maxRetVal) where T : IComparable{
		PSTM_CLAMP_MIN(ref val,minCmpVal,minRetVal);
		PSTM_CLAMP_MAX(ref val,maxCmpVal,maxRetVal);
	}

	/// <summary>
	/// バイト単位の容量をキロバイト単位に変換
	/// </summary>
	/// <returns>The kb.</returns>
	/// <param name="byteSize">バイト単位のサイズ</param>
	public static float PSTM_KB(float byteSize){
		return byteSize / 1024;
	}

	/// <summary>
	/// バイト単位の容量をメガバイト単位に変換
	/// </summary>
	/// <returns>The mb.</returns>
	/// <param name="byteSize">バイト単位のサイズ</param>
	public static float PSTM_MB(float byteSize){
		return byteSize / 1024 / 1024;
	}

	/// <summary>
	/// センチメートルの30進数値をmへ変換
	/// </summary>
	/// <returns>m単位に変換した値</returns>
	/// <param name="cm">センチメートルの30進数値</param>
	public static float CMPF30_TO_MPS(float cm){
		// For example, 10 gives 10 * 0.01 * 30 = 3.
		return cm * 0.01f * 30;
	}

	/// <summary>
	/// 各桁に分割した数値を配列で返す
	/// </summary>
	/// <returns>各桁に分割された数値がintで入った配列</returns>
	/// <param name="num">分割したい数値</param>
	public static int[] DividNum(int num) {
		// A negative number gives a '-' first, and int.Parse fails on it.
		string List_string = num.ToString();
		int[] List_num = new int[List_string.Length];
        
		for( int i = 0 ; i < List_string.Length ; i++ ) {
			List_num[i] = int.Parse( List_string[i].ToString() );
		}
        
		return List_num;
	}

	/// <summary>
	///  JSON文字列を解析し、Hashtableとして返却する
	/// </summary>
	/// <returns>The hash.</returns>
	/// <param name="json">パースするJSON文字列</param>
	public static Hashtable JSONHash(string json) {
		JsonReader reader = new JsonReader(json);
		Hashtable table = Util.JSONRead(reader, true);
		return table;
	}
	/// <summary>
	/// JsonReaderを解析し、Hashtableとして返却する
	/// </summary>
	/// <returns>The read.</returns>
	/// <param name="reader">パース中のJsonReader</param>
	/// <param name="top">再帰呼び出し時にトップダウン</param>
	public static Hashtable JSONRead(JsonReader reader, bool top) {
		// Flat reader: a nested object is only stored when top is false, and array elements may
		// be scalars or objects.
		Hashtable data = new Hashtable();
		string curKey = string.Empty;
		bool conv_list = false;
		while (reader.Read()) {
			switch (reader.Token) {
			/// 1. CaseMapStart
				case JsonToken.ObjectStart:
				// The first object start opens the top-level table itself; later ones recurse and
				// are stored under the last key read, or added to its list inside an array.
				if (!top) {
					if (conv_list) {
						((ArrayList) data[curKey]).Add(JSONRead(reader, top));
					} else {
						data[curKey] = JSONRead(reader, top);
					}
				}
				top = false;
				break;
			/// 2. CaseMapEnd
			case JsonToken.ObjectEnd:
				return data;
			/// 3. HashKeyに文字列を突っ込む
			case JsonToken.PropertyName:
				// Inside an array, property names are skipped, so the keys of objects in the array
				// are not taken as keys of this table.
				if (conv_list) {
					continue;
				}
				curKey = (string)reader.Value;
				break;
			/// 4. 変数を設定する
			case JsonToken.String:
			case JsonToken.Int:
			case JsonToken.Long:
			case JsonToken.Double:
			case JsonToken.Boolean:
				if (conv_list) {
					var arrayList = (ArrayList) data[curKey];
					arrayList.Add(reader.Value);
				} else {
					data[curKey] = reader.Value;
				}
				break;
			/// 5. 配列開始時、生成したHashにArrayListを突っ込む
			case JsonToken.ArrayStart:
				data[curKey] = new ArrayList();
				conv_list = true;
				break;
			/// 6. 配列終了時
			case JsonToken.ArrayEnd:
				conv_list = false;
				break;
			}
		}

		return data;
	}

	/// <summary>
	/// JSONパースできる文字列か
	/// </summary>
	/// <returns>The valid json.</returns>
	/// <param name="text">valid json.</param>
	public static bool CheckValidJson(string text) {
		// Only a rough check: it tests the first character and that bracket and brace counts
		// match, not the real structure.
		if (string.IsNullOrEmpty(text)) {
			return false;
		}
		if (!text.StartsWith("[") &&
			!text.StartsWith("{") &&
			!text.StartsWith("\"")) {
			return false;
		}
		if (CountCharacterNum(text, '\"') == 0) {
			return false;
		}
		
		if (CountCharacterNum(text, '[') != CountCharacterNum(text, ']')) {
			return false;
		}

		if (CountCharacterNum(text, '{') != CountCharacterNum(text, '}')) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 文字列の中に特定の文字が何個あるかを返す
	/// </summary>
	/// <returns>出現数</returns>
	/// <param name="str">検索元の文字列.</param>
	/// <param name="c">カウントする文字</param>
	public static int CountCharacterNum(string str, char c) {
		// The count is the length lost when every copy of c is removed, e.g. "a,b,c" with ','
		// gives 5 - 3 = 2.
		return str.Length - str.Replace(c.ToString(), string.Empty).Length;
	}

	/// <summary>
	/// ゲームで使われている255階調を単精度に変換
	/// </summary>
	/// <returns>The color255 to float.</returns>
	/// <param name="color255">0〜255の階調</param>
	public static float ConvColor255ToFloat(int color255) {
		float toColor = 1.0f / 255.0f;
		return color255 * toColor;
	}

	/// <summary>
	/// R,G,BをColorで返す
	/// </summary>
	/// <returns>Unityが扱えるビジュアルエフェクト</returns>
	/// <param name="r">0から255の値</param>
	/// <param name="g">0から255の値</param>
	/// <param name="b">0から255の値</param>
	public static UnityEngine.Color ConvColor255ToColor(int r, int g, int b) {
		UnityEngine.Color cc = new UnityEngine.Color(ConvColor255ToFloat(r), ConvColor255ToFloat(g), ConvColor255ToFloat(b));
		return cc;
	}

	/// <summary>
	/// 文字列で送られてきた色をUnityのColorに変換する
	/// 文字列は'R,G,B,A'で送られてくる（59,46,2,255）
	/// </summary>
	/// <returns>Unityが扱うビジュアルエフェクト</returns>
	/// <param name="text">'R,G,B,A'で送られてきた色</param>
	public static UnityEngine.Color ConvTextToColor(string text) {
		UnityEngine.Color cc;
		// Anything other than exactly four non-empty parts gives white; an entry that is not a
		// number makes float.Parse throw.
		string[] ret = text.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
		if (ret.Length != 4) {
			return UnityEngine.Color.white;
		}
		
		float toColor = 1.0f / 255.0f;
		cc.r = UnityEngine.Mathf.Clamp01(float.Parse(ret[0]) * toColor);
		cc.g = UnityEngine.Mathf.Clamp01(float.Parse(ret[1]) * toColor);
		cc.b = UnityEngine.Mathf.Clamp01(float.Parse(ret[2]) * toColor);
		cc.a = UnityEngine.Mathf.Clamp01(float.Parse(ret[3]) * toColor);
		
		return cc;
	}

	/// <summary>
	/// UnityのColorを文字列に変換する
	/// 文字列は'R,G,B,A'になる（59,46,2,255）
	/// </summary>
	/// <returns>'R,G,B,A'の文字列</returns>
	/// <param name="cc">RGBA（赤Green青透明度）.</param>
	public static string ConvColorToText(UnityEngine.Color cc) {
		// The cast truncates, so 0.5 becomes 127 and a round trip through ConvTextToColor can lose
		// a step.
		int r = (int)(cc.r * 255);
		int g = (int)(cc.g * 255);
		int b = (int)(cc.b * 255);
		int a = (int)(cc.a * 255);
		string text = r.ToString() + "," + g.ToString() + "," + b.ToString() + "," + a.ToString();
		
		return text;
	}

	/// <summary>
	/// 文字列の順番に改行いれた文字列を作成する
	/// </summary>
	/// <returns>改行が入った文字列.</returns>
	/// <param name="src">変換元の文字列.</param>
	/// <param name="line_char">改行する間隔.</param>
	public static string MakeInsertedNewLineText(string src, int line_char, bool enable_line_end_priod = true) {
		// The text is returned unchanged when it fits on one line.
		if (line_char >= src.Length) {	//改行の間隔が文字列の長さにたしてすべて一行で入る場合は、改行を入れずに終了
			return src;
		}
		
		ArrayList newText = new ArrayList();

		int space_index = 0;	//スペースがもう入力されてるか
		int line_no = 0;
		int last_head_pos = 0;

		for (int i = 0; i < src.Length; ++i) {
			if (src[i] == '\n') {	//もし改行が入っているなら、処理をリセットして次の文字へ
				line_no = 0;
				space_index = 0;
				continue;
			}

			// At each line start, periods, commas and spaces are skipped without being counted,
			// but they stay in the output.
			if (enable_line_end_priod && 0 == line_no % line_char) {
				char[] blacklist = new char[] {'.', ',', ' '};	//行の終わりに「句読点」または「スペース」が入っているなら、次の文字へ
				if (0 <= System.Array.IndexOf(blacklist, src[i])) {
					continue;
				}
			}

			if (0 != line_no && 0 == line_no % line_char) {
				newText.Add(src.Substring(last_head_pos, i - last_head_pos));
				newText.Add("\n");
				last_head_pos = i;
				space_index = 0;	//改行されたらスペースも「0」でリセット
			}
			
			// Only every second space counts towards the line length; a newline in the source
			// resets the count.
			if (src[i] == ' ') {
				if (0 == space_index) {
					space_index = 1;
				
					continue;
				} else {
					space_index = 0;
				}
			}

			line_no++;
		}

		newText.Add(src.Substring(last_head_pos, (src.Length-last_head_pos)));
		return string.Concat(newText.ToArray());
	}

	/// <summary>
	/// guiで登録する際に、現在のブラインドサイズを考慮したRectで返してくれる
	/// </summary>
	/// <returns>Rect<FLOAT> (x, y, width, height)</returns>
	/// <param name="x">create X position.</param>
	/// <param name="y">create Y position.</param>
	/// <param name="w">create Width.</param>
	/// <param name="h">create Height.</param>
	public static UnityEngine.Rect MakeRectForGUI(float x, float y, float w, float h) {
		// x and w are fractions of the screen width inside the blind bars on both sides, e.g. a
		// width of 1000 with blind 100 and x 0.5 gives 500.
		float cwidth  = (UnityEngine.Screen.width - Blind.GetBlindWidth()*2) * x + Blind.GetBlindWidth();
		float cheight = (UnityEngine.Screen.height) * y;
		float twidth  = (UnityEngine.Screen.width - Blind.GetBlindWidth()*2) * w;
		float theight = (UnityEngine.Screen.height) * h;
		
		float camera_rate = Blind.GetToDefaultRate();
		// When the rate is below 1, height shrinks and y is scaled about the screen centre.
		if (1.0f > camera_rate) {
			theight *= camera_rate;
			cheight = (0.5f - (0.5f - y) * camera_rate) * UnityEngine.Screen.height;
		}
		
		return new UnityEngine.Rect(cwidth, cheight, twidth, theight);
	}
	/// <summary>
	/// 文字列の中に絵文字があるかを判定します
	/// 絵文字は2バイトにしてぶち込まれている
	/// 絵文字にはない特定のものが登録されたら、間違って絵文字の判定になることに注意してください
	/// </summary>
	/// <returns><c>true</c>.</returns>
	/// <param name="str">判定する文字列.</param>
	public static bool IsStrEmoji(string str) {
		foreach (char c in str.ToCharArray()) {
			byte[] byte_arr;

			// The bytes come in machine order; byte_arr[1] is taken as the high byte, which holds
			// on little-endian machines.
			byte_arr = BitConverter.GetBytes(c);
			
			if (2 > byte_arr.Length) {
				continue;
			}

			//絵文字はこの数値の間にある
			if (daitai_min[0] <= byte_arr[1] && daitai_max[0] >= byte_arr[1] &&
				daitai_max[1] >= byte_arr[0]) {

				return true;
			}

			if (kigou_min[0] <= byte_arr[1] && kigou_max[0] >= byte_arr[1] &&
				kigou_max[1] >= byte_arr[0] && 0x00 != byte_arr[0]) {

				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// ゲーム内で使うLog
	/// </summary>
	/// <param name="msg">ログに書き出すメッセージ</param>
	public static void Log(string msg) {
		if (IsUseLog()) {
			UnityEngine.Debug.Log(msg);
		}
	}

	/// <summary>
	/// ゲーム内で使うLog
	/// </summary>
	/// <param name="no">ログに書き出すメッセージ</param>
	public static void Log(int no) {
		Log(no.ToString());
	}

	/// <summary>
	/// ゲーム内で使うLog
	/// </summary>
	/// <param name="obj">ログに書き出すメッセージ</param>
	public static void Log(UnityEngine.Object obj) {
		Log(obj.ToString());
	}

	/// <summary>
	/// ゲーム内で使うErrorLog
	/// </summary>
	/// <param name="msg">ログに書き出すメッセージ</param>
	public static void LogError(string msg) {
		if (IsUseLog()) {
			UnityEngine.Debug.LogError(msg);
		}
	}

	/// <summary>
	/// ゲーム内ログの出力でログ出力が正しく選択できているかを返す
	/// </summary>
	public static bool IsUseLog() {
		return ( GameGlobalObj.BUILD_MODE.SANDBOX == GameGlobalObj.build_mode );
	}
}
