/*
 * Turns a button into a pop-up menu. Four child sub-buttons are spawned at its position, and each
 * push of the parent toggles them between stacked slots above it and a spot behind it, easing
 * their height every physics step.
 */
using UnityEngine;

public class HomeMenuTest : MonoBehaviour {

	private const int SUB_BTN_NUM = 4;

	public GameObject BtnSubPrefab;

	private bool m_Entry;

	private GameObject[] m_SubBtn;

	private bool m_Popup;

	Vector3[] m_DestPos = new Vector3[ SUB_BTN_NUM ];

	// Use this for initialization
	void Start() {
		if ( null == BtnSubPrefab ) {
			return;
		}

		m_SubBtn = new GameObject[SUB_BTN_NUM];

		for ( int i = 0; i < SUB_BTN_NUM; ++i ) {
			m_SubBtn[i] = Instantiate( BtnSubPrefab ) as GameObject;
			m_SubBtn[i].transform.parent = transform;
			Vector3 my_pos = transform.position;
			my_pos.z += 0.01f;
			m_SubBtn[i].transform.position = my_pos;

			m_DestPos[i] = my_pos;
			// Each slot is 0.25 units higher than the last: 0.25, 0.5, 0.75 and 1.0 above the
			// parent.
			m_DestPos[i].y += 0.25f * (i + 1);

			EasyButton my_btn = GetComponent<EasyButton>();
			if ( my_btn ) {
				EasyButton sub_btn = m_SubBtn[i].AddComponent<EasyButton>();
				sub_btn.GuiCamera = my_btn.GuiCamera;
			}
		}
	}

	void Update() {
		if ( !m_Entry ) {
			EasyButton btn = gameObject.GetComponent<EasyButton>();
			// Registers onPush once, only after the parent's EasyButton reports it is initialized.
			if ( btn && btn.CheckInit() ) {
				btn.EntryDelegate( onPush );
				m_Entry = true;
			}
		}
	}

	void FixedUpdate() {
		UpdateSubButton();
	}

	private void UpdateSubButton() {
		if ( null == m_SubBtn ) {
			return;
		}

		for ( int i = 0; i < SUB_BTN_NUM; ++i ) {
			Vector3 pos;
			if ( m_Popup ) {
				pos = m_DestPos[i];
			}
			else {
				pos = transform.position;
				pos.z += 1.0f;
			}

			float t = 0.4f;
			// Only y is eased while x and z snap; from 0 toward 1.0 the height goes 0.4, 0.64,
			// 0.784.
			pos.y = pos.y * t + m_SubBtn[i].transform.position.y * ( 1.0f - t );

			m_SubBtn[i].transform.position = pos;
		}
	}

	void onPush( string btn_name ) {
		m_Popup = !m_Popup;
	}
}
