using UnityEngine;

public class MouseCursorOnOnEnable : MonoBehaviour {
	/// <summary>
	/// Runs in Awake, so only once per object, not on every enable.
	/// </summary>
	void Awake() {
		Screen.lockCursor = false;
		vp_FPInput found = FindObjectOfType( typeof(vp_FPInput) ) as vp_FPInput;
		if (found != null) {
			found.ForceCursor = true;
		}
	}
}
