/*
 * Runs a player name and password entry screen that either moves straight on to the next panel or
 * registers the player with HighScoreHandler and waits for its answer. OnEnable picks a starting
 * state from GameMaster and HighScoreHandler flags. The input widgets call SubmitName and then
 * SubmitPW. Update keeps m_currentStatus in step with the selected UI object and, while Checking,
 * polls HighScoreHandler for a result. HighScoreHandler.locked is set true on enable and released
 * only on the paths that open m_nextPanelObject.
 */
using UnityEngine;

public class UI_NameEntry : MonoBehaviour {
	/// <summary>
	/// Read one entry per line and split on '\n' in OnEnable.
	/// </summary>
	public TextAsset m_badNamesList;
	public GameObject m_nameEntryObject;
	public GameObject m_pwEntryObject;
	public GameObject m_altStartSelect;
	public GameObject m_nameEntryPage;
	public GameObject m_nameEntryMenu;
	public GameObject m_messagePage;
	public GameObject m_messageLableObject;
	public GameObject m_okButtonObject;
	public GameObject m_nextPanelObject;
	public bool m_startOnNameEntry = true;
	
	string m_name = string.Empty;
	string m_pw = string.Empty;

	enum Status
	{
		Idle, NameEntry, PWEntry, AltHighlighted, Checking, Message		
	}
	UILabel m_messageLable;
	/// <summary>
	/// Set when OnEnable finds no entry is needed; Update then swaps to the next panel on its first
	/// frame.
	/// </summary>
	bool m_exitStraighAway = false;

	Status m_currentStatus;
	string[] m_badNames;

	public void OnEnable()
	{	
		if(!GameMaster.Instance.highScoresEnabled)
		{
			GameMaster.Instance.skipNameEntryScreen = true;
		}
		m_exitStraighAway = false;
		HighScoreHandler.Instance.locked = true;
		if(m_badNamesList != null)
		{
			// Lines may keep a trailing '\r'; CheckName trims each entry and skips blank ones, so
			// this is harmless.
			m_badNames = m_badNamesList.text.Split('\n');
		}else
		{
			m_badNames = new string[0];
		}
		m_messageLable = m_messageLableObject.GetComponent<UILabel>();

		Debug.Log("i1");
		if(GameMaster.Instance.skipNameEntryScreen || HighScoreHandler.Instance.playerConnected)
		{
			Debug.Log("i2");
			m_exitStraighAway = true;
			for(int i=0;i<m_nameEntryMenu.transform.childCount;i++)
			{
				Transform child = m_nameEntryMenu.transform.GetChild(i);
				// Every child of the menu except this component's own object has its children
				// deactivated.
				if( child != transform)
					NGUITools.SetActiveChildren(child.gameObject, false);
			}
			m_messageLable.text = string.Empty;
			m_nameEntryPage.SetActive(false);
			m_okButtonObject.SetActive(false);
			m_messagePage.SetActive(true);
			HighScoreHandler.Instance.locked = false;
		}else if(HighScoreHandler.Instance.playerCheckInProgress)
		{
			Debug.Log("i3");
			m_nameEntryPage.SetActive(false);
			m_messageLable.text = "Checking Connection";
			m_currentStatus = Status.Checking;
			m_okButtonObject.SetActive(false);
			m_messagePage.SetActive(true);
		}else if(HighScoreHandler.Instance.playerCheckDone)
		{
			Debug.Log("i4");
			m_nameEntryPage.SetActive(false);
			m_messageLable.text = string.Empty;
			m_currentStatus = Status.Checking;
			m_okButtonObject.SetActive(false);
			m_messagePage.SetActive(true);

		}else
		if(GameMaster.Instance.GetPlayerOLID() >=0)// recognised player
		{
			Debug.Log("i5");
			HighScoreHandler.Instance.AddAndCheckPlayer(GameMaster.Instance.GetPlayerName(), GameMaster.Instance.GetPlayerPW(), string.Empty);
			m_nameEntryPage.SetActive(false);
			m_messageLable.text = "Checking Connection";
			m_currentStatus = Status.Checking;
			m_okButtonObject.SetActive(false);
			m_messagePage.SetActive(true);
		}else{
			Debug.Log("i6");
			m_nameEntryPage.SetActive(true);
			m_messagePage.SetActive(false);
			// Set true here; the message paths later reset it to false.
			GameMaster.Instance.skipNameEntryScreen = true;
			if(m_startOnNameEntry)
			{
				UICamera.selectedObject = m_nameEntryObject;		
				m_currentStatus = Status.NameEntry;
			}else
			{
				UICamera.selectedObject = m_altStartSelect;
				m_currentStatus = Status.AltHighlighted;
			}
		}
	}

	public void SubmitName()
	{
		// Only moves focus; both fields are read together in SubmitPW.
		UICamera.selectedObject = m_pwEntryObject;
		m_currentStatus = Status.PWEntry;
	}

	public void SubmitPW()
	{
		m_name = m_nameEntryObject.GetComponent<UIInput>().value;
		m_pw = m_pwEntryObject.GetComponent<UIInput>().value;
		// An empty name or empty password shows a message with the OK button focused instead of
		// sending a check.
		if(m_name == string.Empty || m_pw.Length < 1)
		{
			m_messageLable.text = "Name or PW are too short\nPlease try again";
			m_okButtonObject.SetActive(true);
			UICamera.selectedObject = m_okButtonObject;
			GameMaster.Instance.skipNameEntryScreen = false;
			m_currentStatus = Status.Message;
			m_nameEntryPage.SetActive(false);
			m_messagePage.SetActive(true);
		}else{
			// Both are uppercased before the bad-name check and encryption, so "Bob" and "bob"
			// register as the same name.
			m_name = m_name.ToUpper();
			m_pw = m_pw.ToUpper();
			if(CheckName(m_name))
			{
				m_messageLable.text = "Chosen Name Is Offensive\nPlease enter another";
				m_okButtonObject.SetActive(true);
				UICamera.selectedObject = m_okButtonObject;
				GameMaster.Instance.skipNameEntryScreen = false;
				m_currentStatus = Status.Message;
				m_nameEntryPage.SetActive(false);
				m_messagePage.SetActive(true);
			}else
			{
				// The value sent to AddAndCheckPlayer is the output of Encript, which takes the
				// name as well as the password.
				m_pw = HighScoreHandler.Instance.Encript(m_name, m_pw);

				HighScoreHandler.Instance.AddAndCheckPlayer(m_name, m_pw, string.Empty);
				m_nameEntryPage.SetActive(false);
				m_messageLable.text = "Checking";
				m_currentStatus = Status.Checking;
				m_okButtonObject.SetActive(false);
				m_messagePage.SetActive(true);
			}
		}
	}

	void Update()
	{
		if(m_exitStraighAway)
		{
				NGUITools.SetActive(m_nextPanelObject, true);
				NGUITools.SetActive(m_nameEntryMenu, false);
				return;
		}

		// This brace-less if owns the whole selection chain below; the else before the Ready test
		// pairs with it, so the handler polling runs only while Checking.
		if(m_currentStatus != Status.Checking)
		if(UICamera.selectedObject == m_nameEntryObject)
		{
			m_currentStatus = Status.NameEntry;
		}else
		if(UICamera.selectedObject == m_pwEntryObject)
		{
			m_currentStatus = Status.PWEntry;
		}else
		if(UICamera.selectedObject == m_okButtonObject)
		{
			m_currentStatus = Status.Message;
		}else
		if((m_startOnNameEntry == false || m_altStartSelect != null) && UICamera.selectedObject == m_altStartSelect)
		{
			m_currentStatus = Status.AltHighlighted;
		}else
		if(UICamera.selectedObject == null)
		{
			// With m_startOnNameEntry false, the status is forced to AltHighlighted first, so the
			// switch then always reselects m_altStartSelect.
			if(m_startOnNameEntry == false)
			{
				UICamera.selectedObject = m_altStartSelect;
				m_currentStatus = Status.AltHighlighted;
			}
			switch(m_currentStatus)
			{
			case Status.NameEntry:
				UICamera.selectedObject = m_nameEntryObject;
				break;
			case Status.PWEntry:
				UICamera.selectedObject = m_pwEntryObject;
				break;
			case Status.Message:
				UICamera.selectedObject = m_okButtonObject;
				break;
			case Status.AltHighlighted:
				UICamera.selectedObject = m_altStartSelect;
				break;
			default:
				break;
			}
		}else
		{
			// Any other selected object gives Idle, and Idle has no case in the switch, so a later
			// null selection is not restored.
			m_currentStatus = Status.Idle;
		}else // when checking
		if(HighScoreHandler.Instance.currentStatus == HighScoreHandler.Status.Ready)
		{
			m_okButtonObject.SetActive(true);
			if(HighScoreHandler.Instance.currentResult == HighScoreHandler.Result.NameUsed)
			{
				m_messageLable.text = "Player Name Taken\nor\npassword misstyped\nPlease try again";
				UICamera.selectedObject = m_okButtonObject;	
				GameMaster.Instance.skipNameEntryScreen = false;
				HighScoreHandler.Instance.resetPlayerCheck();
			}else
			if(HighScoreHandler.Instance.currentResult == HighScoreHandler.Result.DuplicatedSaveFile)
			{
				m_messageLable.text = "Illegal Duplication of Save File\nEither enter matching Player Name\nOr\nSelect Skip, Reset Game\nand try again";
				UICamera.selectedObject = m_okButtonObject;			
				GameMaster.Instance.skipNameEntryScreen = false;
				HighScoreHandler.Instance.resetPlayerCheck();
			}else
			{
				NGUITools.SetActive(m_nextPanelObject, true);
				NGUITools.SetActive(m_nameEntryMenu, false);
				GameMaster.Instance.skipNameEntryScreen = true;
				HighScoreHandler.Instance.locked = false;
			}
		}else if(HighScoreHandler.Instance.currentStatus == HighScoreHandler.Status.ReadyConnectionError)
		{
			NGUITools.SetActive(m_nextPanelObject, true);
			NGUITools.SetActive(m_nameEntryMenu, false);
			GameMaster.Instance.skipNameEntryScreen = true;
			HighScoreHandler.Instance.locked = false;	
		}else
		{
			// The result is still pending; the menu closes early if SI_SteamManager reports a
			// valid connection.
			if(SI_SteamManager.Instance.pr_validSteamConnection)
			{
				NGUITools.SetActive(m_nextPanelObject, true);
				NGUITools.SetActive(m_nameEntryMenu, false);
				GameMaster.Instance.skipNameEntryScreen = true;
				HighScoreHandler.Instance.locked = false;
			}
		}
	}

	/// <summary>
	/// Returns true if any non-blank list entry appears anywhere in the name, trimmed and
	/// case-insensitive; e.g. the entry "ab" matches "CRAB". An empty list returns false.
	/// </summary>
	bool CheckName(string usedName)
	{
		foreach(string name in m_badNames)
		{
			if(name.Trim().Length == 0)
				continue;
			if(usedName.Trim().ToLower().IndexOf(name.Trim().ToLower()) > -1)
			{
				return true;	
			}
		}
		return false;
	}
}
