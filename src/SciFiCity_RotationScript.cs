using UnityEngine;

/// <summary>
/// Spins the object around world y at RotationSpeed degrees per second.
/// </summary>
public class SciFiCity_RotationScript : MonoBehaviour {

	private Transform myTransform;
	
	public float RotationSpeed = 5.0f;
	
	private Vector3 currentEulers;
	
	// Use this for initialization
	void Start () {
		myTransform = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
		currentEulers.y += RotationSpeed * Time.deltaTime;
		
		// x and z stay at zero, so any starting tilt is replaced. For example, at 5 deg/s the
		// object turns 300 degrees in a minute.
		myTransform.rotation = Quaternion.Euler(currentEulers);
	}
}
