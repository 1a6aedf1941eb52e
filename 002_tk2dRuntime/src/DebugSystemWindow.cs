/*
 * Draws a test menu over the central 80% of the screen, with buttons that open a one-button or a
 * cancelable SystemDialog, a label that shows SystemDialog.GetResult as an integer, and a Title
 * button that loads the Title level.
 */
using UnityEngine;

public class DebugSystemWindow : MonoBehaviour
{
    bool m_SelectEnd = false;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnGUI()
    {
        // Once Title is pressed nothing more is drawn, so this window cannot request the level
        // load a second time.
        if (m_SelectEnd)
        {
            return;
        }

        GUILayout.BeginArea(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f));

        float height = Screen.height * 0.1f;

        if (GUILayout.Button("Open Dialog", GUILayout.Height(height * 1.0f)))
        {
            SystemDialog.Open("test", "one button test");
        }

        if (GUILayout.Button("Cancelable Dialog", GUILayout.Height(height)))
        {
            SystemDialog.OpenCancelable("test", "cancelable test");
        }

        GUILayout.Label(((int)(SystemDialog.GetResult())).ToString(), GUILayout.Height(height));

        GUILayout.FlexibleSpace();

        if (GUILayout.Button("Title", GUILayout.Height(height)))
        {
            BMApplication.LoadLevel("Title");
            m_SelectEnd = true;
        }


        GUILayout.EndArea();
    }
}
