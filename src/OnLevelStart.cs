/*
 * Plays the assigned level-start clip once on Start, adding an AudioSource if the object lacks
 * one; with no clip assigned nothing plays.
 */
using UnityEngine;

public class OnLevelStart : MonoBehaviour {

	public AudioClip m_levelStartSound;
	protected AudioSource m_Audio;


	void Start () {

		m_Audio = NGUITools.AddMissingComponent<AudioSource>(gameObject);

		LevelStart ();
	}

	protected void LevelStart()
	{
		if (m_Audio != null && m_levelStartSound != null)
		{		
			m_Audio.PlayOneShot(m_levelStartSound);
		}
	}
}
