/*
 * Flips GameMaster's music-muted flag on each click and shows the matching label text, which is
 * also set on start.
 */
using UnityEngine;

public class ButtonMusicHandler : MonoBehaviour {
	UILabel m_lable;
	string[] m_musicOnOff = new string[2]{"MUSIC OFF","MUSIC ON"};

	// Use this for initialization
	void Start () {
		m_lable = GetComponentInChildren<UILabel>();
		UpdateDisplay();
	}

	void OnClick () {
		GameMaster.Instance.pr_musicMuted = ! GameMaster.Instance.pr_musicMuted;
		UpdateDisplay();
	}
	
	void UpdateDisplay(){
		// Index 0 ("OFF") when muted, 1 ("ON") otherwise.
		m_lable.text = m_musicOnOff[GameMaster.Instance.pr_musicMuted?0:1];
	}
}
