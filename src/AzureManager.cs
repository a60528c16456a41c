/*
 * Keeps the game's cloud data in step with an Azure Mobile Services backend: per-level best
 * results with their video ids, and player profiles keyed by a client id built from the Facebook
 * user id. Start builds the client and runs one connectivity probe. When the probe succeeds, level
 * records are read into levelDatas and Facebook is initialised. A successful Login sets initDone
 * and raises the fetchingPlayers flag, which Update turns into the player-fetch coroutine. That
 * fetch fills allPlayers, then finds or creates currentPlayer and pushes any progress gain back to
 * the server.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using UnityEngine;
using Renverel.Azure;
using Facebook.MiniJSON;

/// <summary>
/// Azure Manager handles the player profiles and level data stored in the cloud.
/// </summary>
public class AzureManager : MonoBehaviour {

	/// <summary>
	/// Null until found on the server or created by MakeNewPlayer, and cleared again on logout or
	/// when the connection drops; IsActive and UpdateProfile depend on it.
	/// </summary>
	public DukePlayerProfile currentPlayer;

    public string AzureEndPoint = "https://mobile-services.example/";

    public string ApplicationKey = "YOUR_APPLICATION_KEY";

    public AzureMobileServices azure;

    private string FacebookAccessToken = string.Empty;
    
    public AuthenticationProvider authProvider = AuthenticationProvider.Facebook;

    public bool thereWasInternet;

    /// <summary>
    /// Cached level records; SetLevelData and GetVideoId search it by 1-based level number, and
    /// ReadAllLevelDatas replaces it whole.
    /// </summary>
    public List<DukeLevelData> levelDatas = new List<DukeLevelData>();

	/// <summary>
	/// Kept sorted by stars, highest first, after each refill or insert.
	/// </summary>
	public List<DukePlayerProfile> allPlayers = new List<DukePlayerProfile> ();

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one reached through it.
	/// </summary>
	public static AzureManager Instance;

	bool initMap;
	bool fetchingLevels;
	/// <summary>
	/// Request flag: GetAllPlayers sets it, and Update clears it and starts GetPlayersRoutine on
	/// the next frame.
	/// </summary>
	public bool fetchingPlayers;

	/// <summary>
	/// Guards against inserting a second profile; it is reset only when creation fails, so after a
	/// successful insert ReadAllPlayers will not create another.
	/// </summary>
	public bool makingNewPlayer;
	public DateTime nextMonday;

	/// <summary>
	/// Set only by a successful login; IsActive and ReadAllPlayers both require it.
	/// </summary>
	bool initDone;



	void Awake(){
		Instance = this;
	}

	void Start(){
     
		// The client must exist before IsInternet can call Init, which reads level data through
		// it.
		azure = new AzureMobileServices(AzureEndPoint, ApplicationKey);
		
		azure.LoggingEnabled = true;

        StartCoroutine(IsInternet());

		NotificationCenter.DefaultCenter.AddObserver(this, "OnStateActivated");
	}

	void Init(){
		GetLevelDatas();
	}

    IEnumerator GetVideoDatas()
    {

        WWW www = new WWW(AzureEndPoint + "api/getdukedata?appKey=" + ApplicationKey);

        yield return www;

        if (www.error == null)
        {

            Dictionary<string, object> responseObject = Json.Deserialize(www.text) as Dictionary<string, object>;
            List<object> data = new List<object>();
            List<DukeLevelData> videos = new List<DukeLevelData>();

            object datah;
            if (responseObject.TryGetValue("levelData", out datah))
            {
                string value = (string)datah;
                string[] videoDatas = value.Split('|');
                int c = 0;
                foreach (string video in videoDatas)
                {
                    if (video.Length > 0)
                    {
                        string[] videoInfo = video.Split(',');
                        if (videoInfo.Length > 0)
                        {
                            DukeLevelData dld = new DukeLevelData();
                            dld.Id = int.Parse(videoInfo[0]);
							dld.level = int.Parse(videoInfo[1]);
                            dld.videoId = int.Parse(videoInfo[2]);

                            levelDatas.Add(dld);
                            c++;
                        }
                    }
                }
            }
        }
    }

    private void GetLevelDatas(){
        Debug.Break();

        try
        {
            // Results arrive in ReadAllLevelDatas; an exception thrown while issuing the request
            // is caught here, leaving levelDatas and levelsRecieved unchanged.
            azure.Read<DukeLevelData>(ReadAllLevelDatas);
        }
        catch (Exception)
        {
        }
    }

    public void ReadAllLevelDatas(AzureResponse<List<DukeLevelData>> response)
    {
        if (response.Status != AzureResponseStatus.Success)
        {
            return;
        }

        // The cache is cleared only after a successful read, so a failed read keeps the previous
        // records.
        levelDatas.Clear();

        List<DukeLevelData> allLevels = response.ResponseData;

        XmlWriterSettings xws = new XmlWriterSettings();
        xws.Indent = true;
        xws.NewLineOnAttributes = true;
        // The path is relative to the working directory; each level element stores the level
        // number, not the record Id, under "id", next to its videoId.
        using (XmlWriter writer = XmlWriter.Create("./Assets/Resources/hintsData.xml", xws))
        {

            writer.WriteStartDocument();
            writer.WriteStartElement("levels");

            foreach (DukeLevelData dld in allLevels)
            {

                writer.WriteStartElement("level");
                writer.WriteElementString("id", dld.level.ToString());
                writer.WriteElementString("videoId", dld.videoId.ToString());
                writer.WriteEndElement();

                levelDatas.Add(dld);
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        // Marks the read as done so a later reconnect in IsInternet does not fetch again.
        levelsRecieved = true;
    }

    /// <summary>
    /// Records a new best for the current level when it uses no more tools and is either faster or
    /// uses fewer tools. For example, with a stored 3 tools and 40 s, a run of 3 tools and 35 s is
    /// saved, while a run of 4 tools is not.
    /// </summary>
    public void SetLevelData(){

        int currentLevelNum = MapManager.Instance.GetCurrentLevel().levelNum + 1;
		int toolCount = GameManager.Instance.toolsUsed;
		int time = (int)GameManager.Instance.time;

        bool levelData = false;

        foreach (DukeLevelData level in levelDatas)
        {
			if (level.level == currentLevelNum){
                levelData = true;

                if (toolCount <= level.toolCount){
                    if (time < level.time || toolCount < level.toolCount){
			        	level.toolCount = toolCount;
						level.time = time;
						azure.Update(level, null);
                    }
			    }
			    // Only the first record with a matching level number is considered.
			    break;
			}
		}

		// No cached record for this level, so a new one is inserted with this run's result.
		if (!levelData)
        {
			MakeNewLevelData();
		}

	}

	/// <summary>
	/// The new record gets three stars, userId 0 and the current video id; the cache gains the
	/// server's copy only when GetNewLevelData sees success.
	/// </summary>
	private void MakeNewLevelData(){
		int level = MapManager.Instance.GetCurrentLevel().levelNum + 1;

		DukeLevelData newLevel = new DukeLevelData
        {
			level = level,
			toolCount = GameManager.Instance.toolsUsed,
			time = (int)GameManager.Instance.time,
            videoId = EveryplayManager.Instance.videoId,
			stars = 3,
			allStars = 0,
			userId = 0,
		};

		azure.Insert(newLevel, GetNewLevelData);
	}

	private void GetNewLevelData(AzureResponse<DukeLevelData> response)
    {
		if (response != null && response.Status == AzureResponseStatus.Success)
        {
			levelDatas.Add(response.ResponseData);
		}
	}

    /// <summary>
    /// Returns the video id of the first cached record for the current 1-based level, or an empty
    /// string when there is none.
    /// </summary>
    public string GetVideoId(){

        int level = MapManager.Instance.GetCurrentLevel().levelNum + 1;

        foreach (DukeLevelData dld in levelDatas)
        {
            if (dld.level == level)
            {
                return dld.videoId.ToString();
            }
        }

        return string.Empty;
    }

	void OnStateActivated(){
	}

    public void Login(string FacebookAccessToken){
        this.FacebookAccessToken = FacebookAccessToken;

        // LoginAsyncCallback receives the outcome; the token is passed to the service's login
        // together with authProvider.
        azure.LoginAsync(this.authProvider, FacebookAccessToken, LoginAsyncCallback);
    }

    void LoginAsyncCallback(AzureResponse<MobileServiceUser> obj)
    {
        // On failure nothing changes and initDone stays false.
        if (obj.Status == AzureResponseStatus.Success)
        {
            initDone = true;

            azure.User = obj.ResponseData;

            GetAllPlayers();

        }
    }

	/// <summary>
	/// Only raises a flag; the fetch itself is started from Update.
	/// </summary>
	public void GetAllPlayers(){

        fetchingPlayers = true;

	}

    public IEnumerator GetPlayersRoutine()
    {

        // GetUserClientId is empty when Facebook is not logged in.
        WWW www = new WWW(Instance.AzureEndPoint + "api/getdukeplayerdata?appKey=" + Instance.ApplicationKey + "&client_id=" + GetUserClientId());

        yield return www;

        if (www.error == null)
        {

            Dictionary<string, object> responseObject = Json.Deserialize(www.text) as Dictionary<string, object>;
            List<object> data = new List<object>();

            object datah;
            if (responseObject.TryGetValue("playerData", out datah))
            {
                string value = (string)datah;
                string[] playerDatas = value.Split('|');
                int c = 0;

                // The list is cleared only when the reply contains playerData, so a failed request
                // keeps the old list.
                allPlayers.Clear();

                foreach (string player in playerDatas)
                {

                    if (player.Length > 0)
                    {

                        // Fields are comma-separated in a fixed order: Id, currentLevel,
                        // deviceTokenIOS, clientId, stars, playerName; Id and stars go through
                        // int.Parse, which throws on non-numeric text.
                        string[] playerInfo = player.Split(',');

                        if (playerInfo.Length > 0)
                        {

                            DukePlayerProfile dpp = new DukePlayerProfile
                            {
                                Id = int.Parse(playerInfo[0]),
                                currentLevel = playerInfo[1],
                                deviceTokenIOS = playerInfo[2],
                                clientId = playerInfo[3],
                                stars = int.Parse(playerInfo[4]),
                                playerName = playerInfo[5],
                            };

							allPlayers.Add(dpp);
							c++;
                        }
                    }
                }
            }
        }
		// Comparing l2 to l1 sorts descending, so players with 30, 10 and 20 stars end up ordered
		// 30, 20, 10.
		allPlayers.Sort((l1, l2) => l2.stars.CompareTo(l1.stars));

        yield return null;

        // The current profile is looked up only once; later refreshes keep the one already held.
        if (currentPlayer == null)
        {
            StartCoroutine(GetCurrentPlayer());
        }

        MapManager.Instance.fetchFacebook = true;
    }

    /// <summary>
    /// Loads this user's own profile as one comma-separated record in the same field order as the
    /// player list, then starts UpdateProfile to push any progress made offline.
    /// </summary>
    IEnumerator GetCurrentPlayer()
    {

        WWW www = new WWW(Instance.AzureEndPoint + "api/getcurrentplayer?client_id=" + GetUserClientId());

        yield return www;

        if (www.error == null)
        {

            Dictionary<string, object> responseObject = Json.Deserialize(www.text) as Dictionary<string, object>;
            List<object> data = new List<object>();

            object datah;
            if (responseObject.TryGetValue("currentPlayer", out datah))
            {
                string value = (string)datah;

                if (value.Length > 0)
                {

                    string[] playerInfo = value.Split(',');

                    if (playerInfo.Length > 0)
                    {

                        DukePlayerProfile dpp = new DukePlayerProfile
                        {
                            Id = int.Parse(playerInfo[0]),
                            currentLevel = playerInfo[1],
                            deviceTokenIOS = playerInfo[2],
                            clientId = playerInfo[3],
                            stars = int.Parse(playerInfo[4]),
                            playerName = playerInfo[5],
                        };

                        currentPlayer = dpp;
                        StartCoroutine(UpdateProfile());
                    }
                }

            }
        }

        else if (currentPlayer == null)
        {
            // Only a failed request leads to a new profile; a successful reply without a
            // currentPlayer entry leaves currentPlayer null.
            MakeNewPlayer();
        }

    }

    /// <summary>
    /// Alternative refresh path: picks the current player out of a full profile list by matching
    /// client id, and when logged in with no match, creates one unless creation is already under
    /// way.
    /// </summary>
    public void ReadAllPlayers(AzureResponse<List<DukePlayerProfile>> response)
    {
		Debug.Log("ReadAllPlayers count: " + response.ResponseData.Count);

		allPlayers.Clear();

		List<DukePlayerProfile> DPPs = response.ResponseData;
		
		currentPlayer = null;

		foreach (DukePlayerProfile dpp in DPPs)
		{

			if(dpp.clientId == GetUserClientId())
			{
				currentPlayer = dpp;
			}

			// DukePlayerProfile does not override Equals, so this check only drops the same object
			// listed twice.
			if (!allPlayers.Contains(dpp)){
				allPlayers.Add(dpp);
			}
		}

		if (initDone && currentPlayer == null && !makingNewPlayer)
        {
            MakeNewPlayer();
        }

        allPlayers.Sort((l1, l2) => l2.stars.CompareTo(l1.stars));

        MapManager.Instance.fetchFacebook = true;
		fetchingPlayers = false;
    }

    /// <summary>
    /// Builds a profile for this client from the map's star count and level plus the Facebook first
    /// and last name, then inserts it; GetNewPlayer handles the reply.
    /// </summary>
    public void MakeNewPlayer(){

        // Any exception while building or inserting the profile is caught below and clears both
        // currentPlayer and makingNewPlayer.
        try
        {
            makingNewPlayer = true;


            Debug.Log("Making new player for clientId: " + GetUserClientId());

            currentPlayer = new DukePlayerProfile
            {
                clientId = GetUserClientId(),
            };


            // Reset fills defaults such as Id 0 and an empty device token; the next lines then
            // overwrite stars, level and name.
            currentPlayer.Reset(GetUserClientId());
            currentPlayer.stars = MapManager.Instance.GetAllStarCount();
            currentPlayer.currentLevel = "" + (MapManager.Instance.duke.currentLevel.levelNum + 1);
            currentPlayer.playerName = FacebookManager.Instance.playerInfo["firstName"] + " " + FacebookManager.Instance.playerInfo["lastName"];

            azure.Insert(currentPlayer, GetNewPlayer);
        }

        catch (Exception)
        {
            currentPlayer = null;
            makingNewPlayer = false;
        }

    }

	/// <summary>
	/// On failure it clears the profile and the guard so a later read can retry; on success it adds
	/// the server's copy and re-sorts.
	/// </summary>
	private void GetNewPlayer(AzureResponse<DukePlayerProfile> response){

		DukePlayerProfile player = response.ResponseData;

		if (response.Status != AzureResponseStatus.Success){
			currentPlayer = null;
			makingNewPlayer = false;
			return;
		}

		currentPlayer = player;

		allPlayers.Add(currentPlayer);
		allPlayers.Sort ((l1, l2) => l2.stars.CompareTo (l1.stars));

		MapManager.Instance.fetchFacebook = true;

		GetDeviceToken();

	}

    private void DelayedFetchedLevels(){

        fetchingLevels = true;

	}

	private void GetNewLevel(AzureResponse<DukeLevelData> response){
	}

	private void UpdateNewLevels(AzureResponse<DukeLevelData> response){
	}

	/// <summary>
	/// Raises the stored level and stars to the map's values when those are higher, and never
	/// lowers them. For example, stored level "4" with 10 stars and map level index 5 with 8 stars
	/// gives level 6 and 10 stars, and an update is sent.
	/// </summary>
	public IEnumerator UpdateProfile(){

		if (!IsActive()){
			yield break; 
		}

        // currentLevel must hold a plain integer string here, or int.Parse throws.
        int currentLevel = int.Parse(currentPlayer.currentLevel);
        int mapLevel = MapManager.Instance.duke.currentLevel.levelNum + 1;
        if (mapLevel > currentLevel)
        {
            currentLevel = MapManager.Instance.duke.currentLevel.levelNum + 1;
        }

        int currentStars = currentPlayer.stars;
        int mapStars = MapManager.Instance.GetAllStarCount();
        if (mapStars > currentStars)
        {
            currentStars = mapStars;
        }

        // Nothing grew, so no request is sent.
        if (currentStars == currentPlayer.stars && currentLevel == int.Parse(currentPlayer.currentLevel))
        {
            yield break;
        }

		currentPlayer.currentLevel = "" + currentLevel;
        currentPlayer.stars = currentStars;

        yield return null;
		azure.Update(currentPlayer, UpdateDone);

	}

    /// <summary>
    /// The player list is refreshed after every update reply, whether or not it succeeded.
    /// </summary>
    private void UpdateDone(AzureResponse<DukePlayerProfile> response){

        DukePlayerProfile player = response.ResponseData;
        GetAllPlayers();
    }

	private void UpdateLevelDone(AzureResponse<DukeLevelData> response){

		currentPlayer.stars = PlayInfos.Instance.GetStars();

		azure.Update(currentPlayer, UpdateDone);
	}

	/// <summary>
	/// True only after a successful login and once a current profile is held.
	/// </summary>
	public bool IsActive(){
		bool isActive = true;
        if (currentPlayer == null)
        {
			isActive = false;
		}

		return isActive && initDone;
	}

    public bool levelsRecieved;

    bool waitForToken;

    float elapsedSeconds = 0;
    float timeLastUpdate = 0;

	/// <summary>
	/// Flags set elsewhere are acted on here, once per frame.
	/// </summary>
	void Update(){

		if (waitForToken){
			SetIOSToken();
		}

        if (fetchingLevels)
        {
            fetchingLevels = false;
        }

		if (fetchingPlayers){
			fetchingPlayers = false;
			StartCoroutine(GetPlayersRoutine());
		}

	}

    /// <summary>
    /// Runs once from Start: a request to the endpoint root that completes without error counts as
    /// a connection.
    /// </summary>
    public IEnumerator IsInternet()
    {
        WWW www = new WWW(AzureEndPoint);

        yield return www;

        bool internetPossiblyAvailable = false;



        if (String.IsNullOrEmpty(www.error))
        {
            internetPossiblyAvailable = true;
        }

        // Because thereWasInternet starts false, the first successful probe counts as coming
        // online and starts the level read and Facebook initialisation.
        if (!thereWasInternet && internetPossiblyAvailable)
        {
            if (!levelsRecieved){
                Init();
            }

            if (!FacebookManager.Instance.isInit){
                FacebookManager.Instance.InitFB();
            }
        }
        else if (thereWasInternet && !internetPossiblyAvailable)
        {
            // Losing the connection forgets the profile and allows the levels to be read again.
            levelsRecieved = false;
			currentPlayer = null;
        }


        thereWasInternet = internetPossiblyAvailable;
    }

	void SetIOSToken(){
	}

	/// <summary>
	/// Checks if recieved level is future or past
	/// </summary>
	/// <returns><c>true</c>, if the level is further.</returns>
	public bool IsFurtherLevel(string nowLevel){

		// A saved level that is null or empty counts as behind any level.
		if (currentPlayer.currentLevel == string.Empty || currentPlayer.currentLevel == null){
			return true;
		}

		// Compares the area rank first and the number within the area second. Equal levels count
		// as further, so for example Ice03 against a saved Ice03 returns true, while Ice02 against
		// a saved Desert05 returns false.
		int savedLevelNum = ParseLevelNum(currentPlayer.currentLevel);
		int nowLevelNum = ParseLevelNum(nowLevel);

		int savedLevelStr = ParseLevelStr(currentPlayer.currentLevel);
		int nowLevelStr = ParseLevelStr(nowLevel);

		if (nowLevelStr > savedLevelStr || (nowLevelStr == savedLevelStr && nowLevelNum >= savedLevelNum)){
			return true;
		}

		return false;
	}

	/// <summary>
	/// Takes up to two characters from the index returned by MiscUtil.IndexOfNum and drops a
	/// leading "0"; for instance, "Ice05" with index 3 gives "05", then 5.
	/// </summary>
	private int ParseLevelNum(string levelStr){
		int index = MiscUtil.IndexOfNum(levelStr, 0);

		string value = levelStr.Substring(index, Math.Min(2, levelStr.Length - index));

		if (value.Substring(0, 1) == "0"){
			value = value.Substring(1, 1);
		}

		return int.Parse(value);
	}

	/// <summary>
	/// Ranks the prefix before that index: "Ice" is 2, "Desert" is 3, and any other prefix,
	/// including an empty one, is 1.
	/// </summary>
	private int ParseLevelStr(string levelStr){

		int index = MiscUtil.IndexOfNum(levelStr, 0);

		string value = levelStr.Substring(0, index);

		int val = 1;


		if (value == "Ice"){
			val = 2;
		}
		else if (value == "Desert"){
			val = 3;
		}

		return val;

	}

	/// <summary>
	/// Logs out of Facebook and drops the cached profile; initDone is left as it is.
	/// </summary>
	void Logout()
	{
		FB.Logout();
		currentPlayer = null;
	}

    void GetDeviceToken()
    {
    }

    /// <summary>
    /// Prefixes the Facebook user id with "Facebook_" when that is the provider, so ids match the
    /// clientId stored on profiles.
    /// </summary>
    public string GetUserClientId()
    {
        if (!FB.IsLoggedIn)
        {
            return string.Empty;
        }

        string fbUserId = FB.UserId;

        if (authProvider == AuthenticationProvider.Facebook)
        {
            fbUserId = "Facebook_" + fbUserId;
        }

        return fbUserId;
    }

    /// <summary>
    /// Returns the text after the first underscore, for example "123" from "Facebook_123"; with no
    /// underscore IndexOf gives -1 and the whole string comes back.
    /// </summary>
    public string GetUserId(string fullId){

        return fullId.Substring(fullId.IndexOf("_") + 1, (fullId.Length - fullId.IndexOf("_") - 1));
    }
}
