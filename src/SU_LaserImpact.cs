/*
 * Drives the brightness of a child light named "light" from this impact's particle count.
 */
using UnityEngine;

public class SU_LaserImpact : MonoBehaviour
{
	public Transform _cacheLight;

	void Start()
	{
		if(transform.Find("light") == null)
	        Debug.LogWarning("Missing required child light. Impact light effect won't be visible");
		else
		{
			_cacheLight = transform.Find("light");
			_cacheLight.light.intensity = 1;
			_cacheLight.transform.Translate(Vector3.up * 5, Space.Self);
		}
	}

	void Update()
	{
		// Intensity scales linearly: 25 particles give 0.5 and 50 give 1.
		if(_cacheLight != null)
			_cacheLight.light.intensity = transform.particleEmitter.particleCount / 50f;
	}
}
