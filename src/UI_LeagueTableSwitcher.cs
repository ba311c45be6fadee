/*
 * Drives one level button in a level-select menu. On enable it works out the level number, enables
 * or disables the button according to whether GameMaster reports that level unlocked, and turns
 * the ExitMenu component on or off. On click it stores the level and the label text in GameMaster
 * and, in league-table mode, swaps to the league-table panel.
 */
using UnityEngine;

public class UI_LeagueTableSwitcher : MonoBehaviour {

    public GameObject m_currentPanelObject;
    public GameObject m_leagueTablePanelObject;
    public int m_levelNumberOverride = -1;

    int m_levelNumber;
    UIButton[] m_uiButtons;
    bool m_isEnabled = false;

    public bool isEnabled { get { return m_isEnabled; } }

    void OnEnable()
    {
        m_uiButtons = this.gameObject.GetComponents<UIButton>();
        if (m_levelNumberOverride >= 0)
        {
            m_levelNumber = m_levelNumberOverride;
        }
        else
        {
            string name = this.transform.name;
            // Without an override, the level is read from the last two characters of the object's
            // name, counted from one, e.g. "Level07" gives 6; if the name does not end in digits,
            // int.Parse throws.
            m_levelNumber=int.Parse(name.Right(2)) - 1;

        }

        // ExitMenu is switched off when league tables come next or the level is locked, and on
        // otherwise.
        ExitMenu em=GetComponent<ExitMenu>();
        if(GameMaster.Instance.pr_menuLegueTable){
            //turn off the ExitMenu component if HighScore tables are next
            if(em!=null){
                em.enabled=false;
            }
        }
        else {
            if(em!=null){
                em.enabled=true;
            }
        }


        if (GameMaster.Instance.IsLevelUnlocked(GameMaster.Instance.pr_gameMode, m_levelNumber))
        {
            m_isEnabled = true;
        }
        else
        {
            if(em!=null){
                em.enabled=false;
            }
            m_isEnabled = false;       
        }
        setupDisabled();
    }

    void setupDisabled()
    {
        // Both branches set the disabled colour's alpha to 0.2; only isEnabled differs.
        if ((m_uiButtons!= null) && (m_uiButtons.Length > 0))
        {
            if (m_isEnabled)
            {
                foreach (UIButton b in m_uiButtons)
                {
                    Color col = b.disabledColor;
                    col.a = .2f;
                    b.disabledColor = col;
                    b.isEnabled = true;
                }

            }
            else
            {
                foreach (UIButton b in m_uiButtons)
                {
                    Color col = b.disabledColor;
                    col.a = .2f;
                    b.disabledColor = col;
                    b.isEnabled = false;
                }
            }
        }
    }

    void OnClick()
    {
        GameMaster.Instance.pr_leagueLevelNumber = m_levelNumber;
        //sue this panel to set the globel
        Transform t = TransformExtensions.FindChildAll(this.transform,"Label");
        UILabel l = t.GetComponent<UILabel>();
        GameMaster.Instance.pr_menuName = l.text;


        // Outside league-table mode the click only records the level and name.
        if (GameMaster.Instance.pr_menuLegueTable)
        {
            NGUITools.SetActive(m_leagueTablePanelObject, true);
            NGUITools.SetActive(m_currentPanelObject, false);
            
        }

  }


}
