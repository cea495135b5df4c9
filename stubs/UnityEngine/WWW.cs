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
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        string err;
        byte[] data;

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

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
            var mapped = new Uri((target.Contains("://") ? target : "http://" + target).TrimEnd('/') + uri.PathAndQuery);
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

        // A texture named after the file; its size is read from a PNG header (else 8x8, Unity's
        // "?" image).
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                var t = png ? new Texture2D(BE(b, 16), BE(b, 20)) : new Texture2D(8, 8);
                Uri u;
                t.name = Uri.TryCreate(url, UriKind.Absolute, out u) ? Path.GetFileNameWithoutExtension(u.AbsolutePath) : url;
                return t;
            }
        }
        static int BE(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

        public void Dispose() { }
    }
}
