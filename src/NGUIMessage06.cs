/*
 * On each enable, shows a letter that mentions the saved player name, typed out by a typewriter
 * effect where present, else placed on the label.
 */
using UnityEngine;

public class NGUIMessage06 : MonoBehaviour
{
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		// Here the name appears near the end of the letter rather than in a greeting.
		string message = "Lagoa District has been wiped off the map – just like that – and we still don’t know what is out there!\n\nThere was some footage on the news last night – shots of these red lasers lighting up the sky – then Boom! The sky exploded! Hundreds of thousands of people are feared dead. I feel like crap. Please stay safe " + m_playerName + "\n\nAbe.\n\nFEBRUARY 8, 2024";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
