// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient (GET, or POST with a form or
// bytes; headers; `text`, `bytes`, `error` as Unity gives it, e.g. "412 Precondition Failed";
// `responseHeaders` with upper-case keys; `texture` from the bytes), and file:// URLs read from
// disk. The player loop waits in real time for pending requests at the start of each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false, AllowAutoRedirect = true })
        {
            Timeout = TimeSpan.FromSeconds(60)
        };
        static readonly List<WWW> pending = new List<WWW>();

        readonly Task task;
        byte[] body = new byte[0];
        string errorText;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; private set; }

        public WWW(string url) : this(url, (byte[])null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            this.url = url;
            var sent = requestHeaders == null ? new Dictionary<string, string>() : new Dictionary<string, string>(requestHeaders);
            task = url.StartsWith("file://") ? Task.Run(() => ReadFile(url.Substring("file://".Length)))
                : Task.Run(() => Fetch(url, postData, sent));
            lock (pending) pending.Add(this);
        }

        void ReadFile(string path)
        {
            if (path.StartsWith("//")) path = path.Substring(1);
            if (File.Exists(path)) body = File.ReadAllBytes(path);
            else errorText = "Couldn't open file " + path;
        }

        async Task Fetch(string address, byte[] postData, Dictionary<string, string> sent)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    string type;
                    if (!sent.TryGetValue("Content-Type", out type)) type = "application/x-www-form-urlencoded";
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                }
                foreach (var h in sent.Where(h => h.Key != "Content-Type"))
                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var response = await client.SendAsync(request))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers.Concat(response.Content.Headers))
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if ((int)response.StatusCode >= 400) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception)
            {
                errorText = "Cannot connect to destination host";
            }
        }

        void Wait()
        {
            try { task.Wait(); } catch (AggregateException) { }
        }

        /// <summary>Blocks until every request started so far has its answer.</summary>
        internal static void WaitForPending()
        {
            WWW[] now;
            lock (pending) { now = pending.ToArray(); pending.Clear(); }
            foreach (var w in now) w.Wait();
        }

        public bool isDone { get { return task.IsCompleted; } }

        /// <summary>
        /// Jumps from 0 to 1 only when the request finishes, whereas Unity's WWW also reports
        /// values in between while a download runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        public string error { get { Wait(); return errorText; } }

        public byte[] bytes { get { Wait(); return body; } }

        public string text
        {
            get
            {
                Wait();
                var s = Encoding.UTF8.GetString(body);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Dictionary<string, string> responseHeaders { get { Wait(); return headers; } }

        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(8, 8);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            // The clip holds only a name taken from the URL and all three arguments are ignored,
            // whereas Unity's GetAudioClip builds the clip from the downloaded bytes.
            return new AudioClip { name = Path.GetFileNameWithoutExtension(url) };
        }

        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
            }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}

namespace UnityEngine.Networking
{
    // The namespace that src names in a using; nothing in it is called.
    public static class NetworkingNamespace { }
}
