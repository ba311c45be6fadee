/*
 * Plays the transition on this object. Two frames after OnTransitionComplete arrives, it sends
 * OnTransitionComplete to whoever started it, then deactivates itself if the curve ends above
 * 0.99.
 */
using UnityEngine;

[RequireComponent(typeof(EMTransition))]
public class IconTransitionHandler : MonoBehaviour {
	
	private MonoBehaviour m_callingBehaviour = null;
	private EMTransition m_transition = null;
	private int m_frameCounter = 0;
	
	public void StartTransition(MonoBehaviour behav = null) {
		m_callingBehaviour = behav;
		gameObject.SetActive( true );
		m_transition = GetComponent<EMTransition>();
		
		m_transition.Play();
		// Resetting the counter drops any countdown left over from an earlier run.
		m_frameCounter = 0;
	}
	
	private void OnTransitionComplete()
	{
		m_frameCounter = 2;
	}
	
	void Update() {
		if (m_frameCounter > 0) {
			m_frameCounter--;
			if (m_frameCounter == 0) {
				if (m_callingBehaviour) {
					m_callingBehaviour.SendMessage("OnTransitionComplete");
				}
				if (m_transition.curve.Evaluate(1.0f) > 0.99f) {
					gameObject.SetActive(false);
				}
			}
		}
	}
}
