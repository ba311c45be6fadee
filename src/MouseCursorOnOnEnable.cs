using UnityEngine;

public class MouseCursorOnOnEnable : MonoBehaviour {
	/// <summary>
	/// Runs on every enable.
	/// </summary>
	void OnEnable() {
		Screen.lockCursor = false;
		vp_FPInput found = FindObjectOfType( typeof(vp_FPInput) ) as vp_FPInput;
		if (found != null) {
			found.ForceCursor = true;
		}
	}
}
