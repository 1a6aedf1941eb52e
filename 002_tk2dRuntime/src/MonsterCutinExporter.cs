/*
 * Renders a cut-in image for each monster in MonsterTbl and saves it as a PNG under
 * Application.dataPath/StreamingAssets/Texture, at both an old and a new path. Start runs the
 * Export coroutine unless DebugAutoLogin.CheckDebugAutoLogin returns true. Export walks the table
 * in index order, optionally filtered by targetIDArray, and handles one monster at a time. For
 * each, it spawns a DebugMonsterThumnail, waits for it to report done, captures the centre of the
 * screen, saves the file and destroys the spawned object before moving on.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MonsterCutinExporter : MonoBehaviour
{
    public DebugMonsterThumnail ThumnailPrefab;

    public GameObject Frame;

    public int[] targetIDArray = null;

    public bool createForce = false;

    private DebugMonsterThumnail m_Thumnail;

    void Start()
    {
        if (DebugAutoLogin.CheckDebugAutoLogin())
        {
            Util.Log("Auto Login");
            return;
        }

        StartCoroutine(Export());
    }

    private IEnumerator Export()
    {
        Util.Log("==Start Exporting Cutin==");

        int tableCount = MonsterTbl.Count;
        for (int i = 0; i < tableCount; ++i)
        {
            MonsterData monster_data = MonsterTbl.Instance.GetDataFormIndex(i);

            // targetIDArrayが設定されていたら、リストにあるもののみ取得
            if (null != targetIDArray && 0 < targetIDArray.Length)
            {
                bool conform = false;
                for (int j = 0; j < targetIDArray.Length; ++j)
                {
                    if (targetIDArray[j] == monster_data.ID)
                    {
                        conform = true;
                    }
                }

                if (!conform)
                {
                    continue;
                }
            }

            MonsterInfo monster_info = new MonsterInfo();
            monster_info.id = monster_data.ID;
            monster_info.type = monster_data.ID;
            monster_info.level = 1;
            monster_info.exp = 0;
            monster_info.equip = new UserOwnMonsterEquip();
            monster_info.equip.OwnID = (-1);
            monster_info.equip.Head = (-1);
            monster_info.equip.Hand = (-1);
            monster_info.equip.Leg = (-1);
            monster_info.equip.Shoulder = (-1);
            monster_info.equip.Body = (-1);
            monster_info.equip.Opt1 = (-1);
            monster_info.equip.Opt2 = (-1);

            // IDs of 5000 and above are never exported.
            if(5000 <= monster_data.ID)
            {
                continue;
            }

            string filePath = Application.dataPath + "/StreamingAssets/Texture/" + Monster.GetCutinPath_Old(monster_data.ID);

            // An existing old-path file is kept unless createForce is set.
            if (!File.Exists(filePath) || createForce)
            {
                m_Thumnail = Instantiate(ThumnailPrefab) as DebugMonsterThumnail;

                m_Thumnail.InitBattleCutIn(new Vector3(20000, 0, 0), monster_data.ID, monster_info.equip.GetArray(), null);

                while (!m_Thumnail.isThumnailGenOK)
                {
                    yield return null;
                }

                Util.Log("Save Cutin : " + filePath);

                int width = 256;
                Texture2D tex = new Texture2D(width, width, TextureFormat.ARGB32, false);

                // ReadPixels copies from the active render target, so waiting for the end of the
                // frame lets the spawned cut-in be drawn first.
                yield return new WaitForEndOfFrame();

                // The 256-pixel square is centred with integer division: on a 1920x1080 screen it
                // starts at x 832, y 412.
                tex.ReadPixels(new Rect((Screen.width / 2 - width / 2), (Screen.height / 2 - width / 2), width, width), 0, 0);

                var cols = tex.GetPixels();
                // Every pixel with any non-zero colour channel becomes fully opaque; pure black
                // pixels keep the alpha that was read back.
                for (int j = 0; j < cols.Length; ++j)
                {
                    if (cols[j].r != 0 || cols[j].g != 0 || cols[j].b != 0)
                    {
                        cols[j].a = 1.0f;
                    }
                }
                tex.SetPixels(cols);
                tex.Apply();

                byte[] bytes;
                bytes = tex.EncodeToPNG();
                Destroy(tex);

                File.WriteAllBytes(filePath, bytes);

                Destroy(m_Thumnail.gameObject);

                m_Thumnail = null;
            }

            string new_file_path = Application.dataPath + "/StreamingAssets/Texture/" + Monster.GetCutinPath(monster_data.ID);

            // File.Copy reads the old-path file, which this loop has either just written or
            // already found on disk, and overwrites the new file when createForce is set.
            if (!File.Exists(new_file_path) || createForce)
            {
                Util.Log("Create New Cutin : " + new_file_path);
                File.Copy(filePath, new_file_path, true);
            }
        }

        Util.Log("==Finish Exporting Cutin==");
        yield return null;
    }
}
