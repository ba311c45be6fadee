/*
 * Sets each configured GameObject active or inactive on Awake from its entry's switches, but only
 * when this object's parent is active in the hierarchy.
 */
using UnityEngine;

public class PlatformSwitcher : MonoBehaviour {

    [System.Serializable]
	public class Switches
    {
		public GameObject m_gameObject;
		// Those vars can be either TRUE or FALSE
		public bool m_windows;
		public bool m_osx;
		public bool m_android;
		public bool m_iphone;
		public bool m_metro;
		public bool m_wp8;
		public bool m_webplayer;
		public bool m_wiiU;
        public bool m_linux;

		public enum Logic{
			Ignore,
			And,
			Not
		}
		public Logic m_Steam;
		public Logic m_Network;

		public void DoPlatformSwitch()
        {
			if ( IsEnabled () )
			    m_gameObject.SetActive(true);
			else
				m_gameObject.SetActive(false);
		}


		/// <summary>
		/// Steam set to Not always disables. Network set to Not disables while the HighScoreHandler
		/// singleton reports a connected player, and And disables while it does not. Past those
		/// checks the result is the m_windows flag.
		/// </summary>
		public bool IsEnabled()
		{
			if (m_Steam == Logic.Not)
				return false;
			if (m_Network == Logic.Not && MonoSingleton < HighScoreHandler>.Instance.playerConnected)
				return false;
			if (m_Network == Logic.And && !MonoSingleton < HighScoreHandler>.Instance.playerConnected)
				return false;

			return m_windows;
        }

    }

    public Switches[] m_switches;

	void Awake()
	{
		if (transform.parent.gameObject.activeInHierarchy) {
			foreach (Switches go in m_switches) {
				go.DoPlatformSwitch ();
			}
		}
	}
}
