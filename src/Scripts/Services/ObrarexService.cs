//التسجيل , الدخول من خلال بيانات يرجعها
//Obrarex: Services

using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;


/// <summary>
/// Static facade over one scene object: each public call builds a RequestData, resolves a URL from
/// the inspector route table, sends it through WebService, and decodes the JSON reply. Cached
/// player state lives in static fields, so every caller sees the same session.
/// </summary>
public class ObrarexService : MonoBehaviour
{
    //************** Facade Scenes **************//
    private static ObrarexService Instance
    {
        // Resolves the one service object lazily. It first looks for an instance already in the
        // scene, and otherwise instantiates the prefab loaded from Resources by name. Static
        // methods reach gameId, serverAddress and routes only through this getter, so the first
        // request may spawn the object.
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ObrarexService>();
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load<ObrarexService>("ObrarexServices"));
                }
            }
            return _instance;
        }
    }

    //************** Declerations **************//

    [Serializable]
    public struct Route
    {
        /// <summary>
        /// Key that GetRoutePath compares with the route name passed by each call, such as "login"
        /// or "update_fields".
        /// </summary>
        public string name;
        /// <summary>
        /// Appended to serverAddress as is, so any separator between the two must come from one of
        /// them. For example, serverAddress "host/api/" plus path "login" yields "host/api/login".
        /// </summary>
        public string path;

        public string Getpath()
        {
            return this.path;
        }
    }


    [Serializable]
    public struct PlayerData
    {
        public Info userInfo;
        public ProgressData progress;
        public ProgressData divisionProgress;

        /// <summary>
        /// Builds one player from an object holding "info", "progress" and "division_progress". The
        /// login reply's top level is passed here, and so is each element of the leaderboard,
        /// league and division player arrays.
        /// </summary>
        public PlayerData(JSONNode playerData)
        {
            var info = playerData["info"];
            this.userInfo = new Info(info);
            this.progress = new ProgressData(playerData["progress"]);
            this.divisionProgress = new ProgressData(playerData["division_progress"]);
        }

        /// <summary>
        /// Expects the whole reply text, not the inner node. It parses the text, takes the "info"
        /// object, and replaces userInfo as a whole.
        /// </summary>
        public void SetInfo(string infoString)
        {
            JSONNode _info = JSON.Parse(infoString);
            userInfo = new Info(_info["info"]);
        }

        /// <summary>
        /// Parses the full reply and takes its "progress" object. The existing ProgressData object
        /// is kept and only its fields node is swapped, so other references to progress see the new
        /// values. divisionProgress is left as it was.
        /// </summary>
        public void SetProgressData(string dataString)
        {
            JSONNode fieldsData = JSON.Parse(dataString);
            this.progress.SetFields(fieldsData["progress"]);
        }

        /// <summary>
        /// These typed getters read only progress, never divisionProgress.
        /// </summary>
        public string GetString(string fieldName)
        {
            return this.progress.GetString(fieldName);
        }
        public int GetInt(string fieldName)
        {
            return this.progress.GetInt(fieldName);
        }
        public float Getfloat(string fieldName)
        {
            return this.progress.Getfloat(fieldName);
        }
        public bool GetBool(string fieldName)
        {
            return this.progress.GetBool(fieldName);
        }


        [Serializable]
        public struct Info
        {
            public string name;
            public string username;
            public string id;
            public string identity_id;
            public string email;

            /// <summary>
            /// Each field is copied as its plain string Value. RefreshPlayerData later tests id for
            /// emptiness to decide whether a login has happened.
            /// </summary>
            public Info(JSONNode jsonData)
            {
                var info = jsonData;
                identity_id = info["identity_id"].Value;
                id = info["id"].Value;
                username = info["username"].Value;
                name = info["name"].Value;
                email = info["email"].Value;
            }
        }

        [System.Serializable]
        public class ProgressData : DynamicStructure.ProgressData
        {
            /// <summary>
            /// Holds the raw progress JSON as received. The getters, IsNumber and UpdateField all
            /// work on this node directly, so the set of keys is whatever the server sent.
            /// </summary>
            public JSONNode fields;

            public ProgressData(JSONNode fieldsData)
            {
                SetFields(fieldsData);
            }

            /// <summary>
            /// Tries the cached string as an int first, then as a float, both in the current
            /// culture's number format. For example, "12" passes the int test, "1.5" fails it but
            /// passes the float test, and "abc" fails both. Inc_Value and Dec_Value refuse any key
            /// for which this returns false.
            /// </summary>
            public bool IsNumber(string fieldname)
            {
                float f;
                int i;
                if (int.TryParse(GetString(fieldname),out i))
                {
                    return true;
                }
                else if (float.TryParse(GetString(fieldname),out f)){
                    return true;
                }
                return false;
            }

            /// <summary>
            /// When the whole progress node is JSON null, each getter returns its type's default
            /// (null, 0, 0 or false) instead of indexing into it. Otherwise the result is
            /// SimpleJSON's conversion of the named field.
            /// </summary>
            public string GetString(string fieldName)
            {
                if (fields.IsNull)
                    return null;
                return fields[fieldName].Value;
            }
            public int GetInt(string fieldName)
            {
                if (fields.IsNull)
                    return 0;
                return fields[fieldName].AsInt;
            }
            public float Getfloat(string fieldName)
            {
                if (fields.IsNull)
                    return 0;
                return fields[fieldName].AsFloat;
            }
            public bool GetBool(string fieldName)
            {
                if (fields.IsNull)
                    return false;
                return fields[fieldName].AsBool;
            }

            /// <summary>
            /// Stores the value as a JSON string under key, adding or replacing it. Inc_Value,
            /// Dec_Value, Set_Value and RevertOnFail change the cache only through this method. So
            /// after an increment a numeric field holds text such as "15".
            /// </summary>
            public void UpdateField(string key,string value)
            {
                fields[key] = value;
                RefrehFields();
            }

            /// <summary>
            /// Replaces the node reference outright rather than merging. Keys missing from the new
            /// node therefore disappear from the cache, including any optimistic edits not yet
            /// confirmed.
            /// </summary>
            public void SetFields(JSONNode jnod)
            {
            
                fields = jnod;
                RefrehFields();
            }

            public void RefrehFields()
            {

            }
        }
    }

    /// <summary>
    /// Pairs leaderboard metadata with one page of players, as assembled by GetLeaderBoard.
    /// </summary>
    public class LeaderBoard
    {
        public PlayerData[] players;
        public LeaderBoardInfo info;

        public LeaderBoard(LeaderBoardInfo info, PlayerData[] players)
        {
            this.players = players;
            this.info = info;
        }

        public PlayerData[] GetPlayers(string rawJson)
        {
            
            return players;
        }
        /// <summary>
        /// Indexes the stored array directly, so an index outside 0 to players.Length - 1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public PlayerData GetPlayer(int rawIndex)
        {
            return players[rawIndex];
        }
    }

    public struct LeaderBoardInfo
    {
        public string id;
        public string name;
        public string sortBy;
        public string title;
        /// <summary>
        /// Filled from the "leaderboard_info" object in GetLeaderBoardInfo and from each element of
        /// "leaderboards" in GetAllLeaderBoardInfo. The server's "sort_by" key is read into sortBy.
        /// </summary>
        public LeaderBoardInfo(JSONNode info)
        {
            id = info["id"];
            name = info["name"];
            sortBy = info["sort_by"];
            title = info["title"];
        }
    }

    [System.Serializable]
    public class League
    {
        public Info info;
        public List<Devision> divisions;

        /// <summary>
        /// Takes the full reply text and unwraps its "league" object first, as GetLeague returns
        /// it. The JSONNode overload below instead expects an already unwrapped league, as found in
        /// each element of the "leagues" array in GetAllLeague.
        /// </summary>
        public League(string league)
        {
            JSONNode data = JSON.Parse(league)["league"];
            JSONNode info = data["info"];
            JSONNode divisions = data["divisions"];
            this.info = new Info(info);
            this.divisions = new List<Devision>();
            // A null "divisions" entry leaves an empty list rather than null, so callers can
            // iterate divisions without a check. Division order follows the JSON array order.
            if (!divisions.IsNull)
            {
                for (int i = 0; i < divisions.Count; i++)
                {
                    this.divisions.Add(new Devision(divisions[i]));
                }
            }


        }

        /// <summary>
        /// Returns "remaining_time" as decoded when the league was built. Nothing here counts it
        /// down, so it stays fixed until the league is fetched again.
        /// </summary>
        public int GetRemainingTime()
        {
            return info.remainTime;
        }
        public League(JSONNode league)
        {
            JSONNode info = league["info"];
            this.info = new Info(info);
            JSONNode divisions = league["divisions"];
            this.divisions = new List<Devision>();
            if (!divisions.IsNull)
            {
                for (int i = 0; i < divisions.Count; i++)
                {
                    this.divisions.Add(new Devision(divisions[i]));
                }
            }
        }

        [System.Serializable]
        public struct Info
        {
            public string id;
            public string name;
            public string title;
            public int remainTime;

            public Info(JSONNode info)
            {
                this.id = info["id"].Value;
                this.name = info["name"].Value;
                this.title = info["title"].Value;
                this.remainTime = info["remaining_time"].AsInt;
            }
        }
    }

    [System.Serializable]
    public struct Devision
    {
        public string name;
        public string id;
        public int position;
        public int groups;
        Config config;

        /// <summary>
        /// Identity and ordering come from the "info" sub-object, and the limits come from
        /// "config". The singular "group" key fills groups.
        /// </summary>
        public Devision(JSONNode devisoin)
        {
            JSONNode info = devisoin["info"];
            JSONNode config = devisoin["config"];
            id = info["id"].Value;
            name = info["name"].Value;
            position = info["position"].AsInt;
            groups = info["group"].AsInt;
            this.config = new Config(config);
        }

        public Config GetConfig()
        {
            return config;
        }
        /// <summary>
        /// Returns position as sent inside info. Nothing in League sorts divisions by it.
        /// </summary>
        public int GetOrderPosition()
        {
            return position;
        }

        public int GetCapacity()
        {
            return config.capacity;
        }

        public struct Config
        {
            public int demotion;
            public int limit_d;
            public int min_p;
            public int capacity;
            public int promotion;

            public Config(JSONNode config)
            {
                this.demotion = config["demotion"].AsInt;
                this.limit_d = config["limit_d"].AsInt;
                this.capacity = config["limit_p"].AsInt;
                this.min_p = config["min_p"].AsInt;
                this.promotion = config["promotion"].AsInt;
            }

        }


    }


    //************** Fields **************//

    public static ObrarexService.PlayerData playerData;
    /// <summary>
    /// Backing cache for Instance. Unity's overloaded == treats a destroyed object as null, so once
    /// this object is destroyed the getter searches or spawns again.
    /// </summary>
    static ObrarexService _instance;
    /// <summary>
    /// Set to true only after a login flow succeeds; in Login without justLogin, that means after
    /// the follow-up refresh also succeeds. Nothing in this class resets it.
    /// </summary>
    public static bool isLogin = false;
    /// <summary>
    /// Sent as "game_id" by most calls, which read it through GetGameId.
    /// </summary>
    public string gameId;
    public string serverAddress;
    /// <summary>
    /// Name-to-path table searched on every request. If two routes share a name, the first match
    /// wins.
    /// </summary>
    public List<Route> routes;

    //************** Unity Methods **************//

    public void Awake()
    {
        // Marks the object to survive scene loads before the duplicate check, so the surviving
        // copy persists across scenes.
        DontDestroyOnLoad(this);
        // Counts every loaded object of this exact type, including this one. The copy whose Awake
        // runs while another already exists removes its own game object at once. DestroyImmediate
        // makes the removal take effect right away, so a later Awake sees the reduced count.
        int servicesCount = FindObjectsOfType(GetType()).Length;
        if (servicesCount > 1)
        {
            DestroyImmediate(this.gameObject);
        }


    }

    //************** Methods as a GameService **************//


    public static void Login(string username, string password, System.Action<PlayerData> onSuccess, System.Action<string> OnFaild = null, bool justLogin = false)
    {
        var data = new RequestData();
        data.AddParameter("username", username);
        data.AddParameter("password", password);
        // OnFaild is also passed to WebService.Send. It therefore receives failures reported there
        // as well as replies whose "status" is false.
        WebService.Send(Instance.GetRoutePath("login"), data, (response) =>
        {
            var JsonRes = JSONNode.Parse(response);
            if (ResponseIsSuccess(JsonRes))
            {


                // The session is cached and the token installed before either branch. This way the
                // follow-up refresh already has the token, and userInfo.id is filled in, which
                // RefreshPlayerData requires.
                playerData = new PlayerData(JsonRes);
                SetAuthorizationToken(JsonRes["auth_token"].Value);

                // justLogin skips the fetch_user_info round trip and returns the progress from the
                // login reply. Otherwise success is reported only after the refresh. A refresh
                // failure then goes to OnFaild even though the login itself succeeded, and this
                // call does not set isLogin.
                if (justLogin)
                {
                    isLogin = true;
                    onSuccess(playerData);
                }
                else
                {
                    ObrarexService.RefreshPlayerData((player) =>
                    {
                        isLogin = true;
                        onSuccess(player);
                    }, OnFaild);
                }
            }
            else
            {
                // Failure callbacks receive the raw reply text, not a parsed message.
                OnFaild?.Invoke(response);
            }

        }, OnFaild);
    }

    /// <summary>
    /// Follows the same flow as Login in justLogin mode, but is keyed by identity_id instead of
    /// credentials. It caches the session, installs the token, sets isLogin, then passes the login
    /// reply's progress to onSuccess.
    /// </summary>
    public static void LoginAsguest(string identity_id, System.Action<PlayerData> onSuccess, System.Action<string> OnFaild)
    {
        var data = new RequestData();
        data.AddParameter("identity_id", identity_id);
        WebService.Send(Instance.GetRoutePath("login_guest"), data, (response) =>
        {
            var JsonRes = JSONNode.Parse(response);
            if (ResponseIsSuccess(JsonRes))
            {
                playerData = new PlayerData(JsonRes);
                SetAuthorizationToken(JsonRes["auth_token"].Value);
                isLogin = true;
                onSuccess.Invoke(playerData);
            }
            else
            {
                OnFaild.Invoke(response);
            }

        }, OnFaild);
    }

    public static void SignUp(string name, string username, string email, string password, System.Action<bool> onSuccess
                                , System.Action<string> OnFaild)
    {
        var data = new RequestData();
        // guest_id comes from the cached session, so a prior login such as LoginAsguest must have
        // filled playerData.userInfo.id.
        data.AddParameter("guest_id", playerData.userInfo.id);
        data.AddParameter("username", username);
        data.AddParameter("name", name);
        data.AddParameter("email", email);
        data.AddParameter("password", password);
        WebService.Send(Instance.GetRoutePath("signup"), data, (response) =>
        {


            // Reports only the "registered" flag. No session, token or playerData is set here, so
            // a login call has to follow.
            if (ResponseIsSuccess(response))
            {
                var Jobj = JSONNode.Parse(response);
                var registered = Jobj["registered"].AsBool;
                onSuccess(registered);
            }
            else
            {
                OnFaild.Invoke(response);
            }

        }, OnFaild);
    }

    /// <summary>
    /// Unlike SignUp, sends game_id and no guest id. The reply is handled the same way.
    /// </summary>
    public static void Register(string name, string username, string email, string password, System.Action<bool> onSuccess
                                , System.Action<string> OnFaild = null)
    {
        var data = new RequestData();


        data.AddParameter("username", username);
        data.AddParameter("name", name);
        data.AddParameter("email", email);
        data.AddParameter("password", password);
        data.AddParameter("game_id", GetGameId());
        WebService.Send(Instance.GetRoutePath("register"), data, (response) =>
        {


            if (ResponseIsSuccess(response))
            {
                var Jobj = JSONNode.Parse(response);
                var registered = Jobj["registered"].AsBool;
                onSuccess(registered);
            }
            else
            {
                OnFaild?.Invoke(response);
            }

        }, OnFaild);
    }

    /// <summary>
    /// Both callbacks are optional. When onSuccess is null, the registered flag is simply dropped.
    /// </summary>
    public static void RegisterAsGuest(string identity_id, System.Action<bool> onSuccess = null, System.Action<string> OnFaild = null)
    {
        var data = new RequestData();


        data.AddParameter("identity_id", identity_id);
        data.AddParameter("game_id", GetGameId());
        WebService.Send(Instance.GetRoutePath("register_guest"), data, (response) =>
        {


            if (ResponseIsSuccess(response))
            {
                var Jobj = JSONNode.Parse(response);
                var registered = Jobj["registered"].AsBool;
                onSuccess?.Invoke(registered);
            }
            else
            {
                OnFaild?.Invoke(response);
            }

        }, OnFaild);
    }

    /// <summary>
    /// Posts a username to the "player_exist" route. ExistGuest posts identity_id to the same
    /// route, and both read the answer from the "user" boolean.
    /// </summary>
    public static void ExistUser(string username, System.Action<bool> onSuccess, System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("username", username);
        WebService.Send(Instance.GetRoutePath("player_exist"), data, (response) =>
        {

            JSONNode Jres = JSON.Parse(response);

            if (ResponseIsSuccess(Jres))
            {
                onSuccess.Invoke( Jres["user"].AsBool);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    public static void ExistGuest(string identity_id, System.Action<bool> onSuccess, System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("identity_id", identity_id);
        WebService.Send(Instance.GetRoutePath("player_exist"), data, (response) =>
        {

            JSONNode Jres = JSON.Parse(response);
            if (ResponseIsSuccess(Jres))
            {
                onSuccess.Invoke(Jres["user"].AsBool);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    public static void RefreshPlayerData(System.Action<ObrarexService.PlayerData> onSuccess = null, System.Action<string> OnFaild = null)
    {
        // A default playerData has a null id. So a call made before any login fails at once with
        // "-1" and sends no request.
        if (string.IsNullOrEmpty(playerData.userInfo.id))
        {
            Debug.LogWarning("You most login first!");
            OnFaild?.Invoke("-1");
            return;
        }
        var data = new RequestData();
        data.AddParameter("game_id", Instance.gameId);

        WebService.Send(Instance.GetRoutePath("fetch_user_info"), data, (response) =>
        {

            // The whole reply is passed on because SetProgressData does its own parse and takes
            // "progress". userInfo is left as it is.
            string fields = response;
            if (ResponseIsSuccess(response))
            {


                playerData.SetProgressData(fields);
                onSuccess?.Invoke(playerData);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    // puts the cached field back when the server does not take its change
    static System.Action<string> RevertOnFail(string key, System.Action<string> OnFaild)
    {
        // The old value must be read here, before the caller's optimistic UpdateField. For
        // example, with coins at "10", this captures "10", Inc_Value by 5 writes "15", and a
        // failed reply writes "10" back before OnFaild runs.
        string oldValue = playerData.GetString(key);
        // The returned action serves two paths: the branch for a non-success reply and
        // WebService's own failure callback.
        return error =>
        {
            playerData.progress.UpdateField(key, oldValue);
            OnFaild?.Invoke(error);
        };
    }

    /// <summary>
    /// Optimistic increment. The cache is updated first, then the request carries only the delta.
    /// On success the whole progress object is replaced by the server's "progress", so the server's
    /// number overrides the local guess.
    /// </summary>
    public static void Inc_Value(string key, int value, string league_id, System.Action<string> onSuccess = null, System.Action<string> OnFaild = null)
    {
        if (!playerData.progress.IsNumber(key))
        {
            OnFaild?.Invoke("field Not Numberic");
            return;
        }
        // A zero delta reports success without sending a request or touching the cache.
        if (value == 0)
        {

            onSuccess?.Invoke("success USe Cach");
            return;
        }

        var revert = RevertOnFail(key, OnFaild);
        // The sum is computed in float from the cached value. For example, "2.5" plus 3 is stored
        // as "5.5", while the request carries only the int 3.
        float newValue = playerData.Getfloat(key) + value;
        playerData.progress.UpdateField(key, newValue.ToString());
        var data = new RequestData();
        data.AddParameter("game_id", GetGameId());
        data.AddParameter("league_id", league_id);
        data.AddParameter("key", key);
        data.AddParameter("value", value);
        data.AddParameter("op", "inc");
        WebService.Send(Instance.GetRoutePath("update_fields"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                playerData.SetProgressData(response);
                onSuccess?.Invoke(response);
            }
            else
            {
                revert(response);
            }
        }, revert);
    }

    /// <summary>
    /// Mirror of Inc_Value with subtraction and op "dec". For example, a cached "10" with value 4
    /// writes "6" before the request goes out.
    /// </summary>
    public static void Dec_Value(string key, int value, string league_id, System.Action<string> onSuccess = null, System.Action<string> OnFaild = null)
    {
        if (!playerData.progress.IsNumber(key))
        {
            OnFaild?.Invoke("field Not Numberic");
            return;
        }
        if (value == 0)
        {
            onSuccess?.Invoke("success USe Cach");
            return;
        }
        var revert = RevertOnFail(key, OnFaild);
        float newValue = playerData.Getfloat(key) - value;
        playerData.progress.UpdateField(key, newValue.ToString());

        var data = new RequestData();
        data.AddParameter("game_id", GetGameId());
        data.AddParameter("league_id", league_id);
        data.AddParameter("key", key);
        data.AddParameter("value", value);
        data.AddParameter("op", "dec");
        WebService.Send(Instance.GetRoutePath("update_fields"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                playerData.SetProgressData(response);
                onSuccess?.Invoke(response);

            }
            else
            {
                revert(response);
            }
        }, revert);
    }

    public static void Set_Value(string key, string value, string league_id, System.Action<string> onSuccess = null, System.Action<string> OnFaild = null)
    {
        // Compares cached strings, so "5" and "5.0" count as different and trigger a request. An
        // equal value answers "success" with no request and no cache change.
        if (playerData.GetString(key) == value)
        {
            onSuccess?.Invoke("success");
            return;
        }
        var revert = RevertOnFail(key, OnFaild);
        playerData.progress.UpdateField(key, value);
        var data = new RequestData();
        data.AddParameter("game_id", GetGameId());
        data.AddParameter("league_id", league_id);
        data.AddParameter("key", key);
        data.AddParameter("value", value);
        data.AddParameter("op", "set");

        WebService.Send(Instance.GetRoutePath("update_fields"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                playerData.SetProgressData(response);
                onSuccess?.Invoke(response);

            }
            else
            {
                revert(response);

            }
        }, revert);
    }

    /// <summary>
    /// Sends no game_id. On success the reply's "info" replaces userInfo, and progress is
    /// untouched.
    /// </summary>
    public static void ChangePlayerInfo(string field, string value, System.Action<PlayerData> onSuccess, System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("field", field);
        data.AddParameter("value", value);

        WebService.Send(Instance.GetRoutePath("player_edit"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                playerData.SetInfo(response);
                onSuccess(playerData);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    /// <summary>
    /// Makes two sequential requests: players are requested only after info succeeds, and onSuccess
    /// fires once with both results. A failure in either stage goes to OnFaild and ends the chain.
    /// </summary>
    public static void GetLeaderBoard(string leaderBoard_id, int offset = 0, int limit = 0
                                       , System.Action<LeaderBoard> onSuccess = null, System.Action<string> OnFaild = null)
    {
        GetLeaderBoardInfo(leaderBoard_id, info =>
        {
            GetLeaderBoardPlayers(leaderBoard_id, offset, limit, players =>
            {
                LeaderBoard leaderBoard = new LeaderBoard(info, players);
                onSuccess?.Invoke(leaderBoard);
            }, OnFaild);

        }, OnFaild);
    }

    public static void GetLeaderBoardPlayers(string leaderBoard_id, int offset = 0, int limit = 0
                                                , System.Action<ObrarexService.PlayerData[]> onSuccess = null, System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        // The server expects the leaderboard id under "lead_id". offset and limit are sent exactly
        // as given.
        data.AddParameter("lead_id", leaderBoard_id);
        data.AddParameter("offset", offset);
        data.AddParameter("limit", limit);

        WebService.Send(Instance.GetRoutePath("leaderboard_users"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                List<ObrarexService.PlayerData> players = new List<ObrarexService.PlayerData>();
                var playersJson = JSON.Parse(response)["leaderboard_players"];

                // Each element is a full player object with info and progress, decoded by the
                // PlayerData constructor. An empty array yields an empty result array.
                for (int i = 0; i < playersJson.Count; i++)
                {
                    players.Add(new ObrarexService.PlayerData(playersJson[i]));
                }
                onSuccess?.Invoke(players.ToArray());
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    public static void GetLeaderBoardInfo(string leaderBoard_id, System.Action<LeaderBoardInfo> onSuccess, System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("lead_id", leaderBoard_id);
        data.AddParameter("game_id", GetGameId());

        WebService.Send(Instance.GetRoutePath("leaderboard_info"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                JSONNode Jobj = JSON.Parse(response);

                // Only the "leaderboard_info" object of the reply is decoded.
                LeaderBoardInfo info = new LeaderBoardInfo(Jobj["leaderboard_info"]);

                onSuccess(info);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    public static void GetAllLeaderBoardInfo(string leaderBoard_id, System.Action<LeaderBoardInfo[]> onSuccess
                                              , System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("lead_id", leaderBoard_id);
        data.AddParameter("game_id", GetGameId());

        WebService.Send(Instance.GetRoutePath("leaderboard_info_all"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                var infoList = new List<LeaderBoardInfo>();
                JSONNode jObj = JSON.Parse(response)["leaderboards"];

                for (int i = 0; i < jObj.Count; i++)
                {
                    // One LeaderBoardInfo is built per element of "leaderboards", keeping reply
                    // order.
                    infoList.Add(new LeaderBoardInfo(jObj[i]));
                }
                onSuccess(infoList.ToArray());
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    private static void HasLeague(string league_id, System.Action<bool> onSuccess, System.Action<string> OnFaild)
    {

    }
    public static void RegisterToLeague(string league_id, System.Action<bool> onSuccess = null
                                        , System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("league_id", league_id);
        data.AddParameter("game_id", GetGameId());
        WebService.Send(Instance.GetRoutePath("league_register_player"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                // Only the "registered" flag is returned. No league data is cached.
                bool registered = JSONNode.Parse(response)["registered"].AsBool;
                onSuccess?.Invoke(registered);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }
    public static void GetLeague(string league_id, System.Action<League> onSuccess
                                 , System.Action<string> OnFaild = null)
    {

        var data = new RequestData();
        data.AddParameter("league_id", league_id);
        data.AddParameter("game_id", GetGameId());

        WebService.Send(Instance.GetRoutePath("league_info"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                // Receives the raw reply text because League's string constructor does its own
                // parse and unwrapping.
                League league = new League(response);
                onSuccess(league);
            }
            else
            {
                OnFaild?.Invoke(response);
            }

        }, OnFaild);
    }

    public static void GetAllLeague(System.Action<ObrarexService.League[]> onSuccess
                                      , System.Action<string> OnFaild = null)
    {

        var data = new RequestData();
        data.AddParameter("game_id", GetGameId());

        WebService.Send(Instance.GetRoutePath("league_info_all"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                var leaguesJson = JSON.Parse(response)["leagues"];
                var leagues = new List<League>();
                for (int i = 0; i < leaguesJson.Count; i++)
                {
                    // Each array element is already a league object, so the JSONNode constructor
                    // is used without unwrapping.
                    leagues.Add(new League(leaguesJson[i]));
                }
                onSuccess(leagues.ToArray());
            }
            else
            {
                OnFaild?.Invoke(response);
            }

        }, OnFaild);
    }


    public static void GetDivision(string league_id, string division_id
                                     , System.Action<Devision> onSuccess, System.Action<string> OnFaild = null)
    {

        var data = new RequestData();
        data.AddParameter("league_id", league_id);
        // The division id travels under "div_id", and the reply's "division" object is decoded.
        data.AddParameter("div_id", division_id);
        data.AddParameter("game_id", GetGameId());

        WebService.Send(Instance.GetRoutePath("division_info"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {

                var divisionJson = JSON.Parse(response);
                Devision devision = new Devision(divisionJson["division"]);
                onSuccess(devision);
            }
            else
            {
                OnFaild?.Invoke(response);
            }

        }, OnFaild);
    }

    public static void GetAllDivision(string league_id, System.Action<string> onSuccess
                                       , System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("league_id", league_id);

        WebService.Send(Instance.GetRoutePath("division_info_all"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                // Hands back the unparsed reply text on success, leaving decoding to the caller.
                onSuccess?.Invoke(response);
            }
            else
            {
                OnFaild?.Invoke(response);
            }

        }, OnFaild);
    }

    public static void GetTopLeaguePlayers(string league_id, int limit, System.Action<ObrarexService.PlayerData[]> onSuccess
                                            , System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("league_id", league_id);
        data.AddParameter("limit", limit);
        data.AddParameter("game_id", GetGameId());

        WebService.Send(Instance.GetRoutePath("league_top_players"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                var playersData = new List<PlayerData>();
                // Players for this call come from the "players" array, while GetMyDivisionPlayer
                // reads "users". Each call's reply key differs.
                var playersJson = JSON.Parse(response)["players"];
                for (int i = 0; i < playersJson.Count; i++)
                {
                    playersData.Add(new PlayerData(playersJson[i]));
                }
                onSuccess?.Invoke(playersData.ToArray());
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    public static void GetMyDivisionPlayer(string league_id, System.Action<ObrarexService.PlayerData[]> onSuccess
                                            , System.Action<string> OnFaild = null)
    {
        // Convenience overload that sends limit 0.
        GetMyDivisionPlayer(league_id, 0, onSuccess, OnFaild);
    }
    public static void GetMyDivisionPlayer(string league_id, int limit, System.Action<ObrarexService.PlayerData[]> onSuccess
                                            , System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("league_id", league_id);
        data.AddParameter("limit", limit);

        WebService.Send(Instance.GetRoutePath("my_division_players"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                var playersData = new List<PlayerData>();
                var playersJson = JSON.Parse(response)["users"];
                for (int i = 0; i < playersJson.Count; i++)
                {
                    playersData.Add(new PlayerData(playersJson[i]));
                }
                onSuccess?.Invoke(playersData.ToArray());
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }

    public static void GetMyDivision(string league_id, System.Action<Devision> onSuccess, System.Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("league_id", league_id);

        WebService.Send(Instance.GetRoutePath("my_division_info"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                Devision devision = new Devision(JSON.Parse(response)["division"]);
                onSuccess(devision);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }



    //! APPINFOS SERVICES 
    public static void TestServer(Action<string> onSuccess, Action<string> OnFaild = null)
    {
         var data = new RequestData();
        // Sends an empty RequestData. Success still requires a true "status" in the reply, so a
        // server that answers without it is reported as a failure.
        WebService.Send(Instance.GetRoutePath("root"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                onSuccess(response);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }
    public static void GetGameVersion(Action<string> onSuccess, Action<string> OnFaild = null)
    {
        var data = new RequestData();
        data.AddParameter("game_id",GetGameId());
        WebService.Send(Instance.GetRoutePath("game_version"), data, (response) =>
        {
            if (ResponseIsSuccess(response))
            {
                var Jobj = JSONNode.Parse(response);
                // The "version" node is turned into text by SimpleJSON's explicit string
                // conversion.
                onSuccess((string)Jobj["version"]);
            }
            else
            {
                OnFaild?.Invoke(response);
            }
        }, OnFaild);
    }
    //******************************** Help Functions *******************************//


    protected static void SetAuthorizationToken(string auth_token)
    {
        // Both login flows call this before any follow-up request, so the token is in place when
        // RefreshPlayerData runs.
        WebService.SetAuthorization(auth_token);
    }

    private string GetRoutePath(string routeName)
    {
        // List.Find returns default(Route) when no name matches. Its path is then null, and string
        // concatenation treats null as empty, so the URL becomes serverAddress alone.
        var route = routes.Find(x => x.name == routeName);

        return serverAddress + route.Getpath();
    }

    static bool ResponseIsSuccess(JSONNode responseJson)
    {
        // Success depends only on the top-level "status" boolean. Payload keys are not checked
        // here.
        var status = responseJson["status"].AsBool;
        return status;
    }
    static bool ResponseIsSuccess(string responseString)
    {
        // This overload parses the text first. Callers that use it then parse the same text again
        // to read their payload.
        var responseJson = JSON.Parse(responseString);
        var status = responseJson["status"].AsBool;
        return status;
    }

    public static string GetGameId()
    {
        // Goes through Instance, so reading the game id can itself create the service object.
        return Instance.gameId;
    }

}

public class DynamicStructure
{

    /// <summary>
    /// Fixed-field view of progress data. ObrarexService's PlayerData.ProgressData derives from
    /// this class.
    /// </summary>
    public class ProgressData
    {
        public string AvatarIndex;
        public string BadgeIndex;
        public string BestScore;
        public string coins;
        public string gem;
        public string league;
        public string level;
        public string score;

        /// <summary>
        /// Copies eight known keys as strings and ignores any others, so new server fields need a
        /// matching field and line here.
        /// </summary>
        public void SetProgress(JSONNode data)
        {
            AvatarIndex = data["AvatarIndex"].Value;
            BadgeIndex = data["BadgeIndex"].Value;
            BestScore = data["BestScore"].Value;
            coins = data["coins"].Value;
            gem = data["gem"].Value;
            league = data["league"].Value;
            level = data["level"].Value;
            score = data["score"].Value;
        }

    }

}
