/*
 * Fills one achievement row. SetAchievement stores the achievement, renames the object and draws
 * it, and enabling the row redraws it. Awarded entries get a red name, "Unlocked" and the achieved
 * icon. Other entries show progress or "Locked" with the unachieved icon.
 */
using UnityEngine;

public class UI_Achievement : MonoBehaviour {

	private SI_Achievements.Achievement m_Achievement;
	private UISprite m_sprite;
	
	public UILabel m_name;
	public UILabel m_description;
	public UILabel m_progress;

	public void SetAchievement(SI_Achievements.Achievement ach,int pos){
		m_Achievement = ach;
		// The two-digit prefix keeps names in list order, e.g. position 3 gives "03" followed by
		// the name.
		this.name=string.Format("{0:00}",pos)+ m_Achievement.m_name;
		m_sprite = GetComponentInChildren<UISprite>();
		m_sprite.atlas=m_Achievement.m_achievedAtlas;
		m_sprite.spriteName=m_Achievement.m_achievedIconName;
		UpdateStatsView ();

	}
	
	void UpdateStatsView(){
		// OnEnable can run before SetAchievement, so an unset row is left untouched.
		if(m_Achievement!=null){
			if(m_Achievement.hasBeenAwarded()){
				m_name.text="[FF0000]"+m_Achievement.m_name+"[-]";
				m_description.text=m_Achievement.m_description;
				m_progress.text="Unlocked";
				m_sprite.spriteName=m_Achievement.m_achievedIconName;
				

			}
			else{
				m_name.text=m_Achievement.m_name;
				m_description.text=m_Achievement.m_description;
				if(m_Achievement.hasStats()){
				// Shows the current value over max minus min, e.g. "4/10" for min 0 and max 10.
				m_progress.text=string.Format("{0}/{1}",m_Achievement.GetIValue(),m_Achievement.GetIMaxValue()-m_Achievement.GetIMinValue());
				}else{
					m_progress.text="Locked";
				}
				m_sprite.spriteName=m_Achievement.m_unachievedIconName;
			}
			
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	void OnEnable () {
		UpdateStatsView();
	}
}
