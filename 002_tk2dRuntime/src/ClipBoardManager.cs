/*
 * Sends text to a static "SetText" call on an Android Java class inside a coroutine, so callers
 * can poll IsEnd to see when the call has finished.
 */
using UnityEngine;
using System.Collections;

public class ClipBoardManager : MonoBehaviour
{
    private AndroidJavaClass m_AndroidCustomPluginClass;

    private bool m_EndFlag = true;

    void Start()
    {
        m_AndroidCustomPluginClass = new AndroidJavaClass("com.melletia.java.AndroidCustomPlugin");
    }

    public void SetText( string in_Str)
    {
        StartCoroutine( SetTextDelay(in_Str) );
    }

    private IEnumerator SetTextDelay( string in_Str )
    {
        m_EndFlag = false;
        // SetText may run before Start has created the class object, so the coroutine waits one
        // frame at a time until it exists.
        while( m_AndroidCustomPluginClass == null )
        {
        	yield return null;
    	}

        m_AndroidCustomPluginClass.CallStatic( "SetText" , in_Str  );

        m_EndFlag = true;
    }

    public bool IsEnd()
    {
      return m_EndFlag;
    }
}
