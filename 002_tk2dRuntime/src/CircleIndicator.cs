/*
 * Keeps one persistent instance that holds the indicator textures and an on/off state. The static
 * methods work through that instance and do nothing, or return false or null, until Awake has
 * registered it.
 */
using UnityEngine;

public class CircleIndicator : MonoBehaviour
{
    static CircleIndicator s_Inst = null;
    
    public Texture[] circle;
    
    private bool m_Enable = false;
    
    public static void SetEnable( bool flag )
    {
        if ( null == s_Inst )
        {
            return;
        }
        // Repeated calls with the same flag return here, so the input pause and the Android open
        // or close run only when the state changes.
        if ( s_Inst.m_Enable == flag )
        {
            return;
        }
        
        s_Inst.m_Enable = flag;
        
        GameInput.SetIndicatorPause(flag);

        if ( flag )
        {
            AndroidCircleIndicator.Open();
        }
        else
        {
            AndroidCircleIndicator.Close();
        }
    }
    public static bool IsEnable()
    {
        if ( null == s_Inst )
        {
            return false;
        }
        return s_Inst.m_Enable;
    }
    
    public static Texture GetTexture( int idx )
    {
        if ( null == s_Inst )
        {
            return null;
        }
        int count = s_Inst.circle.Length;
        if ( count == 0 )
        {
            return null;
        }
        // The index wraps around the array: with 4 textures, idx 5 returns circle[1].
        return s_Inst.circle[ idx % count ];
    }
    
    // Use this for initialization
    void Awake()
    {
        // Any later copy destroys itself, so s_Inst stays the first instance and survives scene
        // loads.
        if ( null != s_Inst )
        {
            Destroy( gameObject );
            return;
        }
        
        s_Inst = this;
        
        DontDestroyOnLoad ( gameObject );
    }
    void Start ()
    {
    }
    // Update is called once per frame
    void Update ()
    {
    }
}
