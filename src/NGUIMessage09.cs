/*
 * On each enable, shows a letter that names the saved player partway through, via a typewriter
 * effect when attached or the label when not.
 */
using UnityEngine;

public class NGUIMessage09 : MonoBehaviour
{
	string m_playerName;

	void OnEnable() {
		m_playerName = PlayerPrefs.GetString("PLAYERNAME_KEY");
		// The name is inserted in the middle of the text, after several paragraphs.
		string message = "Robots – now we know!\n\nA whole race of evil bloody robots!! Officially it is now classed as an invasion. We’ve won a couple of battles in the Western Districts but mostly we’re getting wiped out.\n\nMegan is here with us – all the families are together – safety in numbers! I’m scared " + m_playerName + " – for all of us.\n\nIt has all happened so quickly.\n\nAbe.\n\nFEBRUARY 13, 2024";
		IconTypewriterEffect typewriter = GetComponent<IconTypewriterEffect>();
		if (typewriter) {
			typewriter.text = message;
		}
		else {
			GetComponent<UILabel>().text = message;
		}
   }
}
