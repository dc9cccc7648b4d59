// Stand-in for the PlayFab client SDK's models (PlayFab, PlayFab.ClientModels): the request and result
// types with the fields the game sets and reads, and the error.
using System;
using System.Collections.Generic;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    /// <summary>
    /// These five codes take the values 0 to 4, not the SDK's own numbers, which are fixed and far
    /// more numerous.
    /// </summary>
    public enum PlayFabErrorCode { Success, NotAuthenticated, AccountNotFound, LinkedAccountAlreadyClaimed, InvalidFacebookToken }

    /// <summary>
    /// Unlike the SDK's error, this one carries no HTTP code or status and has no
    /// GenerateErrorReport.
    /// </summary>
    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
    }
}

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }

    public class LoginWithFacebookRequest { public string TitleId; public string AccessToken; public bool? CreateAccount; }
    public class LoginWithAndroidDeviceIDRequest { public string TitleId; public string AndroidDeviceId; public bool? CreateAccount; }
    public class LoginResult { public string PlayFabId; public string SessionTicket; public bool NewlyCreated; }

    public class LinkFacebookAccountRequest { public string AccessToken; }
    public class LinkFacebookAccountResult { }
    public class LinkAndroidDeviceIDRequest { public string AndroidDeviceId; }
    public class LinkAndroidDeviceIDResult { }

    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { }
    public class UpdateUserStatisticsRequest { public Dictionary<string, int> UserStatistics; }
    public class UpdateUserStatisticsResult { }

    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UserDataRecord { public string Value; public UserDataPermission? Permission; public DateTime LastUpdated; }

    public class GetFriendsListRequest { public bool? IncludeSteamFriends; public bool? IncludeFacebookFriends; }
    public class GetFriendsListResult { public List<FriendInfo> Friends; }
    public class FriendInfo { public string FriendPlayFabId; public UserFacebookInfo FacebookInfo; }
    public class UserFacebookInfo { public string FacebookId; public string FullName; }

    public class GetFriendLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; public bool? IncludeFacebookFriends; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class PlayerLeaderboardEntry { public string PlayFabId; public int StatValue; public int Position; }

    public class GetCatalogItemsRequest { public string CatalogVersion; }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }
    public class CatalogItem { public string ItemId; public string DisplayName; public string Description; }

    public class GetStoreItemsRequest { public string StoreId; }
    public class GetStoreItemsResult { public List<StoreItem> Store; }
    public class StoreItem { public string ItemId; public Dictionary<string, uint> VirtualCurrencyPrices; }

    public class StartPurchaseResult { public string OrderId; }
}
