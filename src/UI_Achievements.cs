/*
 * Assigns GameMaster's achievements in order to the child UI_Achievement rows and hides any
 * leftover rows. It then enables the grid so it lays out only the visible rows.
 */
using UnityEngine;

public class UI_Achievements : MonoBehaviour
{
	UIGrid m_grid;

	void Awake(){
		m_grid=GetComponentInChildren<UIGrid>();
	}

	// Use this for initialization
	void Start () {
		SI_Achievements.Achievement[] achivs=GameMaster.Instance.pr_achievements.pr_achievements;
		UI_Achievement[] uis=GetComponentsInChildren<UI_Achievement>();
		int i=0;
		foreach(SI_Achievements.Achievement a in achivs){
			// Achievements beyond the number of rows are skipped.
			if(i<uis.Length){
				uis[i].SetAchievement(a,i);
				i++;
			}
		}
		for(;i<uis.Length;i++){
			uis[i].gameObject.SetActive(false);
		}
		m_grid.enabled=true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
