// Stand-in for the Unity engine's WWW: a real HTTP GET. When the environment variable
// UNITY_WWW_HOST is set (e.g. http://127.0.0.1:8080) it replaces the scheme, host and port of every
// URL, because the hosts the app names can't be reached here.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client_ = new HttpClient();
        static int pending_;
        readonly CancellationTokenSource cancel_ = new CancellationTokenSource();
        volatile bool done_;
        string error_;
        byte[] bytes_ = new byte[0];

        public WWW(string url)
        {
            this.url = rewrite(url);
            Interlocked.Increment(ref pending_);
            Task.Run(fetch);
        }

        /// <summary>Requests still under way; the host paces frames in real time while there are any.</summary>
        public static int pendingRequests { get { return pending_; } }

        public string url { get; private set; }
        public bool isDone { get { return done_; } }
        public string error { get { return done_ ? error_ : null; } }
        public byte[] bytes { get { return bytes_; } }
        public string text { get { return Encoding.UTF8.GetString(bytes_); } }

        /// <summary>The image decoded; data that is no image gives the unnamed 8x8 error texture.</summary>
        public Texture2D texture
        {
            get
            {
                try
                {
                    ImageResult image = ImageResult.FromMemory(bytes_, ColorComponents.RedGreenBlueAlpha);
                    var tex = new Texture2D(image.Width, image.Height);
                    for (int y = 0; y < image.Height; y++)
                        for (int x = 0; x < image.Width; x++)
                        {
                            int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                            byte[] d = image.Data;
                            tex.SetPixel(x, y, new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f));
                        }
                    return tex;
                }
                catch (Exception)
                {
                    return new Texture2D(8, 8);
                }
            }
        }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

        public void Dispose()
        {
            if (!done_) cancel_.Cancel();
        }

        static string rewrite(string url)
        {
            string host = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
            if (string.IsNullOrEmpty(host)) return url;
            return host.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        async Task fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client_.GetAsync(url, cancel_.Token))
                {
                    bytes_ = await response.Content.ReadAsByteArrayAsync(cancel_.Token);
                    if (!response.IsSuccessStatusCode) error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error_ = cancel_.IsCancellationRequested ? "aborted" : e.Message;
            }
            Interlocked.Decrement(ref pending_);
            done_ = true;
        }
    }
}
