/*
 * On each enable, shows a letter naming the saved player in its opening line, typed out by a
 * typewriter effect when one exists, else set on the label.
 */
using UnityEngine;

public class NGUIMessage08 : MonoBehaviour
{
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		// The name sits inside the greeting, after the first two words of the letter.
		string message = "Great news " + m_playerName + " - Looks like GalCommand HQ needs you badly – they have sent out another ship; a fully manned Interceptor this time! They want to track you down quickly.\n\nGood people are needed here – 3 more districts are under fire, we expect visual confirmation from the ground any time now. I’m hoping the Interceptor will find you quickly, those things are fast!\n\nWe’re starting a fight back!\n\nAbe.\n\nFEBRUARY 11, 2024";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
