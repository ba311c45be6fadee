using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapons the player has picked up, by name.
/// </summary>
public class vp_IconSimpleInventory : MonoBehaviour
{
    public List<string> m_collectedWeapons = new List<string>();

    /// <summary>
    /// Each weapon counts once, however often it was picked up.
    /// </summary>
    public int GetNoOfCollectedWeapons()
    {
        return new HashSet<string>(m_collectedWeapons).Count;
    }
}
