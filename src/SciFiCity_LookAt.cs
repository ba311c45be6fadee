using UnityEngine;

/// <summary>
/// Turns this object to face LookAtTransform every frame.
/// </summary>
public class SciFiCity_LookAt : MonoBehaviour {
	
	private Transform myTransform;
	
	public Transform LookAtTransform;
	
	// Use this for initialization
	void Start () {
		myTransform = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
		// LookAtTransform must be assigned before the first Update.
		myTransform.LookAt(LookAtTransform.position);
	}
}
