// Stand-in for Unity's WWW and WWWForm (UnityEngine): a GET, or a form POST, handed on to .NET's HttpClient.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>A request started on construction; a coroutine yielding it waits until it is done, as for any AsyncOperation.</summary>
    public sealed class WWW : AsyncOperation
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<(byte[] body, string error)> request;

        public WWW(string url) : this(url, (HttpContent)null) { }

        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }

        WWW(string url, HttpContent form)
        {
            request = Task.Run(() => Fetch(url, form));
        }

        async Task<(byte[] body, string error)> Fetch(string url, HttpContent form)
        {
            byte[] body = new byte[0];
            string error = null;
            try
            {
                using (var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, form))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; }
                }
            }
            catch (System.Exception e) { error = e.Message; }
            progress = 1f;
            isDone = true;
            return (body, error);
        }

        /// <summary>The body once done; empty before.</summary>
        public byte[] bytes { get { return isDone ? request.Result.body : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>The failure once done (null while running or on success).</summary>
        public string error { get { return isDone ? request.Result.error : null; } }
    }
}
