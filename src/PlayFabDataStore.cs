/*
 * Keeps one persistent component that logs the player into PlayFab through Facebook or an Android
 * device ID, reads and writes user data and statistics, and builds the Facebook friends list with
 * two leaderboard values per friend. Each successful login passes the id, session ticket and login
 * type to LoginRegPanel, together with a delegate of setup steps that is only filled for newly
 * created accounts. The data and statistics methods return without sending unless
 * isLoggedInToPlayFab is set, and this class never sets that flag itself. Friend setup runs
 * GetFriendsList, then SetupFriends, which sends two leaderboard requests, then AddFriendInfo once
 * both have answered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;

public class PlayFabDataStore : MonoBehaviour
{ 

    /// <summary>
    /// Singleton instance, assigned by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static PlayFabDataStore current;
    public string TitleId;
    public static string SessionTicket;
    public static string PlayFabId;

    /// <summary>
    /// Guards UpdateUserData, UpdateUserStatistics and GetUserData; nothing in this class assigns
    /// it.
    /// </summary>
    public static bool isLoggedInToPlayFab;

    /// <summary>
    /// SetupFriends calls AddFriendInfo only when its count of answered leaderboard requests equals
    /// this value; two requests are sent, so the count goes 1 then 2.
    /// </summary>
    public int expectedDataOfFriends = 0;
    public int expectedNumberOfFriends = 0;

    public bool settingUpFriends = false;

    /// <summary>
    /// AddFriendInfo appends here and nothing in this class clears it, so running friend setup
    /// twice adds the same friends again.
    /// </summary>
    public List<FriendClass> friends;

    /// <summary>
    /// Set to null on every successful login and then built with +=, so it stays null for accounts
    /// that already existed.
    /// </summary>
    private Action delegatesToRunOnLogin;

    public static List<CatalogItem> Catalog;
    public static List<StoreItem> Store;

    public static Queue<StartPurchaseResult> Orders = new Queue<StartPurchaseResult>();

    public enum playFabLoginType { AndroidDeviceId, Facebook, Email }; 


    private void Awake()
    {

        // these codes are to make sure only one singleton will be created
        PlayFabSettings.TitleId = TitleId;
        if (current == null)
        {
            current = this;
            // Keeps the first instance alive across scene loads so the static login state and
            // friends list survive.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Debug.Log("PlayFabDataStore already exists!");
            Destroy(gameObject);
        }
    }

  
   
    /// <summary>
    /// Any nonzero FBresult counts as a Facebook failure: MainMenuController is told and PlayFab is
    /// never contacted.
    /// </summary>
    public void LoginPlayFabUsingFB(int FBresult)
    {
        
        if (FBresult != 0)
        {
            Debug.Log("Error in retrieving intro from Facebook, can't log in to PlayFab with Facebook");
            MainMenuController.current.OnLoginFailed();
            return;
        }


        // CreateAccount true makes PlayFab create an account for an unknown Facebook user, and
        // that case is what sets NewlyCreated below.
        LoginWithFacebookRequest request = new LoginWithFacebookRequest()
        {
            TitleId = PlayFabSettings.TitleId,
            AccessToken = FacebookHandler.currAccessToken,
            CreateAccount = true,
        };

        Debug.Log("Connecting to PlayFab through Facebook");

        PlayFabClientAPI.LoginWithFacebook(request,

            result => {
                delegatesToRunOnLogin = null;
                if (result.NewlyCreated)
                {
                    // The email is stored first, then the starting statistics; both go through the
                    // isLoggedInToPlayFab guard, so they only send if the flag is set when
                    // LoginRegPanel runs the delegate.
                    delegatesToRunOnLogin += () => CompleteDataInNewFacebookAccount();
                    delegatesToRunOnLogin += () => CompleteInfoInNewAccount();
                }
                LoginRegPanel.current.OnPlayFabLoginSuccess(result.PlayFabId, result.SessionTicket, playFabLoginType.Facebook, delegatesToRunOnLogin);
            }, error => {
                // The error message is shown by activating the parent of the text object, which
                // the text alone would not make visible.
                LoginRegPanel.current.LoginErrorText.text = error.ErrorMessage;
                LoginRegPanel.current.LoginErrorText.gameObject.transform.parent.gameObject.SetActive(true);
                PlayFabErrorHandler.HandlePlayFabError(error);
                MainMenuController.current.OnLoginFailed();
            }
        );
    }

    /// <summary>
    /// Stores the email from FacebookHandler as private user data, overriding UpdateUserData's
    /// default Public permission.
    /// </summary>
    private void CompleteDataInNewFacebookAccount()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("email", FacebookHandler.email);
        UpdateUserData(data, UserDataPermission.Private);
    }

    public void LoginPlayFabUsingDeviceID(string deviceID)
    {

        // CreateAccount is false here, so unlike the Facebook path this login does not ask PlayFab
        // to create an account for an unknown device ID.
        LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest()
        {
            TitleId = TitleId,
            AndroidDeviceId = deviceID,
            CreateAccount = false,
        };

        PlayFabClientAPI.LoginWithAndroidDeviceID(request, result => {
            Debug.Log("device id");

            delegatesToRunOnLogin = null;
            if (result.NewlyCreated)
            {
                delegatesToRunOnLogin += () => CompleteInfoInNewAccount();
            }
            LoginRegPanel.current.OnPlayFabLoginSuccess(result.PlayFabId, result.SessionTicket, playFabLoginType.AndroidDeviceId, delegatesToRunOnLogin);
        }, error => {
            LoginRegPanel.current.LoginErrorText.text = error.ErrorMessage;
            LoginRegPanel.current.LoginErrorText.gameObject.transform.parent.gameObject.SetActive(true);
            PlayFabErrorHandler.HandlePlayFabError(error);
            MainMenuController.current.OnLoginFailed();
        });
    }

    /// <summary>
    /// Seeds the two statistics read by SetupFriends as leaderboards, using SaveLoadController's
    /// names: highest level 1 and high score 0.
    /// </summary>
    private void CompleteInfoInNewAccount()
    {
        Dictionary<string, int> stat = new Dictionary<string, int>();
        stat.Add(SaveLoadController.current.saveHighestLevel, 1);
        stat.Add(SaveLoadController.current.saveHighScore, 0);
        UpdateUserStatistics(stat);
    }

    /// <summary>
    /// Failures are only logged and no result reaches the caller; when not logged in the method
    /// returns silently.
    /// </summary>
    public void UpdateUserData(Dictionary<string, string> data, UserDataPermission permission = UserDataPermission.Public)
    {

        if (!isLoggedInToPlayFab)
            return;

        var request = new UpdateUserDataRequest { Data = data , Permission = permission };

        PlayFabClientAPI.UpdateUserData(request, result => {
            Debug.Log("User account info updated");

        }, error => {
            Debug.LogError("User account info couldn't be updated");
            PlayFabErrorHandler.HandlePlayFabError(error);
        });
    }

    public void UpdateUserStatistics(Dictionary<string, int> stat)
    {
        if (!isLoggedInToPlayFab)
            return;

        var request = new UpdateUserStatisticsRequest { UserStatistics = stat};

        PlayFabClientAPI.UpdateUserStatistics(request, result => {
            Debug.Log("User account stats updated");

        }, error => {
            Debug.LogError("User account stats couldn't be updated");
            PlayFabErrorHandler.HandlePlayFabError(error);
        });
    }

    /// <summary>
    /// The callback gets result.Data on success and null on failure, but it is never called when
    /// the user is not logged in.
    /// </summary>
    public void GetUserData(GetUserDataRequest request, Action<Dictionary<string, UserDataRecord>> callback)
    {
        if (!isLoggedInToPlayFab)
        {
            Debug.LogWarning("Can't interact with cloud, user in not logged in");
            return;
        }

        PlayFabClientAPI.GetUserData(request, result => {
            Debug.Log("Info retrieved from user account");
            callback(result.Data);
        }, error => {
            Debug.LogError("Info couldn't be added to user account");
            PlayFabErrorHandler.HandlePlayFabError(error);
            callback(null);
        });
    }

    public void GetFriendsList()
    {
        Debug.Log("Getting friends list from PlayFab");
        // This stays true until SetupFriends finishes, finds no friends or a leaderboard request
        // fails.
        settingUpFriends = true;

        GetFriendsListRequest request = new GetFriendsListRequest()
        {
            IncludeSteamFriends = false,
            IncludeFacebookFriends = true,           
        };

        PlayFabClientAPI.GetFriendsList(request,
            result => {
                SetupFriends(result.Friends);
            }, error => {
                // This failure reports through RegErrorText and OnLoginFailed and does not reset
                // settingUpFriends.
                LoginRegPanel.current.RegErrorText.text = error.ErrorMessage;
                LoginRegPanel.current.RegErrorText.gameObject.transform.parent.gameObject.SetActive(true);
                PlayFabErrorHandler.HandlePlayFabError(error);
                MainMenuController.current.OnLoginFailed();
            }
        );    
    }

    private void SetupFriends(List <FriendInfo> friendsInfo)
    {
        Debug.Log("friends count = " + friendsInfo.Count);

        // An empty list skips both leaderboard requests and ends login at once.
        if (friendsInfo.Count == 0)
        {
            Debug.Log("No friends found, should offer the user to invite friends!");
            settingUpFriends = false;
            LoginRegPanel.current.LoginDone();
            return;
        }


        // Both callbacks capture these locals, so they share one counter and each callback's list
        // assignment is seen by the other. Example: the level reply sets highestLevels and the
        // count to 1; the score reply sets highScores and the count to 2, matches
        // expectedDataOfFriends of 2, and calls AddFriendInfo with both lists filled.
        int dataRetrieved = 0;
        List<PlayerLeaderboardEntry> highestLevels = new List<PlayerLeaderboardEntry>();
        List<PlayerLeaderboardEntry> highScores = new List<PlayerLeaderboardEntry>();

        GetFriendLeaderboardRequest levelRequest = new GetFriendLeaderboardRequest()
        {
            StatisticName = SaveLoadController.current.saveHighestLevel,
            StartPosition = 0,
            MaxResultsCount = 10,
            IncludeFacebookFriends = true
        };

        PlayFabClientAPI.GetFriendLeaderboard(levelRequest, result => {

            highestLevels = result.Leaderboard;
            dataRetrieved++;
            if (dataRetrieved == expectedDataOfFriends)
            {
                AddFriendInfo(friendsInfo, highestLevels, highScores);
            }

        }, error => {
            Debug.LogError("User LEVEL stats couldn't be retrieved");
            PlayFabErrorHandler.HandlePlayFabError(error);
            // A failed request ends setup without calling AddFriendInfo, leaving friends as it
            // was.
            settingUpFriends = false;
            LoginRegPanel.current.LoginDone();
        });

        GetFriendLeaderboardRequest scoreRequest = new GetFriendLeaderboardRequest()
        {
            StatisticName = SaveLoadController.current.saveHighScore,
            StartPosition = 0,
            MaxResultsCount = 10,
            IncludeFacebookFriends = true
        };

        PlayFabClientAPI.GetFriendLeaderboard(scoreRequest, result => {

            highScores = result.Leaderboard;
            dataRetrieved++;
            if (dataRetrieved == expectedDataOfFriends)
            {
                AddFriendInfo(friendsInfo, highestLevels, highScores);
            }
          }, error => {
              Debug.LogError("User SCORE stats couldn't be retrieved");
              PlayFabErrorHandler.HandlePlayFabError(error);
              settingUpFriends = false;
              LoginRegPanel.current.LoginDone();
          });
    }

    /// <summary>
    /// Keeps a friend only when their PlayFab id appears in both leaderboards. Example: a friend
    /// ranked in the level top 10 but missing from the score list is skipped.
    /// </summary>
    private void AddFriendInfo(List<FriendInfo> fi, List<PlayerLeaderboardEntry> hl, List<PlayerLeaderboardEntry> hs)
    {
        Debug.Log("Adding friends to the list");
        Debug.Log("fi.count = " + fi.Count);

        foreach (FriendInfo f in fi)
        {
            // FacebookInfo is read here before the leaderboard check, for every friend.
            Debug.Log("name = " + f.FacebookInfo.FullName);

            if (!hl.Exists(x => x.PlayFabId == f.FriendPlayFabId) ||
                !hs.Exists(x => x.PlayFabId == f.FriendPlayFabId))
                continue;

            FriendClass tmpFriend = new FriendClass()
            {
                facebookID = f.FacebookInfo.FacebookId,
                playFabID = f.FriendPlayFabId,
                name = f.FacebookInfo.FullName,
                highestLevel = hl.Find(x => x.PlayFabId == f.FriendPlayFabId).StatValue,
                highestScore = hs.Find(x => x.PlayFabId == f.FriendPlayFabId).StatValue
            };

            Debug.Log("Adding friend: " + tmpFriend.name);
            friends.Add(tmpFriend);
        }

        // Runs after all friends have been checked, ending the setup that GetFriendsList started.
        settingUpFriends = false;
        LoginRegPanel.current.LoginDone();
    }

    public void LinkFacebookToPlayFabAccount()
    {

        LinkFacebookAccountRequest request = new LinkFacebookAccountRequest()
        {
            AccessToken = FacebookHandler.currAccessToken,
        };

        PlayFabClientAPI.LinkFacebookAccount(request,
            result =>
            {
                Debug.Log("Facebook succsesfully linked to user");
            }, error => {
                // An already-claimed Facebook profile is only logged; the user sees no message and
                // the current account stays unlinked.
                if (error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
                {
                    Debug.Log("Facebook profile already linked to another Accout. TO DO: allow user to choose which account to previle");
                }
                else
                {
                    Debug.LogError("Error linking Facebook to Playfab account");
                    LoginRegPanel.current.LoginErrorText.text = error.ErrorMessage;
                    LoginRegPanel.current.LoginErrorText.gameObject.transform.parent.gameObject.SetActive(true);
                    PlayFabErrorHandler.HandlePlayFabError(error);
                }
            }
        );
    }

    public void LinkAndroidDeviceIDToPlayFabAccount(string androidDeviceID)
    {

        LinkAndroidDeviceIDRequest request = new LinkAndroidDeviceIDRequest()
        {
            AndroidDeviceId = androidDeviceID,
        };

        PlayFabClientAPI.LinkAndroidDeviceID(request,
            result =>
            {
                Debug.Log("Android Device ID succsesfully linked to user");
            }, error => {
                // Same handling as the Facebook link: a claimed device ID is logged quietly, and
                // any other error is shown in LoginErrorText.
                if (error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
                {
                    Debug.Log("Android device ID already linked to another Accout. TO DO: allow user to choose which account to previle");
                }
                else
                {
                    Debug.LogError("Error linking Adnroid Device ID to Playfab account");
                    LoginRegPanel.current.LoginErrorText.text = error.ErrorMessage;
                    LoginRegPanel.current.LoginErrorText.gameObject.transform.parent.gameObject.SetActive(true);
                    PlayFabErrorHandler.HandlePlayFabError(error);
                }
            }
        );
    }

}
