/*
 * Transition step: on each update it frees unused assets, forces a garbage collection, then loads
 * BattleMain.
 */
using UnityEngine;
using System;

public class PreBattle : MonoBehaviour
{
    private void Start()
    {
        Util.Log("PreBattle");
    }

    private void Update()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        BMApplication.LoadLevel( "BattleMain" );
    }
}
