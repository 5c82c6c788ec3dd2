// Stand-in for the Unity engine's UnityWebRequest (UnityEngine.Networking): sends over HTTP on a
// worker thread to the address that LocalServices.ServiceAddress resolves (never the host written
// in the url), and completes on the next frame of the player loop. That frame waits for the
// answer (up to ten seconds), since the loop's frames take no real time. A coroutine that yields
// the request's operation resumes once it is done. Post with form sections sends them as
// multipart/form-data.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using LocalServices;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private static readonly TimeSpan ANSWER_TIMEOUT = TimeSpan.FromSeconds(10);
        private static readonly HttpClient client = new HttpClient();
        private static readonly List<UnityWebRequestAsyncOperation> pending = new List<UnityWebRequestAsyncOperation>();

        private readonly string url;
        private readonly string method;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private Task<(string text, string error, bool networkError)> sending;

        static UnityWebRequest()
        {
            Engine.Updated += Complete;
            Engine.Cleared += pending.Clear;
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        /// <summary>Null on success; else why the request failed, as the engine words it.</summary>
        public string error { get; private set; }

        /// <summary>True when the request failed before any answer (no server there).</summary>
        public bool isNetworkError { get; private set; }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            string boundary = Guid.NewGuid().ToString("N");
            var body = new StringBuilder();
            foreach (IMultipartFormSection section in multipartFormSections)
            {
                body.Append("--").Append(boundary).Append("\r\n");
                body.Append("Content-Disposition: form-data");
                if (section.sectionName != null)
                {
                    body.Append("; name=\"").Append(section.sectionName).Append('"');
                }
                body.Append("\r\n");
                if (section.contentType != null)
                {
                    body.Append("Content-Type: ").Append(section.contentType).Append("\r\n");
                }
                // Section bytes pass through a UTF-8 string here, so any that are not valid UTF-8
                // are replaced; Unity writes the bytes unchanged.
                body.Append("\r\n").Append(Encoding.UTF8.GetString(section.sectionData)).Append("\r\n");
            }
            body.Append("--").Append(boundary).Append("--\r\n");
            var request = new UnityWebRequest(uri, "POST")
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body.ToString())),
                downloadHandler = new DownloadHandlerBuffer(),
            };
            request.SetRequestHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
            return request;
        }

        /// <summary>The engine's older name of SendWebRequest.</summary>
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), ServiceAddress.Resolve(url));
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
            }
            foreach (var pair in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(pair.Key, pair.Value))
                {
                    message.Content?.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                }
            }
            sending = Send(message);
            var operation = new UnityWebRequestAsyncOperation(this);
            pending.Add(operation);
            return operation;
        }

        private static async Task<(string, string, bool)> Send(HttpRequestMessage message)
        {
            try
            {
                using HttpResponseMessage response = await client.SendAsync(message);
                string text = await response.Content.ReadAsStringAsync();
                string error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                return (text, error, false);
            }
            catch (HttpRequestException)
            {
                return (null, "Cannot connect to destination host", true);
            }
        }

        private static void Complete()
        {
            foreach (UnityWebRequestAsyncOperation operation in pending.ToArray())
            {
                UnityWebRequest request = operation.webRequest;
                if (!request.sending.Wait(ANSWER_TIMEOUT))
                {
                    continue;
                }
                pending.Remove(operation);
                (string text, request.error, request.isNetworkError) = request.sending.Result;
                if (request.downloadHandler != null)
                {
                    request.downloadHandler.text = text;
                }
                operation.Finish();
            }
        }
    }

    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; }

        /// <summary>Raised on the player loop once the request is done.</summary>
        public event Action<UnityWebRequestAsyncOperation> completed;

        public bool isDone { get; private set; }

        internal override bool pending => !isDone;

        internal void Finish()
        {
            isDone = true;
            // Only handlers already added run. Unity calls a completed handler added to a finished
            // operation at once, but here a handler added later is never called.
            completed?.Invoke(this);
        }
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}

    public interface IMultipartFormSection
    {
        /// <summary>The section's field name; null for an unnamed section.</summary>
        string sectionName { get; }

        byte[] sectionData { get; }

        string contentType { get; }
    }

    /// <summary>A section of plain text.</summary>
    public class MultipartFormDataSection : IMultipartFormSection
    {
        private readonly byte[] data;

        public MultipartFormDataSection(string data)
        {
            this.data = Encoding.UTF8.GetBytes(data);
        }

        public string sectionName => null;

        public byte[] sectionData => data;

        public string contentType => "text/plain; encoding=utf-8";
    }
