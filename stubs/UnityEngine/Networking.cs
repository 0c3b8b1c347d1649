// Stand-in for Unity's web requests: SendWebRequest starts a real HTTP GET (System.Net.Http) in the
// background. The setting STANDIN_HOSTS ("name=host:port", several joined by commas) points a host
// name at a host and port of this machine.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly Func<bool> done;

        internal AsyncOperation(Func<bool> done) { this.done = done; }

        public bool isDone => done();
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) : base(() => request.isDone) { }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        long received, length;
        volatile bool done;
        internal byte[] data;

        internal UnityWebRequest(string url) { this.url = url; }

        public string url { get; }
        public bool isDone => done;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref received);
        public float downloadProgress => done ? 1f : length > 0 ? (float)Interlocked.Read(ref received) / length : 0f;

        public void Dispose() { data = null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task.Run(Download);
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Download()
        {
            try
            {
                using HttpResponseMessage response = await client.GetAsync(Resolve(url), HttpCompletionOption.ResponseHeadersRead);
                isHttpError = (int)response.StatusCode >= 400;
                length = response.Content.Headers.ContentLength ?? 0;
                using Stream stream = await response.Content.ReadAsStreamAsync();
                var body = new MemoryStream();
                var buffer = new byte[4096];
                int count;
                while ((count = await stream.ReadAsync(buffer)) > 0)
                {
                    body.Write(buffer, 0, count);
                    Interlocked.Add(ref received, count);
                }
                data = body.ToArray();
            }
            catch (Exception)
            {
                isNetworkError = true;
            }
            done = true;
        }

        static Uri Resolve(string url)
        {
            var uri = new UriBuilder(url.Contains("://") ? url : "http://" + url);
            foreach (string entry in (Environment.GetEnvironmentVariable("STANDIN_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] names = entry.Split('=', ':');
                if (names.Length == 3 && names[0] == uri.Host)
                {
                    uri.Host = names[1];
                    uri.Port = int.Parse(names[2]);
                }
            }
            return uri.Uri;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// The version and crc are ignored here, while Unity uses the version for caching and
        /// checks a nonzero CRC.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => new UnityWebRequest(uri);
    }

    public static class DownloadHandlerAssetBundle
    {
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            if (www.data == null || www.isHttpError)
                return null;
            string[] scenePaths = Encoding.UTF8.GetString(www.data).Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
            return scenePaths.Length == 0 ? null : new AssetBundle(www.url.Split('/').Last(), scenePaths);
        }
    }
}
