// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP with HttpClient on a background task.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>GET, or a form POST with a WWWForm; a failed request (network or HTTP status) sets error, as in Unity.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		Task task;
		string err;
		byte[] data = new byte[0];
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		readonly string url;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			// Profile pictures from the Facebook Graph are the Facebook stand-in's blank placeholders: no request is made.
			if (url.StartsWith("https://graph.facebook.com/")) { done = true; return; }
			task = Task.Run(async () =>
			{
				try
				{
					using (var r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
					{
						data = await r.Content.ReadAsByteArrayAsync();
						foreach (var h in r.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (var h in r.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.Message; }
				finally { done = true; }
			});
		}

		public bool isDone { get { return done; } }
		// Frames run faster than real time here, so a coroutine that yields a request waits for its answer (30 s at most).
		internal bool Wait() { if (task != null) task.Wait(30000); return done; }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		/// <summary>A blank placeholder texture (no image decoding).</summary>
		public Texture2D texture { get { return new Texture2D { name = url }; } }
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }
	}
}
