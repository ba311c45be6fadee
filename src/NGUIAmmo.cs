/*
 * Every frame, shows the current weapon's clip count in this object's label after a leading space;
 * the player is looked up once from playerObject.
 */
using UnityEngine;

public class NGUIAmmo : MonoBehaviour
{
	vp_FPPlayerEventHandler m_Player;

	public GameObject playerObject;
	
	void  Awake ()
	{	
		m_Player = playerObject.GetComponent<vp_FPPlayerEventHandler>();
	}
	
	void  Update ()
	{
		GetComponent<UILabel>().text = " " + m_Player.CurrentWeaponClipCount.Get();
	}
}
