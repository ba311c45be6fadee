using System;
using UnityEngine;

public partial class SI_Spawner : MonoBehaviour
{
    /// <summary>
    /// One pool entry. It waits a random delay between min and max seconds, then asks the spawner
    /// for a free point. The delay restarts even when no point was free, so a full spawner just
    /// skips that turn.
    /// </summary>
    [Serializable]
    public class SpawnItem
    {
        public Transform m_spawnObject;
        public float m_minSpawnTime = 10f;
        public float m_maxSpawnTime = 20f;
        public float m_lifeTime = -1;

        private float m_nextSpawnTime;
        private SI_Spawner m_spawner;

        public void Init(SI_Spawner spawner)
        {
            m_spawner = spawner;
            m_nextSpawnTime = UnityEngine.Random.RandomRange(m_minSpawnTime, m_maxSpawnTime);
        }

        private void Spawn()
        {
            m_spawner.TrySpawn(m_spawnObject,m_lifeTime);
            m_nextSpawnTime = UnityEngine.Random.RandomRange(m_minSpawnTime, m_maxSpawnTime);
        }

        public void Update(float dt)
        {
            m_nextSpawnTime -= dt;		
            // This fires at most once per frame, however large dt is.
            if (m_nextSpawnTime <= 0)
            {
                Spawn();
            }
        }
    }

    public SpawnItem[] m_spawnPool;
    SpawnTransform[] m_spawnTransforms;

    // Use this for initialization
	void Start ()
    {
        // Only direct children become spawn points. The array is built once, so children added
        // after Start are never used.
        m_spawnTransforms = new SpawnTransform[this.transform.childCount];
        for (int i = 0; i < this.transform.childCount; i++)
        {
            SpawnTransform s = new SpawnTransform(this.transform.GetChild(i));
            m_spawnTransforms[i] = s;
        }

        foreach (SpawnItem s in m_spawnPool)
        {
            s.Init(this);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	    foreach (SpawnItem s in m_spawnPool)
        {
            s.Update(Time.deltaTime);
        }
	}

    /// <summary>
    /// Tries to spawn a game object.
    /// </summary>
    /// <param name='trans'>
    /// The object to be spawn
    /// </param>
    /// <param name='lifeTime'>
    /// The time for the spawned object to be destroyed. Negative value means it will not be destroyed.
    /// </param>
    protected bool TrySpawn(Transform trans, float lifeTime)
    {
        // The search starts at a random point and wraps around, so each point is tried once. With
        // 4 points and a start of 2, the order is 2, 3, 0, 1. With no points the loop never runs
        // and the result is false.
        int startIndex = UnityEngine.Random.RandomRange(0, m_spawnTransforms.Length);
        for (int i = 0; i < m_spawnTransforms.Length; i++)
        {
            SpawnTransform s = m_spawnTransforms[startIndex];
            if (s.IsReady())
            {
                s.Spawn(trans, lifeTime);
                return true;
            }
            startIndex = (startIndex + 1) % m_spawnTransforms.Length;
        }
        return false;
    }

}
