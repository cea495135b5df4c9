// Stand-in for Prime31's Facebook graph client (Prime31.Facebook, HTTPVerb, P31Error): answers graph requests from the
// FACEBOOK_PROFILE file (format in FacebookAndroid.cs), in the plugin's parsed-JSON shape (Dictionary<string, object>,
// List<object>), on a later frame. Requests need the network and an open session; POSTs need a publish permission.
// GET "me" (fields=...; "friends" adds {"friends": {"data": [...]}}), "<app>/scores" (the player's and the friends');
// POST "me/scores" (records "score"), "me/feed" (records a post). Anything else answers an error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Prime31
{
    public enum HTTPVerb { GET, POST }

    public class P31Error
    {
        public string message;
        public P31Error(string message) { this.message = message; }
        public override string ToString() => message;
    }

    public class Facebook
    {
        static Facebook _instance;
        public static Facebook instance => _instance ??= new Facebook();
        public string accessToken;

        public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            object result = Answer(path, verb, new Dictionary<string, object>(parameters ?? new Dictionary<string, object>()), out string error);
            // The answer, and any file write a POST makes, is worked out at call time and only the
            // handler's call waits for a later frame, whereas the plugin sends the request over
            // the network and calls the handler when the server replies.
            PluginCallbacks.Later(() => completionHandler?.Invoke(error, result));
        }

        public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler) =>
            graphRequest("me/feed", HTTPVerb.POST, new Dictionary<string, object>
            { { "message", message }, { "link", link }, { "name", linkName }, { "picture", linkToImage }, { "caption", caption } }, completionHandler);

        public void getPlayerAndFriendsInfo(Action<string, object> playerHandler, Action<string, object> friendsHandler)
        {
            graphRequest("me", HTTPVerb.GET, new Dictionary<string, object> { { "fields", "id,name,first_name,picture" } }, playerHandler);
            graphRequest("me", HTTPVerb.GET, new Dictionary<string, object> { { "fields", "id,friends" } }, friendsHandler);
        }

        public void getPlayerAndFriendsScores(Action<string, object> completionHandler) =>
            graphRequest("app/scores", HTTPVerb.GET, null, completionHandler);

        static object Answer(string path, HTTPVerb verb, Dictionary<string, object> args, out string error)
        {
            error = null;
            var profile = FacebookProfile.Load();
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) { error = "The Internet connection appears to be offline"; return null; }
            if (profile?["session"] == null) { error = "An active access token must be used (no open session)"; return null; }
            var me = profile["me"];
            var friends = (profile["friends"] as JsonArray)?.ToList() ?? new List<JsonNode>();

            if (verb == HTTPVerb.GET)
            {
                if (path == "me")
                {
                    var wanted = args["fields"].ToString().Split(',');
                    var answer = User(me).Where(f => wanted.Contains(f.Key)).ToDictionary(f => f.Key, f => f.Value);
                    if (wanted.Contains("friends")) answer["friends"] = Data(friends.Select(f => (object)User(f)));
                    return answer;
                }
                if (path.EndsWith("/scores"))
                {
                    var players = new List<(JsonNode user, JsonNode score)> { (me, profile["score"]) };
                    players.AddRange(friends.Select(f => (f, f?["score"])));
                    return Data(players.Where(p => p.score != null).OrderByDescending(p => long.Parse(p.score.ToString()))
                        .Select(p => (object)new Dictionary<string, object>
                        {
                            { "user", new Dictionary<string, object> { { "id", FacebookProfile.Text(p.user?["id"]) }, { "name", FacebookProfile.Text(p.user?["name"]) } } },
                            { "score", long.Parse(p.score.ToString()) },
                        }));
                }
            }
            else if (!FacebookProfile.CanPublish(profile)) { error = "(#200) The user hasn't authorized the application to perform this action"; return null; }
            else if (path == "me/scores" && args.TryGetValue("score", out var score) && long.TryParse(score?.ToString(), out long value))
            {
                profile["score"] = value;
                FacebookProfile.Save(profile);
                return true;
            }
            else if (path == "me/feed")
            {
                int count = FacebookProfile.AddPost(profile, args);
                return new Dictionary<string, object> { { "id", FacebookProfile.Text(me?["id"]) + "_" + count } };
            }
            error = "Unsupported graph request: " + verb + " " + path;
            return null;
        }

        static Dictionary<string, object> User(JsonNode user)
        {
            string name = FacebookProfile.Text(user?["name"]) ?? "";
            return new Dictionary<string, object>
            {
                { "id", FacebookProfile.Text(user?["id"]) },
                { "name", name },
                { "first_name", FacebookProfile.Text(user?["first_name"]) ?? name.Split(' ')[0] },
                { "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", FacebookProfile.PhotoUrl(user?["picture"]) } } } } },
            };
        }

        static Dictionary<string, object> Data(IEnumerable<object> items) => new Dictionary<string, object> { { "data", items.ToList() } };
    }
}
