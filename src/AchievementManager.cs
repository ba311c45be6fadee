/*
 * Shows and records achievements. Stat updates and award requests go to the SI_SteamManager
 * singleton, and once it reports an achievement as awarded, the GameMaster flag is set and a popup
 * renderer is filled and pushed to a ScoreFlash. Achievement definitions and their linked stats
 * come from GameMaster's SI_Achievements, whose stats read their live values back through
 * GetStatistic. Popup renderers are reused in turn through a rotating index.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour
    {   

		public SI_AchievementsCustomRenderer[] m_AchievementRenderer;
		/// <summary>
		/// Index of the renderer the next popup uses; it wraps back to 0 after the last one.
		/// </summary>
		int m_currentAchievementRenderer;

		bool m_statsChanged;
		string status;
		string achievementStatus;

		public ScoreFlash m_scoreFlashInstance; // used to display achievement

		//########################################################
		static AchievementManager m_instance=null;
		public static AchievementManager Instance
		{
			get 
			{
    			// The scene is searched only while nothing is cached, so this returns null until
    			// an AchievementManager exists and repeats the search on each access until then.
    			if (m_instance == null)
                {
					m_instance = GameObject.FindObjectOfType<AchievementManager>();
				}
    
    			return m_instance;
    		}
		}
		
		bool m_startCalled;
		int m_debugCount;
		//########################################################
		void Start()
		{
			ScoreFlash sf = GameObject.FindObjectOfType(typeof(ScoreFlash)) as ScoreFlash;
			if(sf!= null)
			{
				// When a ScoreFlash exists in the scene, its singleton accessor is used instead of
				// the found object.
				sf = ScoreFlash.Instance;
			}
            
			// A ScoreFlash assigned in the inspector takes priority and is activated; otherwise
			// the scene one is used, which may be null, and then no popups are shown.
			if (m_scoreFlashInstance == null)
			{
				m_scoreFlashInstance = sf;
            } else {
				m_scoreFlashInstance.gameObject.SetActive(true);
			}

			if (!m_startCalled)
			{
				m_startCalled = true;
				m_statsChanged = false;
			}
		}
		
		void Update () {

		}
		
		//########################################################
		void OnDestroy() {
			// Only the cached singleton runs cleanup, so destroying a second manager leaves shared
			// state alone.
			if( Instance == this ) {          
				Cleanup();
			}
		}
		
		//########################################################
		void OnApplicationQuit() {
			Cleanup();
		}
		
		//########################################################
		void Cleanup() {
		}
		
		//--------------------------------------------------
		public void UpdateAllStats()
		{
			MonoSingleton<SI_SteamManager>.Instance.UpdateAllStats();
        }

		//--------------------------------------------------
		public void AwardAchievement(string achievementName)
        {
			// award acheivement on steamworks
            MonoSingleton<SI_SteamManager>.Instance.AwardAchievement(achievementName);

			// if previous call succeeded, then award achievement locally too
			if (MonoSingleton<SI_SteamManager>.Instance.HasAchievementBeenAwarded(achievementName))
            {
                // The local award runs only when the Steam manager reports the achievement as
                // awarded after the call above.
                locAwardAchievement(achievementName);
            }
        }
		//--------------------------------------------------
		public void locAwardAchievement(string achievementName)
        {
			Debug.Log(" aww ach "+achievementName);
			// The GameMaster flag makes this run once per name: a second award of the same name
			// does nothing. The flag is set even when no popup can be shown.
			if (!MonoSingleton<GameMaster>.Instance.GetAchievementAwarded(achievementName))
            {
                MonoSingleton<GameMaster>.Instance.SetAchievementAwarded(achievementName, true);

				// show box
				if (m_scoreFlashInstance != null && m_AchievementRenderer!=null)
				{
					SI_Achievements.Achievement a = MonoSingleton<GameMaster>.Instance.pr_achievements.GetAchievment(achievementName);

					m_AchievementRenderer[m_currentAchievementRenderer].m_scoreFlashInstance = m_scoreFlashInstance;
					m_AchievementRenderer[m_currentAchievementRenderer].title = a.m_name;
					m_AchievementRenderer[m_currentAchievementRenderer].description = a.m_description;
					
					m_AchievementRenderer[m_currentAchievementRenderer].gameObject.SetActive(true);

					m_scoreFlashInstance.PushLocal(m_AchievementRenderer[m_currentAchievementRenderer]);

					// Round-robin over renderers: with three renderers and index 2, (2+1)%3 gives
					// 0, so the oldest popup object is reused.
					m_currentAchievementRenderer = (m_currentAchievementRenderer+1)%m_AchievementRenderer.Length;
				}
            }
        }


		//--------------------------------------------------
		public void CheckAchievementsFromStat(string statname)
        {
			Debug.Log("checking ach "+statname);
			// check if achievements are achieved
			SI_Achievements.Achievement[] allA = MonoSingleton<GameMaster>.Instance.pr_achievements.pr_achievements;
            // Reading pr_achievements links each achievement to its stat on first use, which
            // hasStats below depends on.
            foreach (SI_Achievements.Achievement a in allA)
            {
                if (a.hasStats() && a.m_progressStat == statname)
                {
					Debug.Log("checking ach3 "+a.m_APIname);
                    // The stat is pushed once per achievement tied to it, and the award check
                    // repeats for each; locAwardAchievement ignores names already flagged.
                    MonoSingleton<SI_SteamManager>.Instance.UpdateStat(statname);
                    if (MonoSingleton<SI_SteamManager>.Instance.HasAchievementBeenAwarded(a.m_APIname))
                    {
						Debug.Log("ach awarded ");
                        locAwardAchievement(a.m_APIname);
                    }
                }
            }
        }
		
		//--------------------------------------------------
		public void UpdateStat(string statname)
		{
            MonoSingleton<SI_SteamManager>.Instance.UpdateStat(statname);
			// The stat is pushed here and again inside the check, once per achievement linked to
			// it.
			CheckAchievementsFromStat(statname);
        }

		//--------------------------------------------------
		public class StatValue
		{
            public enum vType
            {
                intvalue,
                floatvalue
            }
            float m_fValue;
            public float fValue
            {
                get { return m_fValue; }
                // Each setter writes both fields so either getter works: setting fValue to 3.7
                // stores iValue 3 by truncation, and -3.7 gives -3. m_Type records which setter
                // ran last.
                set { m_Type = vType.floatvalue; m_fValue = value; m_iValue = (int)value; }
            }
            int m_iValue;
            public int iValue
            {
                get { return m_iValue; }

                set { m_Type = vType.intvalue; m_iValue = value; m_fValue = value; }
            }
            vType m_Type;
		}


		//--------------------------------------------------
		public AchievementManager.StatValue GetStatistic(string statName)
		{
            AchievementManager.StatValue ret = new AchievementManager.StatValue();
			// Maps a stat API name to the matching GameMaster counter; any unknown name yields an
			// int value of 0 rather than an error.
			switch (statName)
			{
                case "ST_RescuedRoboDudes":
                    ret.iValue = MonoSingleton<GameMaster>.Instance.pr_roboDudesSaved;
                    break;
                case "ST_DestroyedRobots":
                    ret.iValue = MonoSingleton<GameMaster>.Instance.pr_robotsDestroyed;
                    break;
                case "ST_DestroyedSpaceships":
                    ret.iValue = MonoSingleton<GameMaster>.Instance.pr_spaceShipsDestroyed;
                    break;
                case "ST_PlayedGameModes":
                    ret.iValue = MonoSingleton<GameMaster>.Instance.pr_gameModesPlayed;
                    break;
                case "ST_DifferentCollectedWeapons":
                    ret.iValue = MonoSingleton<GameMaster>.Instance.pr_maxCollectedWeapons;
                    break;
                case "ST_SnipedEnemies":
                    ret.iValue = MonoSingleton<GameMaster>.Instance.pr_snipedEnemies;
                    break;
                case "ST_UnlockedStoryMessages":
                    ret.iValue = MonoSingleton<GameMaster>.Instance.pr_powerCubeMessageCount;
                    break;
                
                default:
					ret.iValue = 0;
					break;
			}
            return ret;
        }
		
    }
