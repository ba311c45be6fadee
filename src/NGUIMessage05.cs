/*
 * On each enable, shows a letter greeting the saved player name, handed to a typewriter effect if
 * one is attached and otherwise to the label.
 */
using UnityEngine;

public class NGUIMessage05 : MonoBehaviour
{
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		string message = "Ho " + m_playerName + " - Things are getting scary here. One of the Recon Scout teams made contact with something and then disappeared!\n\nIt's all over the news; folks are scared right now. It is rough - panicked people are taking to the streets. Even my legendary calm is being sorely tested here.\n\nWorried!\n\nAbe.\n\nFEBRUARY 5, 2024";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		// The typewriter is tested as a Unity object, so a destroyed component counts as absent
		// and the label is used.
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
