/*
 * Keeps the player's lasting progress and the counters for the level in play, as a singleton that
 * survives scene loads and is backed by PlayerPrefs and PlayerPrefsX keys. OnSingletonInstanciate
 * builds one GameModeData per GameMode value. Each holds nine LevelData objects that load their
 * high score, best survival time, rescue count, unlock flag and message flag from keys prefixed
 * with the mode and level. The Add methods fill pScore, pCube, rDude and multiplier, and the
 * current-level setters use pr_gameMode and pr_leagueLevelNumber to pick the LevelData to update.
 * New bests are marked dirty in storage; Update then posts one dirty entry per frame to
 * HighScoreHandler or the Steam manager once an online id exists and the service reports Ready,
 * and the ClearDirty methods mark entries clean again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Access goes through MonoSingleton&lt;GameMaster&gt;.Instance; the protected constructor stops
/// code outside the class hierarchy from creating one with new.
/// </summary>
public class GameMaster : MonoSingleton<GameMaster>
{
    private GlobalSettings m_globalSettings;

    /// <summary>
    /// Values 11 to 14 are also used without names: time leaderboards use the base mode plus 10, as
    /// SendHighTime and GetWBestScores do, and ClearDirtyScore maps them back. Overall is a
    /// pseudo-mode whose level 0 holds the summed total score.
    /// </summary>
    public enum GameMode
    {
        Story = 1,
        Deadline = 2,
        Sequence = 3,
        Survival = 4,
        Overall = 100
    }


    protected GameMaster()
    {
    }

    /// <summary>
    /// Indexed by level number. LevelData reads it only when a Story level above 0 unlocks, so
    /// entry 0 is not reached by that path.
    /// </summary>
    public string[] pr_LevelIDs
    {
        get { return m_LevelIDs; }
    }

    public GlobalSettings globalSettings
    {
        // Looked up lazily: first any GlobalSettings already in the scene, otherwise a new
        // instance of the Resources prefab. The result is cached, but Unity's overloaded null
        // check makes a destroyed instance look null, so the lookup runs again after that.
        get
        {
            if (m_globalSettings == null)
            {
                m_globalSettings = FindObjectOfType(typeof (GlobalSettings)) as GlobalSettings;
                if (m_globalSettings == null)
                {
                    m_globalSettings =
                        Instantiate(Resources.Load("TalreNor/Prefabs/GlobalSettings", typeof (GlobalSettings))) as
                            GlobalSettings;
                }
            }
            return m_globalSettings;
        }
    }

    /// <summary>
    /// Three-state cache: -1 means not yet read, otherwise 0 or 1. This value lives in plain
    /// PlayerPrefs, not PlayerPrefsX.
    /// </summary>
    private int m_musicMuted = -1;

    public bool pr_musicMuted
    {
        get
        {
            if (m_musicMuted == -1)
            {
                m_musicMuted = PlayerPrefs.GetInt("MusicMuted", 0);
            }
            return m_musicMuted == 1;
        }
        set
        {
            // Each change is written straight to storage and sets pr_timeSinceLastModified to 0,
            // the pattern most persisted setters here follow.
            m_musicMuted = value ? 1 : 0;
            PlayerPrefs.SetInt("MusicMuted", m_musicMuted);
            pr_timeSinceLastModified = 0;
        }
    }

    /// <summary>
    /// Same -1/0/1 cache as m_musicMuted, under the SFXMuted key.
    /// </summary>
    private int m_sfxMuted = -1;

    public bool pr_sfxMuted
    {
        get
        {
            if (m_sfxMuted == -1)
            {
                m_sfxMuted = PlayerPrefs.GetInt("SFXMuted", 0);
            }
            return m_sfxMuted == 1;
        }
        set
        {
            m_sfxMuted = value ? 1 : 0;
            PlayerPrefs.SetInt("SFXMuted", m_sfxMuted);
            pr_timeSinceLastModified = 0;
        }
    }

    #region GameVars

    /// <summary>
    /// Counters for the level in play, fed by AddPowerCube, AddPlayerScore and AddDude and reset by
    /// OnLevelWasLoaded; multiplier scales AddPlayerScoreWithMultiplier.
    /// </summary>
    public int pCube = 0;
    public int pScore = 0;
    public int rDude = 0;
    public int multiplier = 1;

    public string playerRank = "Rookie";

    #endregion

    #region PerLevelPermaVars

    /// <summary>
    /// Holds the last time passed to SetNewSurvivalTimeCurrentLevel, whether or not it beat the
    /// stored best.
    /// </summary>
    private float m_levelTime;
    public float pr_levelTime
    {
        get { return m_levelTime; }
    }

    private float m_levelTimer;
    public float pr_levelTimer
    {
        get { return m_levelTimer; }
    }

    #endregion

    #region GlobalPermaVars

    [HideInInspector]
    public string playerName;

    /// <summary>
    /// Loaded from PlayerPrefsX in OnSingletonInstanciate and 0 until then.
    /// </summary>
    private int m_robotsDestroyed = 0;
    public int pr_robotsDestroyed
    {
        get { return m_robotsDestroyed; }
    }


    /// <summary>
    /// Each call stores the new count at once, updates the achievement stat and resets
    /// pr_timeSinceLastNCModified. That setter only accepts the 0 while the timer is still
    /// negative.
    /// </summary>
    public void IncDestroyedRobots()
    {
        m_robotsDestroyed++;
        PlayerPrefsX.SetInt("RobotsDestroyed", m_robotsDestroyed);
        AchievementManager.Instance.UpdateStat("ST_DestroyedRobots");
        MonoSingleton<GameMaster>.Instance.pr_timeSinceLastNCModified = 0;
    }

    private int m_spaceShipsDestroyed = 0;
    public int pr_spaceShipsDestroyed
    {
        get { return m_spaceShipsDestroyed; }
    }

    /// <summary>
    /// Same steps as IncDestroyedRobots, for the spaceship counter and its own stat.
    /// </summary>
    public void IncSpaceShipsDestroyed()
    {
        m_spaceShipsDestroyed++;
        PlayerPrefsX.SetInt("SpaceShipsDestroyed", m_spaceShipsDestroyed);
        AchievementManager.Instance.UpdateStat("ST_DestroyedSpaceships");
        MonoSingleton<GameMaster>.Instance.pr_timeSinceLastNCModified = 0;
    }

    private SI_Achievements m_achievement;

    /// <summary>
    /// Searched for on a child of the GlobalSettings object, so first use may create that object
    /// through globalSettings.
    /// </summary>
    public SI_Achievements pr_achievements
    {
        get
        {
            if (m_achievement == null)
            {
                m_achievement = globalSettings.GetComponentInChildren<SI_Achievements>();
            }
            return m_achievement;
        }
    }

    private int m_powerCubeMessageCount = -1;

    private string m_menuName = string.Empty;
    public string pr_menuName
    {
        get { return m_menuName; }
        set { m_menuName = value; }
    }

    private bool m_menuLeagueTable;
    public bool pr_menuLegueTable
    {
        get { return m_menuLeagueTable; }
        set { m_menuLeagueTable = value; }
    }

    /// <summary>
    /// Zero-based index of the level in play, set by SetCurrentLevelNumber; the current-level
    /// methods combine it with m_gameMode to pick a LevelData.
    /// </summary>
    private int m_leagueLevelNumber = 0;

    public int pr_leagueLevelNumber
    {
        get { return m_leagueLevelNumber; }
        set { m_leagueLevelNumber = value; }
    }

    /// <summary>
    /// Overwritten by every GetSteamID call with the stored value, so the initial text only lasts
    /// until the first read.
    /// </summary>
    private string m_steamKey = "USET";

    #endregion

    /// <summary>
    /// Asks each mode in turn and stops at the first one with a dirty entry; the answer comes from
    /// the LevelData flags, not from the cached m_hasADirty fields.
    /// </summary>
    public bool CheckForDirtyLevelScores()
    {
        foreach (GameModeData data in m_gameModeData.Values)
        {
            if (data.hasADirtyLevelScore())
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckForDirtyLevelTime()
    {
        foreach (GameModeData data in m_gameModeData.Values)
        {
            if (data.hasADirtyLevelTime())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Posts at most one entry across all modes: the first mode that finds a dirty level sends it
    /// and ends the loop. Sending leaves the flag set, so repeated calls find the same entry until
    /// a ClearDirty call marks it clean; true means something was sent.
    /// </summary>
    public bool Post1stDirtyLevelScore()
    {
        foreach (GameModeData data in m_gameModeData.Values)
        {
            if (data.post1stDirtyLevelScore())
            {
                return true;
            }
        }
        return false;
    }

    public bool Post1stDirtyLevelTime()
    {
        foreach (GameModeData data in m_gameModeData.Values)
        {
            if (data.post1stDirtyLevelTime())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The Steam variants follow the same first-found rule, using the Steam dirty flags and the
    /// Steam send.
    /// </summary>
    public bool Post1stDirtySteamLevelScore()
    {
        foreach (GameModeData data in m_gameModeData.Values)
        {
            if (data.post1stDirtySteamLevelScore())
            {
                return true;
            }
        }
        return false;
    }

    public bool Post1stDirtySteamLevelTime()
    {
        foreach (GameModeData data in m_gameModeData.Values)
        {
            if (data.post1stDirtySteamLevelTime())
            {
                return true;
            }
        }
        return false;
    }

    public bool highScoresEnabled
    {
        get { return true; }
    }

    /// <summary>
    /// Time boards arrive as the base mode plus 10, so any value strictly between Survival and
    /// Overall is shifted back and has its time flag cleared; for example 13 becomes Sequence and
    /// clears that level's time entry. Other values clear the score flag. A value with no
    /// GameModeData entry makes the dictionary throw.
    /// </summary>
    public void ClearDirtyScore(GameMode mode, int level)
    {
        if (mode > GameMode.Survival && mode < GameMode.Overall)
        {
            mode = mode - 10;
            m_gameModeData[mode].ClearDirtyTime(level);
        }
        else
        {
            m_gameModeData[mode].ClearDirtyScore(level);
        }
    }

    /// <summary>
    /// Takes the base mode directly, without the plus-10 mapping that ClearDirtyScore applies.
    /// </summary>
    public void ClearDirtyTime(GameMode mode, int level)
    {
        m_gameModeData[mode].ClearDirtyTime(level);
    }

    /// <summary>
    /// Same plus-10 mapping as ClearDirtyScore, but clears the Steam flags.
    /// </summary>
    public void ClearDirtySteamScore(GameMode mode, int level)
    {
        if (mode > GameMode.Survival && mode < GameMode.Overall)
        {
            mode = mode - 10;
            m_gameModeData[mode].ClearDirtySteamTime(level);
        }
        else
        {
            m_gameModeData[mode].ClearDirtySteamScore(level);
        }
    }

    private bool m_lskipNameEntryScreen = false;

    public bool skipNameEntryScreen
    {
        get { return m_lskipNameEntryScreen; }
        set { m_lskipNameEntryScreen = value; }
    }

    /// <summary>
    /// Cached results of the dirty scans in OnSingletonInstanciate. Update only posts while one of
    /// them is set and overwrites it with each Post1st result.
    /// </summary>
    private bool m_hasADirtyLevelScore = false;
    private bool m_hasADirtySteamLevelScore = false;
    private bool m_hasADirtyLevelTime = false;
    private bool m_hasADirtySteamLevelTime = false;

    private bool m_saveInitialized = false;

    public bool m_timeHSOveride = false;

    /// <summary>
    /// Rebuilds all progress from storage, so ReRead, SetSteamUserID and
    /// CheckIfMatchingSteamUserIDSet also use it as the reload after a user id change. Calling it
    /// again discards the previous GameModeData objects along with their cached leaderboard text.
    /// </summary>
    public override void OnSingletonInstanciate()
    {
        if (!m_saveInitialized)
        {
            m_saveInitialized = true;
        }

        Debug.Log("GameMaster 1");
        PlayerPrefsX.Init(true);

        // Every enum value, Overall included, gets nine LevelData objects that each read their
        // stored data in the constructor, and level 0 is then unlocked in every mode.
        foreach (GameMode x in Enum.GetValues(typeof (GameMode)))
        {
            Debug.Log(" adding " + x);
            m_gameModeData[x] = new GameModeData(x, 9);
            UnlockLevel(x, 0);
        }

        // Parses the loaded scene name, so this needs a scene name that SetCurrentLevelNumber
        // accepts.
        SetCurrentLevelNumber();

        // Needs all four playable modes and Overall to exist, which the loop above ensures.
        locUpdateTotalScore();

        m_hasADirtyLevelScore = false;
        m_hasADirtySteamLevelScore = false;
        m_hasADirtyLevelTime = false;
        m_hasADirtySteamLevelTime = false;

        // Each flag ends up true if any level of any mode is dirty; these flags start the posting
        // in Update.
        foreach (GameModeData data in m_gameModeData.Values)
        {
            if (!m_hasADirtyLevelScore && data.hasADirtyLevelScore())
            {
                m_hasADirtyLevelScore = true;
            }
            if (!m_hasADirtySteamLevelScore && data.hasADirtySteamLevelScore())
            {
                m_hasADirtySteamLevelScore = true;
            }
            if (!m_hasADirtyLevelTime && data.hasADirtyLevelTime())
            {
                m_hasADirtyLevelTime = true;
            }
            if (!m_hasADirtySteamLevelTime && data.hasADirtySteamLevelTime())
            {
                m_hasADirtySteamLevelTime = true;
            }
        }

        m_robotsDestroyed = PlayerPrefsX.GetInt("RobotsDestroyed", 0);
        m_spaceShipsDestroyed = PlayerPrefsX.GetInt("SpaceShipsDestroyed", 0);

        // -10 marks both caches as unread, so the next GetPlayerOLID and GetOLSID calls read them
        // again for the user now active.
        m_playerOLID = -10;
        m_OLSID = -10;

        m_levelStartCountdown = 4;
        // Adds SFXMuter components to the audio sources already in the scene.
        CheckSFXMuters();
    }

    // stats

    public void UpdateStats()
    {
    }

    /// <summary>
    /// Sums the four playable modes' totals and stores the sum as Overall level 0. SetHighScore
    /// accepts it only when it beats the stored value or that value is 1 or less: with Story 500,
    /// Deadline 300, Sequence 0 and Survival 200, the sum 1000 replaces a stored 800 but not a
    /// stored 1200. Storing also marks the entry dirty and sends it.
    /// </summary>
    private void locUpdateTotalScore()
    {
        int overallScore = m_gameModeData[GameMode.Story].GetTotalScore() + m_gameModeData[GameMode.Sequence].GetTotalScore() +
                           m_gameModeData[GameMode.Deadline].GetTotalScore() + m_gameModeData[GameMode.Survival].GetTotalScore();

        m_gameModeData[GameMode.Overall].SetNewLevelScore(0, overallScore);
    }

    /// <summary>
    /// Starts at -1; each persisted change sets it to 0.
    /// </summary>
    private float m_timeSinceLastModified = -1;
    public float pr_timeSinceLastModified
    {
        get { return m_timeSinceLastModified; }
        set { m_timeSinceLastModified = value; }
    }
    
    /// <summary>
    /// Works like pr_timeSinceLastModified for stat-like changes, but the setter ignores a reset to
    /// 0 unless the value is still negative: from 3.2, setting 0 leaves 3.2, while from -1 it
    /// becomes 0. Non-zero values are always stored.
    /// </summary>
    private float m_timeSinceLastNCModified = -1;
    public float pr_timeSinceLastNCModified
    {
        get { return m_timeSinceLastNCModified; }
        set
        {
            if (value != 0 || m_timeSinceLastNCModified < 0)
            {
                m_timeSinceLastNCModified = value;
            }
        }
    }

    /// <summary>
    /// Reads Overall level 0, recomputing the sum first only when that score is 0.
    /// </summary>
    public double pr_TotalScore
    {
        get
        {
            if (m_gameModeData[GameMode.Overall].GetHighScore(0) == 0)
            {
                locUpdateTotalScore();
            }
            return m_gameModeData[GameMode.Overall].GetHighScore(0);
        }
    }

    /// <summary>
    /// Summed over every mode, Overall included.
    /// </summary>
    public int pr_roboDudesSaved
    {
        get
        {
            int total = 0;
            foreach (GameModeData gameMode in m_gameModeData.Values)
            {
                total += gameMode.pr_roboDudesSaved;
            }
            return total;
        }
    }

    public int pr_powerCubeMessageCount
    {
        get
        {
            int total = 0;
            foreach (GameModeData gameMode in m_gameModeData.Values)
            {
                total += gameMode.pr_powerCubeMessageCount;
            }
            return total;
        }
    }

    /// <summary>
    /// Counts unlocked levels across all five modes. OnSingletonInstanciate unlocks level 0 in each
    /// mode, so a fresh profile already reports 5, and the globalSettings unlock-all setting is not
    /// applied here.
    /// </summary>
    public int pr_levelsUnlocked
    {
        get
        {
            int total = 0;
            foreach (GameModeData gameMode in m_gameModeData.Values)
            {
                for (int a = 0; a < gameMode.GetNumberOfLevels(); a++)
                {
                    if (gameMode.IsLevelUnlocked(a))
                    {
                        total++;
                    }
                }
            }
            return total;
        }
    }

    /// <summary>
    /// Counts the modes whose played flag is stored as 1, out of the five GameModeData entries.
    /// </summary>
    public int pr_gameModesPlayed
    {
        get
        {
            int total = 0;

            foreach (GameModeData gameMode in m_gameModeData.Values)
            {
                if (gameMode.pr_gameModePlayed)
                {
                    total++;
                }
            }
            return total;
        }
    }

    /// <summary>
    /// -1 means not yet loaded from PlayerPrefsX.
    /// </summary>
    private int m_maxCollectedWeapons = -1;

    public int pr_maxCollectedWeapons
    {
        get
        {
            if (m_maxCollectedWeapons == -1)
            {
                m_maxCollectedWeapons = PlayerPrefsX.GetInt("MaxCollectedWeapons", 0);
            }
            return m_maxCollectedWeapons;
        }
        // Only a higher count is stored. The comparison goes through the getter, so the stored
        // value is loaded before comparing, and equal or lower values change nothing.
        set
        {
            if (value > pr_maxCollectedWeapons)
            {
                m_maxCollectedWeapons = value;
                PlayerPrefsX.SetInt("MaxCollectedWeapons", m_maxCollectedWeapons);
                AchievementManager.Instance.UpdateStat("ST_DifferentCollectedWeapons");
                MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
            }
        }
    }

    public void UpdateCollectedWeapons()
    {
        pr_maxCollectedWeapons = GetNoOfCollectedWeapons();
    }

    private int m_snipedEnemies = -1;

    public int pr_snipedEnemies
    {
        get
        {
            if (m_snipedEnemies == -1)
            {
                m_snipedEnemies = PlayerPrefsX.GetInt("SnipedEnemies", 0);
            }
            return m_snipedEnemies;
        }
        // Compares against the raw field, so a set before any read compares with -1.
        // IncSnippedEnemies goes through the getter first, which loads the stored count.
        set
        {
            if (value > m_snipedEnemies)
            {
                m_snipedEnemies = value;
                PlayerPrefsX.SetInt("SnipedEnemies", m_snipedEnemies);
                AchievementManager.Instance.UpdateStat("ST_SnipedEnemies");
                MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
            }
        }
    }

    /// <summary>
    /// The ++ reads the property, loading it if needed, and writes back one more; the setter
    /// accepts this and stores it.
    /// </summary>
    public void IncSnippedEnemies()
    {
        pr_snipedEnemies++;
    }

    // highScores

    public double GetTotalHighScore()
    {
        return pr_TotalScore;
    }



    public string GetPlayerName()
    {
        return PlayerPrefsX.GetString("PlayerName", string.Empty);
    }

    /// <summary>
    /// Writes the name under two keys: one in PlayerPrefsX and one in plain PlayerPrefs.
    /// </summary>
    public void SetPlayerName(string playername)
    {
        PlayerPrefsX.SetString("PlayerName", playername);
        PlayerPrefs.SetString("PLAYERNAME_KEY" , playername);
        pr_timeSinceLastModified = 0;
    }

    public string GetPlayerPW()
    {
        return PlayerPrefsX.GetString("PK", string.Empty);
    }

    public void SetPlayerPW(string playerpw)
    {
        PlayerPrefsX.SetString("PK", playerpw);
        pr_timeSinceLastModified = 0;
    }

    /// <summary>
    /// -10 means not yet read. The stored default -1 means no online id, and Update will not post
    /// while it stays -1.
    /// </summary>
    private int m_playerOLID = -10;

    public int GetPlayerOLID()
    {
        if (m_playerOLID == -10)
        {
            m_playerOLID = PlayerPrefsX.GetInt("OLID", -1);
        }
        return m_playerOLID;
    }

    public void SetPlayerOLID(int olid)
    {
        m_playerOLID = olid;
        PlayerPrefsX.SetInt("OLID", m_playerOLID);
        pr_timeSinceLastModified = 0;
    }

    /// <summary>
    /// Same -10 / -1 scheme as m_playerOLID.
    /// </summary>
    private int m_OLSID = -10;

    public int GetOLSID()
    {
        if (m_OLSID == -10)
        {
            m_OLSID = PlayerPrefsX.GetInt("OLSID", -1);
        }
        return m_OLSID;
    }

    public void SetOLSID(int olsid)
    {
        m_OLSID = olsid;
        PlayerPrefsX.SetInt("OLSID", m_OLSID);
        pr_timeSinceLastModified = 0;
    }

    #region steam

    /// <summary>
    /// Reads storage on every call instead of returning the cached field.
    /// CheckIfMatchingSteamUserIDSet relies on this to compare the stored key before and after a
    /// SetUserID call.
    /// </summary>
    public string GetSteamID()
    {
        m_steamKey = PlayerPrefsX.GetString("SteamKey", string.Empty);
        return m_steamKey;
    }

    public void SetSteamID(string steamkey)
    {
        m_steamKey = steamkey;
        PlayerPrefsX.SetString("SteamKey", m_steamKey);
        pr_timeSinceLastModified = 0;
    }

    #endregion

    /// <summary>
    /// Chooses which GameModeData the current-level methods touch; Overall holds only the summed
    /// total.
    /// </summary>
    public GameMode m_gameMode = GameMode.Sequence;

    public GameMode pr_gameMode
    {
        get { return m_gameMode; }
        set
        {
            m_gameMode = value;
        }
    }

    public bool pr_timeHSOveride
    {
        get { return m_timeHSOveride; }
        set
        {
            m_timeHSOveride = value;
        }
    }

    /// <summary>
    /// Filled by OnSingletonInstanciate with one entry per GameMode value. A lookup with a missing
    /// key throws, so nothing that reads it works before that runs.
    /// </summary>
    private Dictionary<GameMode, GameModeData> m_gameModeData = new Dictionary<GameMode, GameModeData>();

    #region protected funcs

    /// <summary>
    /// Keeps the singleton and its cached progress alive across scene loads.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Unity calls this after each scene load, passing the scene's build index. The level counters
    /// are reset, but in Sequence mode the score and multiplier carry over from the previous level.
    /// Loading index 0 clears everything whatever the mode.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        m_levelStartCountdown = 4;

        CheckSFXMuters();
        m_inventory = FindObjectOfType<vp_IconSimpleInventory>();
        if (MonoSingleton<GameMaster>.Instance.pr_gameMode != GameMode.Sequence)
        {
            multiplier = 1;
            pScore = 0;
        }

        pCube = 0;
        rDude = 0;

        if (level == 0)
        {
            multiplier = 1;
            pCube = 0;
            pScore = 0;
            rDude = 0;
        }
        else
        {
            SetCurrentLevelNumber();
        }
    }

    /// <summary>
    /// Every AudioSource whose object has neither a MusicMuter nor an SFXMuter, on itself or a
    /// child, gets an SFXMuter. It runs on each scene load because a new scene brings new sources.
    /// </summary>
    void CheckSFXMuters()
    {
        AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();

        foreach (AudioSource source in allAudioSources)
        {
            if (source.gameObject.GetComponentInChildren<MusicMuter>() == null &&
                source.gameObject.GetComponentInChildren<SFXMuter>() == null)
            {
                NGUITools.AddMissingComponent<SFXMuter>(source.gameObject);
            }
        }
    }

    /// <summary>
    /// BattleMenu and BattleIntro keep the previous index and Battle uses 0. Any other scene name
    /// must have a Right(2) part that int.Parse accepts, or the parse throws.
    /// </summary>
    private void SetCurrentLevelNumber()
    {
        string name = Application.loadedLevelName;

        if (name == "BattleMenu" || name == "BattleIntro")
        {
            return;
        }

        if (name == "Battle")
        {
            pr_leagueLevelNumber = 0;
            return;
        }

        int levelNumber;
        // Example: a name whose Right(2) is 07 gives 7, and 6 after the decrement.
        levelNumber = int.Parse(name.Right(2)); //strip of Level so 01 == level 1, as level 0 is the gameMenu
        levelNumber--; //0 == level 1

        pr_leagueLevelNumber = levelNumber;
    }

    private vp_IconSimpleInventory m_inventory;

    private int m_levelStartCountdown;
    private int m_totalNoOfLevels;
    private int m_noOfLevelsPassed;
    private float m_totalPlayingTime;
    private int m_totalLivesLost;
    private float m_averageLevelTime;
    private int m_totalNoOfLevelsPlayed;
    private int m_totalNoOfJumps;
    private int m_totalNoOfDoubleJumps;
    private float m_totalTimeAirborne;
    private float m_totalPlayingTimeEXT;

    // Update is called once per frame

    private void Update()
    {
        // Retries the lookup every frame until an inventory exists in the scene.
        if (m_inventory == null)
        {
            m_inventory = FindObjectOfType<vp_IconSimpleInventory>();
        }

        // Posts at most once per frame, in a fixed order: score, time, Steam score, Steam time.
        // Each branch needs a stored online id and a service that is connected, unlocked and
        // Ready. The flag takes the Post1st result, so it stays set while sends keep happening and
        // becomes false once no dirty entry remains.
        if (m_hasADirtyLevelScore && GetPlayerOLID() != -1 && MonoSingleton<HighScoreHandler>.Instance.playerConnected &&
            !MonoSingleton<HighScoreHandler>.Instance.locked &&
            MonoSingleton<HighScoreHandler>.Instance.currentStatus == HighScoreHandler.Status.Ready)
        {
            if (m_hasADirtyLevelScore)
            {
                m_hasADirtyLevelScore = Post1stDirtyLevelScore();
            }
        }
        else if (m_hasADirtyLevelTime && GetPlayerOLID() != -1 && MonoSingleton<HighScoreHandler>.Instance.playerConnected &&
                 !MonoSingleton<HighScoreHandler>.Instance.locked &&
                 MonoSingleton<HighScoreHandler>.Instance.currentStatus == HighScoreHandler.Status.Ready)
        {
            if (m_hasADirtyLevelTime)
            {
                m_hasADirtyLevelTime = Post1stDirtyLevelTime();
            }
        }
        else if (m_hasADirtySteamLevelScore && GetPlayerOLID() != -1 && MonoSingleton<SI_SteamManager>.Instance.pr_validSteamConnection &&
                 !MonoSingleton<HighScoreHandler>.Instance.locked &&
                 MonoSingleton<SI_SteamManager>.Instance.pr_leveScoreStatus == SI_SteamManager.Status.Ready)
        {
            m_hasADirtySteamLevelScore = Post1stDirtySteamLevelScore();
        }
        else if (m_hasADirtySteamLevelTime && GetPlayerOLID() != -1 && MonoSingleton<SI_SteamManager>.Instance.pr_validSteamConnection &&
                 !MonoSingleton<HighScoreHandler>.Instance.locked &&
                 MonoSingleton<SI_SteamManager>.Instance.pr_leveScoreStatus == SI_SteamManager.Status.Ready)
        {
            m_hasADirtySteamLevelTime = Post1stDirtySteamLevelTime();
        }
    }

    #endregion

    #region public funcs

    /// <summary>
    /// Needs m_inventory to have been found; with no vp_IconSimpleInventory in the scene the field
    /// is null and the call throws.
    /// </summary>
    public int GetNoOfCollectedWeapons()
    {
        return m_inventory.GetNoOfCollectedWeapons();
    }

    public void AddMultiplier(int MultiplierToken)
    {
        multiplier += MultiplierToken;
    }

    public void AddPowerCube(int PowerCube)
    {
        pCube += PowerCube;
    }

    /// <summary>
    /// Records the running total for the current level on every call. The LevelData setter keeps
    /// only a higher value, so after a best of 3, rescuing 2 on a replay leaves 3.
    /// </summary>
    public void AddDude(int RoboDude)
    {
        rDude += RoboDude;
        SetRoboDudesRescuedCurrentLevel(rDude);
    }

    public void SetMessageUnlockedForCurrentLevel()
    {
        Debug.Log(" messages unlocked " + m_gameMode + " " + pr_leagueLevelNumber);
        m_gameModeData[m_gameMode].SetMessageUnlocked(pr_leagueLevelNumber);
    }

    public bool IsMessageForCurrentLevelUnlocked()
    {
        return m_gameModeData[m_gameMode].IsMessageUnlocked(pr_leagueLevelNumber);
    }

    public void AddPlayerScore(int PlayerScore)
    {
        pScore += PlayerScore;
    }

    public void AddPlayerScoreWithMultiplier(int PlayerScore)
    {
        // Example: 50 points with multiplier 3 adds 150.
        pScore += PlayerScore * multiplier;
    }

    public void ReRead()
    {
        OnSingletonInstanciate();
    }

    /// <summary>
    /// Passes straight through to the LevelData, whose GetWBestScores sets the return value and the
    /// refresh rules.
    /// </summary>
    public bool GetWHighScoresMenu(GameMode gameMode, int levelNumber, bool times, int maxListSize, bool colourCol, out string levelRank,
        out string levelNames, out string levelScores)
    {
        Debug.Log(" finding " + gameMode);
        return m_gameModeData[gameMode].GetWBestScores(levelNumber, times, maxListSize, colourCol, out levelRank, out levelNames, out levelScores);
    }

    public bool SetNewHighScoreCurrentLevel()
    {
        return SetNewHighScoreCurrentLevel(pScore);
    }

    /// <summary>
    /// Stores the score against the current mode and level, then refreshes the Overall total. It
    /// returns true even when the score was not a new best, because SetNewLevelScore always does.
    /// </summary>
    public bool SetNewHighScoreCurrentLevel(int score)
    {
        bool retVal = m_gameModeData[m_gameMode].SetNewLevelScore(pr_leagueLevelNumber, score);
        locUpdateTotalScore();
        return retVal;
    }

    /// <summary>
    /// m_levelTime records every submitted time, but the stored best only changes if this time is
    /// longer. The result is always true.
    /// </summary>
    public bool SetNewSurvivalTimeCurrentLevel(float time)
    {
        m_levelTime = time;
        bool retVal = m_gameModeData[m_gameMode].SetNewSurvivalTime(pr_leagueLevelNumber, time);

        return retVal;
    }

    public void SetRoboDudesRescuedCurrentLevel(int rescued)
    {
        Debug.Log(" rd rescue " + m_gameMode + " " + pr_leagueLevelNumber + " " + rescued);
        m_gameModeData[m_gameMode].SetRobodudesSaved(pr_leagueLevelNumber, rescued);
    }

    public void UnlockCurrentLevel()
    {
        m_gameModeData[m_gameMode].UnlockLevel(pr_leagueLevelNumber);
    }

    public void UnlockLevel(GameMode mode, int levelNumber)
    {
        m_gameModeData[mode].UnlockLevel(levelNumber);
    }

    /// <summary>
    /// The unlock-all setting overrides the stored flags, for this query only.
    /// </summary>
    public bool IsLevelUnlocked(GameMode mode, int levelNumber)
    {
        if (globalSettings.pr_unlockAllLevels)
        {
            return true;
        }
        return m_gameModeData[mode].IsLevelUnlocked(levelNumber);
    }

    public bool IsMessageUnlocked(GameMode mode, int levelNumber)
    {
        return m_gameModeData[mode].IsMessageUnlocked(levelNumber);
    }

    /// <summary>
    /// Unlocks the next level unless the current one is the last; with nine levels, index 8 does
    /// nothing.
    /// </summary>
    public void UnlockNextLevel()
    {
        if (pr_leagueLevelNumber + 1 < m_gameModeData[m_gameMode].GetNumberOfLevels())
        {
            m_gameModeData[m_gameMode].UnlockLevel(pr_leagueLevelNumber + 1);
        }
    }

    public void MarkCurrentGameModePlayed()
    {
        m_gameModeData[m_gameMode].pr_gameModePlayed = true;
    }

    /// <summary>
    /// Achievement flags live in PlayerPrefsX under ACH_ followed by the name.
    /// </summary>
    public bool GetAchievementAwarded(string achName)
    {
        string name = "ACH_" + achName;
        return PlayerPrefsX.GetBool(name, false);
    }

    public void SetAchievementAwarded(string achName, bool awarded = true)
    {
        string name = "ACH_" + achName;
        PlayerPrefsX.SetBool(name, awarded);
    }

    /// <summary>
    /// Three outcomes. With overWriteIfNotSet and setSteamID and no stored key, the id is stored
    /// and everything is reloaded. Otherwise, if no key is stored or it differs from userID,
    /// PlayerPrefsX is switched to userID, and with setSteamID the key is stored and everything
    /// reloaded. A matching key changes nothing.
    /// </summary>
    public void SetSteamUserID(string userID, bool setSteamID = false, bool overWriteIfNotSet = false)
    {
        string playerKey = GetSteamID();

        if (overWriteIfNotSet && setSteamID && string.IsNullOrEmpty(playerKey))
        {
            SetSteamID(userID);
            OnSingletonInstanciate();
        }
        else if (string.IsNullOrEmpty(playerKey) || userID != playerKey)
        {
            PlayerPrefsX.SetUserID(userID);
            playerKey = GetSteamID();
            if (setSteamID)
            {
                SetSteamID(userID);
                OnSingletonInstanciate();
            }
        }
    }

    /// <summary>
    /// Looks for userID as the stored key first with an empty user id, then with userID itself. A
    /// match under userID leaves that user active and reloads progress; a match under the empty id
    /// returns true without switching or reloading.
    /// </summary>
    public bool CheckIfMatchingSteamUserIDSet(string userID)
    {
        if (string.IsNullOrEmpty(userID))
        {
            return false;
        }

        PlayerPrefsX.SetUserID(string.Empty);

        string playerKey = GetSteamID();

        if (!string.IsNullOrEmpty(playerKey) && playerKey == userID)
        {
            return true;
        }

        PlayerPrefsX.SetUserID(userID);
        playerKey = GetSteamID();

        if (!string.IsNullOrEmpty(playerKey) && playerKey == userID)
        {
            OnSingletonInstanciate();
            return true;
        }

        PlayerPrefsX.SetUserID(string.Empty); // no match so make sure steam account info doesn't get saved to decrypted area
        return false;
    }

    /// <summary>
    /// Nine entries, one for each of the nine levels per mode; LevelData indexes it by level number
    /// when a Story level unlocks.
    /// </summary>
    private string[] m_LevelIDs =
        new string[9] {"nothing", "IduzelumValley", "SharkrangCitadel", "AerouxDesert", "DemonlipVolcano", "EyeglareIslands", "XaEnCity", "NessarusTown", "AnissOutpost"};

    #endregion

    /// <summary>
    /// Sum of the two playing-time counters; the RAW variant leaves out m_totalPlayingTimeEXT.
    /// </summary>
    public float GetTotalPlayingTime()
    {
        return m_totalPlayingTime + m_totalPlayingTimeEXT;
    }

    public float GetTotalPlayingTimeRAW()
    {
        return m_totalPlayingTime;
    }

    /// <summary>
    /// Owns the LevelData array for one mode and totals across it. Its own stored keys use the mode
    /// name plus an underscore, e.g. Story_GameModePlayed.
    /// </summary>
    private class GameModeData
    {
        private GameMode m_gameMode;
        private string m_dataPefix;

        private LevelData[] m_levelData;

        public GameModeData(GameMode mode, int numLevels)
        {
            m_gameMode = mode;
            m_dataPefix = m_gameMode.ToString() + "_";

            m_levelData = new LevelData[numLevels];

            for (int a = 0; a < numLevels; a++)
            {
                m_levelData[a] = new LevelData(mode, a);
            }
        }

        /// <summary>
        /// For both fields, -1 means not yet computed or loaded.
        /// </summary>
        private int m_totalScore = -1;
        private int m_gameModePlayed = -1;

        public bool pr_gameModePlayed
        {
            get
            {
                if (m_gameModePlayed == -1)
                {
                    m_gameModePlayed = PlayerPrefsX.GetInt(m_dataPefix + "GameModePlayed", 0);
                }
                return m_gameModePlayed == 1;
            }
            // Writing stores the value at once and updates the played-modes stat, but leaves the
            // modified timers alone.
            set
            {
                m_gameModePlayed = value ? 1 : 0;
                PlayerPrefsX.SetInt(m_dataPefix + "GameModePlayed", m_gameModePlayed);
                AchievementManager.Instance.UpdateStat("ST_PlayedGameModes");
            }
        }

        /// <summary>
        /// Computed on first request; after that CalcTotalScore keeps it current each time
        /// SetNewLevelScore runs.
        /// </summary>
        public int GetTotalScore()
        {
            if (m_totalScore < 0)
            {
                CalcTotalScore();
            }
            return m_totalScore;
        }

        public int GetHighScore(int level)
        {
            return m_levelData[level].GetHighScore();
        }

        public void SetRobodudesSaved(int levelNum, int number)
        {
            m_levelData[levelNum].pr_roboDudesSaved = number;
        }

        public int pr_roboDudesSaved
        {
            get
            {
                int total = 0;
                for (int a = 0; a < m_levelData.Length; a++)
                {
                    total += m_levelData[a].pr_roboDudesSaved;
                }
                return total;
            }
        }

        /// <summary>
        /// Counts the levels whose message flag is set; each flag is read lazily from storage.
        /// </summary>
        public int pr_powerCubeMessageCount
        {
            get
            {
                int total = 0;
                for (int a = 0; a < m_levelData.Length; a++)
                {
                    if (m_levelData[a].pr_messageUnlocked)
                    {
                        total++;
                    }
                }
                return total;
            }
        }

        public void SetMessageUnlocked(int levelNum)
        {
            m_levelData[levelNum].pr_messageUnlocked = true;
        }

        public bool IsMessageUnlocked(int levelNum)
        {
            return m_levelData[levelNum].pr_messageUnlocked;
        }

        /// <summary>
        /// The dirty checks scan levels in index order and stop at the first hit. Reading a
        /// LevelData flag also stamps that level's read-time field.
        /// </summary>
        public bool hasADirtyLevelScore()
        {
            for (int a = 0; a < m_levelData.Length; a++)
            {
                if (m_levelData[a].bestScoreDirty)
                {
                    return true;
                }
            }
            return false;
        }

        public bool hasADirtyLevelTime()
        {
            for (int a = 0; a < m_levelData.Length; a++)
            {
                if (m_levelData[a].bestTimeDirty)
                {
                    return true;
                }
            }
            return false;
        }

        public bool hasADirtySteamLevelScore()
        {
            for (int a = 0; a < m_levelData.Length; a++)
            {
                if (m_levelData[a].bestSteamScoreDirty)
                {
                    return true;
                }
            }
            return false;
        }

        public bool hasADirtySteamLevelTime()
        {
            for (int a = 0; a < m_levelData.Length; a++)
            {
                if (m_levelData[a].bestSteamTimeDirty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends only the lowest-index dirty level and reports whether one was found. The flag
        /// stays set, so the same level is found again until it is cleared.
        /// </summary>
        public bool post1stDirtyLevelScore()
        {
            for (int a = 0; a < m_levelData.Length; a++)
            {
                if (m_levelData[a].bestScoreDirty)
                {
                    m_levelData[a].SendHighScore();
                    return true;
                }
            }
            return false;
        }

        public bool post1stDirtyLevelTime()
        {
            for (int a = 0; a < m_levelData.Length; a++)
            {
                if (m_levelData[a].bestTimeDirty)
                {
                    m_levelData[a].SendHighTime();
                    return true;
                }
            }
            return false;
        }

        public bool post1stDirtySteamLevelScore()
        {
            for (int a = 0; a < m_levelData.Length; a++)
            {
                if (m_levelData[a].bestSteamScoreDirty)
                {
                    m_levelData[a].SendHighScoreSteam();
                    return true;
                }
            }
            return false;
        }

        public bool post1stDirtySteamLevelTime()
        {
            for (int a = 0; a < m_levelData.Length; a++)
            {
                if (m_levelData[a].bestSteamTimeDirty)
                {
                    m_levelData[a].SendHighTimeSteam();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sum of every level's high score, cached in m_totalScore; for example 120, 0 and 340
        /// across three levels gives 460.
        /// </summary>
        public int CalcTotalScore()
        {
            m_totalScore = 0;
            for (int a = 0; a < m_levelData.Length; a++)
            {
                m_totalScore += m_levelData[a].GetHighScore();
            }
            return m_totalScore;
        }

        public bool GetWBestScores(int level, bool times, int maxListSize, bool colCol, out string levelRank, out string levelNames,
            out string levelTimes)
        {
            return m_levelData[level].GetWBestScores(times, maxListSize, colCol, out levelRank, out levelNames, out levelTimes);
        }

        public void ClearDirtyScore(int level)
        {
            m_levelData[level].ClearDirtyScore();
        }

        public void ClearDirtySteamScore(int level)
        {
            m_levelData[level].ClearDirtySteamScore();
        }

        public void ClearDirtyTime(int level)
        {
            m_levelData[level].ClearDirtyTime();
        }

        public void ClearDirtySteamTime(int level)
        {
            m_levelData[level].ClearDirtySteamTime();
        }

        /// <summary>
        /// Always reports true; LevelData decides whether the time is kept.
        /// </summary>
        public bool SetNewSurvivalTime(int level, float time, bool dontSend = false)
        {
            m_levelData[level].SetSurvivalTime(time, dontSend);
            return true;
        }

        /// <summary>
        /// Always reports true, and the total is recomputed even if SetHighScore rejected the
        /// score.
        /// </summary>
        public bool SetNewLevelScore(int level, int score, bool dontSend = false)
        {
            m_levelData[level].SetHighScore(score, dontSend);

            CalcTotalScore();

            return true;
        }

        public void UnlockLevel(int level)
        {
            m_levelData[level].pr_levelUnlocked = true;
        }

        public bool IsLevelUnlocked(int level)
        {
            return m_levelData[level].pr_levelUnlocked;
        }

        public int GetNumberOfLevels()
        {
            return m_levelData.Length;
        }

        /// <summary>
        /// Holds one level's stored progress and its cached leaderboard text. Stored keys combine
        /// mode name, level number and field, so Story level 3's best score is under Story
        /// 3_HighScore.
        /// </summary>
        public class LevelData
        {
            private string m_dataPefix;

            private int m_highScore = 0;
            private float m_highScoreSinceRead = 0;

            private int m_robodudesSaved = 0;

            /// <summary>
            /// Cached NGUI-tagged columns for the score board, built by hscallBack.
            /// </summary>
            private string m_wBestLevelScores;

            private string m_wBestLevelNames;
            private string m_wBestLevelRank;

            /// <summary>
            /// The same cached columns for the time board, built by hscallBackTime.
            /// </summary>
            private string m_wBestLevelTimes;

            private string m_wBestLevelTimesNames;
            private string m_wBestLevelTimesRank;

            /// <summary>
            /// List size of the last request; a different size makes GetWBestScores send a new
            /// request.
            /// </summary>
            private int m_lastMaxListSize;

            /// <summary>
            /// One status covers both the score and time boards and drives the request cycle in
            /// GetWBestScores.
            /// </summary>
            private levelScoreStatus m_levelScoreStatus = levelScoreStatus.Invalid;
            private levelScoreStatus m_myScoreScoreStatus = levelScoreStatus.Invalid;
            private bool m_wBestLevelValid = false;

            private int m_levelNumber;
            private GameMode m_gameMode;

            private float m_bestTimeSinceRead = 0;
            private float m_bestSteamSinceTimeRead = 0;
            private float m_bestTimeTimeSinceRead = 0;
            private float m_bestTimeSteamSinceTimeRead = 0;

            private float m_levelTime = -1;

            /// <summary>
            /// Dirty means the flag is not -1 and the score is above 1, so a level scoring 0 or 1
            /// is never posted even while its flag is still 1. Each read also stamps
            /// m_bestTimeSinceRead.
            /// </summary>
            public bool bestScoreDirty
            {
                get
                {
                    m_bestTimeSinceRead = Time.realtimeSinceStartup - 10;
                    return m_highScoreDirty != -1 && m_highScore > 1;
                }
            }

            /// <summary>
            /// Times count only above 0.1 seconds.
            /// </summary>
            public bool bestTimeDirty
            {
                get
                {
                    m_bestTimeTimeSinceRead = Time.realtimeSinceStartup - 10;
                    return m_highTimeDirty != -1 && m_levelTime > 0.1f;
                }
            }

            public bool bestSteamScoreDirty
            {
                get
                {
                    m_bestSteamSinceTimeRead = Time.realtimeSinceStartup - 20;
                    return m_steamHighScoreDirty != -1 && m_highScore > 1;
                }
            }

            public bool bestSteamTimeDirty
            {
                get
                {
                    m_bestTimeSteamSinceTimeRead = Time.realtimeSinceStartup - 20;
                    return m_steamHighTimeDirty != -1 && m_levelTime > 0.1f;
                }
            }

            /// <summary>
            /// 1 means still to be sent and -1 means cleared. readData replaces these with the
            /// stored values, which also default to 1 when no key exists.
            /// </summary>
            private int m_highScoreDirty = 1;
            private int m_steamHighScoreDirty = 1;
            private int m_highTimeDirty = 1;
            private int m_steamHighTimeDirty = 1;

            /// <summary>
            /// Reads all stored values during construction, so building a GameModeData touches
            /// storage for every level.
            /// </summary>
            public LevelData(GameMode mode, int levelNumber)
            {
                m_levelNumber = levelNumber;
                m_gameMode = mode;

                m_dataPefix = m_gameMode.ToString() + " " + levelNumber.ToString() + "_";

                readData();
            }

            /// <summary>
            /// -1 means unread; readData does not reset this cache.
            /// </summary>
            private int m_levelUnLocked = -1;

            public bool pr_levelUnlocked
            {
                get
                {
                    if (m_levelUnLocked == -1)
                    {
                        m_levelUnLocked = PlayerPrefsX.GetInt(m_dataPefix + "LevelUnlocked", 0);
                    }
                    return m_levelUnLocked == 1;
                }
                // Writes only when the value changes. Because the cache starts at -1, the first
                // assignment after construction always writes. For a Story level above 0 set to
                // true, it also awards the achievement named by m_LevelIDs for that level;
                // OnSingletonInstanciate only assigns level 0, which is excluded.
                set
                {
                    int newValue = value ? 1 : 0;

                    if (newValue != m_levelUnLocked)
                    {
                        m_levelUnLocked = newValue;
                        PlayerPrefsX.SetInt(m_dataPefix + "LevelUnlocked", m_levelUnLocked);

                        if (m_gameMode == GameMode.Story && m_levelUnLocked == 1 && m_levelNumber > 0)
                        {
                            AchievementManager.Instance.AwardAchievement(MonoSingleton<GameMaster>.Instance.m_LevelIDs[m_levelNumber]);
                        }

                        MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
                    }
                }
            }

            public int pr_roboDudesSaved
            {
                get { return m_robodudesSaved; }
                // Only a higher count is kept and stored, together with a stat update.
                set
                {
                    if (value > m_robodudesSaved)
                    {
                        m_robodudesSaved = value;
                        PlayerPrefsX.SetInt(m_dataPefix + "RoboDudesSaved", m_robodudesSaved);
                        AchievementManager.Instance.UpdateStat("ST_RescuedRoboDudes");
                        MonoSingleton<GameMaster>.Instance.pr_timeSinceLastNCModified = 0;
                    }
                }
            }

            private int m_messageUnlocked = -1;

            public bool pr_messageUnlocked
            {
                get
                {
                    if (m_messageUnlocked == -1)
                    {
                        m_messageUnlocked = PlayerPrefsX.GetInt(m_dataPefix + "MessageUnlocked", 0);
                    }
                    return m_messageUnlocked == 1;
                }
                // Stores the value and updates the stat on every assignment, even when the value
                // is unchanged.
                set
                {
                    m_messageUnlocked = value ? 1 : 0;
                    PlayerPrefsX.SetInt(m_dataPefix + "MessageUnlocked", m_messageUnlocked);
                    AchievementManager.Instance.UpdateStat("ST_UnlockedStoryMessages");
                    MonoSingleton<GameMaster>.Instance.pr_timeSinceLastNCModified = 0;
                }
            }

            /// <summary>
            /// Defaults when a key is missing: score and time 0, every dirty flag 1, rescues 0. The
            /// message flag is only marked unread and loads on its next access.
            /// </summary>
            public void readData()
            {
                m_highScore = PlayerPrefsX.GetInt(m_dataPefix + "HighScore", 0);
                m_highScoreDirty = PlayerPrefsX.GetInt(m_dataPefix + "DirtyHighScore", 1);
                m_steamHighScoreDirty = PlayerPrefsX.GetInt(m_dataPefix + "DirtySteamHighScore", 1);

                m_levelTime = PlayerPrefsX.GetFloat(m_dataPefix + "LevelTime", 0);
                m_highTimeDirty = PlayerPrefsX.GetInt(m_dataPefix + "DirtyHighTime", 1);
                m_steamHighTimeDirty = PlayerPrefsX.GetInt(m_dataPefix + "DirtySteamHighTime", 1);

                m_robodudesSaved = PlayerPrefsX.GetInt(m_dataPefix + "RoboDudesSaved", 0);
                m_messageUnlocked = -1;
            }

            public int GetHighScore()
            {
                return m_highScore;
            }

            public float GetHighTime()
            {
                return m_levelTime;
            }

            public int GetIntHighTime()
            {
                // Leaderboards take whole hundredths of a second, truncated: 12.345 seconds
                // becomes 1234.
                int ret = (int)(m_levelTime * 100f);
                return ret;
            }

            public void SendHighScore()
            {
                // Setting m_lastReadTime to -1 makes the next GetWBestScores call on a Valid
                // status fetch fresh lists. Sending does not clear the dirty flag.
                m_lastReadTime = -1;
                MonoSingleton<HighScoreHandler>.Instance.SendScore(m_gameMode, m_levelNumber, GetHighScore());
            }

            public void SendHighTime()
            {
                m_lastReadTime = -1;
                // Time entries go to the board numbered mode plus 10, so Survival (4) posts to 14.
                MonoSingleton<HighScoreHandler>.Instance.SendScore(m_gameMode + 10, m_levelNumber, GetIntHighTime());
            }

            public void SendHighScoreSteam()
            {
                m_lastReadTime = -1;
                MonoSingleton<SI_SteamManager>.Instance.SendLevelScore(m_gameMode, m_levelNumber, GetHighScore());
            }

            public void SendHighTimeSteam()
            {
                m_lastReadTime = -1;
                MonoSingleton<SI_SteamManager>.Instance.SendLevelScore(m_gameMode + 10, m_levelNumber, GetIntHighTime());
            }

            /// <summary>
            /// A longer time counts as better: only a newTime above the stored one is kept. With
            /// dontSend both time flags are cleared; otherwise both are stored as dirty and the
            /// time is sent at once. It returns true whether or not the time was kept.
            /// </summary>
            public bool SetSurvivalTime(float newTime, bool dontSend)
            {
                if (newTime > m_levelTime)
                {
                    m_levelTime = newTime;
                    PlayerPrefsX.SetFloat(m_dataPefix + "LevelTime", newTime);
                    if (dontSend)
                    {
                        ClearDirtyTime();
                        ClearDirtySteamTime();
                    }
                    else
                    {
                        PlayerPrefsX.SetInt(m_dataPefix + "DirtyHighTime", 1);
                        PlayerPrefsX.SetInt(m_dataPefix + "DirtySteamHighTime", 1);
                        m_highTimeDirty = 1;
                        SendHighTime();
                    }

                    MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
                }


                return true;
            }

            /// <summary>
            /// Accepts the score if it beats the stored one or the stored one is 1 or less, so a
            /// stored 0 is replaced even by another 0. The dontSend branch marks both boards clean;
            /// the other branch stores both as dirty and sends at once.
            /// </summary>
            public bool SetHighScore(int newScore, bool dontSend)
            {
                if (m_highScore <= 1 || newScore > m_highScore)
                {
                    PlayerPrefsX.SetInt(m_dataPefix + "HighScore", newScore);
                    m_highScore = newScore;
                    if (dontSend)
                    {
                        ClearDirtyScore();
                        ClearDirtySteamScore();
                    }
                    else
                    {
                        PlayerPrefsX.SetInt(m_dataPefix + "DirtyHighScore", 1);
                        PlayerPrefsX.SetInt(m_dataPefix + "DirtySteamHighScore", 1);
                        m_highScoreDirty = 1;
                        SendHighScore();
                    }

                    MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// -1 marks the entry clean in memory and in storage; bestScoreDirty then stays false
            /// until a new best sets it back to 1.
            /// </summary>
            public void ClearDirtyScore()
            {
                PlayerPrefsX.SetInt(m_dataPefix + "DirtyHighScore", -1);
                m_highScoreDirty = -1;
                MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
            }

            public void ClearDirtySteamScore()
            {
                PlayerPrefsX.SetInt(m_dataPefix + "DirtySteamHighScore", -1);
                m_steamHighScoreDirty = -1;
                MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
            }

            public void ClearDirtyTime()
            {
                PlayerPrefsX.SetInt(m_dataPefix + "DirtyHighTime", -1);
                m_highTimeDirty = -1;
                MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
            }

            public void ClearDirtySteamTime()
            {
                PlayerPrefsX.SetInt(m_dataPefix + "DirtySteamHighTime", -1);
                m_steamHighTimeDirty = -1;
                MonoSingleton<GameMaster>.Instance.pr_timeSinceLastModified = 0;
            }

            /// <summary>
            /// Rebuilds the score columns from the reply and marks the cache Valid whatever the
            /// result. The reply holds one entry per line, with fields separated by colons.
            /// </summary>
            private void hscallBack(HighScoreHandler.Result result, string data)
            {
                Debug.Log("got hs " + data);

                m_lastReadTime = Time.realtimeSinceStartup;
                m_levelScoreStatus = levelScoreStatus.Valid;

                string[] val = data.Split('\n');
                int len = val.Length;

                m_wBestLevelScores = "[FFFFFF]";
                m_wBestLevelNames = "[5DD5FF]";
                m_wBestLevelRank = "[FF6F00]";

                for (int a = 0; a < len; a++)
                {
                    string[] scoreData = val[a].Split(':');

                    // Lines with fewer than four fields are skipped, including a trailing empty
                    // line, but they still use up a rank number because rank follows the line
                    // position.
                    if (scoreData.Length > 3)
                    {
                        string colStart = string.Empty;
                        string colEnd = string.Empty;

                        // The entry whose first field equals the stored player name is wrapped in
                        // an NGUI colour tag and closed with [-].
                        if (scoreData[0] == MonoSingleton<GameMaster>.Instance.GetPlayerName())
                        {
                            colStart = "[FF0505]";
                            colEnd = "[-]";
                        }

                        // The score is third from the end, and everything before it is the name,
                        // joined without its colons. For Ann:B:1200:x:y the name is AnnB and the
                        // score 1200; the last two fields are not used.
                        int levelNameLen = scoreData.Length - 3;
                        string levelName = scoreData[0];

                        for (int lnlen = 1; lnlen < levelNameLen; lnlen++)
                        {
                            levelName += scoreData[lnlen];
                        }

                        m_wBestLevelNames += colStart + levelName + colEnd + "\n";

                        // Invariant culture makes the number parse the same under any locale; a
                        // non-numeric field throws.
                        int score = int.Parse(scoreData[levelNameLen], CultureInfo.InvariantCulture);

                        m_wBestLevelScores += colStart + score + colEnd + "\n";

                        // Rank is the line position plus one in two digits, so the first reply
                        // line gives 01.
                        m_wBestLevelRank += colStart + string.Format("{0:00}\n", a + 1) + colEnd;
                    }
                }
            }

            /// <summary>
            /// Same parsing as hscallBack, but the number is a time in hundredths of a second,
            /// shown as minutes:seconds:hundredths.
            /// </summary>
            private void hscallBackTime(HighScoreHandler.Result result, string data)
            {
                Debug.Log("got hs " + data);

                m_lastReadTime = Time.realtimeSinceStartup;
                m_levelScoreStatus = levelScoreStatus.Valid;

                string[] val = data.Split('\n');
                int len = val.Length;

                m_wBestLevelTimes = "[FFFFFF]";
                m_wBestLevelTimesNames = "[5DD5FF]";
                m_wBestLevelTimesRank = "[FF6F00]";

                for (int a = 0; a < len; a++)
                {
                    string[] scoreData = val[a].Split(':');

                    if (scoreData.Length > 3)
                    {
                        string colStart = string.Empty;
                        string colEnd = string.Empty;

                        if (scoreData[0] == MonoSingleton<GameMaster>.Instance.GetPlayerName())
                        {
                            colStart = "[FF0505]";
                            colEnd = "[-]";
                        }

                        int levelNameLen = scoreData.Length - 3;
                        string levelName = scoreData[0];

                        for (int lnlen = 1; lnlen < levelNameLen; lnlen++)
                        {
                            levelName += scoreData[lnlen];
                        }

                        m_wBestLevelTimesNames += colStart + levelName + colEnd + "\n";

                        int time = int.Parse(scoreData[levelNameLen], CultureInfo.InvariantCulture);

                        string outVal = "00:00:00";

                        int t = time;
                        // Example: 7384 gives 0 hours, then 1 minute leaving 1384, then 13 seconds
                        // leaving 84, so 01:13:84. Zero or a negative number stays 00:00:00.
                        if (t > 0)
                        {
                            int hours = t / (60 * 60 * 100);
                            t -= hours * 60 * 60 * 100;
                            int minutes = t / (60 * 100);
                            t -= minutes * 60 * 100;
                            int seconds = t / (100);
                            t -= seconds * 100;
                            outVal = string.Format("{0:00}:{1:00}:{2:00}",
                                minutes,
                                seconds,
                                t); // just doing hours to minutes as we probably wont reach 60 mins on one level
                        }

                        m_wBestLevelTimes += colStart + outVal + colEnd + "\n";

                        m_wBestLevelTimesRank += colStart + string.Format("{0:00}\n", a + 1) + colEnd;
                    }
                }
            }

            private bool m_columnColours = true;

            /// <summary>
            /// Returns true only when the cached columns are current or the player is disconnected.
            /// False means a request is outstanding, and the out strings hold whatever is cached,
            /// which is null before any reply. With times set, it uses the time board at mode plus
            /// 10 and its callback.
            /// </summary>
            public bool GetWBestScores(bool times, int maxListSize, bool colourColumns, out string levelRank, out string levelNames,
                out string levelScores)
            {
                GameMode newMode = m_gameMode + (times ? 10 : 0);

                m_columnColours = colourColumns;

                Debug.Log(" get scores " + m_levelNumber + " " + m_gameMode + " " + times + " " + m_levelScoreStatus + " " + m_lastReadTime);
                switch (m_levelScoreStatus)
                {
                    // The first call sends the request and returns the old, possibly null, text.
                    case levelScoreStatus.Invalid:
                        m_levelScoreStatus = levelScoreStatus.Pending;
                        if (times)
                        {
                            MonoSingleton<HighScoreHandler>.Instance.GetLevelScores(newMode, m_levelNumber, maxListSize, hscallBackTime);
                        }
                        else
                        {
                            MonoSingleton<HighScoreHandler>.Instance.GetLevelScores(newMode, m_levelNumber, maxListSize, hscallBack);
                        }
                        if (times)
                        {
                            levelNames = m_wBestLevelTimesNames;
                            levelRank = m_wBestLevelTimesRank;
                            levelScores = m_wBestLevelTimes;
                        }
                        else
                        {
                            levelNames = m_wBestLevelNames;
                            levelRank = m_wBestLevelRank;
                            levelScores = m_wBestLevelScores;
                        }
                        m_lastMaxListSize = maxListSize;
                        return false;

                    // A request is in flight, so the cached text is returned until the callback
                    // sets Valid.
                    case levelScoreStatus.Pending:
                        if (times)
                        {
                            levelNames = m_wBestLevelTimesNames;
                            levelRank = m_wBestLevelTimesRank;
                            levelScores = m_wBestLevelTimes;
                        }
                        else
                        {
                            levelNames = m_wBestLevelNames;
                            levelRank = m_wBestLevelRank;
                            levelScores = m_wBestLevelScores;
                        }
                        return false;

                    // When connected, the error is handed to HighScoreHandler and the status
                    // returns to Pending without a new request being sent here. When disconnected,
                    // a Disconnected label is returned and the call reports done.
                    case levelScoreStatus.Error:
                        if (MonoSingleton<HighScoreHandler>.Instance.playerConnected)
                        {
                            m_levelScoreStatus = levelScoreStatus.Pending;
                            Debug.Log("level Scores Error");
                            MonoSingleton<HighScoreHandler>.Instance.ProcessError();
                            if (times)
                            {
                                levelNames = m_wBestLevelTimesNames;
                                levelRank = m_wBestLevelTimesRank;
                                levelScores = m_wBestLevelTimes;
                            }
                            else
                            {
                                levelNames = m_wBestLevelNames;
                                levelRank = m_wBestLevelRank;
                                levelScores = m_wBestLevelScores;
                            }
                        }
                        else
                        {
                            levelNames = "Disconnected";
                            levelRank = string.Empty;
                            levelScores = string.Empty;
                            return true;
                        }
                        return false;

                    // Cached text is reused unless it was never read or a send reset it to -1, it
                    // is more than five minutes (300 s) old, or it was built for a different list
                    // size; in those cases a new request goes out.
                    case levelScoreStatus.Valid:
                        if (m_lastReadTime == -1 ||
                            Time.realtimeSinceStartup - m_lastReadTime > 5 * 60 || m_lastMaxListSize != maxListSize)
                        {
                            if (times)
                            {
                                MonoSingleton<HighScoreHandler>.Instance.GetLevelScores(newMode, m_levelNumber, maxListSize, hscallBackTime);
                                levelNames = m_wBestLevelTimesNames;
                                levelRank = m_wBestLevelTimesRank;
                                levelScores = m_wBestLevelTimes;
                            }
                            else
                            {
                                MonoSingleton<HighScoreHandler>.Instance.GetLevelScores(newMode, m_levelNumber, maxListSize, hscallBack);
                                levelNames = m_wBestLevelNames;
                                levelRank = m_wBestLevelRank;
                                levelScores = m_wBestLevelScores;
                            }
                            m_levelScoreStatus = levelScoreStatus.Pending;
                            m_lastMaxListSize = maxListSize;
                            Debug.Log("valid f");
                            return false;
                        }
                        if (times)
                        {
                            levelNames = m_wBestLevelTimesNames;
                            levelRank = m_wBestLevelTimesRank;
                            levelScores = m_wBestLevelTimes;
                        }
                        else
                        {
                            levelNames = m_wBestLevelNames;
                            levelRank = m_wBestLevelRank;
                            levelScores = m_wBestLevelScores;
                        }
                        Debug.Log("valid t");
                        return true;
                }


                if (times)
                {
                    levelNames = m_wBestLevelTimesNames;
                    levelRank = m_wBestLevelTimesRank;
                    levelScores = m_wBestLevelTimes;
                }
                else
                {
                    levelNames = m_wBestLevelNames;
                    levelRank = m_wBestLevelRank;
                    levelScores = m_wBestLevelScores;
                }
                return false;
            }

            /// <summary>
            /// Realtime timestamp of the last reply; -1 means never read or reset by a send.
            /// </summary>
            private float m_lastReadTime = -1;

            /// <summary>
            /// Invalid means nothing has been requested yet, Pending means a request is in flight,
            /// and Valid means a reply has arrived.
            /// </summary>
            private enum levelScoreStatus
            {
                Invalid,
                Pending,
                Valid,
                Error
            };
        }
    }
}
