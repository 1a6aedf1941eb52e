/*
 * Holds the mode, step, web helper components and latest results that FusionDataManager shares,
 * plus the read-only properties that callers poll.
 */
using UnityEngine;

public class FusionDataManagerProperties : MonoBehaviour {
	protected enum eMode {
		NotInit,
		Ready,
		DL_UserItem,
		RequestMonsterFusionParam,
		RequestFusionExpUp,
		RequestFusionMaxLevelUp,
		RequestMonsterLock,
	};
	protected eMode				m_Mode;
	protected int				m_Step;
	protected UserItemList		m_UserItemList;
	protected AppWebFusion		m_AppWebFusion;
	protected AppWebGameStatus	m_AppWebGameStatus;
	protected AppWebUserOwnMonster	m_AppWebOwnMonster;
	protected MonsterFusionParam	m_MonsterFusionParam;
	protected FusionExpUpResult	m_FusionExpUpResult;
	protected FusionMaxLevelUpResult m_FusionMaxLevelUpResult;

	/// <summary>
	/// True in every mode but Ready, including NotInit before Awake, so callers should wait while
	/// it is true.
	/// </summary>
	public bool isExec { get { return (m_Mode != eMode.Ready); } }
	protected bool isExecRequest
	{
		get
		{
			// True while any of the four helpers is still working; Update does nothing on such
			// frames.
			if (m_AppWebGameStatus.IsExecRequest())
				return true;
			if (m_AppWebOwnMonster.isExecRequest)
				return true;
			if (m_AppWebFusion.isExecRequest)
				return true;
			if (m_UserItemList.isExec)
				return true;
			return false;
		}
	}
	public ItemList userItemList { get { return m_UserItemList.data; } }
	/// <summary>
	/// Each result property returns the value stored by the latest finished request of its kind.
	/// </summary>
	public MonsterFusionParam MonsterFusionParam { get { return m_MonsterFusionParam; } }
	public FusionExpUpResult FusionExpUpResult { get { return m_FusionExpUpResult; } }
	public FusionMaxLevelUpResult FusionMaxLevelUpResult { get { return m_FusionMaxLevelUpResult; } }
}
