using UnityEngine;

/// <summary>
/// Keeps the AudioSource on this object muted while music is muted.
/// </summary>
public class MusicMuter : MonoBehaviour
{
    void Update()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
        {
            source.mute = GameMaster.Instance.pr_musicMuted;
        }
    }
}
