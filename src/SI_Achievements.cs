/*
 * Holds the serialized stat and achievement tables and links each achievement to the stat named by
 * its m_progressStat on the first read of pr_achievements. Progress is fetched live through
 * AchievementManager.GetStatistic rather than from the stored value fields, so achieved checks
 * follow the GameMaster counters.
 */
using UnityEngine;

public class SI_Achievements : MonoBehaviour
{
    //*********************************************************************
    //* must match SteampData StatsAndAchievements.vdf steam file
    [System.Serializable]
    public class Statistics
    {
        public enum SType
        {
        	T_INT,
            T_FLOAT
        }
        
        public string       m_APIname;
        public string       m_name;
        public SType        m_Type;
        
        public float        m_fvalue;
        public float        m_fminVal;
        public float        m_fmaxVal;
        public int          m_ivalue;
        public int          m_iminVal;
        public int          m_imaxVal;

        public int GetiValue()
        {
            // Reads the live counter for this API name; the serialized m_ivalue is not used, and a
            // name GetStatistic doesn't know gives 0.
            return AchievementManager.Instance.GetStatistic(m_APIname).iValue;
        }
    }

    [SerializeField] 
    Statistics[] m_statistics;
    public Statistics[] pr_statistics
    {
        get { return m_statistics; }
    }

    //*********************************************************************
    // * Achievements same procedure as Stat : call api + add array item
    [System.Serializable]
    public class Achievement
    {
        public string       m_APIname;
        public string       m_name;
        public string       m_description;
        public string       m_progressStat; // empty if no stat linked
        public float        m_fminValue;
        public float        m_fmaxValue;
        public int          m_iminValue;
        public int          m_imaxValue;
        public UIAtlas      m_achievedAtlas;
        public string       m_achievedIconName;
        public UIAtlas      m_unachievedAtlas;
        public string       m_unachievedIconName;
        
        UISprite m_achievedIcon;
        UISprite m_unachievedIcon;
        
        Statistics m_stats = null;
        
        public void Init(SI_Achievements achievements)
        {
            // When no stat has that API name, Find returns null and the achievement counts as
            // having no stats.
            m_stats = achievements.GetStat(m_progressStat);
        }
        
        public bool hasStats()
        {
            return m_stats != null;
        }
        
        public bool hasBeenAwarded()
        {
            return MonoSingleton<GameMaster>.Instance.GetAchievementAwarded(m_APIname);
        }
        
        public bool hasBeenAchieved()
        {
            if (hasStats())
            {
                // Achieved once progress reaches the maximum: a value of 10 against a max of 10 is
                // true, and 9 is false.
                return GetIValue() >= GetIMaxValue();
            }
            return false;
        }
        
        public int GetIValue()
        {
            if (m_stats != null)
            {
                return m_stats.GetiValue();
            }
            return 0;
        }
        
        public int GetIMaxValue()
        {
            // Requires a linked stat. Float stats use the float bound truncated to int, so 2.9
            // becomes 2.
            if (m_stats.m_Type == Statistics.SType.T_INT)
                return m_imaxValue;
            else    return (int)m_fmaxValue;
        }
        public int GetIMinValue()
        {
            if (m_stats.m_Type == Statistics.SType.T_INT)
                return m_iminValue;
            else    return (int)m_fminValue;
        }

    }
    
    [SerializeField] 
    Achievement[] m_achievements;
    bool m_linked = false;
    public Achievement[] pr_achievements
    {
        get {
            // The flag is set before the loop, so linking runs only once per component, on the
            // first read.
            if(!m_linked)
            {
                m_linked = true;
                foreach (Achievement a in m_achievements)
                {
                    a.Init(this);
                }
            }
            return m_achievements; 
        }
    }
    //--------------------------------------------------
    public Statistics GetStat(string statID)
    {
        // Linear search by API name; it returns null when nothing matches and the first match when
        // names repeat.
        return System.Array.Find(m_statistics, (Statistics s) => { return s.m_APIname == statID; });
    }
	
	public Achievement GetAchievment(string achID)
	{
		// Goes through pr_achievements so the stat links exist before any lookup.
		return System.Array.Find(pr_achievements, (Achievement s) => { return s.m_APIname == achID; });
	}

	public bool HasAchievementBeenAchieved(string achievementName)
	{
		// Requires the name to exist, since the found achievement is used directly.
		return GetAchievment(achievementName).hasBeenAchieved();
	}
    
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
