/*
 * Loads battle effect prefabs on demand through AssetBundleManager_Local and instantiates them,
 * with one slot per entry of EffectFileName, indexed by the eTansakuEffect value. Loading takes
 * two calls: the first registers a load and keeps its ID, and a later call fetches the prefab for
 * that ID. Until the prefab has been fetched, CreateEffect returns null. UnloadEffectPrefab clears
 * a slot and disposes its load.
 */
using UnityEngine;

public class TansakuEffectManager : MonoBehaviour
{
    public      string[]        EffectFileName;

    private     GameObject[]    EffectPrefab = null;    //  エフェクトのプレファブ
    private     int[]           EffectLoadID = null;    //  ローダーのID

    public void LoadEffectPrefab( eTansakuEffect Type )
    {
        int     EffectNum = (int)Type;

        // Both arrays are created on first use. If EffectFileName has grown, they are built again
        // at the new size, which discards any prefabs and load IDs held so far. A value of -1
        // marks a slot with no load registered.
        if ( EffectPrefab == null )
        {
            EffectPrefab = new GameObject[EffectFileName.Length];
            EffectLoadID = new int[EffectFileName.Length];
            for ( int i = 0; i < EffectFileName.Length; i++ )
            {
                EffectLoadID[i] = -1;
            }
        }
        else if ( EffectPrefab.Length < EffectFileName.Length )
        {
            EffectPrefab = new GameObject[EffectFileName.Length];
            EffectLoadID = new int[EffectFileName.Length];
            for ( int i = 0; i < EffectFileName.Length; i++ )
            {
                EffectLoadID[i] = -1;
            }
        }

        if ( ( EffectNum < 0 ) || ( EffectPrefab.Length <= EffectNum ) )
        {
            return;
        }

        if ( EffectPrefab[EffectNum] != null )
        {
            return;
        }

        if ( EffectFileName[EffectNum] == null )
        {
            return;
        }

        // A load ID already exists, so ask the manager for the prefab; if the result is still
        // null, the next call asks again.
        if ( 0 <= EffectLoadID[EffectNum] )
        {
            EffectPrefab[EffectNum] = AssetBundleManager_Local.instance.GetPrefab( EffectLoadID[EffectNum] );

            return;
        }
        EffectLoadID[EffectNum] = AssetBundleManager_Local.instance.AddLoadData( "Effect/Battle/" + EffectFileName[EffectNum] + ".asb" , true );
    }

    /// <summary>
    /// エフェクトのアンロード
    /// </summary>
    /// <param name="Label">ラベル</param>
    public void UnloadEffectPrefab( int Label )
    {
        // EffectPrefab must already exist, so LoadEffectPrefab has to have run at least once
        // before this is called.
        if ( ( Label < 0 ) || EffectPrefab.Length <= Label )
        {
            return;
        }

        if ( EffectLoadID[Label] < 0 )
        {
            return;
        }

        int loadId = EffectLoadID[Label];

        EffectPrefab[Label] = null;

        EffectLoadID[Label] = -1;

        AssetBundleManager_Local.instance.Dispose( loadId );
    }

    /// <summary>
    /// エフェクトの作成
    /// </summary>
    /// <param name="Pos">位置</param>
    /// <param name="Rot">回転</param>
    /// <param name="Label">ラベル</param>
    /// <returns>作成したエフェクト 失敗はnull</returns>
    public GameObject CreateEffect( Vector3 Pos , Vector3 Rot , eTansakuEffect Label )
    {
        // Labels outside 0 to 5 are rejected before any loading is attempted.
        if ( ( (int)Label < 0 ) || 6 <= (int)Label )
        {
            return null;
        }

        LoadEffectPrefab( Label );

        if ( EffectPrefab[(int)Label] == null )
        {
            return null;
        }

        GameObject newobj = Instantiate( EffectPrefab[(int)Label] , Pos, Quaternion.Euler( Rot ) ) as GameObject;

        return newobj;
    }
}
