// Stand-in for the game's online back end (PlayFab's client API): the title lives in memory for the
// run, seeded from stubs/playfab-title.json (or the file named by PLAYFAB_TITLE). The Facebook user of a
// login or link is the one the Facebook stand-in issued the token to. Callbacks come back within the call.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using PlayFab.ClientModels;
using PlayFab.Internal;

namespace PlayFab.Internal
{
    class Account
    {
        public string PlayFabId, FacebookId;
        public List<string> DeviceIds = new List<string>();
        public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();
    }

    static class Title
    {
        internal static List<Account> Accounts;
        internal static List<CatalogItem> Catalog;
        internal static List<StoreItem> Store;
        internal static Account Player;
        internal static Dictionary<string, object> FacebookUser;

        static Title() => Reset();

        internal static void Reset()
        {
            var title = StandInData.Map(StandInData.Load("PLAYFAB_TITLE", "playfab-title.json"));
            Accounts = StandInData.List(title.GetValueOrDefault("accounts")).Select(StandInData.Map).Select(a => new Account
            {
                PlayFabId = StandInData.Text(a, "playFabId"),
                FacebookId = StandInData.Text(a, "facebookId"),
                DeviceIds = StandInData.List(a.GetValueOrDefault("deviceIds")).Cast<string>().ToList(),
                Data = StandInData.Map(a.GetValueOrDefault("data")).ToDictionary(kv => kv.Key, kv => new UserDataRecord { Value = kv.Value as string }),
                Statistics = StandInData.Map(a.GetValueOrDefault("statistics")).ToDictionary(kv => kv.Key, kv => Convert.ToInt32(kv.Value)),
            }).ToList();
            Catalog = StandInData.List(title.GetValueOrDefault("catalog")).Select(StandInData.Map).Select(c => new CatalogItem
            {
                ItemId = StandInData.Text(c, "itemId"), DisplayName = StandInData.Text(c, "displayName"), Description = StandInData.Text(c, "description"),
            }).ToList();
            Store = StandInData.List(title.GetValueOrDefault("store")).Select(StandInData.Map).Select(s => new StoreItem
            {
                ItemId = StandInData.Text(s, "itemId"),
                VirtualCurrencyPrices = StandInData.Map(s.GetValueOrDefault("prices")).ToDictionary(kv => kv.Key, kv => Convert.ToUInt32(kv.Value)),
            }).ToList();
            Player = null;
            FacebookUser = null;
        }
    }
}

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        static PlayFabError Fail(PlayFabErrorCode code, string message) => new PlayFabError { Error = code, ErrorMessage = message };

        /// <summary>
        /// Calls onError without a null check, so a null error callback throws here, whereas the
        /// SDK accepts null callbacks.
        /// </summary>
        static bool SignedIn(Action<PlayFabError> onError)
        {
            if (Title.Player == null) onError(Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method"));
            return Title.Player != null;
        }

        static LoginResult SignIn(Account account, bool created)
        {
            Title.Player = account;
            return new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = account.PlayFabId + "-" + Guid.NewGuid().ToString("N"), NewlyCreated = created };
        }

        /// <summary>
        /// New PlayFabIds count up from the number of accounts, for example "PF00000B" as the
        /// eleventh; the service assigns its own ids.
        /// </summary>
        static Account NewAccount()
        {
            Account a = new Account { PlayFabId = "PF" + (Title.Accounts.Count + 1).ToString("X6") };
            Title.Accounts.Add(a);
            return a;
        }

        /// <summary>
        /// Never checks TitleId, here or in LoginWithAndroidDeviceID, while the SDK refuses a login
        /// without one.
        /// </summary>
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var user = FB.AccountOfToken(request.AccessToken);
            if (user == null) { errorCallback(Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token")); return; }
            string id = StandInData.Text(user, "id");
            Account account = Title.Accounts.Find(a => a.FacebookId == id);
            bool create = account == null && request.CreateAccount == true;
            if (account == null && !create) { errorCallback(Fail(PlayFabErrorCode.AccountNotFound, "User not found")); return; }
            if (create) { account = NewAccount(); account.FacebookId = id; }
            Title.FacebookUser = user;
            resultCallback(SignIn(account, create));
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Account account = Title.Accounts.Find(a => a.DeviceIds.Contains(request.AndroidDeviceId));
            bool create = account == null && request.CreateAccount == true;
            if (account == null && !create) { errorCallback(Fail(PlayFabErrorCode.AccountNotFound, "User not found")); return; }
            if (create) { account = NewAccount(); account.DeviceIds.Add(request.AndroidDeviceId); }
            Title.FacebookUser = null;
            resultCallback(SignIn(account, create));
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!SignedIn(errorCallback)) return;
            var user = FB.AccountOfToken(request.AccessToken);
            if (user == null) { errorCallback(Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token")); return; }
            string id = StandInData.Text(user, "id");
            if (Title.Accounts.Exists(a => a.FacebookId == id && a != Title.Player))
            {
                errorCallback(Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Linked account already claimed"));
                return;
            }
            Title.Player.FacebookId = id;
            Title.FacebookUser = user;
            resultCallback(new LinkFacebookAccountResult());
        }

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!SignedIn(errorCallback)) return;
            if (Title.Accounts.Exists(a => a.DeviceIds.Contains(request.AndroidDeviceId) && a != Title.Player))
            {
                errorCallback(Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Linked account already claimed"));
                return;
            }
            if (!Title.Player.DeviceIds.Contains(request.AndroidDeviceId)) Title.Player.DeviceIds.Add(request.AndroidDeviceId);
            resultCallback(new LinkAndroidDeviceIDResult());
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!SignedIn(errorCallback)) return;
            foreach (var kv in request.Data)
                Title.Player.Data[kv.Key] = new UserDataRecord { Value = kv.Value, Permission = request.Permission ?? UserDataPermission.Private, LastUpdated = DateTime.UtcNow };
            resultCallback(new UpdateUserDataResult());
        }

        public static void UpdateUserStatistics(UpdateUserStatisticsRequest request, Action<UpdateUserStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!SignedIn(errorCallback)) return;
            foreach (var kv in request.UserStatistics) Title.Player.Statistics[kv.Key] = kv.Value;
            resultCallback(new UpdateUserStatisticsResult());
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!SignedIn(errorCallback)) return;
            Account account = request.PlayFabId == null ? Title.Player : Title.Accounts.Find(a => a.PlayFabId == request.PlayFabId);
            if (account == null) { errorCallback(Fail(PlayFabErrorCode.AccountNotFound, "User not found")); return; }
            resultCallback(new GetUserDataResult
            {
                Data = account.Data.Where(kv => request.Keys == null || request.Keys.Contains(kv.Key))
                    .Where(kv => account == Title.Player || kv.Value.Permission == UserDataPermission.Public).ToDictionary(kv => kv.Key, kv => kv.Value),
            });
        }

        static List<(Account account, Dictionary<string, object> user)> Friends() =>
            StandInData.List(Title.FacebookUser?.GetValueOrDefault("friends")).Select(StandInData.Map)
                .Select(f => (Title.Accounts.Find(a => a.FacebookId != null && a.FacebookId == StandInData.Text(f, "id")), f))
                .Where(p => p.Item1 != null).ToList();

        /// <summary>
        /// Lists only Facebook friends who own an account, and none unless IncludeFacebookFriends
        /// is true; the service also lists friends added by other means.
        /// </summary>
        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!SignedIn(errorCallback)) return;
            resultCallback(new GetFriendsListResult
            {
                Friends = request.IncludeFacebookFriends != true ? new List<FriendInfo>() : Friends().Select(f => new FriendInfo
                {
                    FriendPlayFabId = f.account.PlayFabId,
                    FacebookInfo = new UserFacebookInfo { FacebookId = f.account.FacebookId, FullName = StandInData.Text(f.user, "name") },
                }).ToList(),
            });
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!SignedIn(errorCallback)) return;
            var players = new List<Account> { Title.Player };
            if (request.IncludeFacebookFriends == true) players.AddRange(Friends().Select(f => f.account));
            var ranked = players.Distinct().Where(a => a.Statistics.ContainsKey(request.StatisticName))
                .OrderByDescending(a => a.Statistics[request.StatisticName]).ToList();
            resultCallback(new GetLeaderboardResult
            {
                Leaderboard = ranked.Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, StatValue = a.Statistics[request.StatisticName], Position = i })
                    .Skip(request.StartPosition).Take(request.MaxResultsCount ?? 100).ToList(),
            });
        }

        /// <summary>
        /// Ignores CatalogVersion and returns the one seeded catalog, whereas the service returns
        /// the version asked for.
        /// </summary>
        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (SignedIn(errorCallback)) resultCallback(new GetCatalogItemsResult { Catalog = Title.Catalog.ToList() });
        }

        /// <summary>
        /// Ignores StoreId and returns every seeded item, whereas the service returns only the
        /// items of the named store.
        /// </summary>
        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (SignedIn(errorCallback)) resultCallback(new GetStoreItemsResult { Store = Title.Store.ToList() });
        }
    }
}
