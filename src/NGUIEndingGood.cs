/*
 * On each enable, displays the fixed good-ending text. The text goes to the attached typewriter
 * effect if there is one, so it appears character by character, or else straight to the label.
 */
using UnityEngine;

public class NGUIEndingGood : MonoBehaviour {
	string m_playerName;
	
	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		string message = "!!! GOOD ENDING !!!\n\n> You did it! You halted the Bezerker Invasion!!\n\n> You also collected all of the Powercubes :)\n\n> A Rescue Ship has found you - you are going home!\n\n> Champagne and Canapes await you, plus a big Welcome Home party. Hooray!!!";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
