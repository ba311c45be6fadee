/*
 * Enables one list of components and disables another while this object is enabled, and reverses
 * both on disable; disabling runs first, so a component in both lists ends up enabled on enable.
 */
using UnityEngine;

public class SI_OnEnableComponentSwitcher : MonoBehaviour 
{
	public MonoBehaviour[] m_componentsToEnable;
	public MonoBehaviour[] m_componentsToDisable;

	void OnEnable()
	{
		foreach(MonoBehaviour disabler in m_componentsToDisable)
		{
			disabler.enabled = false;
		}
		foreach(MonoBehaviour enabler in m_componentsToEnable)
		{
			enabler.enabled = true;
		}
	}
	void OnDisable()
	{
		foreach(MonoBehaviour disabler in m_componentsToDisable)
		{
			disabler.enabled = true;
		}
		foreach(MonoBehaviour enabler in m_componentsToEnable)
		{
			enabler.enabled = false;
		}
	}
}
