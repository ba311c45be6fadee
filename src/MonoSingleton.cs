using UnityEngine;

/// <summary>
/// One shared component of type T: the cached one while it lives, else the first in the scene, else
/// a new object holding one.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                T found = FindObjectOfType<T>();
                if (found == null)
                {
                    found = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                // Cached before the init runs, since the init reads Instance.
                m_instance = found;
                m_instance.OnSingletonInstanciate();
            }
            return m_instance;
        }
    }

    public virtual void OnSingletonInstanciate()
    {
    }
}
