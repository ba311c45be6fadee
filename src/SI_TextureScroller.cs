/*
 * Scrolls one material's texture each frame; the offset is elapsed game time multiplied by each
 * axis speed.
 */
using UnityEngine;

public class SI_TextureScroller : MonoBehaviour
{
    public float m_uSpeed = 0.1f;
    public float m_vSpeed;

    public string m_texture = "_MainTex";
    public int m_materialIndex = 0;

    void Update()
    {
        renderer.materials[m_materialIndex].SetTextureOffset(m_texture, new Vector2(Time.time * m_uSpeed, Time.time * m_vSpeed));
    }
}
