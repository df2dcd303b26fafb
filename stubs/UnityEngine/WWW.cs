// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP request (HttpClient); a form posts
// its fields url-encoded. A coroutine that yields a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public byte[] bytes { get { return text == null ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(text); } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			text = "";
			task = Send(url, form);
		}

		async Task Send(string address, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = form == null
					? await client.GetAsync(address).ConfigureAwait(false)
					: await client.PostAsync(address, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}

		/// <summary>
		/// Does nothing, so a request still in flight runs on, whereas Unity's WWW aborts an
		/// unfinished download on Dispose.
		/// </summary>
		public void Dispose() { }
	}
}
