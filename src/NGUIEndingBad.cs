/*
 * On each enable, shows the fixed bad-ending text. If a typewriter effect is attached it types the
 * text out; otherwise the text is written straight to the label.
 */
using UnityEngine;

public class NGUIEndingBad : MonoBehaviour {
	string m_playerName;
	
	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
			string message = "!!! BAD ENDING !!!\n\n\n\n> You didn't collect all the Powercubes...\n\n> Earth thinks you are dead! All rescue work has been suspended - you are on your own! Time to ask the Robodudes for a home.\n\nTry again for Good Ending?";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
