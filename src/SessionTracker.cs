/*
 * Reports gameplay events to a remote stats server over HTTP GET and fetches highscores for each
 * level. OnEnable subscribes handlers to menu, level, death and pickup events. Starting or
 * continuing a game requests a session id, and each later handler starts a LogEvent coroutine that
 * sends the id, the level and the main player's position. The platform string is read in Start and
 * sent with the session request. Highscores are fetched separately through RequestHighscore, which
 * passes the parsed JSON to a callback supplied by the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SessionTracker : Singleton<SessionTracker>
{
    public bool disableInEditor = true;

    [Header("Session Data")]
    public string beginSessionUrl = "http://stats.example/data/isometricepilepsy/beginSession.php";
    public string logEventUrl = "http://stats.example/data/isometricepilepsy/logEvent.php";
    public string getHighscoreUrl = "http://stats.example/data/isometricepilepsy/getHighscore.php";

    [System.Serializable]
    public class HighscoreData
    {
        public string levelId;
        public int time;

        public HighscoreData(string levelId, int time)
        {
            this.levelId = levelId;
            this.time = time;
        }
    }

    string platform;
    /// <summary>
    /// -1 marks that no session id has been received yet. RequestSessionID replaces it with the
    /// integer the server replies with.
    /// </summary>
    private int sessionID = -1;

    public string gameVersion { get { return Application.version; } }

    [Header("Google Form")]
    public bool openGoogleForm;
    public string googleFormUrl = "https://docs.google.com/forms/d/e/FORM_ID/viewform?usp=pp_url&entry.ENTRY_ID=";


    private void Start()
    {
        platform = Application.platform.ToString();
    }

    /// <summary>
    /// Each handler is removed before it is added, so repeated enables never register it twice.
    /// </summary>
    private void OnEnable()
    {
        MainMenu.OnNewGame -= OnNewGame;
        MainMenu.OnContinue -= OnContinue;

        PauseMenu.OnExitLevel -= OnBackToHub;
        PauseMenu.OnBackToMainMenu -= OnBackToMainMenu;

        GameManager.OnLevelLoadingStarted -= OnLevelStart;

        LevelFinishTrigger.OnLevelFinishTrigger -= OnLevelFinish;

        PlayerBehavior.OnPlayerDeath -= OnPlayerDeath;

        CollectablePickup.OnCollect -= OnPickupCollected;

        MainMenu.OnNewGame += OnNewGame;
        MainMenu.OnContinue += OnContinue;

        PauseMenu.OnExitLevel += OnBackToHub;        
        PauseMenu.OnBackToMainMenu += OnBackToMainMenu;

        GameManager.OnLevelLoadingStarted += OnLevelStart;

        LevelFinishTrigger.OnLevelFinishTrigger += OnLevelFinish;

        PlayerBehavior.OnPlayerDeath += OnPlayerDeath;

        CollectablePickup.OnCollect += OnPickupCollected;
    }

    private void OnDisable()
    {
        MainMenu.OnNewGame -= OnNewGame;
        MainMenu.OnContinue -= OnContinue;

        PauseMenu.OnExitLevel -= OnBackToHub;
        PauseMenu.OnBackToMainMenu -= OnBackToMainMenu;

        GameManager.OnLevelLoadingStarted -= OnLevelStart;

        LevelFinishTrigger.OnLevelFinishTrigger -= OnLevelFinish;

        PlayerBehavior.OnPlayerDeath -= OnPlayerDeath;

        CollectablePickup.OnCollect -= OnPickupCollected;
    }

    void OnNewGame()
    {
        // A new game always asks for a fresh session id, which replaces any earlier id when the
        // reply arrives.
        StartCoroutine(nameof(RequestSessionID));
    }

    void OnContinue()
    {
        // Continuing keeps the current session and only asks for a new one when no id has been
        // received yet.
        if(sessionID < 0)
            StartCoroutine(nameof(RequestSessionID));
    }

    void OnBackToHub()
    {
        StartCoroutine(LogEvent("BackToHub", LevelDataHandler.CurrentLevelData.id));
    }

    void OnBackToMainMenu()
    {
        StartCoroutine(LogEvent("BackToMainMenu", LevelDataHandler.CurrentLevelData.id));
        // When this is enabled, the form opens right after the event request starts, with the
        // session id appended to the form URL.
        if (openGoogleForm)
        {
            OpenGoogleForm();
        }
    }

    void OnLevelStart(string prevLevelId, string levelId, Vector3 anchorPoint)
    {
        StartCoroutine(LogEvent("LevelStart", levelId));
    }

    void OnLevelFinish(string currentLevelId, LevelFinishTrigger triggerRef)
    {
        StartCoroutine(LogEvent("LevelFinish", currentLevelId));
    }

    void OnPlayerDeath(Vector3 position, string levelId, bool killedByObject, PlayerBehavior playerRef)
    {
        // The flag picks the event name: true logs DeathBySpike and false logs DeathByFalling.
        if (killedByObject)
            StartCoroutine(LogEvent("DeathBySpike", levelId));
        else
            StartCoroutine(LogEvent("DeathByFalling", levelId));
    }

    void OnPickupCollected(PlayerBehavior player, int pickupId)
    {
        StartCoroutine(LogEvent("PickupCollected", LevelDataHandler.CurrentLevelData.id));
    }

    public void OpenGoogleForm()
    {
        // The id is appended as text, so id 42 ends the URL with 42, and a missing session ends it
        // with -1.
        Application.OpenURL(googleFormUrl + sessionID);
    }

    public void RequestHighscore(string targetLevelId, System.Action<HighscoreData> callback)
    {
        Debug.LogFormat("Requesting highscore for level {0}", targetLevelId);
        StartCoroutine(GetHighscoreData(targetLevelId, callback));
    }

    IEnumerator RequestSessionID()
    {
        string request = beginSessionUrl;
        // The platform is set in Start. A request built before Start runs would send an empty
        // value.
        request = request + "?Platform=" + platform;
        request = request + "&GameVersion=" + gameVersion;

        using UnityWebRequest www = UnityWebRequest.Get(request);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError(www.error);
        }
        else
        {
            // The body must be a bare integer, since anything else makes int.Parse throw and ends
            // the coroutine before the player name is logged.
            sessionID = int.Parse(www.downloadHandler.text);
            // On success, the save file's player name is logged as the first event of the session.
            StartCoroutine(LogEvent("PlayerName", SaveDataHandler.saveData.name));

            Debug.LogFormat("Received SessionID: {0}", sessionID);
        }
    }

    IEnumerator LogEvent(string eventType, string levelId)
    {
        // Nothing is sent until a positive session id exists, so events that happen before the
        // session reply are dropped rather than queued.
        if (sessionID <= 0) yield break;

        string request = logEventUrl;
        request = request + "?SessionID=" + sessionID;
        // Invariant culture keeps the timestamp and the coordinates below in one format on every
        // locale, with a dot as the decimal separator.
        request = request + "&Timestamp=" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
        // A null level id is sent as an empty value, and the id is URL-escaped.
        request = request + "&LevelID=" + System.Uri.EscapeDataString(levelId ?? "");
        // The main player on GameManager must exist whenever an event is logged, because its
        // position is read here.
        request = request + "&PlayerPosX=" + Singleton<GameManager>.instance.MainPlayerRef.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture);
        request = request + "&PlayerPosY=" + Singleton<GameManager>.instance.MainPlayerRef.transform.position.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        request = request + "&PlayerPosZ=" + Singleton<GameManager>.instance.MainPlayerRef.transform.position.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
        request = request + "&EventType=" + eventType;

        using UnityWebRequest www = UnityWebRequest.Get(request);
        yield return www.SendWebRequest();

        // Failures are only logged, and the event is not retried.
        if (www.isNetworkError || www.isHttpError)        
            Debug.LogError(www.error);        
        else
            Debug.Log(www.downloadHandler.text);
    }

    IEnumerator GetHighscoreData(string targetLevelId, System.Action<HighscoreData> callback)
    {
        // The level id goes into the query string exactly as given.
        string req = $"{getHighscoreUrl}?levelid={targetLevelId}";

        using UnityWebRequest www = UnityWebRequest.Get(req);
        yield return www.SendWebRequest();

        // On a network or HTTP error the callback is never called, so callers must not wait on it.
        if (www.isNetworkError || www.isHttpError)        
            Debug.LogError(www.error);        
        else
        {
            // The body is expected to be JSON with levelId and time fields matching HighscoreData.
            HighscoreData data = JsonUtility.FromJson<HighscoreData>(www.downloadHandler.text);

            Debug.Log(www.downloadHandler.text);
            Debug.LogFormat("{0} - {1}", data.levelId, data.time);
            callback(data);
        }
    }
}
