/*
 * The message is rebuilt on every enable with the currently saved player name, so a renamed player
 * sees the new name. A typewriter effect types it out if present; otherwise the label shows it.
 */
using UnityEngine;

public class NGUIMessage02 : MonoBehaviour
{
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		string message = "Hi " + m_playerName + " - Still no word from you. I shall try and maintain my usual calm, but I'm getting concerned!\n\nWe heard more on those readings too. Something is showing on the deep space sensors, no idea what.\n\nAbe.\n\nJANUARY 22, 2024";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
    }
}
