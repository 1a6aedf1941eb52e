using UnityEngine;

public class DebugWebError : MonoBehaviour {

    static private DebugWebError s_Instance = null;

    /// <summary>
    /// Always returns None and SetError does nothing.
    /// </summary>
    static public AppWebBase.ErrorType GetErrorType() {
        return AppWebBase.ErrorType.None;
    }

    static public void SetError(AppWebBase.ErrorType err) {
    }


    public int m_Error;
    
    // Use this for initialization
    void Start () {
        // The first instance to start is kept; later ones do not replace it.
        if(null == s_Instance) {
            s_Instance = this;
        }
    }
    
    // Update is called once per frame
    void Update () {
    }
}
