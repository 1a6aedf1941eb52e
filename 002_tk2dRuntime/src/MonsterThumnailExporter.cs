/*
 * Renders a thumbnail image for each monster in MonsterTbl and saves it as a PNG under
 * Application.dataPath/StreamingAssets/Texture, at both an old and a new path. Start scales the
 * shared Frame and runs the Export coroutine unless DebugAutoLogin.CheckDebugAutoLogin returns
 * true. Export walks the table in index order, optionally filtered by targetIDArray, and handles
 * one monster at a time. For each, it spawns a DebugMonsterThumnail with the Frame and an
 * unequipped level 1 MonsterInfo, keeps RarityBG aligned to its camera while waiting for it to
 * report done, then captures the screen centre and saves the file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MonsterThumnailExporter : MonoBehaviour
{
    public DebugMonsterThumnail ThumnailPrefab;

    public GameObject Frame;
    public GameObject RarityBG;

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

        Frame.transform.localScale = new Vector3(1.06f, 1.065f, 1.0f);

        StartCoroutine(Export());
    }

    private IEnumerator Export()
    {
        Util.Log("==Start Exporting Thumnail==");

        // In Unity camera space the view looks down negative Z, so this point lies 9.5 units
        // straight in front of the camera.
        Vector3 RelPos = new Vector3(0, 0, (-9.5f));

        // RarityBG stays inactive for the whole export, though its transform is still moved on
        // each waiting frame.
        RarityBG.SetActive(false);

        int tableCount = MonsterTbl.Count;
        for (int i = 0; i < tableCount; ++i)
        {
            MonsterData monster_data = MonsterTbl.Instance.GetDataFormIndex(i);

            // targetIDArrayが設定されていたら、リストにあるもののみ取得
            if(null != targetIDArray && 0 < targetIDArray.Length)
            {
                bool conform = false;              
                for (int j = 0; j < targetIDArray.Length; ++j)
                {
                    if(targetIDArray[j] == monster_data.ID)
                    {
                        conform = true;
                    }
                }

                if (!conform)
                {
                    continue;
                }
            }

            // All eight equipment slots are set to -1 before the MonsterInfo is passed to Init.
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

            if (5000 <= monster_data.ID)
            {
                continue;
            }

            string filePath = Application.dataPath + "/StreamingAssets/Texture/" + Monster.GetThumnailPath_Old(monster_data.ID);

            if (!File.Exists(filePath) || createForce)
            {
                m_Thumnail = Instantiate(ThumnailPrefab) as DebugMonsterThumnail;

                m_Thumnail.Init(Frame, monster_info);

                // If no child camera is found, RarityBG is not moved.
                Camera cam = m_Thumnail.gameObject.GetComponentInChildren<Camera>();

                while (!m_Thumnail.isThumnailGenOK)
                {
                    if (cam != null)
                    {
                        Matrix4x4 mtx = cam.cameraToWorldMatrix;

                        RarityBG.transform.position = mtx.MultiplyPoint(RelPos);
                        RarityBG.transform.rotation = cam.transform.rotation;
                    }
                    yield return null;
                }

                Util.Log("Save Thumnail : " + filePath);

                int width = 128;
                Texture2D tex = new Texture2D(width, width, TextureFormat.ARGB32, false);

                // ReadPixels copies from the active render target, so the capture waits for the
                // end of the frame.
                yield return new WaitForEndOfFrame();

                // The 128-pixel square is centred with integer division: on a 1280x720 screen it
                // starts at x 576, y 296.
                tex.ReadPixels(new Rect((Screen.width / 2 - width / 2), (Screen.height / 2 - width / 2), width, width), 0, 0);

                var cols = tex.GetPixels();
                // Any pixel with a non-zero colour channel becomes fully opaque; pure black pixels
                // keep the alpha that was read back.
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

            string new_file_path = Application.dataPath + "/StreamingAssets/Texture/" + Monster.GetThumnailPath(monster_data.ID);

            // File.Copy reads the old-path file, either written above or already on disk, and
            // overwrites the new file when createForce is set.
            if (!File.Exists(new_file_path) || createForce)
            {
                Util.Log("Create New Thumnail : " + new_file_path);
                File.Copy(filePath, new_file_path, true);
            }
        }

        Util.Log("==Finish Exporting Thumnail==");
        yield return null;
    }
}
