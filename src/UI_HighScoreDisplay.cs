/*
 * Shows a high-score table in three labels (rank, name, score) and tints each line with a rolling
 * colour cycle. OnEnable finds the labels by child name, sets the level and mode headings, and
 * asks GameMaster for scores. Update keeps asking until GameMaster reports data, then rebuilds one
 * column per frame. Lines that already start with "[" keep their own markup. m_basecycleAngle
 * rises by one every frame, so the colours drift down the list.
 */
using UnityEngine;
using System.Text;

public class UI_HighScoreDisplay : MonoBehaviour {

    public string m_levelPrefix;
    public string m_levelheadingSuffix;

    string m_menuLevelNumber;
    Transform m_menuFrom;
    UILabel m_rank;
    UILabel m_name;
    UILabel m_score;
    UILabel m_heading;
    UILabel m_LevelName;
    UILabel m_Mode;
    UIScrollView m_scrollView;

    string m_rankString;
    string m_nameString;
    string m_scoreString;

    string[] m_rankArray;
    string[] m_nameArray;
    string[] m_scoreArray;

    float m_basecycleAngle;
    bool m_gotData;
    int m_frame=0;

    public Transform menuFrom
    {
        get { return m_menuFrom; }
        set { m_menuFrom = value; }
    }

    void OnEnable()
    {
        // Each lookup needs a descendant with that exact name that carries a UILabel.
        Transform t = TransformExtensions.FindChildAll(this.transform,"Name");
        m_name = t.GetComponent<UILabel>();
        t = TransformExtensions.FindChildAll(this.transform, "Rank");
        m_rank = t.GetComponent<UILabel>();
        t = TransformExtensions.FindChildAll(this.transform, "Score");
        m_score = t.GetComponent<UILabel>();
        t = TransformExtensions.FindChildAll(this.transform, "HeaderText");
        m_heading = t.GetComponent<UILabel>();
        t = TransformExtensions.FindChildAll(this.transform, "Level");
        m_LevelName = t.GetComponent<UILabel>();
        t = TransformExtensions.FindChildAll(this.transform, "Mode");
        m_Mode = t.GetComponent<UILabel>();

        int MenuLevelNumber = 0;
        // The Overall table also sets the league level number to 0 before the first score request.
        if (GameMaster.Instance.pr_gameMode == GameMaster.GameMode.Overall)
        {
            m_LevelName.text = "Overall";
            m_Mode.text = string.Empty;
            GameMaster.Instance.pr_leagueLevelNumber = 0;
        }
        else
        {
            m_LevelName.text = GameMaster.Instance.pr_menuName;
            m_Mode.text = GameMaster.Instance.pr_gameMode.ToString();
        }



        t = TransformExtensions.FindChildAll(this.transform, "Scroll View");
        m_scrollView = t.GetComponent<UIScrollView>();

        

        UpdateText();
        // Placeholder shown until GameMaster reports data.
        if (!m_gotData)
        {
            m_rank.text = string.Empty;
            m_name.text = "Getting High Scores";
            m_score.text = string.Empty;
        }

    }

    // Update is called once per frame
    void Update()
    {

        // Polls GameMaster every frame until data arrives; after that, each frame only recolours.
        if (!m_gotData)
        {
            UpdateText();
        }
        else
        {
            UpdateLists();
        }
    }
    void UpdateText()
    {
        // Passes the current mode, level and time override along with 100 and false; the three
        // outputs are newline-separated columns that are split below.
        m_gotData=  GameMaster.Instance.GetWHighScoresMenu(GameMaster.Instance.pr_gameMode
                                                        , GameMaster.Instance.pr_leagueLevelNumber
                                                        , GameMaster.Instance.pr_timeHSOveride
                                                        , 100
                                                        , false
                                                        , out m_rankString
                                                        , out m_nameString
                                                        , out m_scoreString);

        if (m_gotData)
        {
            // An empty result shows a message and nulls the arrays, so UpdateLists then only
            // advances the angle.
            if (string.IsNullOrEmpty(m_rankString) || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(m_scoreString))
            {
                m_rank.text = string.Empty;
                m_name.text = "This Level Times table is empty";
                m_score.text = string.Empty;
                m_rankArray = m_nameArray = m_scoreArray = null;
            }
            else
            {
                m_rankArray = m_rankString.Split('\n');
                m_nameArray = m_nameString.Split('\n');
                m_scoreArray = m_scoreString.Split('\n');

                UpdateLists();
            }
            // The scroll view goes back to its start whenever data arrives, whether or not the
            // table is empty.
            m_scrollView.ResetPosition();
        }
    }

    void UpdateLists()
    {

        // The angle still advances with no rows, so the cycle keeps moving.
        if (m_rankArray == null) {
			m_basecycleAngle += 1;
			return;
		}

        // m_frame runs 1, 2, 0, so each column is rebuilt every third frame, and name and score
        // are offset by 0.5 and 1 so the columns do not tint in lockstep.
        m_frame = (m_frame + 1) % 3;
        switch (m_frame)
        {
            case 0:
                m_rank.text=   CycleColours(m_rankArray,m_basecycleAngle);
                break;
            case 1:
                m_name.text=   CycleColours(m_nameArray,m_basecycleAngle + .5f);
                break;
            case 2:
                m_score.text = CycleColours(m_scoreArray, m_basecycleAngle+1);
                break;
            default:
                break;
        }
        m_basecycleAngle += 1;

    }
    /// <summary>
    /// Builds one label's text. A line's colour angle is baseAngle plus 3 times its index, e.g.
    /// base 10 gives 10, 13, 16. Blank lines are dropped but still advance the angle, because the
    /// increment sits in the loop header.
    /// </summary>
    string CycleColours(string[] list,float baseAngle)
    {
        float localAngle = baseAngle;
        System.Text.StringBuilder sb = new StringBuilder(4096);
        for (int i = 0; i < list.Length; localAngle += lineStep, i++)
        {
            if (list[i].Length == 0)
                continue;
            if (list[i][0] == '[')
            {
                sb.Append(list[i] + "\n");
            }
            else
            {
                sb.Append(getColour(localAngle) + list[i] + "[-]\n");
            }

        }
        return sb.ToString();
    }
    float frequency1 = 0.2f;
    float frequency2 = 0.2f;
    float frequency3 = 0.2f;
    float phase1 = 0;
    float phase2 = 2;
    float phase3 = 4;
    float center = 170;
    float width = 85;
    /// <summary>
    /// Angle added per line in CycleColours.
    /// </summary>
    float lineStep = 3;
    string[] colours = new string[]{
        "[FF0000]", "[00FF00]", "[0000FF]"
    };

    string getHexColour(int r, int g, int b)
    {
        // getColour keeps channels within 85..255, so every value has two hex digits and the
        // width-2 fields never pad, giving NGUI markup such as "[F75569]".
        return string.Format("[{0,2:X}{1,2:X}{2,2:X}]",r,g,b);
    }
    string getColour(float angle)
    {
        // Three sine waves two radians apart in phase give each channel 170 ± 85; at angle 0, red
        // is 170, green (int)(0.909·85+170)=247 and blue (int)(−0.757·85+170)=105.
        int red = (int)(Mathf.Sin(frequency1 * angle + phase1) * width + center);
        int green = (int)(Mathf.Sin(frequency2 * angle + phase2) * width + center);
        int blue = (int)(Mathf.Sin(frequency3 * angle + phase3) * width + center);
        return getHexColour(red, green, blue);
    }
}
