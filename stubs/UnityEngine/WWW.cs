// Stand-in for UnityEngine.WWW: a real HTTP GET in the background (or a file: read). Hosts are
// mapped through GAME_HOSTS ("name=host:port;..."); an unmapped host fails at once with
// "Could not resolve host", like a phone without network, so nothing reaches outside hosts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly string url;
        volatile bool done;
        string err;
        byte[] data;

        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public string text { get { return done && data != null ? Encoding.UTF8.GetString(data) : ""; } }

        public WWW(string url)
        {
            this.url = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { Fail("Malformed URL: " + url); return; }
            if (uri.IsFile)
            {
                try { data = File.ReadAllBytes(uri.LocalPath); } catch (Exception e) { err = e.Message; }
                done = true;
                return;
            }
            string target;
            if (!Hosts().TryGetValue(uri.Host, out target)) { Fail("Could not resolve host: " + uri.Host); return; }
            var mapped = new Uri("http://" + target + uri.PathAndQuery);
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await http.GetAsync(mapped))
                    {
                        data = await r.Content.ReadAsByteArrayAsync();
                        if ((int)r.StatusCode >= 400) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { err = e.Message; }
                finally { done = true; }
            });
        }

        void Fail(string message) { err = message; done = true; }

        static Dictionary<string, string> Hosts()
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) map[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }
            return map;
        }

        // A texture named after the file.
        public Texture2D texture
        {
            get
            {
                // In this stub the texture is always a blank 8x8 named after the file, whatever
                // was downloaded; Unity's texture is decoded from the downloaded image data.
                var t = new Texture2D(8, 8);
                Uri u;
                t.name = Uri.TryCreate(url, UriKind.Absolute, out u) ? Path.GetFileNameWithoutExtension(u.AbsolutePath) : url;
                return t;
            }
        }
    }
}
