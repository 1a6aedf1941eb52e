/*
 * Focuses a camera on one HomeMonster and shows an action menu for it. The owner calls SetMonster,
 * which turns the monster to 180 degrees and stops its movement, and SetHomeCamera, which disables
 * the home camera, copies it into this object's camera and records the start position. Each frame
 * the camera slides from that start toward a point offset from the monster while the field of view
 * blends toward TargetFov, over about one second. When this object is destroyed, by Back or
 * because the monster is gone, the home camera is re-enabled and the monster may move again.
 */
using UnityEngine;

public class HomeFocusMenu : MonoBehaviour
{
    /// <summary>
    /// Local offset turned into world space by the monster's rotation; after SetMonster's
    /// 180-degree turn, (-1.15, 0.95, 5.24) lands at (1.15, 0.95, -5.24) from the monster.
    /// </summary>
    public Vector3 EyePosOffset = new Vector3(-1.15f,0.95f,5.24f);
    /// <summary>
    /// Applied as a fixed world rotation every frame, whatever way the monster faces.
    /// </summary>
    public Vector3 CameraAngle = new Vector3(0,-11.9f,0);
    public float TargetFov = 45;

    public HomeFeedMenu FeedMenu;
    public GUISkin ButtonSkin;

    private HomeMonster m_Monster = null;
    private Camera m_Camera = null;
    private Camera m_HomeCamera = null;

    /// <summary>
    /// Grows by Time.deltaTime each frame and is clamped to 1, so the move and zoom take about one
    /// second.
    /// </summary>
    private float m_CameraLerpParam = 0;
    private Vector3 m_CameraBeginPos;

    /// <summary>
    /// While this holds the open feed menu, OnGUI draws nothing.
    /// </summary>
    private HomeFeedMenu m_FeedMenu = null;

    private void Awake()
    {
        m_Camera = transform.GetComponent<Camera>();
    }
    private void Start()
    {
    }
    private void Update()
    {
        // m_Monster is only set by SetMonster; if it was never set or its object was destroyed,
        // the menu removes itself.
        if (null == m_Monster)
        {
            Destroy(this.gameObject);
            return;
        }

        UpdateCamera();
    }

    /// <summary>
    /// Undoes only the changes whose targets were actually set.
    /// </summary>
    private void OnDestroy()
    {
        if (m_HomeCamera)
        {
            m_HomeCamera.enabled = true;
        }

        if (m_Monster)
        {
            m_Monster.GetMove().SetMoveOK(true);
        }
    }

    public void SetMonster(HomeMonster monster)
    {
        if (null == monster) return;
        m_Monster = monster;
        m_Monster.transform.rotation = Quaternion.Euler(0, 180, 0);

        m_Monster.GetMove().SetMoveOK(false);
    }
    public void SetHomeCamera(Camera camera)
    {
        if (null == camera) return;

        m_HomeCamera = camera;
        m_HomeCamera.enabled = false;
        // Camera.CopyFrom also copies the transform, so the begin position must be read after it;
        // m_Camera comes from Awake.
        m_Camera.CopyFrom(m_HomeCamera);
        m_CameraBeginPos = transform.position;
    }

    private void UpdateCamera()
    {
        if (null == m_Monster) return;

        Vector3 m_TargetPos = EyePosOffset;

        m_TargetPos = m_Monster.transform.position + m_Monster.transform.TransformDirection(m_TargetPos);
        
        // Slerp treats both points as directions from the world origin, so the path curves around
        // the origin instead of running straight.
        transform.position = Vector3.Slerp(m_CameraBeginPos, m_TargetPos, m_CameraLerpParam);
        transform.rotation = Quaternion.Euler(CameraAngle);
        // Starts each frame from the disabled home camera's field of view, so SetHomeCamera must
        // have been called.
        m_Camera.fieldOfView = Mathf.Lerp(m_HomeCamera.fieldOfView, TargetFov, m_CameraLerpParam);

        // Comparing the value before and after the step fires OnCameraLerpEnd on exactly one
        // frame; e.g. 0.98 + 0.03 clamps to 1 and fires, and later frames start at 1 and do not.
        float before_param = m_CameraLerpParam;
        m_CameraLerpParam += Time.deltaTime;
        m_CameraLerpParam = Mathf.Clamp01(m_CameraLerpParam);
        if ((1 > before_param) && 
            (1 <= m_CameraLerpParam))
        {
            OnCameraLerpEnd();
        }
    }
    private void OnCameraLerpEnd()
    {
    }

    private void OnGUI()
    {
        if (null == m_Monster) return;
        if (m_FeedMenu) return;

        // Rows are 5% of screen height; the area covers the middle 80% of the width, from 70% to
        // 90% of the height.
        float line_height = Screen.height * 0.05f;

        GUILayout.BeginArea(new Rect(Screen.width * 0.1f, Screen.height * 0.7f, Screen.width * 0.8f, Screen.height * 0.2f));
        GUILayout.BeginHorizontal(GUILayout.Height(line_height));
        if (GUILayout.Button("ESA", ButtonSkin.GetStyle("Button"), GUILayout.Height(line_height)))
        {
            // Parented under this object so it is destroyed together with this menu.
            m_FeedMenu = Instantiate(FeedMenu, Vector3.zero, Quaternion.identity) as HomeFeedMenu;
            if (m_FeedMenu)
            {
                m_FeedMenu.SetMonster(m_Monster);
                m_FeedMenu.transform.parent = transform;
            }
        }
        if (GUILayout.Button("etc...", ButtonSkin.GetStyle("Button"), GUILayout.Height(line_height)))
        {
        }
        if (GUILayout.Button("etc...", ButtonSkin.GetStyle("Button"), GUILayout.Height(line_height)))
        {
        }
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Back", GUILayout.Height(line_height),
                                     GUILayout.Width(Screen.width * 0.2f)))
        {
            Destroy(this.gameObject);
            return;
        }
        
        GUILayout.EndArea();
    }
}
