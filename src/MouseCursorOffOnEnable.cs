using UnityEngine;

public class MouseCursorOffOnEnable : MonoBehaviour {
	
	/// <summary>
	/// Runs on every enable.
	/// </summary>
	void OnEnable() {
		Screen.lockCursor = true;
		vp_FPInput found = FindObjectOfType( typeof(vp_FPInput) ) as vp_FPInput;
		if (found != null) {
			found.ForceCursor = false;
		}
	}
}
