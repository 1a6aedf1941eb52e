/*
 * Runs Mobage requests one at a time, in the order they were added. AddRequest appends to a list.
 * When nothing is running, the manager's Update starts the head of the list; on later frames it
 * polls IsComplete and removes the finished request so the next one can start.
 * MobageGetUserRequest is one such request, and it counts as complete once either of its Mobage
 * callbacks has run.
 */
using UnityEngine;
using System.Collections.Generic;


/// Mobageに関連するリクエストクラス
/// インスタンスを生成したら、このクラスのAddRequest()にて実行リクエストリストに登録可能
/// 例）
///    MobageGetUserRequest requestGetUser = new MobageGetUserRequest("userId", fields, onSuccess, onError);
///    MobageRequestManager.Instance.AddRequest( requestGetUser );

public abstract class MobageRequest
{
    /// <summary>
    /// The manager calls Start once and then polls IsComplete every frame.
    /// </summary>
    public abstract void Start();
    public abstract bool IsComplete();
}

/// MobageGetUserを呼び出すリクエストクラス
public class MobageGetUserRequest : MobageRequest
{
    private string                      m_userId;
    private List<string>                m_fields;
    private PeopleUserCallBackLib.OnSuccess    m_onSuccess;
    private PeopleUserCallBackLib.OnError      m_onError;
    private bool                        m_complete; 

    /// コンストラクタ
    public MobageGetUserRequest(string userId, List<string> fields, PeopleUserCallBackLib.OnSuccess onSuccess, PeopleUserCallBackLib.OnError onError)
    {
        m_userId    = userId;
        m_fields    = fields;
        m_onSuccess = onSuccess;
        m_onError   = onError;
        m_complete  = false;
    }

    /// リクエストを開始する
    public override void Start()
    {
        MobagePeople.getUser(m_userId, m_fields,
           OnGetUserSuccess,
           OnGetUserError
        );
    }

    /// リクエストが完了したかを返す
    public override bool IsComplete()
    {
        return m_complete;
    }

    /// 自クラスのonSuccessメソッド
    public void OnGetUserSuccess(MobageUser user)
    {
        // The caller's callback runs before the request is marked complete, so a request added
        // from inside it simply queues behind.
        if(m_onSuccess != null)
	    {
	      m_onSuccess( user );
	    }

        m_complete = true;
    }

    /// 自クラスのonErrorメソッド
    public void OnGetUserError( MobageError error )
    {
        if(m_onError != null)
	    {
	      m_onError( error );
	    }

        m_complete = true;
    }
}




/// Mobageのリクエストを管理するクラス
public class MobageRequestManager : MonoBehaviour {

    private MobageRequest currentRequest;                            // 実行リクエスト
    private List<MobageRequest> m_requestList = new List<MobageRequest>();     // 完了待ちのリクエストリスト

    private static MobageRequestManager s_instance = null;

    /// シングルトンで自身のインスタンスを返す
    public static MobageRequestManager Instance
    {
        get
        {
            if(null == s_instance){
                var obj = new GameObject();
		        if(null == obj){
			        return null;
		        }
	
		        obj.name = "MobageRequestManager";		// オブジェクト名を設定。
		        DontDestroyOnLoad( obj );				// 他シーンに行っても消えないように

		        s_instance = obj.AddComponent<MobageRequestManager>();

            }

	        return s_instance;
        }
    }
		
    /// <summary>
    /// null is ignored; requests run in the order they are added.
    /// </summary>
    public void AddRequest(MobageRequest request)
    {
        if(request == null)
        {
            return;
        }

        m_requestList.Add(request);
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
    {
         // At most one request is in flight. A request that completes during frame N is removed on
         // N or later, and the next one starts on the following frame at the earliest.
         if(currentRequest != null)
         {
              // リクエスト完了判定
              if( currentRequest.IsComplete() == true )
              {
                   // リクエストリストを削除
                   m_requestList.Remove( currentRequest );
                   currentRequest = null;
              }
              return;
         }

         if(m_requestList.Count <= 0)
         {
              return;
         }

         // The head stays in the list while it runs and is removed only once it reports complete.
         currentRequest = m_requestList[0];
         currentRequest.Start();
    }
}
