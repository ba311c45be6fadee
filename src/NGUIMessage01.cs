/*
 * On each enable, shows a letter greeting the player by the name saved under PLAYERNAME_KEY. It is
 * typed out when a typewriter effect is attached and otherwise written to the label.
 */
using UnityEngine;

public class NGUIMessage01 : MonoBehaviour
{
	string m_playerName;
	
	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		string message = "Hey " + m_playerName + " - how's things? We're worried about you - what has happened?\n\nCan you get a message to us?\n\nWeird readings here - something is going down but we're not sure what.\n\nAbe.\n\nJANUARY 20, 2024";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
    }
}
