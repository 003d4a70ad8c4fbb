// Stand-in for Unity 4's UnityEngine: WWW (GET, or POST of a WWWForm) over the .NET HTTP client, done in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW {
		static readonly HttpClient client = new HttpClient ();
		readonly Task<KeyValuePair<string, string>> request;

		public WWW (string url)
		{
			request = Task.Run (() => Fetch (() => client.GetAsync (url)));
		}

		public WWW (string url, WWWForm form)
		{
			HttpContent content = form.Content ();
			request = Task.Run (() => Fetch (() => client.PostAsync (url, content)));
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return isDone ? request.Result.Key : ""; } }
		public string error { get { return isDone ? request.Result.Value : null; } }

		// The body, and the error as Unity words it ("404 Not Found"), or null on success.
		static async Task<KeyValuePair<string, string>> Fetch (Func<Task<HttpResponseMessage>> send)
		{
			try {
				using (HttpResponseMessage response = await send ()) {
					string body = await response.Content.ReadAsStringAsync ();
					string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
					return new KeyValuePair<string, string> (body, error);
				}
			} catch (Exception e) {
				return new KeyValuePair<string, string> ("", e.Message);
			}
		}
	}

	public sealed class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();

		public void AddField (string fieldName, string value)
		{
			fields.Add (new KeyValuePair<string, string> (fieldName, value));
		}

		public void AddField (string fieldName, int i)
		{
			AddField (fieldName, i.ToString (System.Globalization.CultureInfo.InvariantCulture));
		}

		internal HttpContent Content ()
		{
			return new FormUrlEncodedContent (fields);
		}
	}
}
