/*
 * On each enable, shows a letter that begins with the saved player name. The letter goes through a
 * typewriter effect if one is attached and directly to the label otherwise.
 */
using UnityEngine;

public class NGUIMessage07 : MonoBehaviour
{
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		// The name is read fresh from PlayerPrefs on every enable, so the letter always reflects
		// the latest saved name.
		string message = m_playerName + " - I hope you are OK. I miss you, we all do. I spoke to Megan last night – she is distraught, but holding together. The rescue probe should be close to your last position by now – we’re all praying for good news.\n\nThings are bad here – really bad – New Devon and Brea are both gone. That’s nearly 3 million people missing, presumed dead. Yet we still don’t know who or what is doing this!\n\nAbe.\n\nFEBRUARY 9, 2024";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
