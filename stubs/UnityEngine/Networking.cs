// Stand-in for UnityEngine.Networking (UnityWebRequest, its download and upload handlers,
// UnityWebRequestTexture) and AssetBundle. Requests are real HTTP through HttpClient, run in the
// background; the frame loop finishes their AsyncOperation when they end. Offline or on timeout a
// request ends with isNetworkError and an error text. An asset bundle can't be built from downloaded
// bytes, so DownloadHandlerAssetBundle.GetContent gives null.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Task<(long, string, byte[])> task;
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url) : this(url, "GET")
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; } = "GET";

        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public bool isDone { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            UploadHandlerRaw upload = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData) ?? ""));
            upload.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, "POST") { uploadHandler = upload, downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            // The version and crc arguments are ignored in this stub, unlike Unity, which uses
            // version to cache the bundle and crc to check the downloaded data.
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle() };
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            operation = new UnityWebRequestAsyncOperation(this);
            task = Send();
            pending.Add(this);
            Engine.AfterUpdate -= Pump;
            Engine.AfterUpdate += Pump;
            return operation;
        }

        async Task<(long, string, byte[])> Send()
        {
            if (timeout > 0)
            {
                cancel.CancelAfter(timeout * 1000);
            }
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (uploadHandler != null)
                    {
                        message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                        if (uploadHandler.contentType != null)
                        {
                            message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                        }
                    }
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                        {
                            message.Content.Headers.Remove(h.Key);
                            message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        long code = (long)response.StatusCode;
                        return (code, code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null, body);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return (0, "Request timeout", null);
            }
            catch (HttpRequestException e)
            {
                return (0, e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host", null);
            }
            catch (Exception e) when (e is InvalidOperationException || e is UriFormatException || e is ArgumentException || e is NotSupportedException)
            {
                return (0, "Malformed URL", null);
            }
        }

        static void Pump()
        {
            foreach (UnityWebRequest r in pending.ToArray())
            {
                if (r.task.IsCompleted)
                {
                    pending.Remove(r);
                    (long code, string err, byte[] body) = r.task.Result;
                    r.responseCode = code;
                    r.error = err;
                    r.isNetworkError = code == 0;
                    if (body != null && r.downloadHandler != null)
                    {
                        r.downloadHandler.bytes = body;
                    }
                    r.isDone = true;
                    r.operation.Finish();
                }
            }
            // Frames run on simulated time, requests on real time: while one is in flight, a frame
            // lasts as long as it would on the phone.
            if (pending.Count > 0)
            {
                System.Threading.Thread.Sleep((int)(Engine.FrameTime * 1000));
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
            pending.Remove(this);
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
        }
    }

    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];

        public byte[] data
        {
            get { return bytes; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return null;
        }
    }

    public class UploadHandler
    {
        internal byte[] payload;

        public byte[] data
        {
            get { return payload; }
        }

        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }
    }
}

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        AssetBundle()
        {
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            // Every name gives null in this stub; Unity returns the asset of that name from the
            // bundle, or null only when the bundle has none.
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
        }
    }
}
