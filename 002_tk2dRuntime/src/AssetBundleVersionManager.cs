/*
 * Holds a path-to-version table parsed from JSON, plus an array of the same paths so an index can
 * be turned back into a path.
 */
using System.Collections;

public class AssetBundleVersionManager {
    //idxで引いた時のパスを保管する配列 要素数を事前に算定可能なので、配列で管理して効率化しておく
    static string[] PathArray;

	static Hashtable PathToVersion = null; //パスの入力で対象のバージョンが帰る
	
    //	ナンバー->パス変換用
    public static void Init( string json )
    {
        // Hashtable key order is not insertion order, so an index names the same path only until
        // the next Init.
        PathToVersion = Util.JSONHash(json);
        PathArray = new string[PathToVersion.Count];
        int cnt = 0;
        foreach (string key in PathToVersion.Keys)
        {
            PathArray[cnt++] = key;
        }
    }

    //	ナンバー->パス変換用
    public static string GetPath(int idx)
    {
        if( ( PathArray == null )||( PathArray.Length <= idx ) ) return string.Empty;
        return PathArray[idx];
    }
    
    //初期化時に渡されたPathのKey数
    public static int KeyCount()
    {
        // Requires Init to have run; the count equals the length of PathArray.
        return PathToVersion.Count;
    }
    
    //パスの入力で今固定の対象のバージョンが帰る
    public static int GetVersion(string in_Path) {
		// -1 means no Init yet or an unknown path; the stored value must be a boxed int.
		if( PathToVersion == null ){
			return -1;
		}
		if( !PathToVersion.ContainsKey(in_Path) ) {
			return -1;
		}
		return (int)PathToVersion[in_Path];
	}
}
