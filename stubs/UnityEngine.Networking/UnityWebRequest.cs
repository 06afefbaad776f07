// Plain stand-in for Unity's UnityWebRequest (HTTP requests run over .NET's HttpClient, loopback only), for running the game here.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone
        {
            get { return task != null && task.IsCompleted; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request times out after 30 seconds; Unity's UnityWebRequest has no timeout unless
        /// its timeout property is set.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private byte[] body;
        private string contentType;

        public string url { get; private set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return !isNetworkError && responseCode >= 400; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri, method = "GET" };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest
            {
                url = uri,
                method = "POST",
                body = formData.Encode(),
                contentType = "application/x-www-form-urlencoded"
            };
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            if (Host.Offline)
            {
                Fail("Cannot resolve destination host");
                operation.task = Task.CompletedTask;
                return operation;
            }
            operation.task = Task.Run(Exchange);
            Host.Track(operation.task);
            return operation;
        }

        private async Task Exchange()
        {
            try
            {
                var address = new Uri(url);
                if (!address.IsLoopback)
                {
                    Fail("Cannot connect to destination host (only the loopback address is reachable here)");
                    return;
                }
                using (var request = new HttpRequestMessage(new HttpMethod(method), address))
                {
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    }
                    foreach (var header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (var response = await client.SendAsync(request, cancel.Token))
                    {
                        downloadHandler.data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400)
                        {
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Fail(cancel.IsCancellationRequested ? "Request aborted" : "Request timeout");
            }
            catch (Exception e)
            {
                Fail(e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message);
            }
        }

        private void Fail(string message)
        {
            isNetworkError = true;
            responseCode = 0;
            error = message;
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
