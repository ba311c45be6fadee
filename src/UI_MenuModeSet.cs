/*
 * On click, sets GameMaster's league-table menu flag to this button's configured value.
 */
using UnityEngine;

public class UI_MenuModeSet : MonoBehaviour {
    public bool m_menuLeagueTable;
	void OnClick(){
        GameMaster.Instance.pr_menuLegueTable = m_menuLeagueTable;
	}
}
