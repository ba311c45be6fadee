using UnityEngine;
using System.Collections;

public class NGUIMessages : MonoBehaviour {
	
	public string[] m_messages;
	public float waitTime = 2.5f;
	
   /// <summary>
   /// Each enable shows the welcome line and starts a new coroutine. Unity stops it when the object
   /// is disabled.
   /// </summary>
   void OnEnable() {
		GetComponent<UILabel>().text = "Welcome to VEKTOR WARS by NORTHWIND GAMES";
		StartCoroutine(TimedMessages());
   }

   	IEnumerator TimedMessages() {
		// Cycles through m_messages forever, waiting waitTime seconds before each one. With no
		// messages the welcome line stays.
		if(m_messages.Length == 0) yield break;
		while(true) {
			foreach(string message in m_messages) {
				yield return new WaitForSeconds(waitTime);
				GetComponent<UILabel>().text = message;
			}
		}
	}
}
