using UnityEngine;

/// <summary>
/// Swims toward random points within maxDist of where it starts, at a fixed height.
/// </summary>
public class FishMovements : MonoBehaviour {
	public Vector3 startingPoint;
	public float maxDist;
	public Vector3 rndShift;
	// Use this for initialization
	void Start () {
		// This replaces any startingPoint set in the inspector.
		startingPoint = transform.position;
		rndShift = startingPoint + maxDist*Random.insideUnitSphere;
		// The height stays at the start height, so the fish never moves up or down.
		rndShift.y = startingPoint.y;
	}
	
	// Update is called once per frame
	void Update () {
		if (Vector3.Distance(transform.position,rndShift) > 0.1f) {
			// Moves at 1 unit per second. A target counts as reached within 0.1 units.
			transform.position = Vector3.MoveTowards(transform.position,rndShift,Time.deltaTime);
			Quaternion targetRotation = Quaternion.LookRotation(rndShift - transform.position);
			transform.rotation = Quaternion.Lerp( transform.rotation, targetRotation, Time.deltaTime*1);
		} else {
			rndShift = startingPoint + maxDist*Random.insideUnitSphere;
			rndShift.y = startingPoint.y;
		}
	}

	void OnCollisionEnter(Collision collision){
		Debug.Log("Collision");
		foreach (ContactPoint contact in collision.contacts) {
			// The new target is maxDist along the contact normal, measured from the start.
			// When there are several contacts, the last one sets it.
			rndShift = startingPoint + maxDist*contact.normal;
			rndShift.y = startingPoint.y;
		}
	}
}
