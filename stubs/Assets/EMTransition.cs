// Stand-in for EMTransition (asset-store screen transition): plays over its duration, then sends
// OnTransitionComplete to its object.
using UnityEngine;

public class EMTransition : MonoBehaviour
{
    public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float duration = 0.5f;

    private float m_time = -1f;

    public void Play()
    {
        m_time = 0f;
    }

    void Update()
    {
        if (m_time < 0f) return;
        m_time += Time.deltaTime;
        if (m_time >= duration)
        {
            m_time = -1f;
            SendMessage("OnTransitionComplete");
        }
    }
}
