/*
 * Every frame, sends the player's health as a float to the bar object through SetValueF; the
 * player event handler is read from this same object in Awake.
 */
using UnityEngine;

public class NGUIBar : MonoBehaviour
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
		barGameObject.SendMessage("SetValueF", (float)m_Player.Health.Get());
	}
}
