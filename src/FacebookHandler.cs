/*
 * Handles Facebook login, profile data, sharing and invites through the Facebook SDK as a
 * persistent singleton. FBInit sets PlayFabDataStore's login as the callback and starts the SDK.
 * An existing session is checked against requiredPermissions and is either logged out or used to
 * fetch profile info. FBLogin instead logs out and logs in again with fixed permissions. Name and
 * ID, email and picture each add to a counter, and once the counter reaches the required amount,
 * the access token is stored and the callback receives 0. A failure on name or ID sends 1, and a
 * failure on email sends 2. Friends' pictures go into a dictionary keyed by ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

public class FacebookHandler : MonoBehaviour {

    /// <summary>
    /// Set while a share or invite dialog is open, and reset to None in its callback.
    /// </summary>
    public enum FBAction { None, Share, InviteFriend }

    FBAction currentAction = FBAction.None;

    //Instance of this class, though single tons are generaly bad practice.
    public static FacebookHandler current;

    /// <summary>
    /// These are static so other classes can read the login results without going through the
    /// instance.
    /// </summary>
    public static string currAccessToken = string.Empty;
    public static string facebookID = string.Empty;
    public static string fullName = string.Empty;
    public static string email = string.Empty;

    public static bool isConnectedToFacebook = false;

    public string playstoreLink;
    public string appLink;

    public List<string> requiredPermissions;

    /// <summary>
    /// Assigned in FBInit, so FBInit must run before any login result arrives.
    /// </summary>
    Action<int> loginManagerCallback;
    /// <summary>
    /// Compared with the counter. Name with ID adds 2, email adds 1 and the picture adds 1, so at
    /// most 4 can be counted.
    /// </summary>
    public int requiaredAmoundOfInfoToLogin;
    int amountOfInfoRetrieved;

    // information about friends
    public static Sprite profilePic;

    /// <summary>
    /// Friend Facebook ID mapped to a downloaded 50x50 picture; FriendPanel reads from it.
    /// </summary>
    public Dictionary<string, Sprite> facebookFriendsProfilePictures = new Dictionary<string, Sprite>();

    public void Awake()
    {
        // The first instance becomes current and survives scene loads; any later copy destroys
        // itself.
        if (current == null)
        {
            current = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Debug.Log("Facebook handler already exists!");
            Destroy(this.gameObject);
        }
    }

    #region Init & login region

    public void FBInit()
    {
        // Assigned before FB.Init so the callback is in place for both the existing-session path
        // and the fresh-login path.
        loginManagerCallback = PlayFabDataStore.current.LoginPlayFabUsingFB;

        FB.Init(SetInit, OnHideUnity);
    }

    void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log("Facebook is logged in");
            isConnectedToFacebook = true;
            CheckIfAllPermissionsGranted();
        }
        else
        {
            Debug.Log("Facebook in not logged in");
        }
    }

    void OnHideUnity(bool isUnityHidden)
    {

    }

    //The actual login
    public void FBLogin()
    {
        // Logging out first makes the login dialog ask for the permissions again.
        FB.LogOut();
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");
        FB.LogInWithPermissions(permissions, AuthCallbackRead);
    }

    void AuthCallbackRead(IResult result)
    {
        if (result.Error == null)
        {
            Debug.Log("Permissions granted");
            if (FB.IsLoggedIn)
            {
                Debug.Log("Connected to FB");
                // The counter is reset before each fetch, so counts from an earlier attempt cannot
                // complete this one.
                amountOfInfoRetrieved = 0;
                GetProfileInfo();
            }
            else
            {
                Debug.Log("Facebook in not logged in");
                MainMenuController.current.OnLoginFailed();
            }
        }
        else
        {
            Debug.LogError(result.Error);
            MainMenuController.current.OnLoginFailed();
        }
    }

    void CheckIfAllPermissionsGranted()
    {
        List<string> grantedPermissions = new List<string>();
        FB.API("/me/permissions", HttpMethod.GET, (result) =>
        {
            // Reads the first entry of the response as the list of permission records and takes
            // the first value of each record as the permission's name.
            List<object> permissions = (List<object>)result.ResultDictionary.ElementAt(0).Value;

            foreach (object perm in permissions)
            {
                var dictionary = (Dictionary<string, object>)perm;

                Debug.Log("Addind to permissions: " + dictionary.ElementAt(0).Value.ToString());

                grantedPermissions.Add(dictionary.ElementAt(0).Value.ToString());
            }

            CheckIfAllPermissionsGrantedCallback(grantedPermissions);
        }
        );
    }

    void CheckIfAllPermissionsGrantedCallback(List<string> grantedPermissions)
    {
        //Iterate over required permissions and if one is missing - logout
        foreach (string requiredPerm in requiredPermissions)
        {
            // The first missing permission logs out and stops, and no profile fetch starts. An
            // empty requiredPermissions list goes straight to GetProfileInfo.
            if (!grantedPermissions.Contains(requiredPerm))
            {
                Debug.Log("Permission " + requiredPerm + " is not granted");
                FB.LogOut();
                return;
            }
        }

        //All requierd information was retrieved, continue to retrieve additional non-necessery information
        GetProfileInfo();
    }
    #endregion

    #region Get Information

    void GetProfileInfo()
    {

        // The requests are not chained and their responses can arrive in any order, so each
        // counted response checks the threshold again.
        Debug.Log("Retrieving Facebook profile info");

        //Get Facebook name and ID for PlayFab login
        FB.API("/me?feilds=first_name,id", HttpMethod.GET, GetUserName);

        //Get user email for PlayFab login
        FB.API("/me?fields=email", HttpMethod.GET, GetEmail);

        //Get Facebook Profile pic for user to show to other players as his avatar
        FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, GetProfilePic);

        // The friends request does not count toward login.
        FB.API("/me/friends?fields=id,picture", HttpMethod.GET, GetFriendsInfo);

    }

    void GetUserName(IResult result)
    {
        if (result.Error == null)
        {
            // Both keys must be present, and together they count as 2.
            if (result.ResultDictionary.ContainsKey("name") && result.ResultDictionary.ContainsKey("id"))
            {
                fullName = result.ResultDictionary["name"].ToString();
                facebookID = result.ResultDictionary["id"].ToString();
                amountOfInfoRetrieved += 2;
                CheckRequiredRetrievedInfo();
            }
            else
            {
                Debug.LogError("Error retrieving name and/or ID from facebook, cancelling login flow");
                loginManagerCallback(1);
            }
        }
        else
        {
            Debug.LogError(result.Error);
            loginManagerCallback(1);
        }
    }

    void GetEmail(IResult result)
    {
        if (result.Error == null)
        {
            if (result.ResultDictionary.ContainsKey("email"))
            {
                email = result.ResultDictionary["email"].ToString();
                amountOfInfoRetrieved += 1;
                CheckRequiredRetrievedInfo();
            }
            else
            {
                Debug.LogError("Error retrieving email, cancelling login flow");
                loginManagerCallback(2);
            }
        }
        else
        {
            Debug.LogError(result.Error);
            loginManagerCallback(2);
        }
    }

    void GetProfilePic(IGraphResult result)
    {
        // With a null texture nothing is counted and no failure code is sent.
        if (result.Texture != null)
        {
            //Saving profile picture for present to user
            profilePic = Sprite.Create(result.Texture, new Rect(0, 0, 118, 118), Vector2.zero);
            amountOfInfoRetrieved += 1;

            // Also rechecks the counter, so login can complete on whichever of name, email or
            // picture arrives last.
            CheckRequiredRetrievedInfo();
        }
    }

    void GetFriendsInfo(IGraphResult result)
    {
        Debug.Log("Retrieving friends info from Facebook");

        // Cleared on each fetch, so the downloads that follow refill it from scratch.
        facebookFriendsProfilePictures.Clear();

        if (result.Error == null)
        {
            // Each friend record holds an id and a picture object whose data entry holds the url.
            List<object> friendsList = (List<object>)result.ResultDictionary["data"];

            if (friendsList.Count == 0)
            {
                Debug.Log("No friends found, should offer the player to share the game with friends!");
            }
            else
            {
                foreach (Dictionary<string, object> dict in friendsList)
                {

                    List<string> idAndUrl = new List<string>();

                    string friendID = dict["id"].ToString();

                    Dictionary<string, object> picInfo = (Dictionary<string, object>)dict["picture"];

                    Dictionary<string, object> picData = (Dictionary<string, object>)picInfo["data"];

                    string url = picData["url"].ToString();

                    idAndUrl.Add(friendID);
                    idAndUrl.Add(url);

                    // The ID and URL are packed into one list because StartCoroutine called by
                    // name passes a single argument. The downloads run side by side and fill the
                    // dictionary as they finish.
                    StartCoroutine("GetPictureFromInternet", idAndUrl);

                }
            }

        }
    }

    IEnumerator GetPictureFromInternet(List<string> idAndUrl)
    {
        WWW pictureFromInternet = new WWW(idAndUrl[1]);
        yield return pictureFromInternet;
        Sprite pic = Sprite.Create(pictureFromInternet.texture, new Rect(0, 0, 50, 50), Vector2.zero);
        // A later download for the same ID replaces the earlier picture.
        facebookFriendsProfilePictures[idAndUrl[0]] = pic;
    }

    void CheckRequiredRetrievedInfo()
    {
        Debug.Log("Retrieved information: " + amountOfInfoRetrieved + " out of required: " + requiaredAmoundOfInfoToLogin);

        // Example: with a required amount of 3, name and ID (2) followed by email (1) reach 3, and
        // the login callback runs.
        if (amountOfInfoRetrieved >= requiaredAmoundOfInfoToLogin)
        {
            Debug.Log("All required info was retrieved from Facebook, continue login flow");

            // The token is read from the SDK's current session at this moment.
            currAccessToken = AccessToken.CurrentAccessToken.TokenString;
            isConnectedToFacebook = true;

            //Invoke callback for login manager on successful facebook info retrieval and user authentication

            loginManagerCallback(0);

        }
    }

    #endregion

    #region ShareAndInvite

    public void Share()
    {
        currentAction = FBAction.Share;

        FB.FeedShare(string.Empty, new Uri(playstoreLink), "Sugarman: Sugar Crusher!", "Save Humanity From Sugar Addiction!", 
                     string.Empty, new Uri("https://images.example/share-banner.png"), 
                     string.Empty, ShareCallback);
    }

    void ShareCallback(IResult result)
    {
        // When not logged in, the callback returns before logging the result or resetting
        // currentAction.
        if (!FB.IsLoggedIn)
        {
            Debug.Log("Not logged to FB");
            return;
        }

        // Cancel, then error, then a non-empty raw result are checked in that order; the outcome
        // is only logged.
        if (result.Cancelled)
        {
            Debug.Log("User cancelled share");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
             Debug.Log("Error on share: " + result.Error.ToString());
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Share successes");
        }

        currentAction = FBAction.None;
    }
    
    public void Invite()
    {
        currentAction = FBAction.InviteFriend;

        // Opens the app request dialog; its outcome is only logged in InviteCallback.
        FB.AppRequest("Sugarman: Sugar Crush!", null, null, null, null, "Sugarman: Sugar Crush!", "Sugarman: Sugar Crush!", InviteCallback);
    }

    void InviteCallback(IResult result)
    {
        if (!FB.IsLoggedIn)
        {
            Debug.Log("Not logged to FB");
            return;
        }

        // The checks follow the same order as in ShareCallback: cancel, then error, then a
        // non-empty raw result.
        if (result.Cancelled)
        {
            Debug.Log("User cancelled invite");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error on invite: " + result.Error.ToString());
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Invite successes");
        }

        currentAction = FBAction.None;
    }

    #endregion
}
