/*
 * Destroys its GameObject once the positive lifetime given to Init runs out (zero or less means
 * never), and reports every destruction to its spawn transform.
 */
using UnityEngine;

public class SI_SpawnTracker : MonoBehaviour 
{
	private SI_Spawner.SpawnTransform m_spawnTransform;
	// -1 : never
	private float m_timeToDie = -1;


	public void Init(SI_Spawner.SpawnTransform trans, float timeToDie = -1)
	{
		m_spawnTransform = trans;
		m_timeToDie = timeToDie;
	}

	void Update ()
	{
		if(m_timeToDie > 0 )
		{
			m_timeToDie -= Time.deltaTime;
			if(m_timeToDie <= 0)
			{
				Destroy(this.gameObject);
			}
		}
	}

	void OnDestroy()
	{
		m_spawnTransform.OnSpawnedDied();
	}
}
