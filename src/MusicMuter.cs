using UnityEngine;

/// <summary>
/// Keeps the AudioSource on this object muted while music is muted, from the moment it is enabled.
/// </summary>
public class MusicMuter : MonoBehaviour
{
    void OnEnable()
    {
        Update();
    }

    void Update()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
        {
            source.mute = GameMaster.Instance.pr_musicMuted;
        }
    }
}
