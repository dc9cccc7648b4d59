// Stand-in for the Facebook sign-in SDK (namespace Facebook.Unity): the signed-in person is the account
// in stubs/facebook-account.json (or the file named by FACEBOOK_ACCOUNT), and the Graph answers are
// built from it in the shapes the game reads. Callbacks come back at once, in the order asked.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : IGraphResult, ILoginResult, IShareResult, IAppRequestResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// This stub never reports a cancelled result, unlike the Facebook SDK, where a user who
        /// backs out of a login or share dialog gives Cancelled true.
        /// </summary>
        public bool Cancelled => false;
        public string RawResult { get; set; }
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        static Dictionary<string, object> account;
        static readonly Dictionary<string, Dictionary<string, object>> issued = new Dictionary<string, Dictionary<string, object>>();

        public static bool IsLoggedIn => account != null;

        /// <summary>
        /// Ignores onHideUnity, which the SDK calls when its overlay shows or hides.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null) => onInitComplete?.Invoke();

        public static void LogOut() { account = null; AccessToken.CurrentAccessToken = null; }

        /// <summary>
        /// Ignores the permissions asked for; /me/permissions later reports every permission in the
        /// account file as granted.
        /// </summary>
        public static void LogInWithPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            object file = StandInData.Load("FACEBOOK_ACCOUNT", "facebook-account.json");
            if (file == null)
            {
                callback(new Result { Error = "Facebook sign-in failed: no account" });
                return;
            }
            account = StandInData.Map(file);
            string token = "token-" + Guid.NewGuid().ToString("N");
            issued[token] = account;
            AccessToken.CurrentAccessToken = new AccessToken { TokenString = token, UserId = StandInData.Text(account, "id") };
            callback(new Result { ResultDictionary = { ["access_token"] = token, ["user_id"] = AccessToken.CurrentAccessToken.UserId } });
        }

        /// <summary>The account a token was issued to, or null; the PlayFab stand-in asks this.</summary>
        internal static Dictionary<string, object> AccountOfToken(string token) =>
            token != null && issued.TryGetValue(token, out var a) ? a : null;

        internal static void Reset() { LogOut(); issued.Clear(); }

        /// <summary>
        /// Ignores the HTTP method and answers only four paths, whereas the SDK sends any Graph
        /// request.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback(new Result { Error = "Not signed in to Facebook" });
                return;
            }
            string path = query.Split('?')[0];
            string[] fields = query.Contains("fields=") ? query.Substring(query.IndexOf("fields=") + 7).Split('&')[0].Split(',') : new[] { "name" };
            Result r = new Result();
            if (path == "/me")
            {
                r.ResultDictionary["id"] = StandInData.Text(account, "id");
                foreach (string f in fields.Where(account.ContainsKey)) r.ResultDictionary[f] = account[f];
            }
            else if (path == "/me/permissions")
                r.ResultDictionary["data"] = StandInData.List(account.GetValueOrDefault("permissions"))
                    .Select(p => (object)new Dictionary<string, object> { ["permission"] = p, ["status"] = "granted" }).ToList();
            else if (path == "/me/picture")
                r.Texture = StandInData.Text(account, "picture") == null ? null : new Texture2D(128, 128) { name = StandInData.Text(account, "picture") };
            else if (path == "/me/friends")
                r.ResultDictionary["data"] = StandInData.List(account.GetValueOrDefault("friends")).Select(StandInData.Map)
                    .Select(f => (object)new Dictionary<string, object>
                    {
                        ["id"] = StandInData.Text(f, "id"),
                        // The Graph gives every friend a picture address: the default one where they set none.
                        ["picture"] = new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = StandInData.Text(f, "picture") ?? "https://graph.example/default-picture.png" } },
                    }).ToList();
            else r.Error = "Unsupported Graph path " + path;
            callback(r);
        }

        /// <summary>
        /// Here and in AppRequest no dialog opens and nothing is sent: every argument but the
        /// callback is ignored, and the returned id is made up.
        /// </summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback) =>
            callback(IsLoggedIn ? new Result { RawResult = "{\"id\":\"post-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "\"}" } : new Result { Error = "Not signed in to Facebook" });

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback) =>
            callback(IsLoggedIn ? new Result { RawResult = "{\"request\":\"request-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "\"}" } : new Result { Error = "Not signed in to Facebook" });
    }
}
