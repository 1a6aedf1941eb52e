/*
 * Offers debug buttons that request a login ID by an entered number or by UUID, delete the stored
 * UUID, or link an entered login ID to the stored UUID. Each request adds a new component to this
 * GameObject and calls its Request method, and both lookups report back through
 * onSuccessGetLoginID into the label.
 */
using UnityEngine;

public class TemporaryLoginTest : MonoBehaviour {

	private string m_Msg = string.Empty;
	private string m_ID = string.Empty;
	private string m_ReqID = string.Empty;

	void Start () {
	}
	
	void Update () {
	}

	void OnGUI () {

		// int.Parse below throws if this field is empty or not a number.
		m_ID = GUI.TextField(new Rect(0.1f * Screen.width, 0.1f * Screen.height, 200.0f, 40.0f), m_ID);
		if (GUI.Button (new Rect (0.1f * Screen.width, 0.2f * Screen.height, 200.0f, 40.0f), "GetLoginID.php")) {

			// Cleared so that a previous result is not shown while the new request runs.
			m_Msg = string.Empty;

			ObjGetLoginID obj = gameObject.AddComponent<ObjGetLoginID > ();
			obj.Request (int.Parse(m_ID), new ObjGetLoginID.CallbackSuccessGetLoginID (this.onSuccessGetLoginID));
		}

		if (GUI.Button (new Rect (0.1f * Screen.width, 0.4f * Screen.height, 200.0f, 40.0f), "ObjGetLoginIDFromUUID")) {

			m_Msg = string.Empty;

			ObjGetLoginIDFromUUID obj = gameObject.AddComponent<ObjGetLoginIDFromUUID > ();
			obj.Request (new ObjGetLoginIDFromUUID.CallbackSuccessGetLoginID (this.onSuccessGetLoginID));
		}

		if (GUI.Button (new Rect (0.1f * Screen.width, 0.5f * Screen.height, 200.0f, 40.0f), "Clear stored UUID")) {
			StoredUUID uuid = new StoredUUID();
			uuid.Load();

			// The UUID is read before Delete so that the message shows the value being removed.
			m_Msg = "delete UUID " + uuid.uuid;
			uuid.Delete();
		}

		m_ReqID = GUI.TextField(new Rect(0.1f * Screen.width, 0.6f * Screen.height, 200.0f, 40.0f), m_ReqID);
		if (GUI.Button (new Rect (0.1f * Screen.width, 0.7f * Screen.height, 200.0f, 40.0f), "Connect LoginID")) {
			StoredUUID uuid = new StoredUUID();
			uuid.Load();

			ObjConnectLoginIDUUID obj = gameObject.AddComponent<ObjConnectLoginIDUUID > ();
			// The callback is null, so this request never updates m_Msg.
			obj.Request (int.Parse (m_ReqID), uuid.uuid, null);
		}

		GUI.Label (new Rect (0.1f * Screen.width, 0.8f * Screen.height, (float)Screen.width, (float)Screen.height), m_Msg);
	}

	public void onSuccessGetLoginID(int login_id) {
		m_Msg = "LOGIN ID  : " + login_id.ToString ();
	}
}
