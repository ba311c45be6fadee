/*
 * Every frame, sets the bar's value to the current weapon's ammo count on a range from 0 to its
 * maximum ammo; the player event handler must sit on this same object.
 */
using UnityEngine;

public class NGUIAmmoBar : MonoBehaviour
{
	vp_FPPlayerEventHandler m_Player;
	
	public GameObject barGameObject;
	
	void  Awake ()
	{
		m_Player = transform.GetComponent<vp_FPPlayerEventHandler>();
	}
	
	void  Update ()
	{
		EnergyBar ebar = barGameObject.GetComponent<EnergyBar>();
		ebar.SetValueCurrent(m_Player.CurrentWeaponAmmoCount.Get(), 0, m_Player.CurrentWeaponMaxAmmoCount.Get());
	}
}
