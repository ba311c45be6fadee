/*
 * On each enable, shows a letter that includes the saved player name, via the typewriter effect
 * when there is one, else via the label.
 */
using UnityEngine;

public class NGUIMessage03 : MonoBehaviour
{
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		string message = "Hey " + m_playerName + " - It has been 12 days now, but we're doing all we can.\n\nWe spoke to GalCommand and checked on a rescue - they are running the numbers, but I'm hopeful that given your rep, they will pull out all the stops. Will keep you posted and hope to have good news very soon...\n\nAbe.\n\nJANUARY 30, 2024";
		// Setting the typewriter's text flags it, so the typewriter doesn't swap it for the
		// label's own text when first enabled.
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
