/*
 * Drives the Facebook login, the Parse account login, cloud save syncing and friend leaderboard
 * data for a Unity scene through one singleton component. After Facebook login, OnLoggedIn
 * restarts the loginControl coroutine. That coroutine runs the later steps in a fixed order: Parse
 * login, fetching the save, syncing it, then fetching friends and their best times. Each step
 * signals completion through a public bool that the coroutine polls every 0.1 s. Logout and
 * quitting both wait for a cloud save to finish first: logout waits until cloudSave becomes null,
 * and quit waits until applicationQuitSuspended is cleared or 10 s pass. The static friend,
 * profile and picture caches are filled during login and cleared at logout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Parse;
using Facebook;

[Prefab]
public class FacebookManager : Singleton<FacebookManager>
{
    public FacebookManagerUI fbUI;

    /// <summary>
    /// SyncSaveGame picks one of these by two tests: whether the Parse user matches the last user
    /// stored on this device, and whether the cloud save's last device matches this device.
    /// </summary>
    public enum SyncStyle { LastUserLastDevice, LastUserChangedDevice, ChangedUserLastDevice, ChangedUserChangedDevice};
    public SyncStyle howToSync;

    /// <summary>
    /// Login joins these with commas, so the defaults are requested as "email,publish_actions".
    /// </summary>
    public string[] fbPermissions = { "email", "publish_actions" };
    public string[] playerDataFields = { "first_name", "last_name", "id" };
    public string[] friendDataFields = { "first_name", "last_name", "id" };
    /// <summary>
    /// Used as the friends.limit(...) value in the /me Graph request made by OnLoggedIn.
    /// </summary>
    public int friendLimit = 500;

    public string userFirstName;
    public string userLastName;

    public Vector2 profilePictureSize = new Vector2(128, 128);
    /// <summary>
    /// Counts retries after the first failed request, so 0 means a failed picture fetch is never
    /// retried.
    /// </summary>
    public int profilePicRetryCount = 2;

    /// <summary>
    /// These caches are static, so they belong to the class rather than to one instance.
    /// LogoutProcess sets them all back to null.
    /// </summary>
    private static List<object> facebookFriends = null;
    private static List<object> facebookFriendsWithInstall = null;
    private static Dictionary<string, string> profile = null;
    private static Dictionary<string, Texture> facebookPictures = null;
    private static List<ParseUser> friendsWithApp = null;
    /// <summary>
    /// LogoutProcess sets this to null, and setFacebookPictureToTextureAsync recreates it on the
    /// next picture request.
    /// </summary>
    private static Dictionary<string, int> profilePicRetryCounter = new Dictionary<string, int>();

    public delegate void FailActionDelegate();

    public GameState cloudSave;

    /// <summary>
    /// Gathers every all-time best time of app-using friends across all pages fetched by
    /// fetchFriendTimes; getTopList filters it by level and type.
    /// </summary>
    private List<BestTime> friendTimes;

    //State control
    public bool isConnected
    {
        get { return mIsConnected; }
        set{ mIsConnected = value; }
    }

    /// <summary>
    /// Returns false after logout, because LogoutProcess nulls the in-flight list until the next
    /// picture request recreates it.
    /// </summary>
    public bool isFecthingProfilePicture(string facebookId)
    {
        if(currentlyFetchingPictures != null)
        {
            return currentlyFetchingPictures.Contains(facebookId);
        }
        return false;
    }

    bool mIsConnected;

    /// <summary>
    /// True only when both sessions exist; picture loading and getTopList refuse to run without
    /// this.
    /// </summary>
    public bool isLoggedIn
    {
        get
        {
            return isLoggedIntoFacebook && isLoggedIntoParse;
        }
    }
    public bool isLoggedIntoFacebook
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }
    public bool isLoggedIntoParse
    {
        get
        {
            return (ParseUser.CurrentUser != null);
        }
    }

    /// <summary>
    /// Reads the user's banned column and returns false when there is no current user or the column
    /// is absent.
    /// </summary>
    public bool isUserBanned
    {
        get
        {
            if(ParseUser.CurrentUser != null && ParseUser.CurrentUser.ContainsKey( BANNEDKEY ))
            {
                return (bool)ParseUser.CurrentUser[BANNEDKEY];
            }

            return false;
        }
    }

    private GameState localSave; //By default this is a snapshot that represents the state of save on device, but can also represent fetched, and merged states for debugging

    /// <summary>
    /// These public flags are the handshake between the async steps and the loginControl coroutine.
    /// Each completion handler sets its flag, and LogoutProcess resets them all to false apart from
    /// isFBInitialized.
    /// </summary>
    public bool isFBInitialized = false;
    public bool parseUserInitialized = false;
    public bool friendDataComplete = false;
    public bool saveGameFetched = false;
    public bool saveGameSynced = false;
    public bool isLoginFailed = false;
    public bool isSaveGameFetchFailed = false;
    public bool isFriendDataFetchFailed = false;
    public bool friendTimesFetched = false;

    /// <summary>
    /// stopLoginControl always sets this to false, so the check in OnLoggedIn never blocks a
    /// restart.
    /// </summary>
    private bool loginControlRunning = false;

    /// <summary>
    /// Logout only raises this flag; logoutHelper notices it within about 0.1 s and runs
    /// LogoutProcess as a coroutine.
    /// </summary>
    private bool fbLogoutFlag = false;
 

    //Cancellation tokens
    private CancellationTokenSource parseLoginCts;
    /// <summary>
    /// A new source is created for each call. LogoutProcess cancels whichever ones exist, but the
    /// fetchFriendTimes query takes no token and so is not cancelled there.
    /// </summary>
    private CancellationTokenSource fetchSaveGameCts;
    private CancellationTokenSource fetchFriendsUsingAppCts;
    private CancellationTokenSource saveGameToCloudCts;

    //Other
    [HideInInspector]
    public readonly string MAPPACKKEY = "mapPacks";
    [HideInInspector]
    public readonly string VEHICLESKEY = "vehicles";
    [HideInInspector]
    public readonly string SAVEGAMEKEY = "saveGame";
    [HideInInspector]
    public readonly string FBIDKEY = "fbID";
    [HideInInspector]
    public readonly string LASTDEVICEKEY = "lastDevice";
    [HideInInspector]
    public readonly string BANNEDKEY = "banned";
    [HideInInspector]
    public readonly string USERKEY = "user";
    [HideInInspector]
    public readonly string VEHICLETYPEKEY = "type";
    [HideInInspector]
    public readonly string BESTTIMETYPEKEY = "type";
    [HideInInspector]
    public readonly string BESTTIMETIMEKEY = "time";
    /// <summary>
    /// The name keys serve both as Facebook profile field names and as ParseUser column names, so
    /// the values read from Facebook are stored under the same names in Parse.
    /// </summary>
    [HideInInspector]
    public readonly string FIRSTNAMEKEY = "first_name";
    [HideInInspector]
    public readonly string LASTNAMEKEY = "last_name";

    /// <summary>
    /// The name of the Parse Cloud Code function that fetchSaveGame calls, with an empty parameter
    /// dictionary, to get this user's GameState.
    /// </summary>
    private readonly string GETSAVEGAMEFUNCTION = "GetSaveGame";

    private List<string> currentlyFetchingPictures;

    /// <summary>
    /// FB.Init reports back through OnInitComplete. The logoutHelper poll loop is started here once
    /// and then keeps restarting itself for as long as the component lives.
    /// </summary>
    public override void Initialize()
    {
        FB.Init(OnInitComplete, OnHideUnity);
        Debug.Log("Facebook manager initialized");

        StartCoroutine(logoutHelper());
    }

    public void savingFailedAtLogout()
    {
        Debug.Log("Saving failed at logout called");
    }

    /// <summary>
    /// Polls every 0.1 s between steps, so each step starts only after the previous one has set its
    /// flag. If a flag is never set, for example for a banned user or an unsynced save, the
    /// coroutine keeps polling until stopLoginControl kills it.
    /// </summary>
    private IEnumerator loginControl()
    {
        loginControlRunning = true;
        while(!parseUserInitialized)
        {
            yield return new WaitForSeconds(0.1f);
        }
        fetchSaveGame();
        while (!saveGameFetched)
        {
            yield return new WaitForSeconds(0.1f);
        }
        SyncSaveGame();
        while (!saveGameSynced)
        {
            yield return new WaitForSeconds(0.1f);
        }
        fetchFriendsUsingApp();
        loginControlRunning = false;
    }

    private void stopLoginControl()
    {
        loginControlRunning = false;
        // loginControl is started by name, so it can be stopped by name.
        StopCoroutine("loginControl");
    }

    /// <summary>
    /// An existing Facebook session found at init goes straight into OnLoggedIn without showing the
    /// login UI. The isFBInitialized guard stops a repeated callback from starting a second login
    /// chain.
    /// </summary>
    private void OnInitComplete()
    {
        FbDebug.Log("SetInit");
        if (!isFBInitialized) //If already initialized, no need to redo until access token expires or user logs out
        {
            isFBInitialized = true;
            if (FB.IsLoggedIn)
            {
                FbDebug.Log("Already logged in");
                Debug.Log("OnLoggedIn called from OnInitComplete");
                OnLoggedIn();


            }
            else
            {
               Debug.Log("Facebook init complete, waiting for login");
            }
        }
        else
        {
            Debug.Log("FacebookManager : OnInitComplete called, but FB was already initialized");
        }
    }
    /// <summary>
    /// Acts as a toggle: with an existing Facebook session the button logs out, otherwise it starts
    /// login.
    /// </summary>
    public void LoginButtonClicked()
    {
        Debug.Log("FB Login button clicked");

        if (FB.IsLoggedIn)
        {
            Debug.Log("Already logged in, logging out");
            Logout();
        }
        else
        {
            Debug.Log("Logging into facebook");
            Login();
        }
    }

    /// <summary>
    /// Does nothing when already logged into Facebook. The result arrives in LoginCallback.
    /// </summary>
    public void Login()
    {
        if (!FB.IsLoggedIn)
        {
            Debug.Log("FB.Login called");
            fbUI.showLoggingUI(LoggingType.LogIn);
            var permissions = string.Join(",", fbPermissions);
            FB.Login(permissions, LoginCallback);
        }

    }

    /// <summary>
    /// Deferred on purpose: the actual teardown happens in LogoutProcess on a later frame, so this
    /// is safe to call from async completion handlers such as loginFailed.
    /// </summary>
    public void Logout()
    {
        fbLogoutFlag = true;
    }

    private IEnumerator LogoutProcess() //Wait for saving to be complete, do it also when app quits.
    {
        // Cancelling everything before calling SaveGameToCloud matters. SaveGameToCloud creates a
        // fresh saveGameToCloudCts, so the final save is not cancelled by the Cancel call just
        // above it.
        fbUI.showLoggingUI(LoggingType.LogOut);
        stopLoginControl();
        Debug.Log("main thread control killed");

        if (parseLoginCts != null)
        {
            parseLoginCts.Cancel();
        }
        if (fetchSaveGameCts != null)
        {
            fetchSaveGameCts.Cancel();
        }
        if (fetchFriendsUsingAppCts != null)
        {
            fetchFriendsUsingAppCts.Cancel();
        }
        if (saveGameToCloudCts != null)
        {
            saveGameToCloudCts.Cancel();
        }

        // With the null-after-saving flag, success sets cloudSave to null. Failure calls
        // CloudSavingFailedAtLogout, which also nulls it. When cloudSave is already null, the fail
        // delegate runs at once, so the wait below ends immediately.
        SaveGameToCloud(CloudSavingFailedAtLogout, true);

        //force wait until savegame thingy null
        while (cloudSave != null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        Debug.Log("async parse tasks canceled");


        //Facebook specific

        userFirstName = null;
        userLastName = null;

        // These are the static caches; clearing them here means the next login rebuilds friends
        // and pictures from scratch.
        facebookFriends = null;
        facebookFriendsWithInstall = null;
        friendsWithApp = null;
        friendTimes = null;
        profile = null;
        facebookPictures = null;

        Debug.Log("Facebook data nullified");



        //Facebook logout

        if (FB.IsLoggedIn)
        {
            FB.Logout();
        }

        //Official Parse logout
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.LogOut();
        }

        Debug.Log("Logged out from FB and parse");

        //Control booleans
        parseUserInitialized = false;
        // The reset flags let a later OnLoggedIn run loginControl from the start. isLoginFailed is
        // also cleared here, so a failure flag set by loginFailed lasts only until this logout
        // finishes.
        saveGameFetched = false;
        saveGameSynced = false;
        friendDataComplete = false;
        isLoginFailed = false;
        isSaveGameFetchFailed = false;
        isFriendDataFetchFailed = false;
        friendTimesFetched = false;

        Debug.Log("Control booleans set to false");

        // Nulling these also stops isFecthingProfilePicture from reporting requests started in the
        // old session.
        profilePicRetryCounter = null;
        currentlyFetchingPictures = null;

        Debug.Log("Profile pic retry counter set to null");

        fbUI.hideLoggingUI();

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Each pass waits for fbLogoutFlag, starts LogoutProcess without waiting for it, clears the
    /// flag and starts a fresh copy of itself before ending. This keeps one watcher alive across
    /// any number of logouts.
    /// </summary>
    private IEnumerator logoutHelper()
    {
        while (!fbLogoutFlag)
        {
            yield return new WaitForSeconds(0.1f);
        }

        StartCoroutine(LogoutProcess());

        fbLogoutFlag = false;

        StartCoroutine(logoutHelper());
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    /// <summary>
    /// An error and a cancelled dialog, where no error is returned but there is no session, both
    /// count as failure. Only a real session continues to OnLoggedIn.
    /// </summary>
    private void LoginCallback(FBResult result)
    {
        Debug.Log("LoginCallback fired");
        if (result.Error != null)
        {
            Debug.Log("Error Response:\n" + result.Error);
            loginFailed();
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by Player");
            loginFailed();
        }
        else if (FB.IsLoggedIn)
        {
            Debug.Log("OnLoggedIn called from LoginCallBack");
            OnLoggedIn();
            isLoginFailed = false;
        }
    }

    /// <summary>
    /// A failed login still goes through the full logout, so partly made Facebook or Parse sessions
    /// and all control flags are torn down the same way as a normal logout.
    /// </summary>
    private void loginFailed()
    {
        Debug.Log("Login failed, try again?");
        fbUI.hideLoggingUI();
        isLoginFailed = true;

        Logout();
    }

    /// <summary>
    /// The coroutine is stopped and started by name, so any chain left from an earlier login is
    /// discarded and the sequence starts again from waiting on the Parse login.
    /// </summary>
    private void OnLoggedIn()
    {
        Debug.Log("OnLoggedIn called");

        //Reset control booleans if they were somehow fucked
        stopLoginControl();
        if(!loginControlRunning)
        {
            StartCoroutine("loginControl");
        }
    

        FbDebug.Log("Logged in. ID: " + FB.UserId);
        

        var playerDataFieldsStr = string.Join(",", playerDataFields);
        var friendDataFieldsStr = string.Join(",", friendDataFields);

        // With the default fields and limit, the path is
        // /me?fields=first_name,last_name,id,friends.limit(500).fields(first_name,last_name,id).
        // The profile and the friend list both come back in this one response.
        FB.API("/me?fields=" + playerDataFieldsStr + ",friends.limit(" + friendLimit.ToString() + ").fields(" + friendDataFieldsStr + ")", HttpMethod.GET, PlayerDataCallback);
        
    }
    /// <summary>
    /// Fills the static profile and friend caches from the single /me response and copies friends
    /// whose data marks the app as installed into facebookFriendsWithInstall. Then it starts the
    /// Parse login, which is what eventually releases loginControl.
    /// </summary>
    private void PlayerDataCallback(FBResult result)
    {
        Debug.Log("Player data successfully fetched, printing friends");
        FbDebug.Log("PlayerDataCallback");
        if (result.Error != null)
        {
            Debug.Log("Error fetching player data");
            FbDebug.Error(result.Error);
            loginFailed();
            return;
        }
        profile = FacebookUtil.DeserializeJSONProfile(result.Text, playerDataFields);
        facebookFriends = FacebookUtil.DeserializeJSONFriends(result.Text);
        // Recreated on every callback, even when deserializing friends gave null, so
        // fetchFriendsUsingApp can read its Count whenever facebookFriends is non-null.
        facebookFriendsWithInstall = new List<object>();

        if (facebookFriends != null)
        {

            foreach (var friend in facebookFriends)
            {
                if (FacebookUtil.Installed(friend))
                {
                    facebookFriendsWithInstall.Add(friend);
                    Debug.Log("Friend with app installed: " + FacebookUtil.FirstName(friend) + " " + FacebookUtil.LastName(friend));
                }
            }
        }
        Debug.Log("Total friends with app installed: " + facebookFriendsWithInstall.Count);

        userFirstName = profile[FIRSTNAMEKEY];
        userLastName = profile[LASTNAMEKEY];
        
        // Both branches log into Parse again with the current Facebook token; the branches differ
        // only in logging.
        if(ParseUser.CurrentUser == null)
        {
            LogIntoParse();

            //After successfully logging in, it will move to fetching game save from cloud
            //After that it will ask the user whether to use local/cloud save, then to change device
            //After that it will initialized friends, able to play
        }
        else
        {
            LogIntoParse();
            //So user wasn't logged out properly last session, cause user should only log out after everything is saved.
           Debug.Log("ParseUser not null at FB login, from last session?");
           
        }
    }

    /// <summary>
    /// Exchanges the Facebook user id and access token for a Parse session. Only a non-banned
    /// result sets parseUserInitialized, the flag loginControl is waiting on. A cancelled or
    /// faulted task calls loginFailed, which leads to a full logout.
    /// </summary>
    private void LogIntoParse()
    {
        //Check that user is logged into FB
        if(!FB.IsLoggedIn)
        {
            Debug.Log("LoginToParse() called but user wasn't logged into Facebook");
            return;
        }
        //Do the login
        try
        {
            Debug.Log("Logging in to Parse");
            parseLoginCts = new CancellationTokenSource();
            ParseFacebookUtils.LogInAsync(FB.UserId, FB.AccessToken, DateTime.Now, parseLoginCts.Token).ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    loginFailed();
                    Debug.Log("Parse login task was canceled");
                    
                }
                else if (task.IsFaulted)
                {
                    loginFailed();
                    Debug.Log("Parse login task was faulted");
                    LogException(task.Exception);
                }
                else
                {
                    Debug.Log("Logged into Parse successfully");

                    // A missing banned column counts as not banned. A banned user gets neither
                    // parseUserInitialized nor isLoginFailed, so loginControl keeps polling and
                    // the login never goes further.
                    if (!ParseUser.CurrentUser.ContainsKey(BANNEDKEY) || !(bool)ParseUser.CurrentUser[BANNEDKEY])
                    {
                        // These columns are only set on the local user object here; nothing in
                        // this method saves it. They reach the server with the next save of the
                        // user.
                        ParseUser.CurrentUser[BANNEDKEY] = false; //Gets updated next time when something is set
                        ParseUser.CurrentUser[FBIDKEY] = FB.UserId;
                        ParseUser.CurrentUser[FIRSTNAMEKEY] = userFirstName;
                        ParseUser.CurrentUser[LASTNAMEKEY] = userLastName;

                        //Control booleans
                        parseUserInitialized = true;
                        isLoginFailed = false;
                        Debug.Log("ParseUser modified successfully");
                    }
                    else if((bool)ParseUser.CurrentUser[BANNEDKEY])
                    {
                        Debug.Log("User has been banned");
                    }
                }
            });
        }
        catch (Exception e)
        {
            loginFailed();
            Debug.Log("Caught exception at :playerDataCallBack()");
            LogException(e);
        }
    }

    //This runs from the login control, after login to parse is succesfull
    private void fetchSaveGame()
    {
        // A cancelled or faulted cloud call calls loginFailed and leaves saveGameFetched false, so
        // loginControl never reaches the sync. An exception thrown while starting the call instead
        // sets saveGameFetched to true, so the sync still runs with whatever cloudSave already
        // held.
        Debug.Log("Fetching save game");
        try
        {
            if(ParseUser.CurrentUser == null)
            {
                Debug.Log("Tried to fecth save game but ParseUser.CurrentUser was null");
                isSaveGameFetchFailed = true;
                return;
            }

            fetchSaveGameCts = new CancellationTokenSource();
            ParseCloud.CallFunctionAsync<GameState>(GETSAVEGAMEFUNCTION, new Dictionary<string, object>(), fetchSaveGameCts.Token).ContinueWith(task =>
            {
                if(task.IsCanceled)
                {
                    isSaveGameFetchFailed = true;
                    loginFailed();
                    Debug.Log("Task was canceled :fetchSaveGame()");
                }
                else if (task.IsFaulted)
                {
                    isSaveGameFetchFailed = true;
                    loginFailed();
                    Debug.Log("Task was faulted :fetchSaveGame()");
                    LogException(task.Exception);
                }
                else
                {
                    Debug.Log("SaveGame succesfully fetced");
                    // A null result is a normal outcome that means this account has no cloud save
                    // yet. SyncSaveGame then uses the local save as the cloud save.
                    cloudSave = task.Result; 
                    
                    if(cloudSave == null)
                    {
                        Debug.Log("No cloud save found");
                    }
                    else
                    {
                        Debug.Log("CloudSave found");
                    }

                    saveGameFetched = true;
                    isSaveGameFetchFailed = false;
                }
            });
        }
        catch (Exception e)
        {
            Debug.Log("Exception caught at fetchSaveGame()");
            LogException(e);

            saveGameFetched = true;
            isSaveGameFetchFailed = true;
        }
    }

    /// <summary>
    /// Loads a Facebook profile picture into a UI texture, serving later calls for the same id from
    /// the static cache. An id already in flight is skipped, so a second caller's texture is not
    /// filled by that request. The id is taken off the in-flight list when the request finishes.
    /// </summary>
    public void setFacebookPictureToTextureAsync(string facebookId, UITexture uiTexture)
    {
        if (String.IsNullOrEmpty(facebookId) || (uiTexture == null) || !isLoggedIn)
        {
            return;
        }

        // All three collections are created lazily because LogoutProcess nulls them.
        if (facebookPictures == null)
        {
            facebookPictures = new Dictionary<string, Texture>();
        }

        if (profilePicRetryCounter == null)
        {
            profilePicRetryCounter = new Dictionary<string, int>();
        }

        if (currentlyFetchingPictures == null)
        {
            currentlyFetchingPictures = new List<string>();
        }

        // The in-flight check means at most one Graph request per id at a time, which also keeps
        // the Add into facebookPictures from meeting an existing key.
        if (!facebookPictures.ContainsKey(facebookId) && !currentlyFetchingPictures.Contains(facebookId))
        {

            currentlyFetchingPictures.Add(facebookId);
        
            try
            {
                FB.API(FacebookUtil.GetPictureURL(facebookId, (int)profilePictureSize.x, (int)profilePictureSize.y), HttpMethod.GET, pictureResult =>
                {
                    // If the user logged out while the request was running, the whole result is
                    // dropped. In that case the collections may already be null, and nothing is
                    // cached or retried.
                    if (isLoggedIn)
                    {
                        if (pictureResult.Error != null)
                        {
                            FbDebug.Error(pictureResult.Error);
                            Debug.Log("Error fetching facebook picture to user:" + facebookId);

                            // With profilePicRetryCount 2, one call plus up to two retries are
                            // made: the counter goes 1, 2, then gives up and resets. The id leaves
                            // the in-flight list first, so a retry fetches again.
                            currentlyFetchingPictures.Remove(facebookId);
                            if (profilePicRetryCount > 0)
                            {

                                if (!profilePicRetryCounter.ContainsKey(facebookId))
                                {
                                    Debug.Log("First retry for getting picture for user" + facebookId);
                                    profilePicRetryCounter.Add(facebookId, 1);
                                    setFacebookPictureToTextureAsync(facebookId, uiTexture);
                                }
                                else if (profilePicRetryCounter.ContainsKey(facebookId) && profilePicRetryCounter[facebookId] < profilePicRetryCount)
                                {
                                    Debug.Log("Retry num:" + profilePicRetryCounter[facebookId].ToString() + "getting picture for user:" + facebookId);
                                    profilePicRetryCounter[facebookId]++;
                                    setFacebookPictureToTextureAsync(facebookId, uiTexture);
                                }
                                else
                                {
                                    Debug.Log("Tried to get image for FacebookID:" + facebookId + " " + profilePicRetryCount.ToString() + " times and didn't succeed, gave up");
                                    profilePicRetryCounter.Remove(facebookId);
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("Got pic successfully for FBID:" + facebookId + "(after query)");

                            if (profilePicRetryCounter != null && profilePicRetryCounter.ContainsKey(facebookId))
                            {
                                profilePicRetryCounter.Remove(facebookId);
                            }


                            // The cached texture is reused by every later call for this id for the
                            // rest of the session.
                            facebookPictures.Add(facebookId, pictureResult.Texture);

                            if (uiTexture != null)
                            {
                                uiTexture.mainTexture = pictureResult.Texture;
                            }
                            else
                            {
                                Debug.Log("Tried to set pic but uiTexture was null");
                            }
                        }

                        if (currentlyFetchingPictures != null)
                        {
                            if (currentlyFetchingPictures.Contains(facebookId))
                            {
                                currentlyFetchingPictures.Remove(facebookId);
                            }
                        }
                    }
                });

            }
            catch (Exception e)
            {
                LogException(e);
                currentlyFetchingPictures.Remove(facebookId);
            }

        }
        else if(facebookPictures.ContainsKey(facebookId))
        {
            // The cached path sets the texture synchronously and makes no request.
            if(currentlyFetchingPictures != null)
            {
                if (currentlyFetchingPictures.Contains(facebookId))
                {
                    currentlyFetchingPictures.Remove(facebookId);
                }
            }

            Debug.Log("Got pic successfully for FBID:" + facebookId + "(cached)");

            if (uiTexture != null)
            {
                uiTexture.mainTexture = facebookPictures[facebookId];
            }
            else
            {
                Debug.Log("Tried to set pic, but uiTexture was null");
            }
            return;
        }
    }

    public Texture defaultProfilePicTexture;

    /// <summary>
    /// Decides whether the local save and the cloud save can be merged without asking the player.
    /// Only the same-user, same-device case finishes here and sets saveGameSynced. The other three
    /// cases open the sync UI and leave saveGameSynced false, so loginControl keeps waiting until
    /// that flag becomes true.
    /// </summary>
    private void SyncSaveGame()
    {
        
        Debug.Log("Syncing save game");
        localSave = GameStateManager.Instance.currentState;

        //Check condition: is local and cloud save from the same device
        //Means last user id and last active device id also match.

        string cloudSaveLastDevice = cloudSave != null ? cloudSave.lastDevice : null;
        string currentUserId = ParseUser.CurrentUser != null ? ParseUser.CurrentUser.ObjectId : null;
        string lastUserId = GameStateManager.Instance.lastUserId;
        string deviceId = SystemInfo.deviceUniqueIdentifier;

        // An empty value counts as a match. With no stored last user, or no cloud save or no
        // device id in it, the tests pass. Example: lastUserId "a1" and a current Parse user "b2"
        // give ChangedUserLastDevice when the cloud save's lastDevice is this device.
        bool currentUserMatchesLastUser = String.IsNullOrEmpty(lastUserId) || lastUserId == currentUserId ? true : false;
        bool currentDeviceMatchesLastDevice = String.IsNullOrEmpty(cloudSaveLastDevice) || cloudSaveLastDevice == deviceId ? true : false;

        if (currentUserMatchesLastUser)
        {
            howToSync = currentDeviceMatchesLastDevice ? SyncStyle.LastUserLastDevice : SyncStyle.LastUserChangedDevice;
        }
        else
        {
            howToSync = currentDeviceMatchesLastDevice ? SyncStyle.ChangedUserLastDevice : SyncStyle.ChangedUserChangedDevice;
        }
        


        Debug.Log("HowToSync initialized, entering switch");
        switch (howToSync)
        {
            //Überzimple scenarios:
            //LastUser - LastDevice : start, set reference (cloudsave) to localSave and merge, save to cloud. Cloud saving might not be synchronized, so saving again later might be useful
            //LastUser - ChangedDevice: Show option to (overwrite cloudSave with local) or (return)
            //ChangedUser()           : At least one should have saveGame from another user, show option on which one to use, after choice, merge and save

            case SyncStyle.LastUserLastDevice:
                Debug.Log("LastUserLastDevice");
                // When cloudSave is null it becomes the very same object as localSave, so the
                // merge below works on a single GameState.
                if (cloudSave == null)
                {
                    Debug.Log("Cloud save was null, set local save as cloud save. Should only happen when device is logged in for first time.");
                    cloudSave = localSave;
                }

                // After the merge, the merged cloud state is loaded into GameStateManager. Because
                // saveGameSynced is set before the upload, loginControl moves on without waiting
                // for the save to finish.
                localSave.mergeTo(cloudSave);
                cloudSave.user = ParseUser.CurrentUser;
                Debug.Log("C");
                GameStateManager.Instance.Load(cloudSave);
                saveGameSynced = true;
                Debug.Log("D");

                SaveGameToCloud(CloudSavingFailedAtSyncing); //onFail: notify player, saving wasn't successful, return somehow
                Debug.Log("E");
                break;




            case SyncStyle.LastUserChangedDevice:
                Debug.Log("LastUserChangedDevice");

                // These branches only show the sync UI; the choice the player makes there is
                // handled outside this method.
                fbUI.showSyncUI();
                break;

            case SyncStyle.ChangedUserLastDevice:
                Debug.Log("ChangedUserLastDevice");
                fbUI.showSyncUI();
                break;

            case SyncStyle.ChangedUserChangedDevice:
                Debug.Log("ChangedUserChangedDevice");
                fbUI.showSyncUI();
                break;

            default:
                Debug.Log("Invalid sync case, save game not synced");
                break;
        }

        fbUI.hideLoggingUI();

        Debug.Log("SaveGame Sync complete");


    }

    private void OnLoginProcessFinished()
    {
    }

    /// <summary>
    /// Finds which Facebook friends with the app installed have a Parse account, by matching their
    /// Facebook ids against the fbID column set in LogIntoParse. On success it chains into
    /// fetchFriendTimes.
    /// </summary>
    private void fetchFriendsUsingApp()
    {
        isFriendDataFetchFailed = false;

        if (ParseUser.CurrentUser != null && facebookFriends != null)
        {

            List<string> fbIds = new List<string>();

            if (facebookFriendsWithInstall.Count > 0)
            {
                foreach (var friend in facebookFriendsWithInstall)
                {
                    string friendId = FacebookUtil.UserId(friend);

                    if (!String.IsNullOrEmpty(friendId))
                    {
                        fbIds.Add(friendId);
                    }
                }


                try
                {
                    fetchFriendsUsingAppCts = new CancellationTokenSource();
                    // A ParseUser query with WhereContainedIn over the friend id list; friends
                    // without an fbID column on Parse are simply not returned.
                    ParseUser.Query.WhereContainedIn(FBIDKEY, fbIds).FindAsync(fetchFriendsUsingAppCts.Token).ContinueWith(task =>
                    {
                        if (task.IsCanceled)
                        {
                            isFriendDataFetchFailed = true;
                            Debug.Log("Task was cancelled :fetchFriendsUsingApp()");
                        }
                        else if (task.IsFaulted)
                        {
                            isFriendDataFetchFailed = true;
                            Debug.Log("Task was faulted :fetchFriendsUsingApp()");
                            LogException(task.Exception);
                        }
                        else
                        {
                            friendsWithApp = task.Result.ToList<ParseUser>();
                            // friendDataComplete is set before any times are loaded;
                            // friendTimesFetched is the flag that getTopList checks.
                            friendDataComplete = true; //But friendTimes not fetched yet

                            Debug.Log("Parse friends found successfully");

                            foreach (var friend in friendsWithApp)
                            {
                                string friendName = friend.ContainsKey(FIRSTNAMEKEY) ? (string)friend[FIRSTNAMEKEY] : "noName";
                                Debug.Log("Parse friend: " + friendName);

                                if (friend.IsDataAvailable)
                                {
                                    Debug.Log("Data for user was available");
                                }
                                else
                                {
                                    Debug.Log("Data for user wasnt available, fetching now");
                                    // This fetch is started but not awaited, so a user's data may
                                    // still be missing when getTopList skips entries whose user
                                    // data is unavailable.
                                    friend.FetchIfNeededAsync();
                                }
                            }

                            fetchFriendTimes();
                        }
                    });
                }
                catch (Exception e)
                {
                    LogException(e);
                    isFriendDataFetchFailed = true;
                }
            }
            else
            {
                // With no installed friends, no flag is set: friendDataComplete and
                // friendTimesFetched both stay false.
                Debug.Log("Friend list was empty");
            }
        }
        else
        {
            Debug.Log("ParseUser or friends not initialized. Call again once they're initialized.");
            isFriendDataFetchFailed = true;
        }
    }

    /// <summary>
    /// Pages through the all-time best times of friends with the app. Each query excludes object
    /// ids already in friendTimes, so repeating the same query returns the next batch. A full page
    /// of 1000 triggers another call; a shorter page marks the data complete.
    /// </summary>
    private void fetchFriendTimes()
    {
        if(friendsWithApp == null || friendsWithApp.Count == 0)
        {
            Debug.Log("Tried to fetch friend times, but friendsWithApp was null or empty");
            return;
        }

        int queryLimit = 1000; //Default: 1000, maximum: 1000

        float friendTimeLimit = 0f;

        if(friendTimes == null)
        {
            friendTimes = new List<BestTime>();
        }

        var query = new ParseQuery<BestTime>();
        query = query.WhereContainedIn(USERKEY, friendsWithApp); //Friends
        query = query.WhereEqualTo(BESTTIMETYPEKEY, (int)global::BestTimeType.AllTime); //All time time's
        // The exclusion list grows with each page. For 2300 stored times the calls return 1000,
        // 1000 and 300, and the third one completes. For exactly 2000 the third call returns 0 and
        // completes.
        query = query.WhereNotContainedIn("objectId", friendTimes.Select(item => item.ObjectId).ToList());
        // Only times greater than 0 are fetched, so zero or negative placeholder times never enter
        // friendTimes.
        query = query.WhereGreaterThan(BESTTIMETIMEKEY, friendTimeLimit);
        query = query.Limit(queryLimit); //Maximum is 1000
        query = query.Include(USERKEY); //Includes related parseobjects
        
        // Including the user column loads each time's ParseUser with it, which getTopList needs
        // for the IsDataAvailable check and the first name.
        query.FindAsync().ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Debug.Log("Task was cancelled :fetchFriendTimes()");
                isFriendDataFetchFailed = true;
            } else if (task.IsFaulted)
            {
                Debug.Log("Task was faulted :fetchFriendTimes()");
                LogException(task.Exception);
                isFriendDataFetchFailed = true;
            } else
            {
                List<BestTime> fetchedFriendTimes = task.Result.ToList<BestTime>();
                
                if(fetchedFriendTimes != null)
                {
                    Debug.Log("Found " + fetchedFriendTimes.Count + " results, adding to friendTimes");
                    friendTimes.AddRange(fetchedFriendTimes);

                    if(fetchedFriendTimes.Count == queryLimit)
                    {
                        Debug.Log("Query limit(" + queryLimit.ToString() + ") was met, making another query");
                        fetchFriendTimes();
                    } else
                    {
                        friendDataComplete = true;
                        friendTimesFetched = true;
                        Debug.Log("Friendtimes complete, " + friendTimes.Count + " times found");
                        
                        foreach(var friendTime in friendTimes)
                        {

                            if(friendTime.user != null)
                            {
                                string friendName = friendTime.user.ContainsKey(FIRSTNAMEKEY) ?  (string)friendTime.user[FIRSTNAMEKEY] : "noName";

                                Debug.Log("User name: " + friendName + " levelID:" + friendTime.levelId + " time:" +  friendTime.time + "type:" + friendTime.type);
                                Debug.Log("Is user data available: " + friendTime.user.IsDataAvailable);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("Friend time query returned null");
                }
            }
        });
    }
    /// <summary>
    /// Stamps cloudSave with the current user and this device, then uploads it.
    /// applicationQuitSuspended is held true until every path, success, failure, exception or
    /// missing save, clears it. The fail delegate lets each caller choose its own recovery.
    /// </summary>
    public void SaveGameToCloud(FailActionDelegate failDelegate, bool setCloudSaveToNullAfterSaving = false)
    {
        applicationQuitSuspended = true; //Application quitting is suspended until saving to cloud is complete
        if (cloudSave != null)
        {
            //Set user, device and useruid to most recent state
            cloudSave.user = ParseUser.CurrentUser;
            // The device id stamped on the save is what SyncSaveGame compares against at a later
            // login, which may be on another device.
            cloudSave[LASTDEVICEKEY] = SystemInfo.deviceUniqueIdentifier;
            // lastUserId is stored in GameStateManager before the upload is attempted, so it
            // changes even if this save later fails. An empty string is stored when no Parse user
            // exists, and SyncSaveGame treats that as a match.
            GameStateManager.Instance.lastUserId = (ParseUser.CurrentUser != null) ? ParseUser.CurrentUser.ObjectId : String.Empty;

            try
            {
                saveGameToCloudCts = new CancellationTokenSource();

                cloudSave.SaveAsync(saveGameToCloudCts.Token).ContinueWith(task =>
                {
                    if (task.IsCanceled)
                    {
                        Debug.Log("Task was canceled :SaveGameToCloud()");
                        failDelegate();
                    }
                    else if (task.IsFaulted)
                    {
                        Debug.Log("Task was faulted :SaveGameToCloud()");
                        LogException(task.Exception);
                        failDelegate();
                    }
                    else
                    {
                        Debug.Log("Saved SaveGame successfully to cloud");
                        if(setCloudSaveToNullAfterSaving)
                        {
                            Debug.Log("Set cloudsave to null");
                            // Only cloudSave being null lets LogoutProcess move on; on a failed
                            // save at logout CloudSavingFailedAtLogout clears it.
                            cloudSave = new GameState();
                            cloudSave = null;
                        }
                    }
                    // Runs after success and after both failure branches, which lets
                    // QuitAfterOperationsComplete end early.
                    applicationQuitSuspended = false; //Allow application to quit
                });
            }
            catch (Exception e)
            {
                LogException(e);
                failDelegate();
                applicationQuitSuspended = false; //Allow application to quit
            }
        }
        else
        {
            // With no cloud save, the fail delegate runs at once. At logout this is what lets
            // LogoutProcess continue without an upload.
            Debug.Log("Tried to save game to cloud, but cloudSave was null");
            failDelegate();
            applicationQuitSuspended = false; //Allow application to quit
        }
    }

    public void CloudSavingFailedAtLogout()
    {
        Debug.Log("Cloud saving failed at logout");
        // Releases LogoutProcess, which waits for cloudSave to be null.
        cloudSave = null;
    }

    public void CloudSavingFailedAtSyncing()
    {
        Debug.Log("Cloud saving failed at syncing");
    }

    public void CloudSavingFailedAtQuiting()
    {
        Debug.Log("Cloud saving failed at quiting");
    }

    /// <summary>
    /// Saves the current ParseUser without waiting; the outcome is only logged.
    /// </summary>
    private void SaveParseUser()
    {
        Debug.Log("Saving parse user");
        if (ParseUser.CurrentUser != null)
        {
            try
            {
                ParseUser.CurrentUser.SaveAsync().ContinueWith(
                    task =>
                    {
                        if (task.IsCanceled)
                        {
                            Debug.Log("Task was cancelled :SaveParseUser()");
                        }
                        else if (task.IsFaulted)
                        {
                            Debug.Log("Task was faulted :SaveParseUser()");
                            LogException(task.Exception);
                        }
                        else
                        {
                            Debug.Log("Task completed successfully :SaveParseUser()");
                        }
                    }
                );
            }
            catch (Exception e)
            {
                LogException(e);
            }
            
        }
        else
        {
            Debug.Log("Tried to save ParseUser.CurrentUser but it was null");
        }
    }

    

    /// <summary>
    /// Builds a ranked list for one level: the player's own all-time time if the level is passed,
    /// plus friend times of the given type for this level that have a positive time and loaded user
    /// data. The list is sorted by ascending time, so lower is better, and cut to maxCount.
    /// Example: 7 qualifying entries with maxCount 5 return the 5 fastest; 3 entries return all 3.
    /// It returns null until login and friendTimesFetched allow it.
    /// </summary>
    public List<BestTime> getTopList(Level lvl, int maxCount = 5, BestTimeType type = BestTimeType.AllTime)
    {


        if (!isLoggedIn)
        {
            Debug.Log("Tried to form top list for level:" + (lvl != null ? lvl.id : null) + " but user wasn't logged into Facebook");
            return null;
        }
        if (!friendTimesFetched)
        {
            Debug.Log("Tried to form top list for level:" + (lvl != null ? lvl.id : null) + " but friend times haven't been fetched");
            return null;
        }
        if (friendTimes == null)
        {
            Debug.Log("Friend times were null");
            return null;
        }
        
        if(lvl == null)
        {
            Debug.Log("Level was null");
            return null;
        }

        // Any count below 1, including 0 or a negative value, falls back to 5.
        if(maxCount < 1)
        {
            Debug.Log("Invalid size, setting to default:5");
            maxCount = 5;
        }


        List<BestTime> topList = new List<BestTime>();
        Debug.Log("A");

        // Filling lvl.user changes the caller's Level object, so the player's own entry has a user
        // for the name lookup below.
        if(lvl.user == null)
        {
            lvl.user = ParseUser.CurrentUser;
        }
        Debug.Log("B");

        // The player's own time is added without the positive-time and data checks applied to
        // friend entries.
        if (lvl.state == LevelState.Passed)
        {
            topList.Add(lvl.allTime);
        }

        Debug.Log("C");

        //Include only certain type of besttime from certain level
        var bestTimesForLevel = (from ft in friendTimes where ft.levelId == lvl.id select ft).Where(ft => ft.type == (int)type).ToList();


        if (bestTimesForLevel == null) { Debug.Log("D"); return topList; }

        Debug.Log("E");

        // The filter keeps entries of the requested type whose levelId matches lvl.id, then drops
        // those with a missing user, unavailable data or a time of 0 or less.
        foreach (var bestTimeForLevel in bestTimesForLevel)
        {
            if (bestTimeForLevel != null && bestTimeForLevel.user != null && bestTimeForLevel.IsDataAvailable && bestTimeForLevel.user.IsDataAvailable)
            {
                   if (bestTimeForLevel.time > 0)
                    {
                        topList.Add(bestTimeForLevel);
                    }
            }
        }

        Debug.Log("F");

        //Sort times
        topList = topList.OrderBy(bt => bt.time).ToList();

        Debug.Log("G");

        for (int i = 0; i < topList.Count; i++)
        {
            if (topList[i].user.ContainsKey(FIRSTNAMEKEY) && topList[i] != null)
            {
                Debug.Log(i + ". time, User" + topList[i].user[FIRSTNAMEKEY] + ", time:" + topList[i].time);
            }
            else
            {
                Debug.Log("Toplist was missing data");
            }
        }

        //Return topList within size limits, if topList has fewer values than maxCount, return topList
        if (maxCount > topList.Count) { Debug.Log("Top list shorter than max count, returning toplist of length:" + topList.Count); return topList; } else { Debug.Log("Returning toplist of length max count:" + maxCount); return topList.GetRange(0, maxCount); }
    }

    /// <summary>
    /// applicationQuitSuspended is set by SaveGameToCloud while an upload is running.
    /// quitAfterOperationsComplete marks the second, intended quit so OnApplicationQuit lets it
    /// through.
    /// </summary>
    private bool applicationQuitSuspended = false;
    private bool quitAfterOperationsComplete = false;

    /// <summary>
    /// Task failures arrive as AggregateException, which is not a ParseException. They take the
    /// second branch, and its ToString includes the inner exceptions.
    /// </summary>
    private void LogException(Exception e)
    {
        Debug.Log("Source: " + e.Source);

        var parseEx = e as ParseException;
        if (parseEx != null)
        {
            Debug.Log("Error code: " + parseEx.Code);
            Debug.Log(parseEx.Message);
            Debug.Log(parseEx.StackTrace);

        }
        else
        {
            Debug.Log("Wasnt Parse exception");
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Waits while a cloud save is running, checking every 0.1 s, but for at most 10 s of real
    /// time, which is unaffected by time scale. Example: a save that finishes after 2.3 s lets the
    /// quit go at about 2.4 s; a save that never finishes is abandoned at 10 s.
    /// </summary>
    private IEnumerator QuitAfterOperationsComplete()
    {
        float timeOut = 10f; //10 seconds
        float startTime = Time.realtimeSinceStartup;
        while (applicationQuitSuspended && (Time.realtimeSinceStartup < startTime + timeOut))
        {
            yield return new WaitForSeconds(0.1f);
        }

        quitAfterOperationsComplete = true;
        Application.Quit();
    }

    /// <summary>
    /// The first quit request is cancelled so a final cloud save can run; the coroutine then quits
    /// again, and that second call returns early.
    /// </summary>
    void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        // The quit that QuitAfterOperationsComplete asks for goes through.
        if (quitAfterOperationsComplete)
        {
            return;
        }
        // Application.CancelQuit stops this quit request, leaving the app running until
        // QuitAfterOperationsComplete quits again.
        Application.CancelQuit();

        SaveGameToCloud(CloudSavingFailedAtQuiting);
        StartCoroutine(QuitAfterOperationsComplete());
    }

}
