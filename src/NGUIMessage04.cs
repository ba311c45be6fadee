/*
 * On each enable, shows a letter built around the saved player name, typed out by an attached
 * typewriter effect or set on the label.
 */
using UnityEngine;

public class NGUIMessage04 : MonoBehaviour
{
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		// The saved name opens the letter, with no greeting word before it.
		string message = m_playerName + " - Good news and bad news...\n\nThe good news is they are launching a rescue – bad news is the cheap bastards are only sending an unmanned rescue probe! I gave them hell, but it was no use.\n\nStill – help, of a sort, is on the way, and they have your last known position to work from.\n\nKeep safe, Abe.\n\nFEBRUARY 2, 2024";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
