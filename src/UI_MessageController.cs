/*
 * On enable, activates as many message objects as GameMaster's power-cube message count, capped at
 * the array length.
 */
using UnityEngine;

public class UI_MessageController : MonoBehaviour {
	public GameObject[] m_messageActivate;
	void OnEnable(){
		int end=Mathf.Min(GameMaster.Instance.pr_powerCubeMessageCount,m_messageActivate.Length);
		for(int i=0;i<end;i++){
			m_messageActivate[i].gameObject.SetActive(true);
		}
	}


}
