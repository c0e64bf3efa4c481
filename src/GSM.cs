using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;


using SimpleJSON;

public class GSM : MonoBehaviour
{
	public delegate void AuthCallback(GSData response, string userId);

	private const int NETWORK_TIMEOUT = 20000;

	// Static
	public static string save_player_event = "score_level";
	public static string list_friend_level_event = "GFF";
	public static string level_highscore_event = "GLS";
	public static string get_list_pack_event = "GLP";
	public static string get_list_level_event = "GLL";
	public static string get_pack_detail_event = "GPD";
	public static string online_control_event = "OCR";

	public static string leader_board_event_by_country = "TLBBC";
	public static string leader_board_event_global = "TLBG";
	public static string trophy_leader_board_event = "TLB";
	public static string leader_board_event = "LBC";

	public static string user_data_request = "UDR";
	public static string list_score = "list_score";
	public static string list_pack = "list_pack";
	public static string playerIDText = "playerID";
	// Key
	public static string url = "url";
	public static string hint = "hint";
	public static string random = "random";
	public static string pack = "pack";
	public static string item = "item";
	public static string p = "p";
	public static string des = "des";
	public static string nameText = "name";
	public static string version = "version";
	public static string app_version_android = "app_version_android";
	public static string app_version_ios = "app_version_ios";
	public static string app_version = "app_version"; //for desktop
	public static string isDownload = "isDownload";
	public static string nextpeerImage = "nextpeerImage";
	public static string nextpeerId = "nextpeerId";
	public static string nextpeerName = "nextpeerName";
	public static string level = "level";
	public static string time_fb_invite = "time_fb_invite";
	public static string can_fb_invite = "can_fb_invite";
	public static string online_button_click = "online_button_click";
	public static string offline_button_click = "offline_button_click";
	public static string online_match_start = "online_match_start";
	public static string online_bot_start = "online_bot_start";
	public static string highest_trophy = "highest_trophy";
	public static string online_match_error = "online_match_error";
	public static string online_win = "online_win";
	public static string online_lose = "online_lose";
	public static string trophies = "trophies";
	public static string event_trophies = "event_trophies";
	public static string num_level = "num_level";
	public static string score_level = "score_level_";
	public static string data = "data";
	public static string score = "score";
	public static string server = "server";
	public static string opponent_id = "opponent_id";
	public static string get_bot_player = "get_bot_player";
	public static string botData = "botData";
	public static string userName = "userName";
	public static string facebook_id = "facebook_id";
	public static string facebook_name = "facebook_name";

	public static string user_name = "userName";
	public static string bonus_hint = "bonus_hint";
	public static string reset_bonus = "reset_bonus";
	public static string bonus_random = "bonus_random";
	public static string bonus_energy = "bonus_energy";
	public static string bonus_message = "bonus_message";
	public static string level_key = "level";
	public static string facebook_friend = "facebook_friend";
	public static string bot_enable = "bot_enable";
	public static string leader_board_type = "leader_board_type";
	public static string log_purchaser = "log_purchaser";
	public static string get_item_in_shop = "get_item_in_shop";
    public static string get_config = "get_config";

    // End static  *******

    public static GSM instance = null;

	public static bool isAdmin = false;
	public static bool isLogin = false;

	public bool isLoginComplete;
	public static bool _isGetEventData = false;
	public static bool isReceiveEventData = false;

	public static bool hasNewDataUpload = false;
	public static bool uploadComplete = true;

	public static List<WWW> downloadList = new List<WWW>();
	public static int maxDownloadLevel = 0;
	public static bool isRequesting = false;

	public GSData eventData;
	public GSData eventReward;

	public string playerID;
	public static GSRequestData user;
	static GSRequestData upload_user = null;
	public static GSRequestData CONFIG = null;

	public List<GSData> listAdsLog = new List<GSData>();

	//Some variable for shop
	public static System.Collections.ArrayList listItemShop = null;

	public static string id;
	public static SimpleJSON.JSONNode userData;

	public bool needUpdateAdsLog = false;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
        string gameConfigString = GameStatic.getGameConfig();
        if (gameConfigString.Equals(string.Empty))
        {
            CONFIG = new GSRequestData();
        }
		else
        {
            CONFIG = new GSRequestData(gameConfigString);
        }
    }

    #region Auth


    private bool isCallLogin; //For prevent call login many times
    private float timeLoading = 0;

    public void AuthenticateUser(string _userName,string _password, AuthCallback _authcallback)
	{
        new GameSparks.Api.Requests.AuthenticationRequest()
			.SetMaxResponseTimeInMillis(NETWORK_TIMEOUT)
			.SetUserName(_userName)
			.SetPassword(_password)	
			.Send( (authResp) => {
				if(!authResp.HasErrors){
					_authcallback.Invoke(authResp.ScriptData,authResp.UserId);
				}else{
					Debug.LogWarning("GSM| Error Authenticating User \n" + authResp.Errors.JSON);
					new GameSparks.Api.Requests.RegistrationRequest()
						.SetMaxResponseTimeInMillis(NETWORK_TIMEOUT)
						.SetDisplayName(_userName)
                        .SetUserName(_userName)
                        .SetPassword(_password).Send((regResp) =>
                        {
                            if (!regResp.HasErrors)
                            {
                                Debug.Log("GSM| Registration Successful...");
                                _authcallback.Invoke(regResp.ScriptData, regResp.UserId);
                            }
                            else
                            {
                                Debug.Log("GSM| Registration Fail.....");
                                OnAuthenticationError();
                            }
                        });
                }
			});
    }

	private void OnAuthenticationError(){
        isLoginComplete = true;
    }

	public void getEventData(){
        GSRequestData resData = new GSRequestData();
		resData.Add("get_event_data",true);
    }

    private void OnAuthentication(GSData response, string UserId)
    {
        isLoginComplete = true;
        id = UserId;

        if (userData == null)
        {
            userData = new SimpleJSON.JSONClass();
        }

        if (response != null && response.ContainsKey("player_Data"))
        {
            userData = SimpleJSON.JSON.Parse(response.GetGSData("player_Data").JSON);
            user = new GSRequestData();
            filterUserInfoFromServer(response.GetGSData("player_Data"));
        }
		
		if(userData[playerIDText] == null)
		{
			userData[playerIDText] = UserId;
		}

        if (response != null && response.GetGSData("config") != null)
        {
            GSData config = response.GetGSData("config");
            loadConfig(config);
        }       

        

        playerID = userData[playerIDText];

        isLogin = true;
    }

    #endregion

    public void filterUserInfoFromServer(GSData data)
    {
        foreach (string key in data.BaseData.Keys)
        {
            if (!key.Equals(offline_button_click)
                && !key.Equals(online_button_click)
                && !key.Equals("event_data")
                && !key.Equals("event_rewards"))
            {
                user.Add(key, data.BaseData[key]);
            }
        }
    }

    public static void increaseData(string key){
        if(user==null){
            return;
		}
		long value = user.GetNumber(key) != null ? (long) user.GetNumber(key): 0;
		user.AddNumber(key,value+1);
    }

    public GSRequestData getUploadUserObj(){
        GSRequestData result = new GSRequestData(user.BaseData);
        result.BaseData.Remove(trophies);
        result.BaseData.Remove(can_fb_invite);
        result.BaseData.Remove(list_pack);
        if(uploadUser!=null){
            foreach (string key in uploadUser.BaseData.Keys){
                if(result.ContainsKey(key) && uploadUser.BaseData[key]!=null && uploadUser.BaseData[key].Equals(result.BaseData[key])){
                    result.BaseData.Remove(key);
                }
            }
        }

        foreach (string key in user.BaseData.Keys){
            if(user.BaseData[key]==null){
                result.BaseData.Remove(key);
            }
        }

        uploadUser = new GSRequestData(user.BaseData);

        if(result.BaseData.Count>0){
            return result;
		}else{
            return null;
        }
	}

	private void Update()
	{
		timeLoading += Time.deltaTime;
		if (timeLoading > 20 && !isLoginComplete)
		{
			OnAuthenticationError();
		}
		//for login
		if (GS.Available && !isCallLogin)
		{
            Debug.Log("LOGIN");
            isCallLogin = true;
			string tag = "";
			#if UNITY_EDITOR
			tag = "Unity";
			#endif
            AuthenticateUser(UnityEngine.SystemInfo.deviceUniqueIdentifier + tag, "123", OnAuthentication);
        }
	}

	private GSRequestData uploadUser;

	public void loginSuccess(){
        if (userData["is_banned"] != null && userData["is_banned"].AsInt == 1)
        {
            if (BannedPopup.ins != null)
            {
                BannedPopup.ins.showBannedAccountPopup(CONFIG);
            }

            GameStatic.ins.setBannedStatus(1);
        }
        else
        {
            if (BannedPopup.ins != null)
            {
                BannedPopup.ins.hidePopup();
            }

            GameStatic.ins.setBannedStatus(0);

            //Load Ads Data, Check Discount Popup
            if ((userData["list_ads"] != null) && (GameStatic.ins.adsPopup != null))
            {
                GameStatic.ins.adsPopup.cacheAds(userData["list_ads"].AsArray);
            }

            logPlayerBuyCoinData();
            checkAndShowDiscountPopup();
            checkAndGetListNewSongs();
            checkAndUpdatePlayerCoin();
        }

        GameStatic.ins.setGameConfig(CONFIG.JSON);
    }

    public void loginFail(){
        ToastManager.showToast("Network connection error, restart game to connect again!", false);
    }

    private static void loadConfig(GSData configData)
    {
        CONFIG = new GSRequestData(configData);
    }

    private void checkAndUpdatePlayerCoin()
    {
        if ((userData["need_update_player_coin"] != null) && (userData["need_update_player_coin"].AsInt > 0)){
            int playerCoin = userData["player_coin"].AsInt;
            GameStatic.ins.setPlayerCoin(playerCoin);
        }
    }

    private void checkAndShowDiscountPopup()
    {
        if (CONFIG.ContainsKey("rate_show_discount_remove_ads"))
        {
            int rateShow = CONFIG.GetInt("rate_show_discount_remove_ads").Value;
            int random = UnityEngine.Random.Range(0, 100);
            if (random < rateShow)
            {
                GameStatic.ins.mainUI.discountPopup.SetActive(true); 
                GameStatic.ins.isRemoveAdsFromPopup = true;
            }
        }
    }       

    private void checkAndGetListNewSongs()
    {
        if (userData["list_song_version"] != null)
        {
            int listSongVersion = userData["list_song_version"].AsInt;

            if (GameStatic.ins.getListSongVersion() < listSongVersion)
            {
                //Get list of new song
                RQGetListNewSong(GameStatic.ins.getListSongVersion(), (data) =>
                {
                    bool result = data.GetBoolean("result").Value;
                    if (result)
                    {
                        List<GSData> listSongData = data.GetGSDataList("list_songs");
                        string listNewSongIDs = string.Empty;

                        foreach (GSData songData in listSongData)
                        {
                            string songID = songData.GetString("song_id");

                            listNewSongIDs = listNewSongIDs.Equals(string.Empty) ? songID : listNewSongIDs + "," + songID;

                            GameStatic.ins.setSongInfo(songID, songData.JSON);

                            if (!CommonFunction.checkArrayContainString(ListSongController.listSongIds, songID))
                            {
                                GameStatic.ins.addSongExtra(songID);
                            }
                        }
                        GameStatic.ins.setListNewSong(listNewSongIDs);
                        GameStatic.ins.setListSongVersion(listSongVersion);
                    }
                    else
                    {
                        Debug.Log("getListNewSongs Fail");
                    }
                });               
            }
        }
    }

    #region QR

    public static void getFriendLevel(){
    }

    #endregion


    public static GSRequestData getUploadUser(){
        if(upload_user==null){
            upload_user = new GSRequestData();
        }
        return upload_user;
    }

    public static void logAds(int ads_id, string type)
    {
        GSRequestData resData = new GSRequestData();
        resData.AddNumber("id", ads_id);
        resData.AddString("type", type);
        
        if (isLogin)
        {
            List<GSData> listAdsLogTemp = new List<GSData>();
            listAdsLogTemp.Add(resData);
            RQLogListAds(listAdsLogTemp, (result) => {});
        }
        else
        {
            instance.listAdsLog.Add(resData);
            instance.needUpdateAdsLog = true;
        }
    }

    public static void RQLogListAds(List<GSData> adsLogData, System.Action<bool> callback)
    {
        isRequesting = true;
        GSRequestData resData = new GSRequestData();
        resData.AddBoolean("log_ads", true);
        resData.AddObjectList("log_ads_data", adsLogData);


        new GameSparks.Api.Requests.LogEventRequest().SetEventKey(GSM.user_data_request)
         .SetEventAttribute("data", resData)
         .SetMaxResponseTimeInMillis(NETWORK_TIMEOUT)
        .Send((response) => {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;

                if (callback != null)
                {
                    callback(result);
                }
            }
            else
            {
                Debug.Log("Error while change user name....");
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }

    public static void logPlayerBuyCoinData()
    {
        JSONArray logBuyCoinData = GameStatic.getLogBuyCoinData();

		if (isLogin && userData != null && logBuyCoinData.Count > 0)
		{
            List<GSData> listlogBuyCoinData = new List<GSData>();
            for (int i = 0; i < logBuyCoinData.Count; i++)
            {
                JSONClass log_buy_coin = logBuyCoinData[i].AsObject;
                listlogBuyCoinData.Add(new GSRequestData(log_buy_coin.ToString()));
            }

            RQLogListBuyCoin(listlogBuyCoinData, (result) =>
            {
                if (result) //Successful
                {
                    GameStatic.clearLogBuyCoinData();
                }
            });
		}          
    }

    public static void RQChangeUserName(string userName, System.Action<bool> callback)
    {
        GSRequestData resData = new GSRequestData();
        resData.AddBoolean("change_user_name", true);
        resData.AddString(GSM.user_name, userName);

        
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey(GSM.user_data_request)
         .SetEventAttribute("data", resData)
         .SetMaxResponseTimeInMillis(NETWORK_TIMEOUT)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;

                if (callback != null)
                {
                    callback(result);
                }
            }
            else
            {
                Debug.Log("Error while change user name....");
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }
    

    public static void RQ(GSRequestData gsData,System.Action<GSData> callback)
    {
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey(GSM.user_data_request)
         .SetEventAttribute("data", gsData)
         .SetMaxResponseTimeInMillis(NETWORK_TIMEOUT)
        .Send((response) => {
            if (!response.HasErrors)
            {
                if (callback != null)
                {
                    callback(response.ScriptData.GetGSData("data"));
                }
            }
            else
            {
                CustomDebug.Log("Error while request");
                // An error answers as the server's own failure does: result false.
                if (callback != null)
                {
                    callback(new GSRequestData().AddBoolean("result", false));
                }
            }
        });
    }

    public static void RQUpdatePlayerData(GSRequestData gsData, System.Action<bool> callback)
    {
        gsData.AddBoolean("update_player_data", true);

        new GameSparks.Api.Requests.LogEventRequest().SetEventKey(GSM.user_data_request)
         .SetEventAttribute("data", gsData)
         .SetMaxResponseTimeInMillis(NETWORK_TIMEOUT)
        .Send((response) => {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;
                if (callback != null)
                {
                    callback(result);
                }
            }
            else
            {
                CustomDebug.Log("Error while update player data....");
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }


    public static void sendTrophyLeaderBoard(int trophy, string country)
    {
        new GameSparks.Api.Requests.LogEventRequest()
        .SetEventKey(GSM.trophy_leader_board_event)
        .SetEventAttribute("trophies", trophy)
        .SetEventAttribute("COUNTRY", country)
        .SetEventAttribute("CITY", string.Empty)
        .Send((response) =>
        {

            if (!response.HasErrors)
            {
                Debug.Log("Save trophy success");
            }
            else
            {
                CustomDebug.Log("Error Saving trophy Data...");
            }

        });
    }

    public static void getLeaderBoard(int code_leader_board_type, System.Action<GSData> callback)
    {
        GSRequestData gsDataGetLeaderBoard = new GSRequestData();
        gsDataGetLeaderBoard.AddNumber(leader_board_type, code_leader_board_type);
        new LogEventRequest().SetEventKey(leader_board_event)
        .SetEventAttribute(data, gsDataGetLeaderBoard)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                CustomDebug.Log("Leader board request...");
                if (callback != null)
                {
                    callback(response.ScriptData.GetGSData("data"));
                }
            }
            else
            {
                CustomDebug.Log("Error get leader board data...");
            }
        });
    }


    // upload data to user
    public static void sendUserRequest(GSRequestData dataSave,System.Action<GSData> callback){
        dataSave.AddBoolean(  "ignore_bonus", true);
        new LogEventRequest().SetEventKey(GSM.user_data_request)
                                     .SetEventAttribute(GSM.data, dataSave)
                                     .Send((response) =>
                                     {
                                         if (!response.HasErrors)
                                         {
                                             CustomDebug.Log("GS sendUserRequest");
                                             if(callback != null){
                                                 callback(response.ScriptData);
                                             }

                                         }
                                         else
                                         {
                                             if (callback != null)
                                             {
                                                 callback(null);
                                             }
                                             CustomDebug.Log("Error sendUserRequest");
                                         }

                                     });
    }


    public static void getListLevel()
    {
        maxDownloadLevel = 0;

        GSRequestData resData = new GSRequestData();
        resData.Add("level", GameStatic.ins.getNumberSongClient());
        resData.Add("gameID", "com.example.musicgame");


        new GameSparks.Api.Requests.LogEventRequest().SetEventKey(GSM.get_list_level_event)
            .SetEventAttribute("data", resData)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    List<GSData> data = response.ScriptData.GetGSDataList("data");

                    foreach (GSData listData in data)
                    {
                        downloadList.Add(ImageDownloader.download(listData.GetString(url), listData.GetString("song_id") + ".json", "json", (result) => { },true));
                    }
                }
                else
                {
                    CustomDebug.Log("Error Download list level data...");
                }

            });
    }


    public static void sendHighScore(string songID, int score, int star, System.Action<GSData> callback = null)
    {
        GSRequestData gsData = new GSRequestData();
        gsData.Add("update_high_score", true);
        gsData.Add("score", score);
        gsData.Add("star", star);
        gsData.Add("song_id", songID);
        gsData.Add("game_id", "com.example.musicgame");
        gsData.Add("OS", "Android");
        sendUserRequest(gsData,callback);
    }


    public static void RQLogListBuyCoin(List<GSData> buyCoinLogData, System.Action<bool> callback)
    {
        GSRequestData resData = new GSRequestData();
        resData.AddBoolean("log_buy_coin", true);
        resData.AddObjectList("log_buy_coin_data", buyCoinLogData);

        new GameSparks.Api.Requests.LogEventRequest().SetEventKey(GSM.user_data_request)
         .SetEventAttribute("data", resData)
         .SetMaxResponseTimeInMillis(NETWORK_TIMEOUT)
        .Send((response) => {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;

                if (callback != null)
                {
                    callback(result);
                }
            }
            else
            {
                Debug.Log("Error while change user name....");                
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }

    public static void RQLogBuyCoin(int pack_id, int coin_add, int player_coin, System.Action<bool> callback)
    {
        List<GSData> buyCoinLogData = new List<GSData>();

        GSRequestData gsDataCoin = new GSRequestData();
        gsDataCoin.AddNumber("pack_id", pack_id);
        gsDataCoin.AddNumber("coin_add", coin_add);
        gsDataCoin.AddNumber("player_coin", player_coin);

        buyCoinLogData.Add(gsDataCoin);

        GSRequestData resData = new GSRequestData();
        resData.AddBoolean("log_use_coin", true);
        resData.AddObjectList("log_use_coin_data", buyCoinLogData);

        new GameSparks.Api.Requests.LogEventRequest().SetEventKey(GSM.user_data_request)
         .SetEventAttribute("data", resData)
         .SetMaxResponseTimeInMillis(NETWORK_TIMEOUT)
        .Send((response) => {
            if (!response.HasErrors)
            {
                bool result = response.ScriptData.GetGSData("data").GetBoolean("result").Value;

                if (callback != null)
                {
                    callback(result);
                }
            }
            else
            {
                Debug.Log("Error while change user name....");
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }

    public static void sendOneSignalPlayerID(string playerID, System.Action<GSData> callback)
    {
        GSRequestData resData = new GSRequestData();
        resData.Add("one_signal_player_id", true);
        resData.AddString("user_id", playerID);

        new LogEventRequest().SetEventKey(GSM.user_data_request)
                             .SetEventAttribute(GSM.data, resData)
                             .Send((response) =>
                             {
                                 if (!response.HasErrors)
                                 {
                                     callback(response.ScriptData);
                                 }
                             });
    }
   
    public static void RQGetListNewSong(int currentVersion, System.Action<GSData> callback)
    {
        GSRequestData gsData = new GSRequestData();
        gsData.Add("get_list_new_songs", true);
        gsData.Add("list_song_version", currentVersion);

        RQ(gsData, callback);
    }


    public static void RQGetNewSongData(string songID, System.Action<bool> callback = null)
    {
        GSRequestData gsData = new GSRequestData();
        gsData.Add("get_song_data", true);
        gsData.Add("song_id", songID);

        RQ(gsData, (data) =>
        {
            if (data.ContainsKey("result"))
            {
                if (data.GetBoolean("result").Value)
                {
                    GSData songdata = data.GetGSData("song_data").GetGSData("data");
                    string levelPath = "/Level/" + songID + ".json";
                    ImageDownloader.writeText(levelPath, songdata.JSON);

                    if (callback != null)
                    {
                        callback(true);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                }

            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }

    public static void RQGetListSongChart(System.Action<GSData> callback)
    {
        GSRequestData gsData = new GSRequestData();
        gsData.Add("get_list_song_chart", true);

        RQ(gsData, (data) =>
        {
            if (data.ContainsKey("result"))
            {
                if (data.GetBoolean("result").Value)
                {
                    if (callback != null)
                    {
                        callback(data.GetGSData("list_song"));
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(null);
                    }
                }

            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        });
    }
}
