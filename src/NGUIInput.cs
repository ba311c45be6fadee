/*
 * On each enable, fills this label with the player name saved in PlayerPrefs.
 */
using UnityEngine;

public class NGUIInput : MonoBehaviour {
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		GetComponent<UILabel>().text = m_playerName;
   }
}
