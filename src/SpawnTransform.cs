/*
 * Tracks one spawn point for SI_Spawner. Spawn clones a prefab at the point and attaches an
 * SI_SpawnTracker to the clone. IsReady stays false until OnSpawnedDied frees the point again.
 */
using UnityEngine;

public partial class SI_Spawner : MonoBehaviour
{
    /// <summary>
    /// Represents a position in space where an object can be spawned
    /// </summary>
    public class SpawnTransform
    {
        public Transform m_transform;

        private bool m_ready = true;

        public SpawnTransform(Transform transform)
        {
            m_transform = transform;
        }

        public void Spawn(Transform trans, float timeToDie)
        {
            // Marked busy first, so TrySpawn passes over this point until OnSpawnedDied runs.
            m_ready = false;

            GameObject gameObj = Instantiate(trans.gameObject, m_transform.position, m_transform.rotation) as GameObject;
            SI_SpawnTracker tracker = gameObj.GetComponent<SI_SpawnTracker>();
            if (tracker == null)
            {
                tracker = gameObj.AddComponent<SI_SpawnTracker>();
            }
            tracker.Init(this, timeToDie);
            // The clone is parented under the spawn point's transform.
            tracker.transform.parent = this.m_transform;
        }

        public bool IsReady() { return m_ready; }

        public void OnSpawnedDied()
        {
            m_ready = true;
        }
    }
}
