using UnityEngine;

public class MouseCursorOffOnEnable : MonoBehaviour {
	
	/// <summary>
	/// Runs in Awake, so only once per object, not on every enable.
	/// </summary>
	void Awake() {
		Screen.lockCursor = true;
		vp_FPInput found = FindObjectOfType( typeof(vp_FPInput) ) as vp_FPInput;
		if (found != null) {
			found.ForceCursor = false;
		}
	}
}
