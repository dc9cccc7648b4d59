/*
 * Shows friends one at a time in a single panel. Friends are added first, then
 * SetupFriendPanelDone shows the panel with the first friend. The Animator is enabled only when
 * there are two or more friends. Each call to UpdateDisplayedFriend shows the current friend's
 * picture, name and high score, then moves to the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

public class FriendPanel : MonoBehaviour {

    public List<FriendClass> friendsDisplayedInThisPanel = new List<FriendClass>();
    public Text friendsName;
    public Image profilePic;
    public Text highScore;

    public int currFriendIndexDisplaying=0;


    public void AddFriendToPanelsFriendList(FriendClass friend)
    {
        friendsDisplayedInThisPanel.Add(friend);
    }

    public void SetupFriendPanelDone()
    {
        // With an empty list the panel is left as it is and not activated.
        if (friendsDisplayedInThisPanel.Count > 0)
        {
            gameObject.SetActive(true);
            UpdateDisplayedFriend();

            if (friendsDisplayedInThisPanel.Count == 1)
            {
                GetComponent<Animator>().enabled = false;
            } else {
                GetComponent<Animator>().enabled = true;
            }   
        }
    }

    public void UpdateDisplayedFriend()
    {
        // The friend's picture must already be in FacebookHandler's dictionary; the indexer throws
        // KeyNotFoundException for a missing ID.
        profilePic.sprite = FacebookHandler.current.facebookFriendsProfilePictures[friendsDisplayedInThisPanel[currFriendIndexDisplaying].facebookID];
        friendsName.text = friendsDisplayedInThisPanel[currFriendIndexDisplaying].name;
        highScore.text = friendsDisplayedInThisPanel[currFriendIndexDisplaying].highestScore.ToString();

        // Example: with three friends, repeated calls show indexes 0, 1, 2, 0 and so on.
        currFriendIndexDisplaying++;
        if(currFriendIndexDisplaying>=friendsDisplayedInThisPanel.Count)
        {
            currFriendIndexDisplaying = 0;
        }
    }
}
