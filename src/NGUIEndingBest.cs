/*
 * On each enable, puts up the fixed best-ending text. A typewriter effect on the same object types
 * it out when present, and the label receives it directly when not.
 */
using UnityEngine;

public class NGUIEndingBest : MonoBehaviour {
	string m_playerName;
	
	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		string message = "!!! BEST ENDING !!!\n\n> You smashed the Bezerkers, collected all of the Powercubes AND saved all of the Robodudes!\n\n> There are no words to describe how incredible your skills are!\n\n> You are King/Queen of the Universe, Bravo!!!!!";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
