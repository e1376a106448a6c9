// Stand-in for Unity's web requests: UnityEngine.Networking.UnityWebRequest, DownloadHandler,
// DownloadHandlerAssetBundle and UnityEngine.WWW (plain; only the members this project calls).
// Real HTTP through one shared HttpClient, and file:// URLs read from disk, on a background task;
// a coroutine waits for them while frames run.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // this fetches a URL's bytes; it is what both UnityWebRequest and WWW run in the background.
    internal static class WebFetch
    {
        private static readonly HttpClient http = new HttpClient();

        internal class Result
        {
            public byte[] data = Array.Empty<byte>();
            public int status;          // this is the HTTP status code (0 for files and failed connections)
            public string reason;       // this is the HTTP reason phrase
            public string networkError; // this is null unless no answer came at all
        }

        internal static Task<Result> Start(string url)
        {
            return Task.Run(() => Load(url));
        }

        private static async Task<Result> Load(string url)
        {
            Result result = new Result();
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    result.data = await File.ReadAllBytesAsync(new Uri(url).LocalPath);
                }
                else
                {
                    using HttpResponseMessage response = await http.GetAsync(url);
                    result.status = (int)response.StatusCode;
                    result.reason = response.ReasonPhrase;
                    result.data = await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e)
            {
                result.networkError = e.Message;
            }
            return result;
        }

        // this decodes UTF-8, skipping a byte order mark.
        internal static string Text(byte[] data)
        {
            using StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true);
            return reader.ReadToEnd();
        }
    }

    // this downloads url as soon as it is made; a coroutine that yields it waits until it is done.
    // The getters read the finished task (they would wait for it if read too early).
    public class WWW : CustomYieldInstruction
    {
        private readonly Task<WebFetch.Result> fetch;

        public WWW(string url)
        {
            fetch = WebFetch.Start(url);
        }

        public override bool keepWaiting => !fetch.IsCompleted;

        // this is null on success.
        public string error
        {
            get
            {
                WebFetch.Result r = fetch.Result;
                return r.networkError ?? (r.status >= 400 ? r.status + " " + r.reason : null);
            }
        }

        public byte[] bytes => fetch.Result.data;

        public string text => WebFetch.Text(bytes);

        // this holds no native resources.
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    // this is a GET request; Send starts it, and its getters read the finished answer.
    public class UnityWebRequest : IDisposable
    {
        internal readonly string url;
        private Task<WebFetch.Result> fetch;

        private UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, new DownloadHandler());

        // this ignores version and crc: nothing is cached, the bundle is always downloaded.
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) =>
            new UnityWebRequest(uri, new DownloadHandlerAssetBundle());

        public DownloadHandler downloadHandler { get; }

        public bool isNetworkError => fetch != null && fetch.Result.networkError != null;

        public bool isHttpError => fetch != null && fetch.Result.status >= 400;

        // this is null on success.
        public string error
        {
            get
            {
                if (fetch == null)
                {
                    return null;
                }
                WebFetch.Result r = fetch.Result;
                return r.networkError ?? (r.status >= 400 ? "HTTP/1.1 " + r.status + " " + r.reason : null);
            }
        }

        // this starts the download; the operation is done once the answer (or the failure) is in.
        public AsyncOperation Send()
        {
            fetch = WebFetch.Start(url);
            downloadHandler.fetch = fetch;
            WebRequestOperation operation = new WebRequestOperation();
            fetch.ContinueWith(t => operation.Finish());
            return operation;
        }

        // this holds no native resources.
        public void Dispose()
        {
        }

        private class WebRequestOperation : AsyncOperation
        {
            public void Finish()
            {
                isDone = true;
            }
        }
    }

    public class DownloadHandler
    {
        internal Task<WebFetch.Result> fetch;

        public byte[] data => fetch == null ? Array.Empty<byte>() : fetch.Result.data;

        public string text => WebFetch.Text(data);
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        // this reads the downloaded bytes as a bundle named after the last segment of the URL.
        public static AssetBundle GetContent(UnityWebRequest request)
        {
            string name = request.url.Substring(request.url.LastIndexOf('/') + 1);
            return AssetBundle.FromBytes(name, request.downloadHandler.data);
        }
    }
}
