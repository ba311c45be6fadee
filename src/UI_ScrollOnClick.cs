/*
 * Scroll button for an NGUI scroll view. Without a UICenterOnChild, holding it moves the view by
 * m_moveVector per second. With one, a click gives the view a small momentum push and recenters it
 * on a child.
 */
using UnityEngine;

public class UI_ScrollOnClick : MonoBehaviour {
	public GameObject m_scrollObject;
	public Vector3 m_moveVector = Vector3.zero;

	UIScrollView m_scrollView;
	bool m_pressed;
	UICenterOnChild m_centerOnChild;

	// Use this for initialization
	void Start () {
		// With no scroll object assigned, Update and OnClick do nothing.
		if (m_scrollObject != null) {
			m_scrollView = m_scrollObject.GetComponent<UIScrollView> ();
			m_centerOnChild = m_scrollObject.GetComponentInChildren<UICenterOnChild> ();
		
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (m_pressed) {
			if (m_centerOnChild == null) {
				if (m_scrollView != null) {
					m_scrollView.MoveRelative (m_moveVector * Time.deltaTime);
				}
			}
		}
	}

	protected virtual void OnPress (bool pressed){
		m_pressed = pressed;
	}

	protected virtual void OnClick () {
		if (m_centerOnChild != null) {
			// The move vector is scaled down by 0.00052 to a momentum value before recentering.
			m_scrollView.currentMomentum=m_moveVector*.00052f;
			m_centerOnChild.Recenter();
		}
	}
}
