/*
 * Holds the web player's nickname, user ID and gender as strings behind a static Instance that
 * Start sets; the object survives scene loads.
 */
using UnityEngine;

// WebPlayer でMobageの認証等を行うための窓口
public class WebPlayerProfile : MonoBehaviour 
{
	private static WebPlayerProfile	s_Instance;

	public static WebPlayerProfile Instance
	{
		get { return s_Instance; }
	}

	private string					m_Nickname;
	private string					m_UserID;
	private string					m_Gender;

	public string nickname
	{
		get { return m_Nickname; }
		set { m_Nickname = value; }
	}

	public int user_id
	{
		get
		{
			if( null == m_UserID )
			{
				return -1;
			}
			// Returns -1 until an ID is stored; int.Parse throws on non-numeric text.
			return int.Parse(m_UserID); 
		}
		set { m_UserID = value.ToString(); }
	}

	public string gender
	{
		get { return m_Gender; }
		set { m_Gender = value; }
	}

	private void SetNickname( string text )
	{
		m_Nickname = text;
	}
	
	private void SetUserID( string text )
	{
		m_UserID = text;
	}
	
	private void SetGender( string text )
	{
		m_Gender = text;
	}

	// Use this for initialization
	void Start () 
	{
		s_Instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
