// Stand-in for the Unity engine's coroutine and download types: Coroutine, WaitForSeconds, AsyncOperation, WWW (real HTTP
// through HttpClient) and WWWForm. The frame loop in Host.cs resumes coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame; // the frame it last ran in: it resumes in a later one, as in Unity
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
        }
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(body.ToString());
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    // A real HTTP POST of a form; isDone turns true when the answer or the failure has come.
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        byte[] bytes = new byte[0];
        public string error;

        public WWW(string url, WWWForm form) { task = Send(url, form.data, form.headers); }

        public bool isDone => task.IsCompleted;
        internal bool Wait() { task.Wait(10000); return isDone; }
        public string text => Encoding.UTF8.GetString(bytes);

        async Task Send(string url, byte[] post, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(post) };
                foreach (var h in headers) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = await client.SendAsync(req).ConfigureAwait(false);
                var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                bytes = body;
            }
            catch (Exception e) { error = e.Message; }
        }
    }
}
