using System;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// The login panel on the canvas kept across scenes, since PlayFab answers can arrive after the menu
/// has gone. current keeps the first instance.
/// </summary>
public class LoginRegPanel : MonoBehaviour
{
	public static LoginRegPanel current;

	public Text LoginErrorText;
	public Text RegErrorText;

	void Awake()
	{
		if(current == null)
		{
			current = this;
		}
	}

	void Start()
	{
		// FBLogin needs the callback that FBInit sets.
		FacebookHandler.current.FBInit();
	}

	public void LoginUsingFB()
	{
		FacebookHandler.current.FBLogin();
	}

	/// <summary>
	/// The queued work runs only after isLoggedInToPlayFab is set, or it would do nothing.
	/// </summary>
	public void OnPlayFabLoginSuccess(string playFabId, string sessionTicket, PlayFabDataStore.playFabLoginType loginType, Action onLogin)
	{
		PlayFabDataStore.PlayFabId = playFabId;
		PlayFabDataStore.SessionTicket = sessionTicket;
		PlayFabDataStore.isLoggedInToPlayFab = true;

		if(onLogin != null)
		{
			onLogin();
		}

		PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(), result => {
			PlayFabDataStore.Catalog = result.Catalog;
		}, PlayFabErrorHandler.HandlePlayFabError);

		PlayFabClientAPI.GetStoreItems(new GetStoreItemsRequest(), result => {
			PlayFabDataStore.Store = result.Store;
		}, PlayFabErrorHandler.HandlePlayFabError);

		// A Facebook login ends once the friends are set up; any other ends here.
		if(loginType == PlayFabDataStore.playFabLoginType.Facebook)
		{
			PlayFabDataStore.current.GetFriendsList();
		}
		else
		{
			LoginDone();
		}
	}

	public void LoginDone()
	{
		LoginErrorText.transform.parent.gameObject.SetActive(false);
		RegErrorText.transform.parent.gameObject.SetActive(false);
		Debug.Log("Login done");
	}
}
