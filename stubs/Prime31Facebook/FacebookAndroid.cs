// Stand-in for Prime31's Facebook plugin for Android (Prime31.FacebookAndroid, FacebookManager, FacebookSessionDefaultAudience):
// the player is the one in a local profile file named by env FACEBOOK_PROFILE. With no variable or no file there is no
// account: login fails through loginFailedEvent. Otherwise login opens a session (sessionOpenedEvent) and publish
// permissions are granted (reauthorizationSucceededEvent) unless the profile declines one. Events come on a later frame.
// The session lives in the file, as the device's token cache would, so it survives restarts until logout.
// Profile format (JSON; photos are file paths relative to the file, or URLs):
//   { "me": {"id": "1", "name": "Ann Lee", "first_name": "Ann" (optional: first word of name), "picture": "ann.png"},
//     "friends": [ {"id": "2", "name": "Bob", "picture": "bob.png", "score": 900 (absent: does not play)} ],
//     "score": 500 (the player's score, absent: none; POST me/scores writes it),
//     "posts": [ {"message", "link", "name", "picture", "caption"} ]  (written by posts),
//     "declined": ["publish_stream"] (optional: permissions the player refuses),
//     "session": {"permissions": ["basic_info", ...]}  (written by login, removed by logout; preset = signed in) }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Prime31
{
    public enum FacebookSessionDefaultAudience { Friends }

    public static class FacebookAndroid
    {
        public static void init(bool printDebug) { }

        public static void login() => loginWithReadPermissions(new string[0]);

        public static void loginWithReadPermissions(string[] permissions)
        {
            var profile = FacebookProfile.Load();
            string id = FacebookProfile.Text(profile?["me"]?["id"]);
            if (string.IsNullOrEmpty(id))
            {
                Debug.Log("Facebook: login failed, no account");
                PluginCallbacks.Later(() => FacebookManager.LoginFailed(new P31Error("No Facebook account on this device")));
                return;
            }
            var granted = FacebookProfile.Permissions(profile).Union(new[] { "basic_info" }).Union(permissions);
            profile["session"] = new JsonObject { ["permissions"] = new JsonArray(granted.Select(p => (JsonNode)p).ToArray()) };
            FacebookProfile.Save(profile);
            Debug.Log("Facebook: signed in as " + FacebookProfile.Text(profile["me"]["name"]));
            PluginCallbacks.Later(FacebookManager.SessionOpened);
        }

        public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
        {
            var profile = FacebookProfile.Load();
            var declined = (profile?["declined"] as JsonArray)?.Select(FacebookProfile.Text).ToList() ?? new List<string>();
            string error = profile?["session"] == null ? "No open session"
                : permissions.Any(declined.Contains) ? "User declined the permissions" : null;
            if (error != null)
            {
                Debug.Log("Facebook: publish permissions not granted: " + error);
                PluginCallbacks.Later(() => FacebookManager.ReauthorizationFailed(new P31Error(error)));
                return;
            }
            var granted = FacebookProfile.Permissions(profile).Union(permissions);
            profile["session"]["permissions"] = new JsonArray(granted.Select(p => (JsonNode)p).ToArray());
            FacebookProfile.Save(profile);
            PluginCallbacks.Later(FacebookManager.ReauthorizationSucceeded);
        }

        public static void logout()
        {
            var profile = FacebookProfile.Load();
            if (profile == null || !profile.Remove("session")) return;
            FacebookProfile.Save(profile);
            Debug.Log("Facebook: signed out");
        }

        public static bool isSessionValid() => FacebookProfile.Load()?["session"] != null;

        public static string getAccessToken()
        {
            var profile = FacebookProfile.Load();
            return profile?["session"] == null ? "" : "STANDIN-TOKEN-" + FacebookProfile.Text(profile["me"]["id"]);
        }

        public static List<object> getSessionPermissions() => FacebookProfile.Permissions(FacebookProfile.Load()).Cast<object>().ToList();

        // The feed dialog: the player posts what the dialog was given.
        public static void showDialog(string dialogType, Dictionary<string, string> options)
        {
            var profile = FacebookProfile.Load();
            if (profile?["session"] == null) { Debug.Log("Facebook: " + dialogType + " dialog needs a session"); return; }
            FacebookProfile.AddPost(profile, options.ToDictionary(o => o.Key, o => (object)o.Value));
        }
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;
        public static event Action reauthorizationSucceededEvent;
        public static event Action<P31Error> reauthorizationFailedEvent;
        public static event Action<object> graphRequestCompletedEvent;
        public static event Action<P31Error> graphRequestFailedEvent;

        internal static void SessionOpened() => sessionOpenedEvent?.Invoke();
        internal static void LoginFailed(P31Error error) => loginFailedEvent?.Invoke(error);
        internal static void ReauthorizationSucceeded() => reauthorizationSucceededEvent?.Invoke();
        internal static void ReauthorizationFailed(P31Error error) => reauthorizationFailedEvent?.Invoke(error);
    }

    // The profile file: read afresh on every call, so a test may change it between steps.
    internal static class FacebookProfile
    {
        static string FilePath => Environment.GetEnvironmentVariable("FACEBOOK_PROFILE");

        public static JsonObject Load()
        {
            string path = FilePath;
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
        }

        public static void Save(JsonObject profile) =>
            File.WriteAllText(FilePath, profile.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));

        public static string Text(JsonNode node) => node?.ToString();

        public static List<string> Permissions(JsonObject profile) =>
            (profile?["session"]?["permissions"] as JsonArray)?.Select(Text).ToList() ?? new List<string>();

        public static bool CanPublish(JsonObject profile) =>
            Permissions(profile).Any(p => p == "publish_actions" || p == "publish_stream");

        public static string PhotoUrl(JsonNode picture)
        {
            string photo = Text(picture);
            if (string.IsNullOrEmpty(photo) || photo.Contains("://")) return photo ?? "";
            return new Uri(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(FilePath)), photo))).AbsoluteUri;
        }

        public static int AddPost(JsonObject profile, Dictionary<string, object> fields)
        {
            if (!(profile["posts"] is JsonArray posts)) profile["posts"] = posts = new JsonArray();
            var post = new JsonObject();
            foreach (var f in fields) post[f.Key] = f.Value?.ToString();
            posts.Add(post);
            Save(profile);
            Debug.Log("Facebook: posted \"" + Text(post["message"]) + "\"");
            return posts.Count;
        }
    }
}
