using UnityEngine;
using System.Collections;

public class HighScoreHandler : MonoSingleton<HighScoreHandler>
{
    public enum Status
    {
        Uninitialized,
        Initializaing,
        Connecting,
        Busy,
        Ready,
        ReadyConnectionError,
        ReadyDontConnect
    }

    public enum Action
    {
        NoAction,
        SendName,
        SendResults,
        GetResults
    }

    public enum Result
    {
        Pending,
        Error,
        NoResults,
        Success,
        NameUsed,
        WrongPassword,
        NameNotUsed,
        DuplicatedSaveFile
    }

    public enum ConnectionStatus
    {
        Uninitialized,
        Connecting,
        ConnectionError,
        Connected,
        DontConnect,
    }

    public string m_helloURL = "http://scores.example/vwars/hello4_.php?";
    public string m_addAndCheckUserURL = "http://scores.example/vwars/checkandadduser3.php?";
    public string m_checkUserURL = "http://scores.example/vwars/checkuser.php?";
    public string m_sendLevelTime = "http://scores.example/vwars/addHighScore.php?";
    public string m_getLevelScores = "http://scores.example/vwars/getLevelScores.php?";
    public string m_getPlayerInfo = "http://scores.example/vwars/getPlayerStats.php?";

    public string m_version = "0.9 Steam";

    private int m_updating = 1;
    private string m_secretKey = "SECRET_KEY_PLACEHOLDER";
    private string m_pwKey = "PASSWORD_KEY_PLACEHOLDER";
    
    private int m_limit = 250;

    private string m_OlTempSteamKey = string.Empty;

    private bool m_playerConnected = false;
    private bool m_playerCheckDone = false;
    private bool m_playerCheckInProgress = false;
    private bool m_locked = false;

    private Action m_lastAction = Action.NoAction;

    private Status m_currentStatus = Status.Uninitialized;
    private Result m_currentResult = Result.Pending;
    private ConnectionStatus m_currentConnectionStatus = ConnectionStatus.Uninitialized;
    private double m_settingTime = 0.0f;
    private string m_helloResult = string.Empty;

    private int m_settingLevel = -1;
    private int m_settingMachine = -1;

    private int m_gettingLevel = -1;
    private int m_gettingMachine = -1;

    private int m_maxListSize = 10;

    public delegate void Callback(Result result, string data);

    private Callback m_getLevTimecallBack;

    private uint m_lastErrorNo = 0;
    private int m_lastResult = -1;
    private int m_retryCount = 0;

    private bool m_addTestData = false;
    public float floatVersion
    {
        get
        {
            return 0.9f;
        }
    }

    public string pr_OlTempSteamKey
    {
        get
        {
            return m_OlTempSteamKey;
        }
    }

    public bool playerConnected
    {
        get 
        { 
            return m_playerConnected;
        }
    }

    public void resetConnection()
    {
        m_playerConnected = false;
        m_playerCheckDone = false;
        m_playerCheckInProgress = false;
    }

    public void resetPlayerCheck()
    {
        m_playerCheckDone = false;
    }

    public bool playerCheckDone
    {
        get
        {
            return m_playerCheckDone;
        }
    }

    public bool playerCheckInProgress
    {
        get
        {
            return m_playerCheckInProgress;
        }
    }
    
    public bool locked
    {
        get
        {
            return m_locked;
        }
        set
        {
            m_locked = value;
        }
    }

    public string helloResult
    {
        get
        {
            return m_helloResult;
        }
    }

    public Status currentStatus
    {
        get
        {
            if (m_currentStatus == Status.Uninitialized)
            {
                Debug.Log("cs1 ");
                CheckForConnection();
            }
            return m_currentStatus;
        }
    }

    public Result currentResult
    {
        get
        {
            return m_currentResult;
        }
    }
    public void triggerConditionalConnectionCheck()
    {
        if (m_currentConnectionStatus == ConnectionStatus.Uninitialized)
        {
            Debug.Log("cs2 ");
            CheckForConnection();
        }

    }

    public ConnectionStatus currentConnectionStatus
    {
        get
        {
            if (m_currentConnectionStatus == ConnectionStatus.Uninitialized)
            {
                Debug.Log("cs3 ");
                CheckForConnection();
            }
            return m_currentConnectionStatus;
        }
    }

    public void CheckForConnection()
    {        
        Debug.Log("hscore 1 " + m_currentStatus.ToString());
        m_currentConnectionStatus = ConnectionStatus.Connecting;
        m_currentStatus = Status.Connecting;
        StartCoroutine(ConnectionCheck());        
        Debug.Log("hscore 2");
    }

    private IEnumerator ConnectionCheck()
    {
        int platform = GetPlatform();

        WWWForm rsFm = new WWWForm();
        rsFm.AddField("plat", platform.ToString());
        rsFm.AddField("vers", m_version);
        rsFm.AddField("desc", SystemInfo.deviceModel + " " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceVersion + " " + SystemInfo.operatingSystem);
        AddStatsToForm(rsFm);

        WWW con_check = new WWW(m_helloURL, rsFm);

        yield return con_check;

        if (con_check.error != null)
        {
            Debug.Log("conecction check failed: " + con_check.error);
            m_currentStatus = Status.ReadyConnectionError;
            m_currentConnectionStatus = ConnectionStatus.ConnectionError;
        }
        else
        {
            Debug.Log("connected ");
            m_helloResult = con_check.text;
            m_currentStatus = Status.Ready;
            m_currentConnectionStatus = ConnectionStatus.Connected;
        }

    }


    public void ProcessError()
    {
    }


    public string Encript(string name, string pw)
    {
        string encoded = SI_Cripto.Md5(pw + name + m_pwKey);
        return encoded;
    }

    public void AddAndCheckPlayer(string name, string pw, string steamID = "")
    {
        Debug.Log("add and check player");
        m_playerCheckDone = true;
        m_playerCheckInProgress = true;
        StartCoroutine(AddName(name, pw, steamID));
    }

    public void CheckPlayer(string name, string pw)
    {
        Debug.Log("check player");
        m_playerCheckDone = true;
        m_playerCheckInProgress = true;
        StartCoroutine(CheckName(name, pw));
    }

    private int GetPlatform()
    {
        int platform=0;
#if UNITY_WEBPLAYER
        platform = 0;
#else
        platform = 1;
#endif
        return platform;
    }
    
    private IEnumerator AddName(string name, string pw, string steamID="")
    {
        WWWForm rsFm = new WWWForm();

        rsFm.AddField("name", name);
        rsFm.AddField("pw", pw);
        rsFm.AddField("steamid", steamID);
        rsFm.AddField("sid", PlayerPrefsX.key);
        rsFm.AddField("hash", SI_Cripto.Md5(name + pw + m_secretKey));
        rsFm.AddField("steamidhash", SI_Cripto.Md5(steamID + name + pw + m_secretKey));

        int platform = GetPlatform();
        rsFm.AddField("plat", platform.ToString());
        rsFm.AddField("vers", m_version);
        rsFm.AddField("desc", SystemInfo.deviceName + " " + SystemInfo.deviceModel + " " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceVersion + " " + SystemInfo.operatingSystem);
        AddStatsToForm(rsFm);

        WWW addname = new WWW(m_addAndCheckUserURL, rsFm);

        m_currentStatus = Status.Busy;
        m_currentResult = Result.Pending;

        yield return addname;

        
        if (addname.error != null)
        {
            Debug.Log("add name failed: " + addname.error);
            m_currentResult = Result.Error;
            m_currentConnectionStatus = ConnectionStatus.ConnectionError;
        }
        else
        {
            Debug.Log("connected pa " + addname.text);
            string[] retval = addname.text.Split(':');
            if (retval[0] == "-1")
            {
                m_currentResult = Result.NameUsed;
            }
            else if (retval[0] == "-2")
            {
                m_currentResult = Result.DuplicatedSaveFile;
            }
            else
            {
                m_currentResult = Result.Success;
                MonoSingleton<GameMaster>.Instance.SetPlayerName(name);
                MonoSingleton<GameMaster>.Instance.SetPlayerPW(pw);
                
                int olid=-1;
                int.TryParse(retval[0],out olid);
                MonoSingleton<GameMaster>.Instance.SetPlayerOLID(olid);

                int sid=-1;
                int.TryParse(retval[1],out sid);
                MonoSingleton<GameMaster>.Instance.SetOLSID(sid);
                
                string steamid = retval[2];
                MonoSingleton<GameMaster>.Instance.SetSteamID(steamid);

                m_playerConnected = true;
            }
        }
        m_playerCheckInProgress = false;
        m_currentStatus = Status.Ready;

    }

    private IEnumerator CheckName(string name, string pw)
    {
        WWWForm rsFm = new WWWForm();

        rsFm.AddField("name", name);
        rsFm.AddField("pw", pw);
        rsFm.AddField("sid", PlayerPrefsX.key);
        rsFm.AddField("hash", SI_Cripto.Md5(name + pw + m_secretKey));

        int platform = GetPlatform();
        rsFm.AddField("plat", platform.ToString());
        rsFm.AddField("vers", m_version);
        rsFm.AddField("desc", SystemInfo.deviceName + " " + SystemInfo.deviceModel + " " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceVersion + " " + SystemInfo.operatingSystem);
        AddStatsToForm(rsFm);

        WWW addname = new WWW(m_checkUserURL, rsFm);

        m_currentStatus = Status.Busy;
        m_currentResult = Result.Pending;

        yield return addname;

        if (addname.error != null)
        {
            Debug.Log("check name failed: " + addname.error);
            m_currentResult = Result.Error;
            m_currentConnectionStatus = ConnectionStatus.ConnectionError;
        }
        else
        {
            Debug.Log("connected pa " + addname.text);
            string[] retval = addname.text.Split(':');
            if (retval[0] == "-1")
            {
                m_currentResult = Result.WrongPassword;
            }
            else if (retval[0] == "-2")
            {
                m_currentResult = Result.DuplicatedSaveFile;
            }
            else if (retval[0] == "-3")
            {
                m_currentResult = Result.NameNotUsed;
            }
            else
            {
                m_currentResult = Result.Success;
                int olid;
                int.TryParse(retval[0], out olid);
                string steamid = retval[1];
                m_OlTempSteamKey = steamid;
            }
        }
        m_playerCheckInProgress = false;
        m_currentStatus = Status.Ready;

    }

    public void SendBestScore(int score)
    {
        MonoSingleton<SI_SteamManager>.Instance.SendLevelScore(GameMaster.GameMode.Overall, 0, score);

        int sid = MonoSingleton<GameMaster>.Instance.GetOLSID();
        int pid = MonoSingleton<GameMaster>.Instance.GetPlayerOLID();
        if (sid >= 0)
        {
            StartCoroutine(iSendScore(sid, pid, GameMaster.GameMode.Overall, 0, score));
        }

    }


    public void SendScore(GameMaster.GameMode gameMode, int LevelNo, int score)
    {
        MonoSingleton<SI_SteamManager>.Instance.SendLevelScore(gameMode, LevelNo, score);
        int sid = MonoSingleton<GameMaster>.Instance.GetOLSID();
        int pid = MonoSingleton<GameMaster>.Instance.GetPlayerOLID();
        if (sid >= 0)
        {
            StartCoroutine(iSendScore(sid, pid, gameMode, LevelNo, score));
        }
    }
    
    private IEnumerator iSendScore(int olsid, int olpid, GameMaster.GameMode gameMode, int LevelNo, int score)
    {
        Debug.Log(" send score " + currentStatus);

        while (currentStatus != Status.Ready && currentStatus != Status.ReadyConnectionError)
        {
            yield return null;
        }

        m_currentStatus = Status.Busy;
        WWWForm rsFm = new WWWForm();

        rsFm.AddField("gamemode", ((int)gameMode).ToString());
        rsFm.AddField("level", (LevelNo + 1).ToString());
        rsFm.AddField("sid", olsid.ToString());
        rsFm.AddField("pid", olpid.ToString());
        rsFm.AddField("score", score.ToString());
        rsFm.AddField("ud", m_updating.ToString());

        rsFm.AddField("vers", m_version);
        int platform = GetPlatform();
        rsFm.AddField("plat", platform.ToString());

        string tohash = score.ToString() + olsid.ToString() + ((int)gameMode).ToString() + (LevelNo + 1).ToString() + m_secretKey;
        string hash = SI_Cripto.Md5(tohash);

        rsFm.AddField("hash", hash);

        WWW rs = new WWW(m_sendLevelTime, rsFm);

        yield return rs;

        if (rs.error != null)
        {
            Debug.Log("add high scored: " + rs.error);
            m_currentResult = Result.Error;
        }
        Debug.Log(rs.text);
        m_currentStatus = Status.Ready;
        Debug.Log("done");

        if (rs.text.Contains("Succeeded"))
        {
            MonoSingleton<GameMaster>.Instance.ClearDirtyScore(gameMode, LevelNo);
        }

    }

    public void GetPlayerInfo(Callback callBack)
    {
        int pid = MonoSingleton<GameMaster>.Instance.GetPlayerOLID();
        int sid = MonoSingleton<GameMaster>.Instance.GetOLSID();
        string name = MonoSingleton<GameMaster>.Instance.GetPlayerName();
        string pw = MonoSingleton<GameMaster>.Instance.GetPlayerPW();
        if (pid >= 0)
        {
            StartCoroutine(iGetPlayerInfo(pid, sid, name, pw, callBack));
        }
    }

    private void AddStatsToForm(WWWForm rsFm)
    {
    }
    public IEnumerator iGetPlayerInfo(int olpid, int olsid, string name, string pw, Callback callBack)
    {

        string retValue = string.Empty;
        Debug.Log(" get player info " + currentStatus);

        while (currentStatus != Status.Ready && currentStatus != Status.ReadyConnectionError)
        {
            yield return null;
        }

        m_currentStatus = Status.Busy;
        WWWForm rsFm = new WWWForm();

        rsFm.AddField("pid", olpid.ToString());
        rsFm.AddField("olsid", olsid.ToString());
        rsFm.AddField("version", m_version);
        rsFm.AddField("desc", SystemInfo.deviceName + " " + SystemInfo.deviceModel + " " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceVersion + " " + SystemInfo.operatingSystem);
        int platform = GetPlatform();
        rsFm.AddField("plat", platform.ToString());

        WWW rs = new WWW(m_getPlayerInfo, rsFm);

        yield return rs;

        if (rs.error != null)
        {
            Debug.Log("get player info failed: " + rs.error);
            retValue = "Error";
            m_currentResult = Result.Error;
        }
        else
        {
            string[] rows = rs.text.Split('\n');
            int numRows = rows.Length;
            if (numRows > 3)
            {
                string[] cols = rows[2].Split(':');
                

                string lockey = "LOCAL_KEY_PLACEHOLDER";
                string pw2 = SI_Cripto.Md5(pw + name + lockey);

                string inhash = cols[2] + name + pw2 + m_secretKey;
                string hash = SI_Cripto.Md5(inhash);
                Debug.Log(hash);
                Debug.Log("levtimes");
                Debug.Log(rs.text);
                if (hash == rows[1])
                {
                    Debug.Log("valid");
                    retValue = rs.text;
                    m_currentResult = Result.Success;
                }
                else
                {
                    retValue = "fail_credential";
                }
            }
        }

        callBack(m_currentResult, retValue);

        m_currentStatus = Status.Ready;

    }

    public void GetBestGameScore(int maxListSize, Callback callBack)
    {
        StartCoroutine(iGetLevelScores(GameMaster.GameMode.Overall, 0, maxListSize, callBack));
    }

    public void GetLevelScores(GameMaster.GameMode gameMode, int LevelNo, int maxListSize, Callback callBack)
    {
        StartCoroutine(iGetLevelScores(gameMode, LevelNo, maxListSize, callBack));
    }

    public IEnumerator iGetLevelScores(GameMaster.GameMode gameMode, int LevelNo, int maxListSize, Callback callBack)
    {
        Debug.Log(" get hscore " + currentStatus);

        while (currentStatus != Status.Ready && currentStatus != Status.ReadyConnectionError)
        {
            yield return null;
        }

        m_currentStatus = Status.Busy;
        WWWForm rsFm = new WWWForm();

        rsFm.AddField("gamemode", ((int)gameMode).ToString());
        rsFm.AddField("level", (LevelNo + 1).ToString());
        rsFm.AddField("limit", m_limit.ToString());
        rsFm.AddField("scope", "AllTime");


        WWW rs = new WWW(m_getLevelScores, rsFm);

        yield return rs;

        if (rs.error != null)
        {
            Debug.Log("get level hsscores failed: " + rs.error);
            m_currentResult = Result.Error;
        }
        else
        {
            m_currentResult = Result.Success;
        }


        callBack(m_currentResult, rs.text);
        Debug.Log(rs.text);
        m_currentStatus = Status.Ready;
    }

    public void GetMyLevelTime(GameMaster.GameMode gameMode, int LevelNo, Callback callBack)
    {

    }

    void Start()
    {
        
    }


    public override void OnSingletonInstanciate()
    {
       

        Debug.Log("What AM I 2 " + System.DateTime.Now);
    }

    void Update()
    {
        if (m_addTestData)
        {
            m_addTestData = false;
            StartCoroutine(iFillLevelTimes());
        }

    }

    private IEnumerator iFillLevelTimes()
    {
        int playerNo = 110;
        while (playerNo<1000)
        {
            while (currentStatus != Status.Ready && currentStatus != Status.ReadyConnectionError)
            {
                yield return null;
            }
            PlayerPrefs.DeleteAll();
            MonoSingleton<GameMaster>.Instance.ReRead();
            yield return StartCoroutine(AddName("TestName" + playerNo.ToString(), "TestPW" + playerNo.ToString()));
            foreach (GameMaster.GameMode gameMode in System.Enum.GetValues(typeof(GameMaster.GameMode)))
            {
                for (int levelNo = 0; levelNo < 4; levelNo++)
                {
                    while (currentStatus != Status.Ready && currentStatus != Status.ReadyConnectionError)
                    {
                        yield return null;
                    }
                    int sid = MonoSingleton<GameMaster>.Instance.GetOLSID();
                    int pid = MonoSingleton<GameMaster>.Instance.GetPlayerOLID();

                    if (sid != -1)
                    {
                        yield return StartCoroutine(iSendScore(sid, pid, gameMode, levelNo, UnityEngine.Random.Range(1000, 300000)));
                    }
                }
            }
            playerNo++;
        }
        
    }
}
