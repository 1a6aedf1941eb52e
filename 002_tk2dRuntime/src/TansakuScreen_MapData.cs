/*
 * Keeps one asset bundle load id per map part (model, light, flare, point light) and turns the
 * loaded prefabs into one scene object. Load records the previous ids and requests new ones,
 * IsLoaded is polled until every requested part is ready, and CreateInstance then releases old
 * bundles that are not reused and instantiates the new ones under a fresh root; Unload releases
 * everything. An id of -1 marks an empty slot throughout.
 */
using UnityEngine;

public class TansakuScreen_MapData : MonoBehaviour {
    public enum eDataType {
        Model = 0,
        Light,
        Flare,
        PLight,
        Num,
    }

    int[] m_LoadID = new int[(int)eDataType.Num];
    int[] m_LoadID_Old = new int[(int)eDataType.Num];

    public TansakuScreen_MapData() {
        for (int i = 0, n = (int)eDataType.Num;
                i < n;
                ++i) {
            m_LoadID_Old[i] =
            m_LoadID[i] = -1;
        }
    }

    /// <summary>
    /// in_DataName must hold at least one entry per part, in eDataType order; a null or empty name
    /// leaves that slot empty. The current ids become the old ids so CreateInstance can still
    /// release them.
    /// </summary>
    public void Load(string[] in_DataName) {
        int n = (int)eDataType.Num;
        for (int i = 0; i < n; ++i) {
            m_LoadID_Old[i] = m_LoadID[i];
        }

        for (int i = 0; i < n; ++i) {
            string path = in_DataName[i];
            if (path == null || path == string.Empty) {
                m_LoadID[i] = -1;
                continue;
            }
            path = AssetBundleManager_Local.ConvertMapPath(path);
            m_LoadID[i] = AssetBundleManager_Local.instance.AddLoadData(
                path, true);
        }
    }

    public void Unload() {
        for (int i = 0, n = (int)eDataType.Num;
                i < n;
                ++i) {
            if (0 <= m_LoadID_Old[i]) {
                AssetBundleManager_Local.instance.Dispose(
                    m_LoadID_Old[i]);
            }
            if (0 <= m_LoadID[i]) {
                AssetBundleManager_Local.instance.Dispose(
                    m_LoadID[i]);
            }
            m_LoadID_Old[i] =
            m_LoadID[i] = -1;
        }
    }

    /// <summary>
    /// Empty slots are skipped, so a map with only a model and a light is ready once those two
    /// prefabs exist; with every slot empty it returns true.
    /// </summary>
    public bool IsLoaded() {
        int n = (int)eDataType.Num;

        bool ret = true;
        for (int i = 0; i < n; ++i) {
            if (m_LoadID[i] < 0) {
                continue;
            }
            if (AssetBundleManager_Local.instance.GetPrefab(
                    m_LoadID[i]) == null) {
                ret = false;
                break;
            }
        }

        return ret;
    }

    public GameObject CreateInstance() {
        int n = (int)eDataType.Num;
        // An old id that also appears in any current slot is kept because the new map still needs
        // that bundle; for example old light id 5 reused as the current light is not disposed. Old
        // ids are cleared either way.
        for (int i = 0; i < n; ++i) {
            if (0 <= m_LoadID_Old[i]) {
                bool isUnload = true;
                for (int j = 0; j < n; ++j) {
                    if (m_LoadID_Old[i] == m_LoadID[j]) {
                        isUnload = false;
                        break;
                    }
                }

                if (isUnload) {
                    AssetBundleManager_Local.instance.Dispose(
                        m_LoadID_Old[i]);
                }
            }
            m_LoadID_Old[i] = -1;
        }

        // Frees assets left unreferenced by the disposals above before the new map is
        // instantiated.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // The caller owns the returned root and destroys it to remove the whole map. Call only
        // after IsLoaded returns true, because every non-empty slot's prefab is instantiated here.
        GameObject obj = new GameObject();
        obj.name = "root";

        for (int i = 0; i < n; ++i) {
            if (m_LoadID[i] < 0) {
                continue;
            }

            GameObject prefab = AssetBundleManager_Local.instance.GetPrefab(
                m_LoadID[i]);

            GameObject inst = 
                Instantiate(prefab) as GameObject;
            inst.transform.parent = obj.transform;
        }

        return obj;
    }
}
