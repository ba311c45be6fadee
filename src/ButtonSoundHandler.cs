/*
 * Flips GameMaster's sound-effects-muted flag on each click and shows the matching label text,
 * which is also set on start.
 */
using UnityEngine;

public class ButtonSoundHandler : MonoBehaviour {
	UILabel m_lable;
	string[] m_sfxOnOff = new string[2]{"SOUND FX OFF","SOUND FX ON"};
	
	// Use this for initialization
	void Start () {
		m_lable = GetComponentInChildren<UILabel>();
		UpdateDisplay();
	}
	
	void OnClick () {
		GameMaster.Instance.pr_sfxMuted = ! GameMaster.Instance.pr_sfxMuted;
		UpdateDisplay();
	}
	
	void UpdateDisplay(){
		// Index 0 ("OFF") when muted, 1 ("ON") otherwise.
		m_lable.text = m_sfxOnOff[GameMaster.Instance.pr_sfxMuted?0:1];
	}
}
