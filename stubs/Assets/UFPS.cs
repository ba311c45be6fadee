// Stand-in for UFPS (asset-store first-person package): the player's event values, input and pickups.
using UnityEngine;

public class vp_Value<V>
{
    private V m_value;

    public V Get() { return m_value; }
    public void Set(V value) { m_value = value; }
}

public class vp_FPPlayerEventHandler : MonoBehaviour
{
    public vp_Value<bool> Pause = new vp_Value<bool>();
    public vp_Value<float> Health = new vp_Value<float>();
    public vp_Value<int> CurrentWeaponClipCount = new vp_Value<int>();
    public vp_Value<int> CurrentWeaponAmmoCount = new vp_Value<int>();
    public vp_Value<int> CurrentWeaponMaxAmmoCount = new vp_Value<int>();
}

public class vp_FPInput : MonoBehaviour
{
    public bool ForceCursor;
}

/// <summary>When the player's collider enters, it offers itself through TryGive and goes once given.</summary>
public class vp_Pickup : MonoBehaviour
{
    protected virtual bool TryGive(vp_FPPlayerEventHandler player)
    {
        return false;
    }

    void OnTriggerEnter(Collider col)
    {
        vp_FPPlayerEventHandler player = col.transform.root.GetComponentInChildren<vp_FPPlayerEventHandler>();
        if (player != null && TryGive(player))
        {
            Destroy(gameObject);
        }
    }
}
